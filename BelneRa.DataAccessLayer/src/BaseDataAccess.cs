/*
 * Gives derived data-access classes shared SQL Server helpers built on Dapper: single-row lookups
 * of divisions, warehouses, accounts, products, members and customers, and reads of values from
 * the SETTING table. Most lookups open a fresh connection from ConnStr for each call and turn any
 * exception into null or an empty string. Saving goes through two SaveInDatabase overloads. One
 * uses Dapper.Contrib's Insert and Update; the other builds insert or update SQL from the object's
 * JSON property names via getInsertStrings and getUpdateStrings, and runs it in a transaction
 * together with an activity log entry. generateWhereClause and generateOrderByClause turn an
 * object's properties into SQL clause text with bracket-quoted names.
 */
using Dapper;
using Dapper.Contrib.Extensions;
using BelneRa.Core;
using BelneRa.Helper;
using BelneRa.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace BelneRa.DataAccessLayer
{
    /// <summary>
    /// Derived classes inherit the connection string, the Sql field and these helpers; each helper
    /// call stands alone unless a connection or transaction is passed in.
    /// </summary>
    public class BaseDataAccess : BaseModel
    {
        /// <summary>
        /// Read from GlobalClass.CurUser on every access rather than captured at construction, so
        /// it follows whichever user is current at that moment.
        /// </summary>
        protected string TrnUser => GlobalClass.CurUser.UNAME;

        /// <summary>
        /// Connection string used by every helper here that opens its own connection, except the
        /// Dapper.Contrib SaveInDatabase overload, which reads ConnectionDbInfo.ConnectionString
        /// directly.
        /// </summary>
        protected string ConnStr;
        /// <summary>
        /// Write-only; lets a caller point an existing instance at another database after
        /// construction.
        /// </summary>
        public string ConnString { set => ConnStr = value; }
        // SQL text that derived data-access classes set and then run (PurchaseInvoiceDataAccess, PurchaseOrderDataAccess).
        protected string Sql;

        /// <summary>
        /// Takes the connection string from the given IInitialDal rather than from the global
        /// ConnectionDbInfo.
        /// </summary>
        public BaseDataAccess(IInitialDal initialDal)
        {
            ConnStr = initialDal.GetInitialConnection();
        }
        /// <summary>
        /// Falls back to the global ConnectionDbInfo.ConnectionString.
        /// </summary>
        public BaseDataAccess()
        {
            ConnStr = ConnectionDbInfo.ConnectionString;
        }
        /// <summary>
        /// Returns the first DIVISION row whose INITIAL matches, or null both when nothing matches
        /// and when the query fails, so callers cannot tell the two cases apart.
        /// </summary>
        public TDivision GetDivision(string Initial)
        {

            try
            {
                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    return conn.Query<TDivision>("SELECT * FROM DIVISION WHERE INITIAL = @INITIAL", new { Initial }).FirstOrDefault();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads only NAME, DIVISION and ISVIRTUAL, so other TWarehouse properties stay at their
        /// defaults on the returned object.
        /// </summary>
        public TWarehouse GetWarehouse(string WID)
        {

            try
            {
                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    return conn.Query<TWarehouse>("SELECT NAME, DIVISION, ISVIRTUAL FROM RMD_WAREHOUSE WHERE WID = @WID", new { WID }).FirstOrDefault();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same pattern as GetDivision but keyed on the ID column; null on no match or on error.
        /// </summary>
        public TDivision GetDivisionFromId(string division_id)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    return conn.Query<TDivision>("SELECT * FROM DIVISION WHERE ID = @ID", new { ID = division_id }).FirstOrDefault();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Each account lookup here returns the first matching RMD_ACLIST row or null, and any
        /// exception also becomes null.
        /// </summary>
        public TAcList GetAccountFromAcid(string ACID)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    return conn.Query<TAcList>("SELECT * FROM RMD_ACLIST WHERE ACID = @ACID", new { ACID }).FirstOrDefault();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public TAcList GetAccountFromCrmCode(string CrmCode)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    return conn.Query<TAcList>("SELECT * FROM RMD_ACLIST WHERE CrmCode = @CrmCode", new { CrmCode }).FirstOrDefault();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        public TAcList GetAccountFromAcCode(string ACCODE)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    // The parameter is named @ACID but carries the ACCODE argument; the filter
                    // itself is on the ACCODE column.
                    return conn.Query<TAcList>("SELECT * FROM RMD_ACLIST WHERE ACCODE = @ACID", new { ACID = ACCODE }).FirstOrDefault();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns an empty string on success and a message otherwise; the three out values are
        /// filled only when all three lookups succeed.
        /// </summary>
        public string GetDefaultWarehouses(out string DELWARE, out string MissingWarehouse, out string DamageWarehouse)
        {
            // Out parameters must be assigned before any return, so all three start empty and stay
            // empty on every failure path.
            DamageWarehouse = MissingWarehouse = DELWARE = string.Empty;
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    // The delivery warehouse is found by its IsDelWare flag; if several rows carry
                    // the flag, the first one returned is used.
                    TWarehouse wh = conn.Query<TWarehouse>("SELECT NAME, DIVISION, ISVIRTUAL FROM RMD_WAREHOUSE WHERE IsDelWare = 1").FirstOrDefault();
                    if (wh == null)
                    {
                        return "Cannot find delivery warehouse in VELLENO Database.";
                    }
                    // The missing and damage warehouses are looked up by names stored in SETTING;
                    // if SETTING holds more than one row the subquery raises an error, and the
                    // catch returns its message.
                    TWarehouse wh1 = conn.Query<TWarehouse>("SELECT NAME, DIVISION, ISVIRTUAL FROM RMD_WAREHOUSE WHERE NAME = (SELECT MissingWarehouse FROM SETTING)").FirstOrDefault();
                    if (wh1 == null)
                    {
                        return "Cannot find missing warehouse in VELLENO Database.";
                    }
                    TWarehouse wh2 = conn.Query<TWarehouse>("SELECT NAME, DIVISION, ISVIRTUAL FROM RMD_WAREHOUSE WHERE NAME = (SELECT DamageWarehouse FROM SETTING)").FirstOrDefault();
                    if (wh2 == null)
                    {
                        return "Cannot find damage warehouse in VELLENO Database.";
                    }
                    // Outputs are set only after all three checks pass, so a caller never sees a
                    // partial set.
                    DELWARE = wh.NAME;
                    MissingWarehouse = wh1.NAME;
                    DamageWarehouse = wh2.NAME;
                    return string.Empty;
                }
            }
            catch (Exception e)
            {

                return e.Message;
            }
        }
        /// <summary>
        /// account is a SETTING column name placed into the SQL text as is, and that column's value
        /// is then used as the ACID; for example, a column holding X1 returns the RMD_ACLIST row
        /// with ACID X1, or null.
        /// </summary>
        public TAcList GetDefaultAccount(string account)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    return conn.Query<TAcList>("SELECT * FROM RMD_ACLIST WHERE ACID = (SELECT " + account + " FROM SETTING)").FirstOrDefault();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Unlike the lookups above, errors here pass on to the caller instead of becoming null.
        /// </summary>
        public Product getProduct(string itemCode)
        {
            try
            {

                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    return conn.Query<Product>("SELECT * FROM MENUITEM WHERE MCODE = @MCODE", new { MCODE = itemCode }).ToList().FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// True when the item has no row in NonServiceInventoryItem; there is no try block, so
        /// database errors reach the caller.
        /// </summary>
        public bool IsServiceChargeApplicable(string itemCode)
        {
            using (SqlConnection conn = new SqlConnection(ConnStr))
            {
                return conn.ExecuteScalar<int>("SELECT COUNT(*) FROM NonServiceInventoryItem WHERE MCODE = @MCODE", new { MCODE = itemCode }) == 0;
            }
        }
        /// <summary>
        /// Reads one column, named by account and placed into the SQL text, from SETTING; any error
        /// returns null.
        /// </summary>
        public object GetSetting(string account)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    return conn.ExecuteScalar<object>("SELECT " + account + " FROM SETTING");
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Saves through Dapper.Contrib, which maps T to its table and key by the type's own
        /// mapping. Mode add inserts and edit updates; any other mode gives an error response.
        /// </summary>
        public FunctionResponse SaveInDatabase<T>(RequstData<T> saveObj, SqlConnection connection = null, SqlTransaction tran = null) where T : class
        {
            try
            {




                if (saveObj == null)
                {
                    return new FunctionResponse { status = "error", result = "Object is null" };
                }

                // Only a connection created here is disposed; a caller's connection is left as it
                // is for the caller's further work.
                bool ownsConnection = connection == null;
                if (connection == null)
                {
                    connection = new SqlConnection(ConnectionDbInfo.ConnectionString);
                }



                // A using statement on null is allowed and does nothing, which is how a passed-in
                // connection avoids disposal.
                using (ownsConnection ? connection : null)
                {


                    T param = saveObj.data;


                    FunctionResponse functionResponse = new FunctionResponse();

                    long result;
                    bool result1 = false;

                    if (saveObj.mode == "add")
                    {


                        if (tran == null)
                        {

                            result = connection.Insert(param);
                        }
                        else
                        {
                            result = connection.Insert(param, tran);
                        }

                        // Insert returns the new row's key, so result1 is true when that key is
                        // positive.
                        result1 = result > 0;

                        // Add reports status ok whenever no exception occurs; a non-positive key
                        // shows up only as result False.
                        return new FunctionResponse { status = "ok", result = result1.ToString() };



                    }
                    else if (saveObj.mode == "edit")
                    {

                        if (tran == null)
                        {

                            // Update returns whether a matching row was found, so for edit a false
                            // result becomes an error status.
                            result1 = connection.Update(param);
                        }
                        else
                        {
                            result1 = connection.Update(param, tran);
                        }

                        return new FunctionResponse { status = (result1 ? "ok" : "error"), result = result1.ToString() };


                    }
                    else
                    {
                        functionResponse.status = "error";
                        functionResponse.result = "Mode is not mentioned";
                        return functionResponse;
                    }

                }


            }
            catch (Exception ex)
            {
                // GetBaseException gives the innermost exception, so the message is the underlying
                // database error rather than a wrapper's.
                return new FunctionResponse { status = "error", result = ex.GetBaseException().Message };
            }
        }


        /// <summary>
        /// Routes to the hand-built SQL path. With no tran, the helpers open their own connection
        /// and transaction and commit it themselves. With a tran, committing is left to the caller,
        /// so several saves can share one transaction.
        /// </summary>
        public FunctionResponse SaveInDatabase<T>(RequstData<T> saveObj, string tableName, string PkField, string FormName, SqlTransaction tran = null)
        {
            try
            {




                if (saveObj == null)
                {
                    return new FunctionResponse { status = "error", result = "Object is null" };
                }

                T param = saveObj.data;


                FunctionResponse functionResponse = new FunctionResponse();
                if (saveObj.mode == "add")
                {

                    if (tran == null)
                    {
                        return InsertInDatabase(param, tableName, PkField, FormName, saveObj.requestUser, saveObj.requestSession);
                    }
                    else
                    {
                        return InsertInDatabase(param, tableName, PkField, FormName, saveObj.requestUser, saveObj.requestSession, tran);
                    }

                }
                else if (saveObj.mode == "edit")
                {
                    if (tran == null)
                    {
                        return UpdateInDatabase(param, tableName, PkField, FormName, saveObj.requestUser, saveObj.requestSession);
                    }
                    else
                    {
                        return UpdateInDatabase(param, tableName, PkField, FormName, saveObj.requestUser, saveObj.requestSession, tran);
                    }
                }
                else
                {
                    functionResponse.status = "error";
                    functionResponse.result = "Mode is not mentioned";
                    return functionResponse;
                }


            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.GetBaseException().Message };
            }
        }



        /// <summary>
        /// Wraps the transactional overload in its own connection and transaction and commits only
        /// on status ok; otherwise disposing the uncommitted transaction rolls back both the row
        /// and the activity log entry.
        /// </summary>
        public FunctionResponse InsertInDatabase<T>(T param, string tableName, string pkField, string FormName, string requestUser, int requestSession)
        {
            using (SqlConnection conn = new SqlConnection(ConnStr))
            {
                try
                {
                    conn.Open();

                    using (SqlTransaction tran = conn.BeginTransaction())
                    {
                        FunctionResponse tranResponse = InsertInDatabase(param, tableName, pkField, FormName, requestUser, requestSession, tran);
                        if (tranResponse.status == "ok")
                        {
                            tran.Commit();
                        }
                        return tranResponse;
                    }


                }
                catch (Exception ex)
                {
                    return new FunctionResponse { status = "error", result = ex.GetBaseException().Message };
                }

            }

        }


        /// <summary>
        /// Same wrapping pattern as the non-transactional InsertInDatabase, applied to updates.
        /// </summary>
        public FunctionResponse UpdateInDatabase<T>(T param, string tableName, string PkField, string FormName, string requestUser, int requestSession)
        {
            using (SqlConnection conn = new SqlConnection(ConnStr))
            {
                try
                {
                    conn.Open();

                    using (SqlTransaction tran = conn.BeginTransaction())
                    {
                        FunctionResponse tranResponse = UpdateInDatabase(param, tableName, PkField, FormName, requestUser, requestSession, tran);
                        if (tranResponse.status == "ok")
                        {
                            tran.Commit();
                        }
                        return tranResponse;
                    }


                }
                catch (Exception ex)
                {
                    return new FunctionResponse { status = "error", result = ex.GetBaseException().Message };
                }

            }

        }

        /// <summary>
        /// The column list, the parameters and the logged key all come from one JSON round trip of
        /// param, so the column names are the serialized property names.
        /// </summary>
        public FunctionResponse InsertInDatabase<T>(T param, string tableName, string pkField, string FormName, string requestUser, int requestSession, SqlTransaction tran)
        {
            try
            {
                int result = 0;



                string strins = getInsertStrings(param, tableName);
                DynamicParameters dynparam = new DynamicParameters();
                var dicParam = JsonConvert.DeserializeObject<IDictionary<string, object>>(JsonConvert.SerializeObject(param));


                dynparam.AddDynamicParams(dicParam);
                // The activity log is written in the same transaction before the insert, so it
                // commits or rolls back with the row. A pkField that is not a key of the
                // serialized object, or a null key value, throws and ends as an error response.
                ActivityLog.SetUserActivityLog(requestUser, tran, requestSession, FormName, "New", "", dicParam[pkField].ToString());
                result = tran.Connection.Execute(strins, dynparam, tran);

                // Zero affected rows is reported as an error so that the wrapping overload does
                // not commit.
                if (result > 0)
                {
                    return new FunctionResponse { status = "ok", result = result + " rows inserted" };
                }
                else
                {
                    return new FunctionResponse { status = "error", result = "Nothing is updated" };
                }

            }

            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.GetBaseException().Message };
            }


        }

        public FunctionResponse UpdateInDatabase<T>(T param, string tableName, string PkField, string FormName, string requestUser, int requestSession, SqlTransaction tran)
        {

            try
            {

                int result = 0;
                // getUpdateStrings returns null when the key value is null or nothing else is set;
                // executing null SQL then throws, and the catch returns the message.
                string strupd = getUpdateStrings(param, PkField, tableName);
                DynamicParameters dynparam = new DynamicParameters();
                var dicParam = JsonConvert.DeserializeObject<IDictionary<string, object>>(JsonConvert.SerializeObject(param));
                dynparam.AddDynamicParams(dicParam);
                ActivityLog.SetUserActivityLog(requestUser, tran, requestSession, FormName, "Edit", "", dicParam[PkField].ToString());
                result = tran.Connection.Execute(strupd, dynparam, tran);
                if (result > 0)
                {

                    return new FunctionResponse { status = "ok", result = result + " rows updated" };
                }
                else
                {
                    return new FunctionResponse { status = "error", result = "Nothing is updated" };
                }

            }

            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.GetBaseException().Message };
            }


        }

        public string getInsertStrings(object param, string tableName)
        {
            var dictionary = JsonConvert.DeserializeObject<IDictionary<string, object>>(JsonConvert.SerializeObject(param));

            List<string> allKeys = new List<string>();

            foreach (var item in dictionary)
            {
                allKeys.Add(item.Key);
            }

            if (allKeys.Count > 0)
            {



                return string.Format("insert into {0} ({1}) values({2})", tableName, string.Join(",", allKeys.Select(c => c).ToList()), string.Join(",", allKeys.Select(c => { c = "@" + c; return c; }).ToList()));



            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gives the same shape of result as getInsertStrings but reads property names through
        /// TypeDescriptor, so JSON renaming attributes have no effect here.
        /// </summary>
        public string getInsertStringsTyped(object param, string tableName)
        {
            List<string> allKeys = new List<string>();

            foreach (System.ComponentModel.PropertyDescriptor descriptor in System.ComponentModel.TypeDescriptor.GetProperties(param))
            {
                allKeys.Add(descriptor.Name);
            }

            if (allKeys.Count > 0)
            {



                return string.Format("insert into {0} ({1}) values({2})", tableName, string.Join(",", allKeys.Select(c => c).ToList()), string.Join(",", allKeys.Select(c => { c = "@" + c; return c; }).ToList()));



            }
            else
            {
                return null;
            }
        }

        public string getUpdateStrings(object param, string IdField, string tableName)
        {


            var dictionary = JsonConvert.DeserializeObject<IDictionary<string, object>>(JsonConvert.SerializeObject(param));

            List<string> allKeys = new List<string>();

            object dt = null;
            foreach (var item in dictionary)
            {
                if (IdField.ToUpper() != item.Key.ToUpper())
                {
                    if (item.Value!=null)
                    {
                        allKeys.Add(item.Key);
                    }
                    
                }
                else
                {
                    dt = item.Value;
                }

            }

            // Null is returned when IdField is absent or null, or when it is the only non-null
            // property.
            if (dt != null)
            {
                if (allKeys.Count > 0)
                {



                    return string.Format("update {1} set {0} where {2} ={3}", string.Join(",", allKeys.Select(c => { c = c + " = @" + c; return c; }).ToList()), tableName, IdField, "@" + IdField);



                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Typed twin of getUpdateStrings, but here the IdField match is case-sensitive. With
        /// IdField id and a property ID, the key is treated as a column to set, dt stays null, and
        /// the method returns null.
        /// </summary>
        public string getUpdateStringsTyped(object param, string IdField, string tableName)
        {


            List<string> allKeys = new List<string>();

            object dt = null;
            foreach (System.ComponentModel.PropertyDescriptor item in System.ComponentModel.TypeDescriptor.GetProperties(param))
            {
                if (!IdField.Equals(item.Name))
                {
                    if (item.GetValue(param) != null)
                    {
                        allKeys.Add(item.Name);
                    }

                }
                else
                {
                    dt = item.GetValue(param);
                }

            }

            if (dt != null)
            {
                if (allKeys.Count > 0)
                {



                    return string.Format("update {1} set {0} where {2} ={3}", string.Join(",", allKeys.Select(c => { c = c + " = @" + c; return c; }).ToList()), tableName, IdField, "@" + IdField);



                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds an AND-joined equality filter with the values written into the text; for example,
        /// CODE=a'b and QTY=3 give [CODE]= 'a''b' and [QTY]=3. A null argument or any failure
        /// returns the string error; an object with no properties returns an empty string.
        /// </summary>
        public string generateWhereClause(Object qString)
        {
            try
            {
                if (qString == null)
                {
                    return "error";
                }
                var jsonPayload = JsonConvert.SerializeObject(qString);

                var dictionary = JsonConvert.DeserializeObject<IDictionary<string, object>>(jsonPayload);


                string WhereClause = "";

                foreach (var item in dictionary)
                {
                    if (WhereClause != "")
                    {
                        WhereClause += " and ";
                    }

                    var kvType = item.Value;

                    // After the JSON round trip, whole numbers come back as long and fractions as
                    // double, so they take this unquoted branch. Strings, dates and booleans are
                    // quoted, and a null value throws, which turns the whole result into error.
                    if (kvType.GetType() == typeof(int) || kvType.GetType() == typeof(long) || kvType.GetType() == typeof(float) || kvType.GetType() == typeof(double))
                    {
                        WhereClause += QuoteIdentifier(item.Key) + "=" + item.Value;
                    }
                    else
                    {
                        // Doubling single quotes keeps a quote inside the value from ending the
                        // literal.
                        WhereClause += QuoteIdentifier(item.Key) + "= '" + item.Value.ToString().Replace("'", "''") + "'";
                    }
                }

                if (WhereClause == "")
                {
                    return "";
                }
                return WhereClause;
            }
            catch
            {

                return "error";
            }
        }

        /// <summary>
        /// Joins properties into an ORDER BY list: a value of desc in any letter case sorts
        /// descending, and anything else sorts ascending. For example, NAME=desc and ID=asc give
        /// [NAME]  DESC , [ID]. Null input, a null value or any failure returns error.
        /// </summary>
        public string generateOrderByClause(Object qString)
        {
            try
            {
                if (qString == null)
                {
                    return "error";
                }
                var jsonPayload = JsonConvert.SerializeObject(qString);

                var dictionary = JsonConvert.DeserializeObject<IDictionary<string, object>>(jsonPayload);


                string WhereClause = "";

                foreach (var item in dictionary)
                {
                    if (WhereClause != "")
                    {
                        WhereClause += " , ";
                    }

                    if (item.Value.ToString().ToUpper() == "DESC")
                    {
                        WhereClause += QuoteIdentifier(item.Key) + "  DESC";
                    }
                    else
                    {
                        WhereClause += QuoteIdentifier(item.Key) + "";
                    }
                }

                if (WhereClause == "")
                {
                    return "";
                }
                return WhereClause;
            }
            catch
            {

                return "error";
            }
        }
        /// <summary>
        /// Brackets each dot-separated part and doubles closing brackets, so dbo.a]b becomes
        /// [dbo].[a]]b] and schema-qualified names keep their parts.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return string.Join(".", name.Split('.').Select(p => "[" + p.Replace("]", "]]") + "]"));
        }

        /// <summary>
        /// ExecuteScalar yields null when the division has no default warehouse, and ToString on
        /// that null throws, so both no match and a query error return an empty string.
        /// </summary>
        public string GetDefaultWarehouse(string div)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    conn.Open();
                    return conn.ExecuteScalar("select NAME from RMD_WAREHOUSE where ISDEFAULT='T' and DIVISION=@DIVISION", new { DIVISION = div }).ToString();
                }
            }
            catch
            {

                return string.Empty;
            }
        }

        /// <summary>
        /// Inserts the warehouse named DefaultDeliveryWarehouse only when no row with that name
        /// exists. Fields not set on wh go in at their default values, and any error is swallowed,
        /// so callers get no signal of failure.
        /// </summary>
        public void CreateDefaultDeliveryWarehouse()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    conn.Open();
                    var b = conn.ExecuteScalar("select NAME from RMD_WAREHOUSE where NAME='DefaultDeliveryWarehouse'");
                    if (b == null)
                    {
                        var wh = new TWarehouse
                        {
                            NAME = "DefaultDeliveryWarehouse",
                            ISDEFAULT = false,
                            ISVIRTUAL = 1,
                            ISDELWARE = 1
                        };
                        conn.Execute("INSERT INTO RMD_WAREHOUSE(NAME,ADDRESS,PHONE,REMARKS,ISDEFAULT,IsAdjustment,AdjustmentAcc,ISVIRTUAL,VIRTUAL_PARENT,DIVISION,ISDELWARE,WID) VALUES(@NAME,@ADDRESS,@PHONE,@REMARKS,@ISDEFAULT,@IsAdjustment,@AdjustmentAcc,@ISVIRTUAL,@VIRTUAL_PARENT,@DIVISION,@ISDELWARE,@WID)",wh);
                    }

                }
            }
            catch 
            {

            }

        }
        /// <summary>
        /// Matches MemNo as a prefix of either MEMID or MOBILE and takes the first row; with
        /// several matches the row chosen depends on server order, since the query has no ORDER BY.
        /// </summary>
        public Customer GetMember(string MemNo, ConnectingUser conUser)
        {

            using (SqlConnection conn = new SqlConnection(ConnStr))
            {

                var mem = conn.Query<Customer>("SELECT MEMID MemberNo, Mobile MobileNo, (fname + ' ' + ISNULL(mname,'') + ' ' + ISNULL(lname,'')) as MemberName,isnull(schemeid,'') MemberScheme, reg_date,validity ExpiryDate,case when  validity < getdate() then 1 else 0 end as IsMemberExpired, ISNULL(SCOUNT,0) SCOUNT from MEMBERSHIP where MEMID like @MemNo + '%' OR MOBILE LIKE @MemNo + '%' ", new { MemNo }).FirstOrDefault();

                if (mem != null)
                {
                    // conUser is read only when a member was found. Points are total earned minus
                    // total redeemed in MEMGRADETRAN, and they are filled in only when
                    // GblMemberShipMode is 1.
                    if(conUser.systemsettings.GblMemberShipMode==1)
                    {
                        mem.PointRemaining = conn.ExecuteScalar<decimal>("select sum(MEMTOTPOINT)-SUM(MEMREDEEMPOINT) Point FROM MEMGRADETRAN WHERE MEMBERID=@MEMBERID", new { MEMBERID = mem.MemberNo });
                    }
                }


                return mem;
            }
        }

        /// <summary>
        /// The query compares CUSTID by equality with both MOBILENO and BARCODE and returns the
        /// first match or null.
        /// </summary>
        public TCustomerProfile GetCustomer(string CUSTID = "%", string CUSTMOBILE = "%", string CUSTNAME = "%")
        {
            using (SqlConnection conn = new SqlConnection(ConnStr))
            {
                return conn.Query<TCustomerProfile>("select CUSTID,CUSTNAME,ADDRESS,PANNO,PHONE,MOBILENO,CUSTACCOUNT,MEMBERNO, BARCODE from CustomerProfile where MOBILENO = @CUSTID OR BARCODE = @CUSTID", new { CUSTID }).FirstOrDefault();

            }

        }
    }
}
