/*
 * Reads saved vouchers and their lines from SQL Server through Dapper, updates posting and status
 * flags, logs prints, and checks stock before a save. Most methods open their own SqlConnection
 * from ConnStr and close it on return. The posting, status and transaction-line methods read their
 * keys from the shared Main voucher, so Main must be loaded before they are called. The per-line
 * stock checks instead run on the caller's open transaction, so they see rows written earlier in
 * that same save. Each stock check compares quantity in minus quantity out against the line's
 * Quantity.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace BelneRa.BusinessModels
{

    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        #region ============ ( Retrive Transaction From Database ) ============
        /// <summary>
        /// Uses the caller's connection and joins each product line to its barcode row on both
        /// MCODE and BARCODE. The column aliases (color, Quantity, Volume, IEMI1, IEMI2) are what
        /// map the values onto ProductDetail properties. Any exception is swallowed and null is
        /// returned, so callers must handle null as well as an empty sequence.
        /// </summary>
        public IEnumerable<ProductDetail> GetProductDetails(IDbConnection conn, string vchrno)
       {
            try
            {
                
                string query = "SELECT PD.VCHRNO, PD.MCODE, BD.color,PD.REALQTY_IN Quantity, BD.SIZE Volume,BD.BARCODE IEMI1,BD.VEHICLECHASISNO IEMI2, SNO " +
                               "FROM RMD_TRNPROD_DETAIL PD JOIN BARCODE_DETAIL BD ON PD.MCODE = BD.MCODE AND PD.BARCODE = BD.BARCODE " +
                               "WHERE PD.VCHRNO = @VCHRNO";
                return conn.Query<ProductDetail>(query, new { VCHRNO = vchrno });
                
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Runs one productwiseunit query per line on a single connection and replaces each line's
        /// Product.AlternateUnits in place. The same list is returned. If any step throws, such as
        /// a line whose Product is null, the whole call returns null and lines already updated stay
        /// changed.
        /// </summary>
        public List<TrnProd> GetProductAlternateUnit(List<TrnProd> prodList)
        {
            try
            {
                using (var conn = new SqlConnection(ConnStr))
                {
                    foreach (var item in prodList)
                    {
                        string query = @"select  UNIT ALTUNIT,PRATE_A,RATE_A,CONFACTOR,ISDEFAULTPUNIT,ISBASEUNIT,MCODE 
                                        from productwiseunit where mcode = @MCODE ";

                       var alternateUnits=  conn.Query<AlternateUnit>(query, new { MCODE = item.MCODE }).ToList();

                       item.Product.AlternateUnits = new ObservableCollection<AlternateUnit>(alternateUnits);
                    }
                    return prodList;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns only the key columns of the first voucher whose REFORDBILL equals the request
        /// number, or null when none matches.
        /// </summary>
        public TrnMainBaseModel GetTransactionByRefNo(string request_no)
        {
            using (var conn = new SqlConnection(ConnStr))
            {
                string query = "SELECT VCHRNO, DIVISION, PhiscalID FROM RMD_TRNMAIN WHERE REFORDBILL = @REFORDBILL";
                return conn.Query<TrnMainBaseModel>(query, new { REFORDBILL = request_no }).FirstOrDefault();
            }
        }
        /// <summary>
        /// The transaction table name comes from TransactionTableResolver for the voucher type and
        /// conUser and is joined into the SQL text. Only the filter values are passed as
        /// parameters. Rows are filtered by Main's VCHRNO, DIVISION and PhiscalID, and the account
        /// code and name come from the RMD_ACLIST join.
        /// </summary>
        public IEnumerable<TrnTran> GetTranList(VoucherTypeEnum vt)
        {
            string tran = TransactionTableResolver.GetPrimaryTran(vt,conUser);

            using (var conn = new SqlConnection(ConnStr))
            {
                string query = @"select TT.VCHRNO, TT.CHALANNO, TT.DIVISION, TT.A_ACID, TT.DRAMNT, 
                                    TT.CRAMNT, TT.NARATION, TT.TOACID, TT.NARATION1, TT.CHEQUENO, TT.CHEQUEDATE, TT.FCURRENCY,
                                    TT.FCURAMOUNT, TT.COSTCENTER, TT.PHISCALID, TT.SNO, A.ACCODE, A.ACNAME from " + tran + " TT "
                             +"JOIN RMD_ACLIST A ON TT.A_ACID = A.ACID WHERE VCHRNO = @VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PhiscalID";

                return conn.Query<TrnTran>(query, new { VCHRNO = Main.VCHRNO, DIVISION = Main.DIVISION, PhiscalID = Main.PhiscalID });
            }
        }
        /// <summary>
        /// Looks up each line's account in the in-memory StaticCollection.AllAccountList by A_ACID.
        /// A line whose account is not in that list gets a null AccountItem.
        /// </summary>
        private void FillAccountDetailInTran(ObservableCollection<TrnTran> Tranlist)
        {
            foreach (TrnTran tran in Tranlist)
            {
                tran.AccountItem = StaticCollection.AllAccountList.Where(x => x.ACID == tran.A_ACID).FirstOrDefault();
            }
        }
        /// <summary>
        /// Main is passed whole as the parameter object, so STAMP and the three key values are
        /// taken from its properties. Success means exactly one row changed. Zero rows, or more
        /// than one, returns false.
        /// </summary>
        public bool PostVoucher()
        {
            try
            {
                using (var conn = new SqlConnection(ConnStr))
                {
                    string query = $"UPDATE RMD_TRNMAIN SET POST = 1,STAMP=@STAMP WHERE VCHRNO = @VCHRNO AND DIVISION = @DIVISION AND PhiscalID = @PhiscalID";
                    return conn.Execute(query, Main) == 1;
                }
            }
            catch (Exception ex)
            { throw ex; }
        }
        /// <summary>
        /// An empty status string returns 0 without touching the database. The JSON input is used
        /// only to pick which RMD_VSTATUS row to update. The text actually stored is new JSON built
        /// from Main's VoucherType, VCHRNO, DIVISION and PhiscalID, and STAMP also comes from Main.
        /// Returns the number of rows updated.
        /// </summary>
        public virtual int UpdateVoucherStatusToDatabase(string constring, string VoucherStatus)
        {
            try
            {
                using (var conn = new SqlConnection(constring))
                {
                    if (string.IsNullOrEmpty(VoucherStatus)) return 0;
                    // VoucherType is deserialized here and passed below, but the update statement
                    // uses only VCHRNO, DIVISION and PhiscalID from it.
                    VoucherStatus voucherStatus = JsonConvert.DeserializeObject<VoucherStatus>(VoucherStatus);
                    string vchstatus = JsonConvert.SerializeObject(new {
                        Main.VoucherType,
                        Main.VCHRNO,
                        Main.DIVISION,
                        Main.PhiscalID });
                    string query = "update RMD_VSTATUS set voucherstatus= @VoucherStatus, STATUS = 1,STAMP=@STAMP where vchrno=@VCHRNO and division =@DIVISION and phiscalid=@PhiscalID";
                    return conn.Execute(query, new { 
                        voucherStatus.VoucherType,
                        voucherStatus.VCHRNO,
                        voucherStatus.DIVISION,
                        voucherStatus.PhiscalID,
                        VoucherStatus= vchstatus,
                        Main.STAMP
                    });

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// A null list returns 0. The keys are loaded into a session temp table and RMD_VSTATUS is
        /// updated through a join, so every matched row receives the same status JSON built from
        /// Main.
        /// </summary>
        public virtual int UpdateMultiVoucherStatusToDatabase(string constring,List<VoucherStatus> vchrlist)
        {
            try
            {
                if (vchrlist == null) return 0;
                using (var conn = new SqlConnection(constring))
                {
                    // The connection is opened explicitly so that the create, insert and update
                    // run in one session. #VOUCHERLIST exists only for that session.
                    conn.Open();
                    string createquery = "create table #VOUCHERLIST (VCHRNO VARCHAR(25),DIVISION VARCHAR(10),PHISCALID VARCHAR(20))";
                    string insertquery = "INSERT INTO #VOUCHERLIST VALUES(@VCHRNO,@DIVISION,@PHISCALID)";
                    conn.Execute(createquery);
                    // Dapper runs this insert once for each element of the list.
                    conn.Execute(insertquery, vchrlist);
                    string tempquery = "update A set A.voucherstatus=@vchrstatus, STATUS = 1,STAMP=@STAMP " +
                        "FROM RMD_VSTATUS A INNER JOIN #VOUCHERLIST B " +
                        "ON A.vchrno=B.VCHRNO and A.division =B.DIVISION and A.phiscalid=B.PhiscalID";
                    string vchstatus = JsonConvert.SerializeObject(new
                    {
                        Main.VoucherType,
                        Main.VCHRNO,
                        Main.DIVISION,
                        Main.PhiscalID
                    });
                    return conn.Execute(tempquery, new
                    {
                        vchrstatus= vchstatus,
                        Main.STAMP
                    });
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// When date is empty the TRNDATE filter is left out and the balance covers all dates.
        /// Otherwise only rows dated on or before date count. The result is total debits minus
        /// total credits for the one ACID found by ACCODE.
        /// </summary>
        public decimal getBalance(string accode, string date)
        {
            string andate = string.Empty;
            if (!string.IsNullOrEmpty(date))
            {
                andate = "TM.TRNDATE <= @TRNDATE AND";
            }
            using (var conn = new SqlConnection(ConnStr))
            {
                string query = @"SELECT SUM(DRAMNT - CRAMNT) FROM RMD_TRNTRAN TT JOIN RMD_TRNMAIN TM
										ON TT.VCHRNO = TM.VCHRNO AND TT.DIVISION = TM.DIVISION AND TT.PHISCALID = TM.PHISCALID 
										WHERE " + andate + " A_ACID = (SELECT ACID FROM RMD_ACLIST WHERE ACCODE = @ACCODE)";
                return conn.ExecuteScalar<decimal>(query, new { TRNDATE = date, ACCODE = accode });
            }
        }
        #endregion

        #region ============ ( Validation ) ============
        
        /// <summary>
        /// Returns the first JobLevel row whose levelid matches, or null.
        /// </summary>
        public JobLevel getJobLevel(string max_job_level)
        {
            using (var conn = new SqlConnection(ConnStr))
            {
                string query = "SELECT * from JobLevel WHERE levelid = @levelid";
                return conn.Query<JobLevel>(query, new { levelid = max_job_level }).FirstOrDefault();
            }
        }
        /// <summary>
        /// Builds a print result in steps. First comes the company header, then the voucher main
        /// row, its product lines and its ACCTRAN lines. If there are no ACCTRAN lines, only the
        /// header is returned, and if there is no header row the method returns null. A voucher
        /// number whose first two letters are PO is read from the order tables. Any other number is
        /// looked up in RMD_TRNMAIN, then INVMAIN, then ACCMAIN.
        /// </summary>
        public ResultToPrint getSavedVoucher(string vchrno,string division ,string phiscalid)
        {
            using (var conn = new SqlConnection(ConnStr))
            {
                // If the setting DivisionWiseSalesBillNo is 0, the header is the first COMPANY
                // row. Otherwise the company is paired with the division whose INITIAL matches.
                // The address then becomes "division name, division address", or just the division
                // address when the name is empty.
                string billingmode = @"declare @billingMode tinyint;
                        select @billingMode=DivisionWiseSalesBillNo from setting;
                        if @billingMode=0
                        begin
	                        SELECT  TOP 1 NAME COMPANYNAME, ADDRESS COMPANYADDRESS, TELA,TELB,VAT,EMAIL FROM COMPANY
                        end
                        else
                        begin
	                        SELECT TOP 1 A.NAME COMPANYNAME, CASE WHEN ISNULL(B.COMNAME,'') ='' THEN ISNULL(B.COMADD,'') ELSE  B.COMNAME +  ', ' + ISNULL(B.COMADD,'') END AS COMPANYADDRESS,
	                        A.TELA,A.TELB,A.VAT,A.EMAIL FROM COMPANY A CROSS JOIN DIVISION B WHERE  B.INITIAL= @DIVISION
                        end";

                ResultToPrint result = conn.Query<ResultToPrint>(billingmode, new { DIVISION = division }).FirstOrDefault();

                TTrnMain trnmain = new TTrnMain();

                if (vchrno.Substring(0, 2) == "PO")
                {
                   string orderquery = @"SELECT VCHRNO,DIVISION,CHALANNO,TRNDATE,BSDATE,TRNTIME,TOTAMNT,DCAMNT,DCRATE,VATAMNT,NETAMNT,ADVANCE,TRNMODE,TRNUSER,DELIVERYDATE,DELIVERYTIME,INDDIS,TRNAC,REMARKS,POST,POSTUSER,FPOSTUSER,EditUser,EDITED,Edate,PhiscalID,STAMP, LEFT(VCHRNO,2) VoucherAbbName FROM RMD_ORDERMAIN 
               WHERE VCHRNO=@VCHRNO AND DIVISION=@DIVISION AND PHISCALID=@PHISCALID";
                    trnmain = conn.QueryFirstOrDefault<TTrnMain>(orderquery, new { VCHRNO = vchrno, DIVISION = division, PHISCALID = phiscalid });
                }
                else
                {
                    string trnmainColumns = @"VCHRNO,DIVISION,CHALANNO,TRNDATE,BSDATE,TRNTIME,TOTAMNT,DCAMNT,DCRATE,VATAMNT,NETAMNT,ADVANCE,TRNMODE,BILLTO,BILLTOADD,TRNUSER,VATBILL,DELIVERYDATE,DELIVERYTIME,ORDERS,REFORDBILL,INDDIS,CREBATE,CREDIT,DUEDATE,TRNAC,PARAC,PARTRNAMNT,RETTO,REFBILL,CHEQUENO,CHEQUEDATE,REMARKS,POST,POSTUSER,FPOSTUSER,TERMINAL,SHIFT,EXPORT,CHOLDER,CARDNO,EditUser,MEMBERNO,MEMBERNAME,EDITED,TAXABLE,NONTAXABLE,VMODE,BILLTOTEL,BILLTOMOB,TRN_DATE,BS_DATE,STAX,TOTALCASH,TOTALCREDIT,TOTALCREDITCARD,TOTALGIFTVOUCHER,TENDER,CHANGE,CardTranID,ReturnVchrID,TranID,VoucherStatus,VoucherType as VoucherAbbName,PRESCRIBEBY,DISPENSEBY,RECEIVEBY,Edate,STATUS,CONFIRMEDBY,CONFIRMEDTIME,PhiscalID,STAMP,ROUNDOFF,Customer_Count,DBUSER,HOSTID,VNUM,TOTALREBATE,DISVALUE,STAXVALUE,TOTALFLATDISCOUNT,TOTALINDDISCOUNT,TOTALLOYALTY,TOTALPROMOTION,NETWITHOUTROUNDOFF,COSTCENTER,guid,JOBNO,MWAREHOUSE,POSTID";
                    // Checks the tables in order and reads from the first one holding the key, so
                    // a voucher in RMD_TRNMAIN is never read from INVMAIN or ACCMAIN. ACCMAIN is
                    // queried without an existence check and may return no row, which leaves
                    // trnmain null.
                    string acctranquery = $@"IF EXISTS (SELECT vchrno FROM RMD_TRNMAIN A WHERE A.VCHRNO =@VCHRNO AND A.DIVISION =@DIVISION AND A.PHISCALID=@PHISCALID)
	                    SELECT {trnmainColumns} FROM RMD_TRNMAIN A WHERE A.VCHRNO =@VCHRNO AND A.DIVISION =@DIVISION AND A.PHISCALID=@PHISCALID
                    ELSE IF EXISTS (SELECT vchrno FROM INVMAIN A WHERE A.VCHRNO =@VCHRNO AND A.DIVISION =@DIVISION AND A.PHISCALID=@PHISCALID)
	                    SELECT {trnmainColumns} FROM INVMAIN A WHERE A.VCHRNO =@VCHRNO AND A.DIVISION =@DIVISION AND A.PHISCALID=@PHISCALID
                    ELSE 
	                    SELECT {trnmainColumns} FROM ACCMAIN A WHERE A.VCHRNO =@VCHRNO AND A.DIVISION =@DIVISION AND A.PHISCALID=@PHISCALID	
                    ";

                    trnmain = conn.Query<TTrnMain>(acctranquery, new { VCHRNO = vchrno, DIVISION = division, PhiscalID = phiscalid }).FirstOrDefault();
                }

                string tranprodname = string.Empty;

                if (vchrno.Substring(0, 2) == "PO")
                {
                    // Order lines flagged as additional rows (ADDTIONALROW not 0) are excluded. A
                    // null flag counts as 0.
                    tranprodname = @"Select A.[VCHRNO], A.[DIVISION], A.[MCODE], A.[UNIT], A.[Quantity], A.[RealQty], A.[AltQty], A.[RATE], A.[AMOUNT], A.[REALRATE], A.[REALQTY_IN], B.DESCA ItemDesc, B.MENUCODE,
									A.[ALTQTY_IN],  A.[ALTUNIT], A.[ALTRATE], A.[EXRATE], A.[SNO],  A.[BC], A.[PhiscalID], A.[STAMP], A.[REMARKS],B.DESCA from RMD_ORDERPROD A INNER JOIN MENUITEM B ON A.MCODE=B.MCODE  
									where A.VCHRNO=@VCHRNO AND A.DIVISION = @DIVISION AND A.PHISCALID = @PHISCALID and isnull(ADDTIONALROW,0)=0;";
                }
                else
                {
                    string tranprodquery = @"VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,SALESMANID,PhiscalID,STAMP,ITEMDESC,DNID,COSTCENTER,PROMOTION,LOYALTY,INDDISCOUNT,FLATDISCOUNT,NETAMOUNT,ADDTIONALROW,ISVAT,PRODCONDITION,PRODMODE,ITEMTYPE,RECEIVEDTYPE,REMARKS";
                    // Lines come from RMD_TRNPROD when any exist there, and otherwise from
                    // INVPROD.
                    tranprodname = $@"IF EXISTS(SELECT vchrno FROM RMD_TRNPROD A WHERE A.VCHRNO =@VCHRNO AND A.DIVISION =@DIVISION AND A.PHISCALID=@PHISCALID)
	                        SELECT {tranprodquery} FROM RMD_TRNPROD A WHERE A.VCHRNO =@VCHRNO AND A.DIVISION =@DIVISION AND A.PHISCALID=@PHISCALID
                        ELSE 	
	                        SELECT {tranprodquery} FROM INVPROD A WHERE A.VCHRNO =@VCHRNO AND A.DIVISION =@DIVISION AND A.PHISCALID=@PHISCALID
                        ";
                }
                List<TTrnProd> trnprodlist = conn.Query<TTrnProd>(tranprodname, new { VCHRNO = vchrno, DIVISION = division, PhiscalID = phiscalid }).ToList();

                string tranins = @"VCHRNO,CHALANNO,DIVISION,A_ACID,DRAMNT,CRAMNT,B_ACID,NARATION,TOACID,NARATION1,ChequeNo,ChequeDate,FCurrency,FCurAmount,CostCenter,MultiJournalSno,PhiscalID,BANKDATE,SNO";
                string accTranSelect = @"SELECT " + tranins + @" FROM ACCTRAN A WHERE A.VCHRNO =@VCHRNO AND A.DIVISION =@DIVISION AND A.PHISCALID=@PHISCALID
                        ";

                List<TTrnTran> trntranlist = conn.Query<TTrnTran>(accTranSelect, new { VCHRNO = vchrno, DIVISION = division, PhiscalID = phiscalid }).ToList();
                if (!trntranlist.Any()) return result;

                if (result != null)
                {
                    // For sales, every line is rebuilt and the totals are summed again from the
                    // rebuilt lines. The discount keeps its share of the amount. For example, rate
                    // 100, quantity 2, amount 200 and discount 20 give a share of 0.1. The result
                    // is rate 113, amount 226, discount 22.6, and those two values add to TOTAMNT
                    // and DCAMNT.
                    if (trnmain.VoucherType == VoucherTypeEnum.Sales || trnmain.VCHRNO.Substring(0, 2) == "SI")
                    {
                        trnmain.TOTAMNT = 0;
                        trnmain.DCAMNT = 0;
                        foreach (var item in trnprodlist)
                        {
                            // A zero amount gives a zero share, which avoids a division by zero
                            // and leaves the rebuilt discount at 0.
                            decimal disper = item.AMOUNT == 0 ? 0 : item.DISCOUNT / item.AMOUNT;
                            item.RATE = item.RATE * 1.13m;
                            item.AMOUNT = item.RATE * item.Quantity;
                            item.DISCOUNT = item.AMOUNT * disper;
                            trnmain.TOTAMNT = trnmain.TOTAMNT + item.AMOUNT;
                            trnmain.DCAMNT = trnmain.DCAMNT + item.DISCOUNT;
                        }
                        result.TRNMAIN = trnmain;
                        result.TRNPRODLIST = trnprodlist;
                        result.TRNTRANLIST = trntranlist;
                    }
                    else
                    {
                        result.TRNMAIN = trnmain;
                        result.TRNPRODLIST = trnprodlist;
                        result.TRNTRANLIST = trntranlist;
                    }

                    return result;
                }
            }
            return null;
        }
        /// <summary>
        /// The insert saves a PRINTNO equal to the number of earlier log rows for this voucher,
        /// division and year, and OUTPUT returns it. The first print returns 0, giving an empty
        /// caption. The second returns 1, giving "Copy of Original". The third returns 2, giving
        /// "Copy of Original (1)". Any exception becomes an error response that carries the
        /// message.
        /// </summary>
        public FunctionResponse GetReprintCaption(string VoucherNo, string Division, string PhiscalId, string Trnuser, string printRemarks)
        {
            using (var conn = new SqlConnection(ConnStr))
            {
                try
                {
                    string query = @"insert into tblprintlog(VCHRNO,DIVISION,FYID,PrintDate,PrintTime,PrintUser,PrintRemarks,PRINTNO)
						OUTPUT INSERTED.PRINTNO
						SELECT @VCHRNO,@DIVISION,@FYID,CONVERT(VARCHAR(8), GETDATE(), 1),CONVERT(VARCHAR(5), GETDATE(), 108),@PRINTUSER,'',COUNT(*) AS PRINTNO
						FROM TBLPRINTLOG WHERE
						VCHRNO=@VCHRNO AND DIVISION = @DIVISION AND FYID = @FYID";
                    int ReprintNo = conn.ExecuteScalar<int>(query, new { VCHRNO = VoucherNo, DIVISION = Division, FYID = PhiscalId, PRINTUSER = Trnuser });
                    if (ReprintNo == 0) return new FunctionResponse { status = "ok", result = "" };
                    if (ReprintNo == 1) return new FunctionResponse { status = "ok", result = "Copy of Original" };
                    else return new FunctionResponse { status = "ok", result = "Copy of Original (" + (ReprintNo - 1) + ")" };
                }
                catch (Exception ex)
                {
                    return new FunctionResponse { status = "error", result = ex.Message };
                }
            }
        }
        /// <summary>
        /// Adds one print-log row stamped with the server's current date and time. An empty remarks
        /// string is stored as NULL, while PrintDesc is stored as given.
        /// </summary>
        public void SavePrintLog(string TUser, string VoucherNo, string Division, string PhiscalId,string PrintRemarks,string PrintDesc)
        {
            string query;
            using (var conn = new SqlConnection(ConnStr))
            {
                query = @"INSERT INTO tblPrintLog(VCHRNO, DIVISION, PrintDate, PrintTime, PrintUser, PrintRemarks, PrintDesc, FYID) 
							VALUES (@VCHRNO, @DIVISION, CONVERT(VARCHAR,GETDATE(),101), CONVERT(VARCHAR, GETDATE(), 108), @PRINTUSER, @PRINTREMARKS, @PRINTDESC, @FYID)";
                conn.Execute(query, new
                {
                    VCHRNO = VoucherNo,
                    DIVISION = Division,
                    PRINTUSER = TUser,
                    PRINTREMARKS = string.IsNullOrEmpty(PrintRemarks) ? null : PrintRemarks,
                    PRINTDESC = PrintDesc,
                    FYID = PhiscalId
                });
            }
        }

        #endregion




        #region ============ (CHECK CURRENT STOCK OF EACH PRODUCT)============

        /// <summary>
        /// Checks lines in order and stops at the first one without enough stock, returning that
        /// line with status error. An empty list, or one where every line passes, returns ok with a
        /// null result.
        /// </summary>
        private FunctionResponse<TrnProd> checkTrnProdStock(IList<TrnProd> prodlist, IDbTransaction tran)
        {
            foreach (var item in prodlist)
            {
                var CheckStockResult = CheckStockTransaction(tran, item);
                if (CheckStockResult.result == false)
                {
                    return new FunctionResponse<TrnProd> { result = item, status = "error" };
                }
            }
            return new FunctionResponse<TrnProd> { status = "ok", result = null };
        }

        /// <summary>
        /// Awaits each check in turn on the same transaction rather than running them in parallel,
        /// and stops at the first failing line.
        /// </summary>
        private async Task<FunctionResponse<TrnProd>> checkTrnProdStockAsync(IList<TrnProd> prodlist, IDbTransaction tran)
        {
            foreach (var item in prodlist)
            {
                FunctionResponse<bool> CheckStockResult = await CheckStockTransactionAsync(tran, item);
                if (CheckStockResult.result == false)
                {
                    return new FunctionResponse<TrnProd> { result = item, status = "error" };
                }
            }
            return new FunctionResponse<TrnProd> { status = "ok", result = null };
        }
        #endregion
        #region ============ ( Check Total Stock ) ============
        /// <summary>
        /// Stock is total REALQTY_IN minus total REALQTY for the item, fiscal year and division in
        /// the given table. The table name is joined into the SQL text. The ConnStr parameter is
        /// used here in place of the field with that name. This passes only when stock is strictly
        /// greater than Quantity. For example, stock 5 with quantity 5 is an error, and the error
        /// puts the stock value in RefNo.
        /// </summary>
        public FunctionResponse getCurrentStock(TrnProd trnprod, string ConnStr, string TableProd = "RMD_TRNPROD")
        {
            try
            {
                using (var conn = new SqlConnection(ConnStr))
                {
                    string query = @"select sum(realqty_in)-sum(realqty) from " + TableProd + @" where mcode=@MCODE  and PhiscalID=@PhiscalID and division =@DIVISION";
                    decimal stock = conn.ExecuteScalar<decimal>(query, new { trnprod.MCODE, trnprod.PhiscalID, trnprod.DIVISION });
                    if (stock > trnprod.Quantity) return new FunctionResponse { status = "ok", result = stock };
                    else return new FunctionResponse { status = "error", result = "Product " + trnprod.ITEMDESC + " exceeds the stock quantity ", RefNo = stock.ToString() };
                }
            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }
        /// <summary>
        /// Reads stock from STOCKSUMMARY inside the caller's transaction for the item, batch,
        /// division, warehouse and BC. The status is always ok, and result holds the decision. Only
        /// stock strictly above Quantity passes. For example, stock 10 passes quantity 9, but fails
        /// quantity 10, and stock 0 or less always fails.
        /// </summary>
        public FunctionResponse<bool> CheckStockTransaction(IDbTransaction savetran,TrnProd prod)
        {
            // A null batch becomes "" on the line object itself, so it matches rows where
            // isnull(BATCH,'') turns a NULL batch into "".
            if (string.IsNullOrEmpty(prod.BATCH)) prod.BATCH = ""; 
            IDbConnection conn = savetran.Connection;
            string Getstockquery = @"select sum(INQTY) - sum(OUTQTY) stock from STOCKSUMMARY where mcode = @MCODE and isnull(BATCH,'')=@BATCH  
                        and division=@DIVISION AND WAREHOUSE=@WAREHOUSE AND BC=@BC";
            decimal currentstock = conn.ExecuteScalar<decimal>(Getstockquery, new { prod.MCODE, prod.BATCH, prod.DIVISION, prod.WAREHOUSE, prod.BC }, transaction: savetran);
            if (currentstock > 0)
            {
                if (currentstock > prod.Quantity) return new FunctionResponse<bool> { status = "ok", result = true };
            }
            else
            {
                 return new FunctionResponse<bool> { status = "ok", result = false };
            }
            return new FunctionResponse<bool> { status = "ok", result = false };
        }
        public async Task<FunctionResponse<bool>> CheckStockTransactionAsync(IDbTransaction savetran, TrnProd prod)
        {

            // Changes prod.BATCH in place, as the synchronous check does, so a null batch is saved
            // back as "" on the caller's line.
            if (string.IsNullOrEmpty(prod.BATCH)) prod.BATCH = "";

            IDbConnection conn = savetran.Connection;
            // Like the synchronous check, this query filters by warehouse and BC as well as item,
            // batch and division.
            string Getstockquery = @"select sum(INQTY) - sum(OUTQTY) stock from STOCKSUMMARY where mcode = @MCODE and isnull(BATCH,'')=@BATCH  
                        and division=@DIVISION AND WAREHOUSE=@WAREHOUSE AND BC=@BC";
            // Reads inside the caller's transaction, so quantities written earlier in the same
            // save are counted. The same strict rule applies: stock equal to Quantity fails.
            decimal currentstock = await conn.ExecuteScalarAsync<decimal>(Getstockquery, new { prod.MCODE, prod.BATCH, prod.DIVISION, prod.WAREHOUSE, prod.BC }, transaction: savetran);
            if (currentstock > 0)
            {
                if (currentstock > prod.Quantity) return new FunctionResponse<bool> { status = "ok", result = true };
            }
            else
            {
                //Stock sales disabled for stock quantity already to minus
                return new FunctionResponse<bool> { status = "ok", result = false };
            }
            return new FunctionResponse<bool> { status = "ok", result = false };
        }
        
        /// <summary>
        /// Uses the field ConnStr and the same REALQTY_IN minus REALQTY sum as getCurrentStock, but
        /// stock equal to Quantity passes here. For example, stock 5 with quantity 5 is ok. A
        /// failure gives only a message, with no RefNo, and exceptions become an error response
        /// with the exception message.
        /// </summary>
        public FunctionResponse checkStock(TrnProd trnprod, string TableProd = "RMD_TRNPROD")
        {
            try
            {
                using (var conn = new SqlConnection(ConnStr))
                {
                    string query = @"select sum(realqty_in)-sum(realqty) from " + TableProd + @" where mcode=@MCODE  and PhiscalID=@PhiscalID and division =@DIVISION";
                    decimal stock = conn.ExecuteScalar<decimal>(query, new { trnprod.MCODE, trnprod.PhiscalID, trnprod.DIVISION });
                    if (stock >= trnprod.Quantity) return new FunctionResponse { status = "ok", result = stock };
                    else return new FunctionResponse { status = "error", result = "Product " + trnprod.ITEMDESC + " exceeds the stock quantity " };
                }
            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }
        #endregion
    }
}
