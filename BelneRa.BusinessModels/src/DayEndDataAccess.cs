/*
 * Runs a retail day end: it finds the open day, checks that no session is still running, loads the
 * day's sales vouchers and abbreviated-sale summaries, and saves them as accounting entries inside
 * one database transaction. SetDayEndDate then stamps the open day as ended. getDayEndReportData
 * builds a per-terminal, per-session collection report. The save runs off the calling thread and
 * reports its progress through an IProgress into two bindable properties, ProgressCaption and
 * Progress. Most failures go to VELLENOErrorHandler and come back as null or false instead of
 * being thrown.
 */
using Dapper;
using BelneRa.Core;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Some methods take division and fiscal year from GlobalClass and TrnDate.
    /// getDayEndAbbSalesList and getDayEndReportData take them from the TDayEnd they are given, so
    /// both sources must describe the same day.
    /// </summary>
    public class DayEndDataAccess : BaseDataAccess
    {
        /// <summary>
        /// This caption shows until the first progress report that carries a non-empty caption.
        /// </summary>
        private string _ProgressCaption = "Waiting for Data Preparation to complete";
        /// <summary>
        /// Receives the save's reports and turns them into updates of ProgressCaption and Progress,
        /// so bound views refresh.
        /// </summary>
        private IProgress<ProgressModel> P;
        private double _Progress = 0;
        /// <summary>
        /// Gives the date for getDayEndTransactionList and CheckActiveSession. CheckDayEndStatus
        /// passes it as a parameter, but its query does not use it.
        /// </summary>
        public DateTime TrnDate { get; set; }
        public string ProgressCaption { get => _ProgressCaption; set { _ProgressCaption = value; OnPropertyChanged("ProgressCaption"); } }
        public double Progress { get => _Progress; set { _Progress = value; OnPropertyChanged("Progress"); } }

        // Without a date the day end works on today, and it still reports progress.
        public DayEndDataAccess() : this(DateTime.Today) { }
        /// <summary>
        /// Progress&lt;T&gt; captures the SynchronizationContext that is current here, so the
        /// callback below runs on the thread that built this object. Construct it on the UI thread
        /// if the bound properties feed a view.
        /// </summary>
        public DayEndDataAccess(DateTime trnDate)
        {
            TrnDate = trnDate;
            var p = new Progress<ProgressModel>(value =>
            {
                // An empty caption leaves the previous one in place, so increment-only reports do
                // not blank the text.
                if (!string.IsNullOrEmpty(value.Caption)) ProgressCaption = value.Caption;
                // Increments add to the current value, and nothing shown here resets it. Starting
                // a second save on the same instance continues from the old total, for example 100
                // plus a further 100.
                Progress += value.ProgressIncrement;
            });
            // P is set by this constructor, which the parameterless one calls. Saving reports progress through it.
            P = p;
        }
        /// <summary>
        /// Rolls abbreviated sales for one day start into a summary header per date, terminal
        /// account and terminal, and gives each header the day's product lines summed per item,
        /// unit and warehouse. Returns null after reporting any error.
        /// </summary>
        public async Task<IEnumerable<TrnMainBaseModel>> getDayEndAbbSalesList(TDayEnd dayEnd)
        {
            try
            {
                using (var conn = new SqlConnection(ConnStr))
                {
                    var vname = GlobalClass.getVname("AI");
                    var vnum = ""; var chnum = ""; var figyrvnum = "";
                    GeneralBusinessMethods.GetBillSequences("AI", vname, "AI", ref vnum, ref chnum, ref figyrvnum);
                    // CHALANNO spans the numeric part of the day's voucher numbers. For vouchers
                    // SI12, SI13 and SI15, the first two characters are cut off, giving 12 to 15,
                    // so the result is "SI12-15". A voucher with a non-numeric tail makes the INT
                    // conversion fail, and the catch handles it.
                    string sql = @"select 'SI' +CONVERT(VARCHAR,MIN(CONVERT(INT,right(vnum,len(vnum)-2)))) + '-' + CONVERT(VARCHAR,MAX(CONVERT(INT,right(vnum,len(vnum)-2))) ) CHALANNO, 
                            TRNDATE,SUM(TOTAMNT) TOTAMNT,SUM(DCAMNT) DCAMNT,SUM(VATAMNT) VATAMNT,SUM(NETAMNT) NETAMNT,SUM(TAXABLE) TAXABLE,
                            SUM(NONTAXABLE) NONTAXABLE,SUM(ROUNDOFF) ROUNDOFF,SUM(DISVALUE) DISVALUE,SUM(STAXVALUE) STAXVALUE,SUM(TOTALFLATDISCOUNT) TOTALFLATDISCOUNT,
                            SUM(TOTALINDDISCOUNT) TOTALINDDISCOUNT,SUM(TOTALLOYALTY) TOTALLOYALTY,SUM(TOTALPROMOTION) TOTALPROMOTION,SUM(NETWITHOUTROUNDOFF) NETWITHOUTROUNDOFF ,
                            E.ACCOUNT TRNAC,A.TERMINAL
                            from ABBMAIN A inner join [Session] B ON A.SHIFT = B.SessionID AND A.DIVISION=B.Division AND A.PhiscalID=B.PhiscalID 
                            INNER JOIN DAYS C ON C.DAYSTARTID= B.DAYSTARTID AND C.DIVISION=B.Division AND C.PhiscalID =B.PhiscalID 
                            INNER JOIN SALESTERMINAL E ON A.TERMINAL=E.INITIAL 
                            WHERE A.DIVISION=@DIVISION AND A.PhiscalID=@PhiscalID AND C.DAYSTARTID=@DAYSTARTID GROUP BY TRNDATE,E.ACCOUNT,A.TERMINAL ";


                    // The joins keep only bills whose session belongs to the given day start,
                    // division and fiscal year, and whose terminal has a SALESTERMINAL row.
                    var mainList = conn.Query<TrnMainBaseModel>(sql, new { dayEnd.DIVISION, dayEnd.PhiscalID, dayEnd.DAYSTARTID }).ToList();

                    // The product rows carry the transaction date as text in VCHRNO. That text is
                    // the only link back to a summary header, because these lines are not split by
                    // terminal.
                    var prodSql = @"SELECT CONVERT(VARCHAR,A.TRNDATE) VCHRNO, MCODE,UNIT,SUM(D.Quantity) Quantity,sum(RealQty) RealQty,sum(AltQty) AltQty,avg(Rate) RATE,sum(AMOUNT) AMOUNT,SUM(DISCOUNT) DISCOUNT,
                            SUM(VAT) VAT,AVG(REALRATE) REALRATE,SUM(REALQTY_IN) REALQTY_IN,SUM(ALTQTY_IN) ALTQTY_IN,WAREHOUSE,SUM(D.TAXABLE) TAXABLE,SUM(D.NONTAXABLE) NONTAXABLE,
                            SUM(SERVICETAX) SERVICETAX,SUM(PROMOTION) PROMOTION,SUM(LOYALTY) LOYALTY,SUM(INDDISCOUNT) INDDISCOUNT ,SUM(FLATDISCOUNT) FLATDISCOUNT,SUM(NETAMOUNT) NETAMOUNT
                            from ABBMAIN A inner join [Session] B ON A.SHIFT = B.SessionID AND A.DIVISION=B.Division AND A.PhiscalID=B.PhiscalID 
                            INNER JOIN DAYS C ON C.DAYSTARTID= B.DAYSTARTID AND C.DIVISION=B.Division AND C.PhiscalID =B.PhiscalID 
                            INNER JOIN ABBPROD D ON A.VCHRNO=D.VCHRNO  AND  A.DIVISION=D.Division AND A.PhiscalID=D.PhiscalID 
                             WHERE A.DIVISION=@DIVISION AND A.PhiscalID=@PhiscalID AND C.DAYSTARTID=@DAYSTARTID 
                            GROUP BY A.TRNDATE,MCODE,UNIT,WAREHOUSE ";
                    var prodList = (await conn.QueryAsync<TrnProd>(prodSql, new { dayEnd.DIVISION, dayEnd.PhiscalID, dayEnd.DAYSTARTID }));

                    foreach (var model in mainList)
                    {
                        // Each header receives every product line whose date text parses to its
                        // TRNDATE. Headers of different terminals on the same date therefore get
                        // the same lines.
                        model.ProdList = new ObservableCollection<TrnProd>(prodList.Where(x => DateTime.Parse(x.VCHRNO) == model.TRNDATE));
                    }
                    return mainList;
                }
            }
            catch (Exception ex)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("getDayEndAbbSalesList", ex.GetBaseException().Message));
                return null;
            }
        }
        /// <summary>
        /// Loads the day's sales, tax-invoice and credit-note vouchers with their product and
        /// tender lines, and sets each voucher's type from its abbreviation. Returns null after
        /// reporting any error.
        /// </summary>
        public async Task<IEnumerable<TrnMainBaseModel>> getDayEndTransactionList()
        {
            try
            {
                using (var conn = new SqlConnection(ConnStr))
                {
                    // UNION ALL needs TRNMAIN and ABBMAIN to return the same column list in the
                    // same order, because both sides use SELECT *.
                    var trnList = await conn.QueryAsync<TrnMainBaseModel>($"SELECT * FROM TRNMAIN WHERE LEFT(VCHRNO,2) IN ('SI', 'TI', 'CN') AND TRNDATE = @TrnDate AND DIVISION = @DIVISION AND PHISCALID=@PhiscalID UNION ALL SELECT * FROM ABBMAIN WHERE LEFT(VCHRNO,2) IN ('SI', 'TI', 'CN') AND TRNDATE = @TrnDate AND DIVISION = @DIVISION AND PHISCALID=@PhiscalID", new { TrnDate, GlobalClass.DIVISION, GlobalClass.CurFiscalYear.PhiscalID });
                    // Product lines come from TRNPROD for TI and CN vouchers and from ABBPROD for
                    // SI vouchers, so SI bills held in TRNMAIN get no product lines from this
                    // query.
                    var ProdList = await conn.QueryAsync<TrnProd>("SELECT P.* FROM TRNMAIN M JOIN TRNPROD P ON M.VCHRNO = P.VCHRNO AND M.DIVISION = P.DIVISION AND M.PHISCALID = P.PHISCALID WHERE LEFT(M.VCHRNO,2) IN ('TI', 'CN') AND M.TRNDATE = @TrnDate AND M.DIVISION = @DIVISION UNION ALL SELECT P.* FROM ABBMAIN M JOIN ABBPROD P ON M.VCHRNO = P.VCHRNO AND M.DIVISION = P.DIVISION AND M.PHISCALID = P.PHISCALID WHERE LEFT(M.VCHRNO,2) IN ('SI') AND M.TRNDATE = @TrnDate AND M.DIVISION = @DIVISION", new { TrnDate, GlobalClass.DIVISION });
                    // AccAmount is the amount tendered minus the change given. A 500 note on a 430
                    // bill gives 500 - 70 = 430.
                    var Tenders = await conn.QueryAsync<TBillTender>("SELECT T.*, AMOUNT - T.CHANGE AccAmount FROM TRNMAIN M JOIN RMD_BILLTENDER T ON M.VCHRNO = T.VCHRNO AND M.DIVISION = T.DIVISION AND M.PHISCALID = T.PHISCALID WHERE LEFT(M.VCHRNO, 2) IN('SI', 'TI', 'CN') AND M.TRNDATE = @TrnDate AND M.DIVISION = @DIVISION UNION ALL SELECT T.*, AMOUNT - T.CHANGE AccAmount FROM ABBMAIN M JOIN RMD_BILLTENDER T ON M.VCHRNO = T.VCHRNO AND M.DIVISION = T.DIVISION AND M.PHISCALID = T.PHISCALID WHERE LEFT(M.VCHRNO, 2) IN('SI') AND M.TRNDATE = @TrnDate AND M.DIVISION = @DIVISION", new { TrnDate, GlobalClass.DIVISION });

                    foreach (var model in trnList)
                    {
                        // The code in the VoucherType column arrives as VoucherAbbName; it gives
                        // the voucher type as it does in the voucher loaders.
                        model.VoucherType = GlobalClass.GetVoucherType(model.VoucherAbbName);
                        // Lines are matched by VCHRNO alone. A number that appears in both TRNMAIN
                        // and ABBMAIN therefore collects the lines of both.
                        model.ProdList = new ObservableCollection<TrnProd>(ProdList.Where(x => x.VCHRNO == model.VCHRNO));
                        model.TenderList = new ObservableCollection<TBillTender>(Tenders.Where(x => x.VCHRNO == model.VCHRNO));
                    }

                    return trnList;
                }
            }
            catch (Exception ex)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("getDayEndTransactionList", ex.GetBaseException().Message));
                return null;
            }
        }
        /// <summary>
        /// Returns the open day, meaning it has a start date but no end date, for the current
        /// division and fiscal year. It returns null, with a reported message, when there is none
        /// or when a query fails.
        /// </summary>
        public TDayEnd CheckDayEndStatus()
        {
            try
            {
                using (var conn = new SqlConnection(ConnStr))
                {
                    // If several days are open, only the first row returned is used.
                    var result = conn.Query<TDayEnd>("SELECT * FROM DAYS WHERE DAYSTARTDATE IS NOT NULL AND  DAYENDDATE  IS NULL AND DIVISION =@DIVISION AND PhiscalID=@PhiscalID", new { TrnDate, GlobalClass.DIVISION, GlobalClass.CurFiscalYear.PhiscalID }).FirstOrDefault();
                    if (result == null)
                    {
                        VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("CheckDayEndStatus", "Day has not been started yet."));
                        return null;
                    }
                    if (result.DAYENDDATE != DateTime.MinValue)
                    {
                        VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("CheckDayEndStatus", "Day has already been ended."));
                        return null;
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("CheckDayEndStatus", ex.GetBaseException().Message));
                return null;
            }
        }
        /// <summary>
        /// Returns true only when no session started on TrnDate is still open for the division. Any
        /// open session, or any query error, gives false with a reported message.
        /// </summary>
        public bool CheckActiveSession()
        {
            try
            {
                using (var conn = new SqlConnection(ConnStr))
                {
                    // The time part of TrnDate is dropped so that it matches the date taken from
                    // SESSIONSTARTDATE.
                    int result = conn.ExecuteScalar<int>("SELECT COUNT(*) FROM SESSION WHERE CONVERT(DATE, SESSIONSTARTDATE) =  @TrnDate AND SESSIONENDDATE IS NULL AND DIVISION=@DIVISION", new { TrnDate = TrnDate.Date, GlobalClass.DIVISION });
                    if (result > 0)
                    {
                        VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("CheckActiveSession", "There are still active sessions running. Please close all the session before begining Day End Process"));
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("CheckActiveSession", ex.GetBaseException().Message));
                return false;
            }
        }
        /// <summary>
        /// Saves every voucher in the list as an accounting entry, all in one SQL transaction. It
        /// returns false as soon as any header or line save fails, and then nothing from this call
        /// is kept.
        /// </summary>
        public async Task<bool> SaveDayEndAccountingTransaction(IEnumerable<TrnMainBaseModel> dayEndTranList, ConnectingUser conUser)
        {
            try
            {
                var daTran = new TrnmainSaveAndLoad();
                // The work runs on a pool thread so the caller stays responsive. Progress still
                // reaches the properties through P.
                return await Task.Run(() =>
                {
                    using (SqlConnection conn = new SqlConnection(ConnStr))
                    {
                        conn.Open();
                        // Every early return false leaves this using block without Commit, and
                        // disposing an uncommitted SqlTransaction rolls it back.
                        using (SqlTransaction transaction = conn.BeginTransaction())
                        {
                            using (var cmd = conn.CreateCommand())
                            {
                                cmd.Transaction = transaction;
                                // Each voucher adds an equal share of 100. With 4 vouchers, each
                                // adds 25. With an empty list the share is positive infinity, but
                                // the loop never reports it.
                                var progressIncrement = 100d / dayEndTranList.Count();
                                foreach (var tran in dayEndTranList)
                                {
                                    // A caption-only report; the increment stays 0 until this
                                    // voucher is fully saved.
                                    P.Report(new ProgressModel { Caption = $"Saving Transaction [{tran.VCHRNO}]" });
                                    if (tran.VoucherType == VoucherTypeEnum.Abbreviated)
                                    {
                                        var vnum = ""; var chnum = ""; var figyrvnum = "";
                                        // Abbreviated summaries get a fresh voucher number before
                                        // they are saved. The ledger lines are restamped with the
                                        // new VCHRNO, DIVISION and PhiscalID so they stay keyed to
                                        // their header.
                                        // The number is read on the transaction's command.
                                        cmd.Parameters.Clear();
                                        // The number is read on the transaction's own command with
                                        // the voucher's division and fiscal year, so it sees the
                                        // sequence rows this transaction has already advanced for
                                        // earlier vouchers.
                                        GeneralBusinessMethods.GetBillSequences(cmd, tran.VoucherAbbName, tran.VoucherName, tran.VoucherPrefix, ref vnum, ref chnum, ref figyrvnum, tran.DIVISION, tran.PhiscalID);
                                        tran.VCHRNO = vnum;
                                        tran.CHALANNO = chnum;
                                        tran.VNUM = figyrvnum;
                                        foreach (var prod in tran.TrntranList)
                                        {
                                            prod.VCHRNO = tran.VCHRNO;
                                            prod.DIVISION = tran.DIVISION;
                                            prod.PhiscalID = tran.PhiscalID;
                                        }
                                    }
                                    // One TrnmainSaveAndLoad instance is reused; setting TrnMain
                                    // points it at the current voucher before each pair of saves.
                                    daTran.TrnMain = tran;
                                    // Abbreviated summaries go to SUMMAIN and SUMTRAN; every other
                                    // voucher goes to ACCMAIN and ACCTRAN.
                                    if (!daTran.SaveTrnmainToDatabase(conn, transaction, 
                                        tran.VoucherType == VoucherTypeEnum.Abbreviated ? "SUMMAIN" : "ACCMAIN", conUser))
                                        return false;
                                    // A count of zero means no ledger line was written. This is
                                    // treated as a failure and the whole save rolls back.
                                    if(daTran.SaveTrantranToDatabase(conn, transaction, 
                                        tran.VoucherType == VoucherTypeEnum.Abbreviated ? "SUMTRAN" : "ACCTRAN", conUser) == 0)
                                    {
                                        VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("SaveTrnTran", $"{tran.VCHRNO} Accounting Entry could not be saved"));
                                        return false;
                                    }
                                    // The bill sequence advances only after the header and lines
                                    // are saved. It runs on the transaction's command, with the
                                    // parameters the read above left on it, so a rollback also
                                    // undoes the advance.
                                    if (tran.VoucherType == VoucherTypeEnum.Abbreviated)
                                        GeneralBusinessMethods.UpdateBillSequences(cmd, tran.VoucherAbbName, tran.VoucherName, tran.VoucherPrefix, tran.DIVISION, tran.PhiscalID);
                                    P.Report(new ProgressModel { ProgressIncrement = progressIncrement });
                                }
                                // Commit happens only after every voucher has saved, so a partial
                                // day end is never kept.
                                transaction.Commit();
                                P.Report(new ProgressModel() { Caption = "Data Save completed successfully" });
                            }
                        }
                    }
                    return true;
                });
            }
            catch (Exception)
            {
                // An exception from the pool thread is awaited into this catch and becomes false
                // without any message to the error handler.
                return false;
            }
        }
        /// <summary>
        /// Stamps the open day as ended for the current division and fiscal year. It refuses while
        /// sessions on TrnDate are still open, and it succeeds only when exactly one day row
        /// changes.
        /// </summary>
        public bool SetDayEndDate()
        {
            try
            {
                if (!CheckActiveSession()) return false;
                using (var conn = new SqlConnection(ConnStr))
                {
                    // The end time comes from the database server's clock, not from TrnDate or the
                    // client's clock.
                    string sql = "UPDATE DAYS SET DAYENDDATE = GETDATE() WHERE  DIVISION = @DIVISION AND DAYENDDATE IS NULL and PhiscalID=@PhiscalID";
                    var result = conn.Execute(sql, new { GlobalClass.DIVISION, GlobalClass.CurFiscalYear.PhiscalID });
                    // Zero rows means no open day was found. More than one means several open days
                    // were stamped. Both are reported and return false.
                    if (result != 1)
                    {
                        VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("SetDayEndDate", "Day End date could not be saved"));
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("SetDayEndDate", ex.GetBaseException().Message));
                return false;
            }
        }
        /// <summary>
        /// Builds the day-end report for one day start: each terminal with its sessions, and under
        /// each session a list of sales totals, counter cash and collections by tender mode.
        /// Returns null for a null day or after any error.
        /// </summary>
        public DayEndReport getDayEndReportData(TDayEnd dayEnd)
        {
            if (dayEnd == null) return null;
            try
            {

                var dayEndRep = new DayEndReport()
                {
                    DAYSTARTID = dayEnd.DAYSTARTID,
                    DIVISION = dayEnd.DIVISION,
                    PhiscalID = dayEnd.PhiscalID,
                    DAYDATE = dayEnd.DAYDATE,
                    DAYSTARTDATE = dayEnd.DAYSTARTDATE,
                    DAYENDDATE = dayEnd.DAYENDDATE
                };


                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    // One row per session of the day. Sales totals come from ABBMAIN and TRNMAIN
                    // grouped by shift and rounded to two decimals. COUNTERAMOUNT is the sum of
                    // the session's tblDenomination rows, or 0 when there are none. Sessions with
                    // no bill at all drop out through the inner join.
                    string sQuery = @" select A.DAYSTARTID,B.SessionID,TerminalID,c.NAME TERMINAL,UserID,ComputerID,SessionStartDate,SessionEndDate,
                    CAST(D.TOTAMNT AS decimal(20,2)) TOTAMNT,CAST(D.DCAMNT AS decimal(20,2)) DCAMNT,CAST(D.VATAMNT AS decimal(20,2)) VATAMNT, CAST(D.NETAMNT AS decimal(20,2)) NETAMNT,
                    CAST(D.NONTAXABLE AS decimal(20,2)) NONTAXABLE,CAST(D.TAXABLE AS decimal(20,2)) TAXABLE, CAST(ISNULL(E.AMOUNT, 0) AS decimal(20,2)) AS COUNTERAMOUNT
                  From days A inner join Session B ON A.DAYSTARTID=B.DAYSTARTID AND A.DIVISION=B.Division AND A.PhiscalID=B.PhiscalID 
                  left join SALESTERMINAL c on b.TerminalID=c.INITIAL
                  INNER JOIN 
                  ( 
                 SELECT SHIFT SESSIONID,DIVISION,PhiscalID ,SUM(TOTAMNT) TOTAMNT,SUM(DCAMNT) DCAMNT,SUM(VATAMNT) VATAMNT,SUM(NETAMNT) NETAMNT,SUM(TAXABLE) TAXABLE,SUM(NONTAXABLE) NONTAXABLE FROM 
                 (SELECT SHIFT,TOTAMNT,DCAMNT,VATAMNT,NETAMNT,TAXABLE,NONTAXABLE,DIVISION,PhiscalID FROM ABBMAIN 
                 UNION ALL 
                 SELECT SHIFT,TOTAMNT,DCAMNT,VATAMNT,NETAMNT,TAXABLE,NONTAXABLE,DIVISION,PhiscalID FROM TRNMAIN )
                 AS A GROUP BY SHIFT,DIVISION,PhiscalID 
                 ) as D ON B.SessionID=D.SESSIONID AND B.Division=D.DIVISION AND B.PhiscalID =D.PhiscalID 
                 LEFT JOIN (SELECT SESSIONID,DIVISION,PhiscalID,SUM(AMOUNT) AMOUNT FROM tblDenomination GROUP BY SESSIONID,DIVISION,PhiscalID
                 )  AS E ON B.SessionID = E.SESSIONID AND B.Division=E.DIVISION AND B.PhiscalID=E.PhiscalID 
                 WHERE A.DAYSTARTID= @DAYSTARTID AND A.DIVISION =@DIVISION AND A.PHISCALID = @PHISCALID ";
                    // Rows come back as dynamic, so the column names used below are checked only
                    // at run time.
                    var result = conn.Query(sQuery, new { DAYSTARTID = dayEnd.DAYSTARTID, DIVISION = dayEnd.DIVISION, PHISCALID = dayEnd.PhiscalID }).ToList();

                    // Tender totals per shift and tender mode across all bills of the day's
                    // sessions. Amount minus change, with a missing change counted as 0, for
                    // example 1,000 - 50 = 950.
                    var accResult = conn.Query<Models.AccountValue>(
                   @"select shift ShiftID,B.TRNMODE AccountName,SUM(B.AMOUNT-ISNULL(B.CHANGE,0) ) Value from (
                         select shift,vchrno,division,phiscalid from abbmain union all select shift,vchrno,division,phiscalid from trnmain ) A
                         left join RMD_BILLTENDER B ON A.VCHRNO=B.VCHRNO AND A.DIVISION = B.DIVISION AND A.PhiscalID =B.PHISCALID 
                         WHERE A.SHIFT IN (SELECT SessionID  FROM SESSION WHERE DAYSTARTID=@DAYSTARTID AND DIVISION=@DIVISION AND PHISCALID =@PHISCALID)
                         GROUP BY A.SHIFT,B.TRNMODE ", new { dayEnd.DAYSTARTID, dayEnd.DIVISION, dayEnd.PhiscalID }).ToList();

                    // This is the cash tender total of the first cash row found across all shifts
                    // of the day. It is null when no cash was tendered. Bills with no tender row
                    // come back with a null AccountName.
                    var openingcash = accResult.Find(x => x.AccountName?.ToUpper() == "CASH")?.Value;
                    var otherModeCollection = accResult.Where(x => x.AccountName?.ToUpper() != "CASH").Sum(y => y.Value);

                    // Each distinct pair of terminal name and id becomes one TerminalSales entry.
                    // The anonymous type compares both values.
                    foreach (var ter in result.Select(x => new { x.TERMINAL, x.TerminalID }).Distinct())
                    {
                        TerminalSales terminal = new TerminalSales();
                        terminal.TerminalID = ter.TerminalID;
                        terminal.TerminalName = ter.TERMINAL;
                        terminal.SessionList = new List<TSession>();
                        terminal.AccountValueList = new List<AccountValue>();

                        // Sessions are grouped under a terminal by TerminalID only.
                        var terminalResult = result.Where(x => x.TerminalID == ter.TerminalID);


                        foreach (var row in terminalResult)
                        {
                            TSession objSession = new TSession();
                            // Each cast needs a non-null value of that exact type. A null, such as
                            // an unclosed session's SessionEndDate, throws, and the catch returns
                            // null.
                            objSession.DAYSTARTID = (int)row.DAYSTARTID;
                            objSession.SessionID = (int)row.SessionID;
                            objSession.TERMINAL = (string)row.TERMINAL;
                            objSession.UserID = (string)row.UserID;
                            objSession.SessionStartDate = (DateTime)row.SessionStartDate;
                            objSession.SessionEndDate = (DateTime)row.SessionEndDate;
                            objSession.ComputerID = (string)row.ComputerID;

                            List<AccountValue> accountValue = new List<AccountValue>();
                            accountValue.Add(new AccountValue()
                            {
                                AccountName = "Total Amount",
                                Value = (decimal)row.TOTAMNT,
                                SNo = 1
                            });
                            accountValue.Add(new AccountValue()
                            {
                                AccountName = "Total Discount",
                                Value = (decimal)row.DCAMNT,
                                SNo = 2
                            });
                            accountValue.Add(new AccountValue()
                            {
                                AccountName = "Total VAT",
                                Value = (decimal)row.VATAMNT,
                                SNo = 3
                            });
                            accountValue.Add(new AccountValue()
                            {
                                AccountName = "Net Amount",
                                Value = (decimal)row.NETAMNT,
                                SNo = 4
                            });
                            accountValue.Add(new AccountValue()
                            {
                                AccountName = "Counter Closing",
                                Value = (decimal)row.COUNTERAMOUNT,
                                SNo = 5
                            });
                            // The opening amount is fixed at 0, so Counter Amount below always
                            // equals Counter Closing.
                            accountValue.Add(new AccountValue()
                            {
                                AccountName = "Counter Opening",
                                Value = 0,
                                SNo = 6
                            });
                            accountValue.Add(new AccountValue()
                            {
                                AccountName = "Counter Amount",
                                Value = (decimal)row.COUNTERAMOUNT - 0.0m,
                                SNo = 6
                            });
                            // The ++sno below increments before use, so the first tender mode gets
                            // SNo 8. Two modes get 8 and 9.
                            int sno = 7;
                            // ShiftID arrives as text and is parsed to match the session. A
                            // non-numeric shift value throws.
                            var accountResult = accResult.Where(x => int.Parse(x.ShiftID) == row.SessionID).ToList();

                            if (accountResult != null)
                            {
                                var acResult = accountResult.Select(y => new AccountValue()
                                {
                                    AccountName = y.AccountName,
                                    Value = y.Value,
                                    SNo = ++sno
                                });
                                accountValue.AddRange(acResult);
                            }
                            // Total Collection sums every tender row of the session. This includes
                            // a row with a null AccountName for bills that have no tender.
                            var totalCollectionAmount = accountResult.Sum(y => y.Value);
                            accountValue.Add(new AccountValue()
                            {
                                AccountName = "Total Collection",
                                Value = totalCollectionAmount
                            });
                            // Excess-Shortage compares this session's counted cash with this
                            // session's cash tenders (0 when it took no cash).
                            accountValue.Add(new AccountValue()
                            {
                                AccountName = "Excess-Shortage",
                                Value = (decimal)row.COUNTERAMOUNT - (accountResult.Find(x => x.AccountName?.ToUpper() == "CASH")?.Value ?? 0m)
                            });


                            // The same AccountValue objects go into the session, terminal and
                            // report lists, so a change to one line shows in all three.
                            objSession.AccountValueList = accountValue;
                            terminal.SessionList.Add(objSession);
                            terminal.AccountValueList.AddRange(accountValue);
                            dayEndRep.AccountValueList.AddRange(accountValue);
                        }
                        dayEndRep.TerminalSalesList.Add(terminal);

                    }
                }
                return dayEndRep;

            }
            catch (Exception ex)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("getDayEndReportData", ex.Message, ex));
                return null;
            }

        }
        /// <summary>
        /// Returns the day rows of the given division in the current fiscal year that ended on the
        /// given date. Returns null after reporting an error.
        /// </summary>
        public List<TDayEnd> GetDayEnd(DateTime dayenddate, string division)
        {

            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    // Pass a date without a time part, such as DateTime.Today. The converted
                    // DAYENDDATE compares as midnight, so a value of 10:30 matches no row.
                    return conn.Query<TDayEnd>("select * from DAYS " + "WHERE " + " convert(date,DAYENDDATE) = @DAYENDDATE AND DIVISION =@DIVISION AND PHISCALID = @PHISCALID", new { DAYENDDATE = dayenddate, DIVISION = division,PHISCALID=GlobalClass.CurFiscalYear.PhiscalID }).ToList();
                }

            }
            catch (Exception ex)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GetDayEnd", ex.Message, ex));
                return null;
            }
        }
    }
}
