/*
 * Keeps the till's working day and session rows, and maps voucher series codes to names, enum
 * values and prefixes. SessionStart makes sure an open DAYS row exists for the current division
 * and fiscal year, then opens a SESSION row for this terminal. SessionClose and DayClose later
 * stamp end dates on those rows, and GetTranID reads the open day back. The session methods all
 * read shared static state: DIVISION, CurFiscalYear, Terminal, CurUser and Session, so these must
 * be set before the first call. The rest are stateless helpers for series codes, barcode lookup,
 * the XOR text cipher, reflection-based table building and property copying.
 */
using Dapper;
using BelneRa.Core;
using BelneRa.Helper;
using BelneRa.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text;
using static Dapper.SqlMapper;
using static BelneRa.DataAccessLayer.GlobalClass;

namespace BelneRa.DataAccessLayer
{
    public static partial class GlobalClass
    {
        /// <summary>
        /// Runs two batches on one connection, and Dapper opens it for each call. The first batch
        /// yields one DAYSTARTID row in both cases. If no open day exists, it inserts one numbered
        /// MAX+1, or 1 for the first day of that division and fiscal year, and OUTPUTs it.
        /// Otherwise it selects the open day's id.
        /// </summary>
        public static void SessionStart()
        {
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                string DAYSTARTID = @"IF NOT EXISTS(
                    SELECT * FROM DAYS WHERE DAYSTARTDATE IS NOT NULL AND  DAYENDDATE  IS NULL AND DIVISION = @division AND PhiscalID = @phiscalId )
                    INSERT INTO DAYS (DAYSTARTID,DAYSTARTDATE,DIVISION,PhiscalID,DAYDATE)  OUTPUT INSERTED.DAYSTARTID
                    SELECT CASE WHEN ISNULL(MAX(DAYSTARTID),0) =0 THEN 1 ELSE MAX(DAYSTARTID) +1 END,GETDATE(), @division, @phiscalId,CONVERT(DATE, GETDATE()) 
                    FROM DAYS WHERE DIVISION = @division AND PhiscalID = @phiscalId 
                    ELSE SELECT DAYSTARTID FROM DAYS WHERE DAYSTARTDATE IS NOT NULL AND  DAYENDDATE  IS NULL AND DIVISION = @division AND PhiscalID = @phiscalId";


                // FirstOrDefault guards the session step, which runs only when the day batch
                // returned a row.
                dynamic query = conn.Query(DAYSTARTID, new { division = DIVISION, phiscalId = CurFiscalYear.PhiscalID }).FirstOrDefault();
                if (query != null)
                {
                    // The dynamic cast expects DAYSTARTID to come back as an int column.
                    int ST = (int)query.DAYSTARTID;
                    // If this terminal already has an open session, the SELECT result is discarded
                    // by Execute, so nothing changes. Otherwise a new session is inserted with
                    // ENTRYNO 0, HOST_NAME() as the computer and the day id from above. Its
                    // SessionID is MAX+1 over the whole Session table, not just this division, so
                    // ids run on across divisions.
                    string strSiteSession = @"if exists(
                            select * from session where division= @division and PhiscalID= @phiscalId and TerminalID= @terminal and sessionEndDate is null)
                            select * from session where division= @division and PhiscalID= @phiscalId and TerminalID= @terminal and sessionEndDate is null
                            else
                            INSERT INTO SESSION (SessionID,UserID,TerminalID,ComputerID,SessionStartDate, ENTRYNO,DIVISION,PhiscalID,DAYSTARTID ) SELECT ISNULL(MAX(Sessionid),0) +1, @uname, @terminal,HOST_NAME(), GETDATE(),  0, @division, @phiscalId 
                               , @dayStartId FROM Session";

                    conn.Execute(strSiteSession, new { division = DIVISION, phiscalId = CurFiscalYear.PhiscalID, terminal = Terminal, uname = CurUser.UNAME, dayStartId = ST });
                }

            }
        }
        public static void SessionClose()
        {
            // Closes only the session whose id is held in Session.SessionId. The row must also
            // belong to the current division and fiscal year, or the update matches nothing.
            int iSessionId = Session.SessionId;
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                conn.Execute("UPDATE SESSION SET SESSIONENDDATE = GETDATE(),SessionEndUser=@uname WHERE SESSIONID = @sessionId and DIVISION =@division AND PhiscalID=@phiscalId",
                    new { uname = CurUser.UNAME, sessionId = iSessionId, division = DIVISION, phiscalId = CurFiscalYear.PhiscalID });
            }
        }

        /// <summary>
        /// Same update as SessionClose, run on the caller's connection and transaction, so the
        /// session end commits or rolls back with the caller's other work.
        /// </summary>
        public static void SessionClose(SqlConnection conn, SqlTransaction tran)
        {
            int iSessionId = Session.SessionId;
            conn.Execute("UPDATE SESSION SET SESSIONENDDATE = GETDATE(),SessionEndUser=@uname WHERE SESSIONID = @sessionId and DIVISION =@division AND PhiscalID=@phiscalId",
                    new { uname = CurUser.UNAME, sessionId = iSessionId, division = DIVISION, phiscalId = CurFiscalYear.PhiscalID }, tran);
        }

        /// <summary>
        /// Closes the row with the highest SessionID in the table, whatever terminal it belongs to.
        /// If that row is in another division or fiscal year, the update matches nothing.
        /// </summary>
        public static void SessionForcelyClose()
        {
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                conn.Execute("UPDATE SESSION SET SESSIONENDDATE = GETDATE(),SessionEndUser=@uname WHERE SESSIONID = (SELECT ISNULL(MAX(Sessionid),0) FROM Session) AND DIVISION =@division AND PhiscalID=@phiscalId",
                    new { uname = CurUser.UNAME, division = DIVISION, phiscalId = CurFiscalYear.PhiscalID });
            }
        }

    

        /// <summary>
        /// Ends every open day of the current division and fiscal year. The next SessionStart will
        /// then insert a new DAYS row.
        /// </summary>
        public static void DayClose()
        {
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                conn.Execute("UPDATE DAYS SET DAYENDDATE=GETDATE() WHERE DIVISION =@division AND PhiscalID=@phiscalId AND DAYENDDATE IS  NULL",
                    new { division = DIVISION, phiscalId = CurFiscalYear.PhiscalID });
            }
        }

        /// <summary>
        /// Returns the DAYSTARTID of an open day for the current division and fiscal year, or 0
        /// when none is open. The query has no ORDER BY, so if several days are open, the row
        /// returned first is used.
        /// </summary>
        public static int GetTranID()
        {
            try
            {
                // Uses the shared CnnMain connection. The finally block closes it on every path,
                // including the early return and a thrown error.
                CnnMain.Open();
                // A null DIVISION or fiscal year is sent as an empty string, which matches no real
                // row and so gives 0.
                SqlDataReader dr1 = new SqlCommand("select daystartid,daystartdate from days where dayenddate is null and division = @division and PhiscalID = @phiscalId", CnnMain) { Parameters = { new SqlParameter("@division", DIVISION ?? ""), new SqlParameter("@phiscalId", (object)CurFiscalYear?.PhiscalID ?? "") } }.ExecuteReader();
                if (dr1.Read())
                {
                    return (int)dr1["daystartid"];
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CnnMain.Close();
            }
        }

        public static string GetVchrnoNo(string prefix, string voucherName, string division,ref string ChalanNo)
        {
            ChalanNo = "";
            return "VI1";
        }

        /// <summary>
        /// Builds the full voucher number by joining the parts with hyphens, e.g. Vno "SI12", Div1
        /// "MAIN", fiscalID "F1" gives "SI12-MAIN-F1". The first and third results are Vno
        /// unchanged.
        /// </summary>
        public static (string vno, string VCHRNO, string PBILL) CreateVchrno(string Vno, string Div1, string fiscalID)
        {
            string vno = "";
            string PBILL = "";
            string VCHRNO = "";

            vno = Vno;
            VCHRNO = Vno + "-" + Div1 + "-" + fiscalID;
            PBILL = Vno;
            return (vno, VCHRNO, PBILL);
        }

        /// <summary>
        /// Maps a two-letter series to the VNAME used in RMD_SEQUENCES, as GetLastEntryDate does.
        /// The match is case-sensitive, and an unknown series comes back unchanged, e.g. "XX" gives
        /// "XX".
        /// </summary>
        public static string getVname(string Series)
        {
            switch (Series)
            {
                case "AI":
                    return "AbbSumSales";
                case "SI":
                    return "Sales";
                case "TI":
                    return "VAT";
                case "PI":
                    return "Purchase";
                case "JV":
                    return "Journal";
                case "CN":
                    return "VatReturn";
                case "DN":
                    return "DebitNote";
                case "RE":
                    return "SALESREVERSE";
                case "IC":
                    return "ICSales";
                case "IR":
                    return "ICSReturn";
                case "IS":
                    return "Issue";
                case "DM":
                    return "StockSettlement";
                case "SA":
                    return "Stockadjustment";
                case "RC":
                    return "Receipe";
                case "TR":
                    return "BTransferIn";
                case "TO":
                    return "BranchTransfer";
                case "DL":
                    return "Delivery";
                case "DR":
                    return "DReturn";
                case "PV":
                    return "EXPENSE";
                case "RV":
                    return "INCOME";
                case "SO":
                    return "SalesOrder";
                case "PO":
                    return "SupplierOrder";
                case "OB":
                    return "AcOPBill";
                case "AO":
                    return "PartyOB";
                case "OP":
                    return "OPBILL";
                case "GN":
                    return "GoodsReceived";
                case "ES":
                    return "Estimate";
                case "PP":
                    return "PerformaInvoice";
                case "SS":
                    return "StockSample";
                case "BT":
                    return "BatchIDTransfer";
                default:
                    return Series;
            }
        }

        public static VoucherTypeEnum GetVoucherType(string vtype)
        {
            // Upper-cases first, so "si" and "SI" both give Sales. A null vtype throws here rather
            // than reaching the default.
            switch (vtype.ToUpper())
            {
                case "AI":
                    return VoucherTypeEnum.SalesAbbr;
                case "SI":
                    return VoucherTypeEnum.Sales;
                case "PI":
                    return VoucherTypeEnum.Purchase;
                case "IS":
                    return VoucherTypeEnum.Issue;
                case "IC":
                    return VoucherTypeEnum.ICSales;
                case "DM":
                    return VoucherTypeEnum.StockSettlementIn;
                case "SA":
                    return VoucherTypeEnum.Stockadjustment;
                case "RC":
                    return VoucherTypeEnum.Receipe;
                case "TR":
                    return VoucherTypeEnum.BranchTransferIn;
                case "TO":
                    return VoucherTypeEnum.BranchTransferOut;
                case "DL":
                    return VoucherTypeEnum.Delivery;
                case "DR":
                    return VoucherTypeEnum.DeliveryReturn;
                case "TI":
                    return VoucherTypeEnum.VAT;
                case "CN":
                    return VoucherTypeEnum.VatReturn;
                case "DN":
                    return VoucherTypeEnum.DebitNote;
                case "PV":
                    return VoucherTypeEnum.Expense;
                case "RV":
                    return VoucherTypeEnum.Income;
                case "JV":
                    return VoucherTypeEnum.Journal;
                case "SO":
                    return VoucherTypeEnum.SalesOrder;
                case "PO":
                    return VoucherTypeEnum.SupplierOrder;
                case "OB":
                    return VoucherTypeEnum.AcOPBill;
                case "AO":
                    return VoucherTypeEnum.PartyOB;
                case "OP":
                    return VoucherTypeEnum.OPBILL;
                case "RQ":
                    return VoucherTypeEnum.PURCHASEREQSQ;
                case "RE":
                    return VoucherTypeEnum.Reverse;
                case "SR":
                    return VoucherTypeEnum.SalesReturn;
                case "PR":
                    return VoucherTypeEnum.PurchaseReturn;
                case "RD":
                    return VoucherTypeEnum.JobWorkIssue;
                case "GR":
                    return VoucherTypeEnum.GoodsReceived;
                case "ES":
                    return VoucherTypeEnum.Estimate;
                case "AC":
                    return VoucherTypeEnum.Addtionalcost;
                case "ZS":
                    return VoucherTypeEnum.zSales;
                case "PX":
                    return VoucherTypeEnum.PosTransfer;
                case "RR":
                    return VoucherTypeEnum.ICReturn2;
                // Two codes share one value here: "DX" and "ZD" both give DebitNoteMatching.
                case "DX":
                case "ZD":
                    return VoucherTypeEnum.DebitNoteMatching;
                case "PP":
                    return VoucherTypeEnum.PerformaSales;
                case "RI":
                    return VoucherTypeEnum.RoyaltyInvoice;
                case "CE":
                    return VoucherTypeEnum.CNCExpense;
                case "PQ":
                    return VoucherTypeEnum.PurchaseOrderQsq;
                case "QT":
                    return VoucherTypeEnum.SaleQuotation;
                case "RP":
                    return VoucherTypeEnum.RoyaltyPayable;
                case "PD":
                    return VoucherTypeEnum.PurchaseDebitNote;
                case "IR":
                    return VoucherTypeEnum.ICSReturn;
                case "BA":
                    return VoucherTypeEnum.BatchIdTransfer;
                // "SS" gives Issue, the same as "IS".
                case "SS":
                    return VoucherTypeEnum.Issue;
                case "DD":
                    return VoucherTypeEnum.DDQRoyalty;
                case "DQ":
                    return VoucherTypeEnum.StockEntrFIFOQ;
                // Any code not listed, including an empty string, gives VoucherTypeEnum.Default.
                default:
                    return VoucherTypeEnum.Default;
            }
        }
        /// <summary>
        /// Mostly the reverse of GetVoucherType, but not an exact round trip. DebitNoteMatching
        /// gives "ZD", Issue gives "IS" and StockEntrFIFO gives "SS". ICReturn gives "IR", while
        /// "IR" parses to ICSReturn, and both AcOPBill and AcOPBill1 give "OB".
        /// </summary>
        public static string GetVoucherDefaultPrefix(VoucherTypeEnum vouchertype)
        {
            switch (vouchertype)
            {
                case VoucherTypeEnum.SalesAbbr:
                    return "AI";
                case VoucherTypeEnum.Sales:
                    return "SI";
                case VoucherTypeEnum.SalesReturn:
                    return "SR";
                case VoucherTypeEnum.Purchase:
                    return "PI";
                case VoucherTypeEnum.PurchaseReturn:
                    return "PR";
                case VoucherTypeEnum.Issue:
                    return "IS";
                case VoucherTypeEnum.StockSettlementIn:
                    return "DM";
                case VoucherTypeEnum.Stockadjustment:
                    return "SA";
                case VoucherTypeEnum.Receipe:
                    return "RC";
                case VoucherTypeEnum.BranchTransferIn:
                    return "TR";
                case VoucherTypeEnum.BranchTransferOut:
                    return "TO";
                case VoucherTypeEnum.Delivery:
                    return "DL";
                case VoucherTypeEnum.DeliveryReturn:
                    return "DR";
                case VoucherTypeEnum.VAT:
                    return "TI";
                case VoucherTypeEnum.VatReturn:
                    return "CN";
                case VoucherTypeEnum.DebitNote:
                    return "DN";
                case VoucherTypeEnum.Expense:
                    return "PV";
                case VoucherTypeEnum.Income:
                    return "RV";
                case VoucherTypeEnum.Journal:
                    return "JV";
                case VoucherTypeEnum.SalesOrder:
                    return "SO";
                case VoucherTypeEnum.SupplierOrder:
                    return "PO";
                case VoucherTypeEnum.AcOPBill:
                    return "OB";
                case VoucherTypeEnum.PartyOB:
                    return "AO";
                case VoucherTypeEnum.OPBILL:
                    return "OP";
                case VoucherTypeEnum.AcOPBill1:
                    return "OB";
                case VoucherTypeEnum.ICSales:
                    return "IC";
                case VoucherTypeEnum.ICReturn:
                    return "IR";
                case VoucherTypeEnum.zSales:
                    return "ZS";
                case VoucherTypeEnum.GoodsReceived:
                    return "GR";
                case VoucherTypeEnum.Addtionalcost:
                    return "AC";
                case VoucherTypeEnum.ICReturn2:
                    return "RR";
                case VoucherTypeEnum.PosTransfer:
                    return "PX";
                case VoucherTypeEnum.DebitNoteMatching:
                    return "ZD";
                case VoucherTypeEnum.PerformaSales:
                    return "PP";
                case VoucherTypeEnum.ProjectSales:
                    return "PC";
                case VoucherTypeEnum.BatchIdTransfer:
                    return "BA";
                case VoucherTypeEnum.PurchaseOrderQsq:
                    return "PQ";
                case VoucherTypeEnum.StockEntrFIFO:
                    return "SS";
                case VoucherTypeEnum.DDQRoyalty:
                    return "DD";
                case VoucherTypeEnum.StockEntrFIFOQ:
                    return "DQ";



                // Types with no prefix of their own, such as StockReceive, get an empty string.
                default:
                    return "";
            }
        }
        /// <summary>
        /// Returns the type's prefix (LUT), its upper-case name (Vname), the alias and a related
        /// enum value (vtype). For example, Sales with no VCHRNO gives ("SI", "SALES", "SI",
        /// zSales). Unlisted types give an empty Vname and vtype Default.
        /// </summary>
        public static (string LUT, string Vname, string VAlias,VoucherTypeEnum vtype) GetDefaultVoucherName(VoucherTypeEnum vouchertype, string VCHRNO = "")
        {
            string Vname = "";
            string VAlias = "";
            string LUT = "";
            VoucherTypeEnum vtype=VoucherTypeEnum.Default;   
            switch (vouchertype)
            {
                case VoucherTypeEnum.Sales:
                    Vname = "SALES";
                    vtype = VoucherTypeEnum.zSales;
                    break;

                case VoucherTypeEnum.SalesReturn:
                    Vname = "SALESRETURN";
                    vtype=VoucherTypeEnum.ExportCreditNote;
                    break;

                case VoucherTypeEnum.Purchase:
                    Vname = "PURCHASE";
                    vtype = VoucherTypeEnum.PosTransfer;
                    break;

                case VoucherTypeEnum.PurchaseReturn:
                    Vname = "PURCHASERETURN";
                    vtype = VoucherTypeEnum.ExportDebitNote;
                    break;
                // Cases that set only Vname leave vtype at Default.
                case VoucherTypeEnum.Issue:
                    Vname = "STOCKISSUE";
                    break;

                case VoucherTypeEnum.StockReceive:
                    Vname = "STOCKRECEIVE";
                    break;

                case VoucherTypeEnum.StockSettlementIn:
                    Vname = "STOCKSETTLEMENT";
                    break;

                case VoucherTypeEnum.Stockadjustment:
                    Vname = "STOCKADJUSTMENT";
                    break;

                case VoucherTypeEnum.Receipe:
                    Vname = "RECEIPE";
                    break;

                case VoucherTypeEnum.BranchTransferIn:
                    Vname = "BRANCHTRANSFERIN";
                    vtype = VoucherTypeEnum.TaxInvoice;
                    break;

                case VoucherTypeEnum.BranchTransferOut:
                    Vname = "BRANCHTRANSFEROUT";
                    vtype = VoucherTypeEnum.CreditNote;
                    break;

                case VoucherTypeEnum.Delivery:
                    Vname = "DELIVERY";
                    vtype = VoucherTypeEnum.JobWorkIssue;
                    break;

                case VoucherTypeEnum.DeliveryReturn:
                    Vname = "DELIVERYRETURN";
                    vtype = VoucherTypeEnum.DeliveryReturnNote;
                    break;

                case VoucherTypeEnum.VAT:
                    Vname = "TAXINVOICE";
                    vtype = VoucherTypeEnum.Reverse;
                    break;

                case VoucherTypeEnum.VatReturn:
                    Vname = "CREDITNOTE";
                    vtype = VoucherTypeEnum.ICReturn2;
                    break;

                case VoucherTypeEnum.DebitNote:
                    Vname = "DEBITNOTE";
                    vtype = VoucherTypeEnum.DebitNoteMatching;
                    break;

                case VoucherTypeEnum.Expense:
                    Vname = "PAYMENTVOUCHER";
                    vtype = VoucherTypeEnum.PaymentVoucher;
                    break;

                case VoucherTypeEnum.Income:
                    Vname = "RECEIVEVOUCHER";
                    vtype = VoucherTypeEnum.ReceiptVoucher;
                    break;

                case VoucherTypeEnum.Journal:
                    Vname = "JOURNAL";
                    break;

                case VoucherTypeEnum.SalesOrder:
                    Vname = "SALESORDER";
                    break;

                case VoucherTypeEnum.SupplierOrder:
                    Vname = "PURCHASEORDER";
                    break;

                case VoucherTypeEnum.AcOPBill:
                    Vname = "ACCOUNTOPENINGBALANCE";
                    vtype = VoucherTypeEnum.AccountOpeningBalance;
                    break;

                case VoucherTypeEnum.PartyOB:
                    Vname = "PARTYOPENINGBALANCE";
                    vtype = VoucherTypeEnum.PartyOpeningBalance;
                    break;

                case VoucherTypeEnum.OPBILL:
                    Vname = "OPENINGSTOCKBALANCE";
                    vtype = VoucherTypeEnum.OpeningStockBalance;
                    break;

                case VoucherTypeEnum.GoodsReceived:
                    Vname = "GOODSRECEIVED";
                    vtype = VoucherTypeEnum.GoodsReceivedNote;
                    break;

                case VoucherTypeEnum.Addtionalcost:
                    Vname = "ADDTIONALCOST";
                    vtype = VoucherTypeEnum.AdditionalCostVoucher;
                    break;

                case VoucherTypeEnum.PerformaSales:
                    Vname = "PerformaSales";
                    LUT = "PP";
                    break;

                default:
                    Vname = "";
                    break;
            }
            // LUT always comes from GetVoucherDefaultPrefix, so the value set in the PerformaSales
            // case is replaced here by the same "PP".
            LUT = GetVoucherDefaultPrefix(vouchertype);


            if (string.IsNullOrEmpty(VCHRNO))
            {
                // With no voucher number, the alias is the prefix, which is empty for types
                // GetVoucherDefaultPrefix does not list.
                VAlias = LUT;
              
            }
            else
            {
                // Otherwise the alias is the number's first two characters, e.g. "TI55-MAIN-F1"
                // gives "TI". A VCHRNO of one character throws ArgumentOutOfRangeException.
                VAlias = VCHRNO.Substring(0, 2);
            }

          

            return (LUT, Vname, VAlias,vtype);
        }
        public static List<TMenuitem> GetItemsFromBarcode(string Barcode)
        {
            // Collects the item codes of every barcode entry that exactly equals Barcode. One
            // barcode may map to several items.
            List<string> bcodes = StaticCollection.BarcodeList.Where(x => x.BCODE == Barcode).Select(y => y.MCODE).ToList();
            List<TMenuitem> mp = new List<TMenuitem>();
            // Returns the products whose MCODE is among those codes, each product once. An unknown
            // barcode gives an empty list.
            if (bcodes != null)
                mp = StaticCollection.ProductList.Where(x => bcodes.Contains(x.MCODE)).ToList();
            return mp;
        }

        /// <summary>
        /// Looks up the sequence row through getVname, so prefix "SI" reads the "Sales" row. A
        /// missing row or a NULL date both give today's date.
        /// </summary>
        public static DateTime GetLastEntryDate(string prefix, string division, string phiscalid)
        {

            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                string strDateqry = "SELECT LastTransactionDate from RMD_SEQUENCES WHERE VNAME = @vname AND DIVISION = @division AND PHISCALID = @phiscalid";
                // ExecuteScalar takes the first column of the first row if several rows match.
                object strDateObj= conn.ExecuteScalar(strDateqry, new {vname = getVname(prefix),division=division,phiscalid=phiscalid});
                if (strDateObj == null || strDateObj == DBNull.Value)
                {
                    return DateTime.Today;
                }
                else
                {
                    return (DateTime)strDateObj;
                }
            }

        }

        /// <summary>
        /// The event is static, so the sender passed to handlers is null.
        /// </summary>
        private static void OnStaticPropertyChanged(string propertyName)
        {
            if (StaticPropertyChanged != null)
                StaticPropertyChanged(null, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Each character is XORed with a key character, one byte from Encoding.Default each. The
        /// key index is i % Key.Length, so with an 8-character key the first text character uses
        /// key index 1 and the eighth uses index 0. For ASCII text and key, XOR makes the same call
        /// with the same key turn the output back into the input.
        /// </summary>
        public static String Encrypt(String txtValue, String Key = "WelvaRex")
        {
            int i;
            String ch, key1;
            String OutputTxt = "";
            int j1 = 1;
            // An empty txtValue returns an empty string. A null txtValue, or an empty Key (modulo
            // by zero), throws.
            for (i = 1; i <= Convert.ToInt32(txtValue.Length); i++)
            {
                ch = txtValue.Substring(i - 1, 1);
                j1 = i % Key.Length;
                // Substring from j1 leaves the key character at index j1 first, and only that
                // first byte is used below.
                key1 = Key.Substring(j1);

                byte j = System.Text.Encoding.Default.GetBytes(ch)[0];
                byte k = System.Text.Encoding.Default.GetBytes(key1)[0];
                int l = j ^ k;

                OutputTxt = OutputTxt + System.Convert.ToChar(l).ToString();
            }
            return OutputTxt;
        }
        /// <summary>
        /// Same as the overload below, then names the table, e.g. for use in a DataSet.
        /// </summary>
        public static DataTable ToDataTable<T>(this IEnumerable<T> collection, string tableName)
        {
            DataTable tbl = ToDataTable(collection);
            tbl.TableName = tableName;
            return tbl;
        }

        /// <summary>
        /// Adds one column per public property of T, in reflection order, then one row per item. An
        /// empty collection gives a table with columns but no rows.
        /// </summary>
        public static DataTable ToDataTable<T>(this IEnumerable<T> collection)
        {
            DataTable dt = new DataTable();

            PropertyInfo[] pProperties = typeof(T).GetProperties();

            foreach (PropertyInfo prop in pProperties)
            {
                // Nullable types are unwrapped because DataColumn cannot take them. An int?
                // property becomes an int column, and null values are stored as DBNull.
                dt.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }

            foreach (T item in collection)
            {
                DataRow dr = dt.NewRow();

                dr.BeginEdit();
                foreach (PropertyInfo prop in pProperties)
                {
                    dr[prop.Name] = prop.GetValue(item, null) ?? DBNull.Value;
                }
                dr.EndEdit();
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Copies every property of source into Destination by name and returns Destination. A null
        /// source returns default(T) and leaves Destination untouched.
        /// </summary>
        public static T CopyPropertyValues<T>(T source,T Destination)
        {
            if (source == null)
            {
                return default(T);
            }

            foreach (var prop in source.GetType().GetProperties())
            {
                try
                {
                    object so = prop.GetValue(source);
                    // Nested objects with properties of their own, outside the System namespace
                    // and not collections, are copied into the object Destination already holds,
                    // not replaced. Strings, primitives and collections fall to the else branch,
                    // so collections are assigned by reference.
                    if (so != null && so.GetType().GetProperties().Count()>0 && so.GetType().Namespace!="System" && !(so is System.Collections.IEnumerable))
                    {
                        CopyPropertyValues(so, Destination.GetType().GetProperty(prop.Name).GetValue(Destination));
              
        }
                    else if (prop.CanWrite)
                    {
                        // The property is looked up on Destination by name. If it is missing,
                        // read-only there, or its nested object is null, the exception is caught
                        // below and only that property is skipped.
                        Destination.GetType().GetProperty(prop.Name).SetValue(Destination, so);

                    }

                }
                catch (Exception)
                {
                  
                }
            }

            return Destination;
        }


        /// <summary>
        /// Returns the name of the single warehouse flagged Isdelware. No flagged row, or a NULL
        /// name, gives an empty string.
        /// </summary>
        public static string getDeliveryWarehouse()
        {
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                string qry = "select  Name from rmd_warehouse where Isdelware=1";
                // SingleOrDefault throws if more than one warehouse has the flag.
                string cmd = conn.Query<string>(qry).SingleOrDefault();
                if (cmd != null)
                {
                    return cmd;
                }
                else { return ""; }
            }
        }

        

        
    }
}
