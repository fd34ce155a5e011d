/*
 * Holds process-wide static state for the running app: current division and user, terminal,
 * warehouse, terminal account and a day-cached fiscal year. It also provides data helpers that
 * open a fresh SqlConnection per call, an idempotent schema upgrade, and reflection utilities that
 * copy, compare and turn objects into Dapper parameters. The static constructor loads terminal
 * settings only when ConnectionDbInfo.CheckConnection returns an empty string. Call SetDIVISION or
 * SetCurrentDivision before reading DIVISION or CurDivision, and set CurUser before reading
 * UserDivisions.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Dapper;
using Newtonsoft.Json;
using BelneRa.Models;
using BelneRa.Core;
using BelneRa.Helper;
#endregion

namespace BelneRa.DataAccessLayer
{
    public static partial class GlobalClass
    {
        public static Dictionary<string, object> SettingsDictionary;

        /// <summary>
        /// Becomes an empty list only in the static constructor, after the connection check passes;
        /// otherwise it stays null.
        /// </summary>
        public static List<LabelALternate> LabelAltList;
        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

        /// <summary>
        /// Written only through SetCurrentDivision, so it and _DIVISION stay in step.
        /// </summary>
        private static TDivision _CurDivision;

        public static TDivision CurDivision
        {
            get { return _CurDivision; }
        }

        private static string _DIVISION;

        public static string DIVISION
        {
            get { return _DIVISION; }
        }

        /// <summary>
        /// The division must be non-null, because its INITIAL is read to keep DIVISION consistent
        /// with CurDivision.
        /// </summary>
        public static void SetCurrentDivision(TDivision division)
        {
            _CurDivision = division;
            _DIVISION = division.INITIAL;

        }

        /// <summary>
        /// _DIVISION takes div before the lookup. If no DIVISION row matches, QueryFirstOrDefault
        /// yields null and SetCurrentDivision throws on reading INITIAL, but _DIVISION still holds
        /// div.
        /// </summary>
        public static void SetDIVISION(string div, string conString)
        {
            _DIVISION = div;
            using (SqlConnection c = new SqlConnection(conString))
            {
                SetCurrentDivision(c.QueryFirstOrDefault<TDivision>("select * from DIVISION where INITIAL=@div", new { div }));
            }

               
        }



        private static List<TDivision> _UserDivisions;

        public static List<TDivision> UserDivisions
        {

            get
            {
                // Recomputed on every read: the entries of StaticCollection.DivisionList whose
                // INITIAL appears in CurUser.divisions. This throws while CurUser is still null.
                return StaticCollection.DivisionList.Where(d =>
                                                  CurUser.divisions.Any(y => y == d.INITIAL)
                                 ).ToList();
            }
        }


        /// <summary>
        /// Copied from ConnectionDbInfo.ConnectionString only by the static constructor. Most
        /// helpers below read ConnectionDbInfo.ConnectionString directly.
        /// </summary>
        public static string DataConnectionString = "";

        public static Company company = new Company()
        {
            INITIAL = "016",
            NAME = "Demo Company",
            ADDRESS = "1 EXAMPLE STREET",
            TELA = "55501000",
            VAT = "000000000000"
        };

        public static string PrinterName = "Send";

        public static string Terminal { get; set; }
        public static DateTime BeginDate = new DateTime(1900, 1, 1);
        /// <summary>
        /// Filled by GetTerminalWarehouse when the terminal's warehouse join returns a row;
        /// otherwise it keeps its previous value.
        /// </summary>
        public static string CurWarehouse;

        public static List<LabelALternate> getLabelAltList;

        private static DateTime _ServerDate;

        private static SqlConnection CnnMain;

        /// <summary>
        /// Each read is a database round trip through GetServerDate, so repeated reads in a loop
        /// each open a connection.
        /// </summary>
        public static DateTime ServerDate
        {
            get
            {
                return GetServerDate();
            }

        }

        /// <summary>
        /// Server clock as a 24-hour string, e.g. "14:05:09", fetched anew on every read.
        /// </summary>
        public static string ServerTime
        {
            get
            {
                return GetServerTime();
            }

        }

        public static UserProfiles CurUser { get; set; }

        /// <summary>
        /// ExecuteScalar returns the first column of the first COMPANY row, or null when the table
        /// is empty.
        /// </summary>
        public static string getCurrentFiscalYear(string conString)
        {

            using (SqlConnection c = new SqlConnection(conString))
            {
                return c.ExecuteScalar<string>("SELECT PhiscalID FROM COMPANY");
            }
        }

        private static FiscalYear _CurFiscalYear;
        /// <summary>
        /// Null at start, so the first read of CurFiscalYear always loads.
        /// </summary>
        private static DateTime? FiscalYearLoadDate = null;

        public static FiscalYear CurFiscalYear
        {
            get
            {
                // Reloads at most once per local calendar day: a read at 23:59 loads, and a read
                // at 00:01 loads again. A null result from a failed load is also kept until the
                // next day.
                if (FiscalYearLoadDate != DateTime.Now.Date)
                {
                    // The empty fiscalId makes GetFiscalYear use the COMPANY row.
                    _CurFiscalYear = GetFiscalYear(ConnectionDbInfo.ConnectionString, "");
                    FiscalYearLoadDate = DateTime.Now.Date;
                }
                return _CurFiscalYear;


            }
        }




        private static string _terminalAccount = "";

        public static string TerminalAccount
        {
            get { return _terminalAccount; }
            set { _terminalAccount = value; }
        }

        public static string AppName { get; set; }

        /// <summary>
        /// Runs once, before the first use of any member. A non-empty string from CheckConnection
        /// skips all setup, leaving LabelAltList, Terminal and CnnMain null.
        /// </summary>
        static GlobalClass()
        {


            if (ConnectionDbInfo.CheckConnection() != "")
                return;
            DataConnectionString = ConnectionDbInfo.ConnectionString;
            LabelAltList = new List<LabelALternate>();
            Terminal = ConnectionDbInfo.TERMINAL;

            // The returned task is not awaited, so CurWarehouse may still be unset when the
            // constructor finishes. GetTerminalAccount, by contrast, completes synchronously.
            GetTerminalWarehouse(Terminal);
            GetTerminalAccount(Terminal);

            CnnMain = new SqlConnection(ConnectionDbInfo.ConnectionString);

        }

        /// <summary>
        /// With a non-empty fiscalId, the phiscalyear row is tried first. When the id is empty or
        /// unmatched, the COMPANY row is used, e.g. an unknown id returns the company's current
        /// year. Any exception yields null.
        /// </summary>
        public static FiscalYear GetFiscalYear(string ConnectionString, string fiscalId = "")
        {
            try
            {
                using (SqlConnection c = new SqlConnection(ConnectionString))
                {
                    FiscalYear result;
                    if (!string.IsNullOrEmpty(fiscalId))
                    {
                        result = c.Query<FiscalYear>("select BeginDate,EndDate,PhiscalID FROM phiscalyear where phiscalID=@fiscalId", new { fiscalId }, buffered: true).FirstOrDefault();
                        if (result != null)
                        {
                            return result;
                        }
                    }
                    // The aliases let Dapper map FBDATE and FEDATE onto FiscalYear's BeginDate and
                    // EndDate by name.
                    result = c.Query<FiscalYear>("select FBDATE as BeginDate,FEDATE as EndDate,PhiscalID FROM COMPANY", buffered: true).FirstOrDefault();

                    return result;

                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Failures are reported through VELLENOErrorHandler instead of being thrown, and
        /// CurWarehouse is left unchanged in that case.
        /// </summary>
        public static async Task GetTerminalWarehouse(string terminal)
        {
            using (SqlConnection cn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                try
                {
                    // Because of the inner join on warehouse name, a terminal that names a
                    // warehouse missing from RMD_Warehouse gives null, the same as an unknown
                    // terminal.
                    object result = await cn.ExecuteScalarAsync<string>("select b.Name from SALESTERMINAL a inner join RMD_Warehouse b on a.warehouse=b.name where a.initial = @terminal", new { terminal = terminal });
                    if (result != null)
                    {
                        CurWarehouse = result.ToString();
                    }
                    else
                    {
                        VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GetTerminalWarehouse", "Warehouse is not properly set." +
                                                                                                   "Create or Set Warehouse for this terminal"), null);
                    }

                }
                catch (Exception ex)
                {
                    VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GetTerminalWarehouse", ex.GetBaseException().Message), null);
                }
            }
        }

        public static System.DateTime GetServerDateTime()
        {

            using (SqlConnection CnnDynamic = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                return CnnDynamic.ExecuteScalar<DateTime>("select getdate()");
            }


        }

        /// <summary>
        /// SQL Server converts a datetime to float as days since 1900-01-01, with the time as a
        /// fraction; for example, noon on 1900-01-02 becomes 1.5. The STAMP default in
        /// UpdateDatabase uses the same conversion.
        /// </summary>
        public static float getServerDateTimeIntoFloat()
        {

            using (SqlConnection CnnDynamic = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                return CnnDynamic.ExecuteScalar<float>("select convert(float,getdate())");
            }


        }

        public static System.DateTime GetServerDate()
        {
            using (SqlConnection CnnDynamic = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {

                var result = CnnDynamic.Query<DateTime>("select getdate()", buffered: true).FirstOrDefault();
                // Drops the time, so 2024-style values at 15:30 come back as midnight of the same
                // server day.
                return result.Date;
            }

        }

        public static string GetServerTime()
        {
            using (SqlConnection CnnDynamic = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {

                var result = CnnDynamic.Query<DateTime>("select getdate()", buffered: true).FirstOrDefault();
                return result.ToString("HH:mm:ss");
            }

        }

        /// <summary>
        /// Right is concatenated into the SELECT as a column name, so it must name a USERPROFILES
        /// column. The password is encrypted before comparison, so stored passwords are matched in
        /// encrypted form. When no user matches, ExecuteScalar yields default(T).
        /// </summary>
        public static T GetUserRight<T>(string userName, string password, string Right)
        {
            using (SqlConnection cnn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                return cnn.ExecuteScalar<T>("SELECT " + Right
                    + " FROM USERPROFILES WHERE UNAME = @userName AND PASSWORD = @password",
                    new { userName, password = ConnectionDbInfo.Encrypt(password, "ENCRYPTION_KEY_PLACEHOLDER", false) });
            }


        }



        public static IEnumerable<string> GetActionRemarks(string ActionKey)
        {
            using (SqlConnection cnn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                // buffered: true reads every row before the using block disposes the connection,
                // so the returned sequence stays readable afterwards.
                return cnn.Query<string>("SELECT DefaultRemarks FROM ActionRemarks WHERE ActionKey = @ActionKey", new { ActionKey }, buffered: true);
            }
        }

        /// <summary>
        /// Deep copy by a JSON round trip, so only members Json.NET serializes survive. Replace
        /// makes the deserializer swap out collections a constructor pre-filled, rather than
        /// appending to them and duplicating items.
        /// </summary>
        public static T CloneJson<T>(this T source)
        {
            // Don't serialize a null object, simply return the default for that object
            if (ReferenceEquals(source, null))
            {
                return default(T);
            }

            JsonSerializerSettings deserializeSettings = new JsonSerializerSettings() { ObjectCreationHandling = ObjectCreationHandling.Replace };

            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source), deserializeSettings);
        }


        /// <summary>
        /// Each statement is guarded by IF NOT EXISTS, so running this again changes nothing. Each
        /// statement uses its own connection and no transaction, so an exception partway keeps the
        /// earlier changes.
        /// </summary>
        public static void UpdateDatabase()
        {
            sqlEexecute(@"IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'RMD_TRNPROD_STATUS')
BEGIN
CREATE TABLE RMD_TRNPROD_STATUS(VCHRNO varchar(25) NOT NULL, DIVISION char(3) NOT NULL, PHISCALID varchar(10) NOT NULL, MCODE varchar(25) NOT NULL, BC varchar(25) NULL, STAMP float NOT NULL, TAKEAWAY tinyint NOT NULL)
ALTER TABLE RMD_TRNPROD_STATUS ADD  CONSTRAINT DF_RMD_TRNPROD_STATUS_STAMP  DEFAULT (CONVERT(float,getdate())) FOR STAMP
END");
            //Payment Modes
            sqlEexecute(@"IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'PAYMENTMODES' AND COLUMN_NAME = 'GatewayInfo')
ALTER TABLE PAYMENTMODES ADD GatewayInfo varchar(500)");
            
            sqlEexecute(@"IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'PAYMENTMODES' AND COLUMN_NAME = 'Divisions')
ALTER TABLE PAYMENTMODES ADD Divisions varchar(50)");
            // One batch with two independent guards: EndTime is still added when StartTime already
            // exists.
            sqlEexecute(@"IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'RMD_TRNPROD_STATUS' AND COLUMN_NAME = 'StartTime')
ALTER TABLE RMD_TRNPROD_STATUS ADD StartTime VARCHAR(10)
IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'RMD_TRNPROD_STATUS' AND COLUMN_NAME = 'EndTime')
ALTER TABLE RMD_TRNPROD_STATUS ADD EndTime VARCHAR(10)");
        }


        /// <summary>
        /// defValue is inserted verbatim, so text defaults need their SQL quotes. For example,
        /// sqlString, "'ABC'" and "30" build "alter table T add C varchar(30) Default 'ABC' with
        /// values", which also fills existing rows.
        /// </summary>
        public static object GetValueFromSetting(string TableName, string ColumnName, sqlDataType dataType
            , string defValue, string length = "20")
        {
            using (IDbConnection cnn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                try
                {
                    cnn.Open();
                    // Adds the column with the given default, filling existing rows, only if it is
                    // absent, then reads the first row's value. Any failure returns null.
                    string sql = @"If not exists(select * from syscolumns where name='" + ColumnName
                        + "' and id=(select id from sysobjects where name ='" + TableName + "')) alter table " + TableName + " add " + ColumnName
                        + " " + GetDataType(dataType, length) + " Default "
                        + defValue + " with values";

                    var result = cnn.Execute(sql);
                    string QryString = "Select " + ColumnName + " from  " + TableName;
                    return cnn.ExecuteScalar(QryString);
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// length is the varchar size for strings and the scale for numeric. "0" becomes 20 only
        /// for strings, so sqlNumeric with "2" gives numeric(18,2) and with "0" gives
        /// numeric(18,0). Any other type returns an empty string.
        /// </summary>
        static string GetDataType(sqlDataType Datatype, string length = "0")
        {
            string _Length = length;
            string ReturnVal = "";
            if (Datatype == sqlDataType.sqlString)
            {
                if (_Length == "0")
                {
                    _Length = "20";
                }
                ReturnVal = "varchar(" + _Length + ")";
            }
            else if (Datatype == sqlDataType.sqlByte)
            {
                ReturnVal = "tinyint";
            }

            else if (Datatype == sqlDataType.sqlDateTime)
            {
                ReturnVal = "DateTime";
            }
            else if (Datatype == sqlDataType.sqlBool)
            {
                ReturnVal = "bit";
            }
            else if (Datatype == sqlDataType.sqlNumeric)
            {
                ReturnVal = "numeric(18," + _Length + ")";
            }
            return ReturnVal;
        }

        /// <summary>
        /// Returns true only on success; a failure comes out as an exception, never as false.
        /// </summary>
        public static bool sqlEexecute(string SqlString)
        {
            using (SqlConnection cnn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                using (var dbCommand = cnn.CreateCommand())
                {
                    cnn.Open();

                    dbCommand.CommandText = SqlString;

                    dbCommand.ExecuteNonQuery();
                    return true;
                }
            }
        }

        /// <summary>
        /// Runs on the caller's connection and transaction, so the statement joins the caller's
        /// unit of work. The caller opens, commits and disposes them.
        /// </summary>
        public static bool sqlEexecute(string SqlString, SqlConnection saveCon, SqlTransaction tran)
        {
            saveCon.Execute(SqlString, null, tran);
            return true;
        }



        /// <summary>
        /// Rounds to Precision decimals, then to the nearest 5 units of the last decimal. For
        /// Precision 2, 12.347 → 12.35 → 1235/5 = 247 → 12.35, and 12.32 → 1232/5 = 246.4 → 246 →
        /// 12.30. Midpoints use Math.Round's to-even default. Precision must be 0–9: negative
        /// values make Math.Round throw, and 10 or more overflows Convert.ToInt32.
        /// </summary>
        public static double RoundingValue(double value, int Precision, ConnectingUser conUser)
        {

            return
                Math.Round(Math.Round(value, Precision) * Convert.ToInt32(1.ToString().PadRight(Precision + 1, '0')) / 5)
                * 5 / Convert.ToInt32(1.ToString().PadRight(Precision + 1, '0'));
        }

        /// <summary>
        /// The Dapper parameters of a model row: one per readable property of a simple type
        /// (text, number, date, flag), named like the property. Tree and view members marked
        /// IgnoreProperty(true) and object-valued members such as Parent are left out.
        /// </summary>
        public static DynamicParameters GetParamters(object model)
        {
            var param = new DynamicParameters();
            foreach (var p in model.GetType().GetProperties())
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0 || p.GetCustomAttribute<IgnorePropertyAttribute>()?.IgnoreProperty == true)
                    continue;
                // Nullable types are unwrapped, so an int? property counts as int and is added
                // even when its value is null.
                var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(Guid))
                    param.Add(p.Name, p.GetValue(model));
            }
            return param;
        }

        /// <summary>
        /// Follows InnerException to the innermost exception; ex itself must be non-null.
        /// </summary>
        public static Exception GetRootException(this Exception ex)
        {
            while (ex.InnerException != null)
                ex = ex.InnerException;
            return ex;
        }



        /// <summary>
        /// Recurses into nested objects, mutating the destination's existing instance so it keeps
        /// its reference. Strings and other System types, and collections, are assigned directly,
        /// so collections end up shared. A null source returns null rather than Destination. Every
        /// source property name must exist on Destination, or GetProperty yields null and the call
        /// throws.
        /// </summary>
        public static object CopyPropertyValues(object source, object Destination)
        {
            if (source == null)
            {
                return null;
            }
            foreach (var prop in source.GetType().GetProperties())
            {
                object value = prop.GetValue(source, null);
                // Non-System, non-collection objects that expose properties are copied into the destination's
                // existing object of the same property name rather than replacing the reference;
                // the destination must have that property, and it must be non-null.
                if (value != null && value.GetType().GetProperties().Count() > 0
                    && value.GetType().Namespace != "System"
                    && !(value is System.Collections.IEnumerable))
                {
                    CopyPropertyValues(value, Destination.GetType().GetProperty(prop.Name).GetValue(Destination, null));
                }
                else if (prop.CanWrite)
                {
                    Destination.GetType().GetProperty(prop.Name).SetValue(Destination, prop.GetValue(source, null), null);
                }


            }
            return Destination;
        }

        /// <summary>
        /// Each property is tried separately, and errors are swallowed, so properties missing on
        /// Destination or of mismatched type are skipped silently.
        /// </summary>
        public static object CopyPropertyValuesOnlyPresent(object source, object Destination)
        {
            if (source == null)
            {
                return null;
            }
            foreach (var prop in source.GetType().GetProperties())
            {
                try
                {
                    object value = prop.GetValue(source, null);
                    // Nested objects are skipped entirely rather than recursed. A List<int> has
                    // properties and lives outside the "System" namespace, so it is not copied,
                    // while an int[] reports namespace "System" and is assigned by reference.
                    if (value == null || value.GetType().GetProperties().Count() <= 0
                        || value.GetType().Namespace == "System")
                    {
                        if (prop.CanWrite)
                        {
                            Destination.GetType().GetProperty(prop.Name).SetValue(Destination, prop.GetValue(source, null), null);
                        }
                    }
                }
                catch { }


            }
            return Destination;
        }


        /// <summary>
        /// Shallow comparison of public properties by ToString text; the types must match exactly.
        /// A decimal 1.0 and 1 compare unequal ("1.0" vs "1"). Two lists with different items
        /// compare equal, since both print their type name.
        /// </summary>
        public static bool CompareObject(object obj1, object obj2)
        {
            if (obj1 == null && obj2 == null)
            {
                return true;
            }
            if ((obj1 == null && obj2 != null) ||
                (obj1 != null && obj2 == null))
            {
                return false;
            }
            if (obj1.GetType() != obj2.GetType())
            {
                return false;
            }
            foreach (var prop in obj1.GetType().GetProperties())
            {
                var value1 = obj1.GetType().GetProperty(prop.Name).GetValue(obj1, null);
                var value2 = prop.GetValue(obj2, null);
                if (value1 == null && value2 != null)
                {
                    return false;
                }
                if (value1 != null && value2 == null)
                {
                    return false;
                }

                // Past the two checks above, both values are non-null here, or both are null and
                // skipped.
                if (value1 != null || value2 != null)
                {
                    if (value1.ToString() != value2.ToString())
                    {
                        return false;
                    }
                }


            }
            return true;
        }


        /// <summary>
        /// Runs synchronously. TerminalAccount changes only when the join returns a non-empty acid;
        /// otherwise it keeps its earlier value, initially "", and an error is reported.
        /// </summary>
        public static void GetTerminalAccount(string terminal)
        {
            try
            {
                using (IDbConnection cn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    string result = cn.ExecuteScalar<string>("select b.acid from SALESTERMINAL a inner join RMD_ACLIST b on a.ACCOUNT=b.ACID where a.INITIAL = @terminal", new { terminal = terminal });
                    if (!String.IsNullOrEmpty(result))
                    {
                        TerminalAccount = result;
                    }
                    else
                    {
                        VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GetTerminalAccount", "Terminal Account is not set properly. Create or set the Terminal Account first"), null);

                    }

                }
            }
            catch (Exception ex)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GetTerminalAccount", ex.Message), null);
            }
        }

        /// <summary>
        /// Uses the first entry whose right matches exactly, case-sensitively. A null or empty
        /// value falls back to defaultValue just like a missing right, so profile ["DISC" = ""]
        /// with default "0" returns "0".
        /// </summary>
        public static string checkRight(List<userRight> profile, string rightName, string defaultValue)
        {

            var q = profile.Find(p => p.right == rightName);
            if (q != null)
            {
                if (string.IsNullOrEmpty(q.value))
                {
                    return defaultValue;
                }
                else
                {
                    return q.value;
                }
            }
            return defaultValue;
        }
    }


}
