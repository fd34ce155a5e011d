/*
 * Cancels the voucher named by data.VCHRNO within one SQL Server transaction. It refuses if
 * TRNMAIN already has STATUS=1 for the voucher, or if RMD_BILLTRACK lists it as a REFBILL.
 * Otherwise, for each enabled flag, it marks TRNMAIN cancelled, or copies the voucher's item-rate,
 * TRNTRAN, RMD_JOURNAL or RMD_JOURNAL_GST rows into a log or deleted table and then deletes them.
 * ExecuteRows does the copying, one insert per row, merging that row's values with shared extras
 * such as the logging user. Every statement runs on the same connection and transaction, so writes
 * are committed together or rolled back together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Newtonsoft.Json;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Resources;
using System.Collections.ObjectModel;
using BelneRa.Models;
using BelneRa.Helper;
using BelneRa.DataAccessLayer;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// Reads VCHRNO, REMARKS and VoucherPrefix from the dynamic data. Each flag on its own
        /// enables one step, and a false flag leaves that table untouched. The result is a
        /// FunctionResponse whose status is "ok" or "error"; message is filled only by the two
        /// pre-check refusals.
        /// </summary>
        public async Task<FunctionResponse> DeleteBillAsync(ConnectingUser conUser, dynamic data, bool DoUpdateTrnMain, bool DoUpdateItemRate, bool DoUpdateTrnTran, bool DoUpdateRmdJournal, bool DoUpdateJournalGst)
        {
            try
            {
                var connString = conUser.userConnectionString;
                // Casting to object makes Convert.ToString bind statically rather than through
                // dynamic dispatch on the member's runtime type.
                string vchrno = Convert.ToString((object)data.VCHRNO);
                string UpdateTrnmain = "";
                string phId = String.Empty;
                string trnTag = String.Empty;
                string bilbackup = String.Empty;
                string flag = "";
                // Despite its name, this holds the login name, and it is bound as @LogUser in
                // every log insert below.
                string menuCode = conUser.userProfile.username;
                // Used only as a holder for the row lists handed to ExecuteRows; it is never
                // saved.
                TrnMainBaseModel trnMain = new TrnMainBaseModel();

                List<TrnProd> prod = new List<TrnProd>();
                List<TrnTran> tran = new List<TrnTran>();
                List<RMD_JOURNAL_GST> gst = new List<RMD_JOURNAL_GST>();

                using (IDbConnection con = new SqlConnection(connString))
                {
                    con.Open();
                    IDbCommand cmd = new SqlCommand();
                    // The transaction is opened before the pre-checks so that they read inside it
                    // too. SqlClient rejects commands on a connection with a pending local
                    // transaction unless that transaction is passed, so every Dapper call below
                    // receives tranSaction.
                    IDbTransaction tranSaction = con.BeginTransaction();
                    cmd.Connection = con;
                    cmd.Transaction = tranSaction;
                    try
                    {
                        string sql = "SELECT STATUS from TRNMAIN WHERE VCHRNO=@VCHRNO AND STATUS=1";
                        if (!string.IsNullOrEmpty(con.ExecuteScalar<string>(sql, new { VCHRNO = vchrno }, tranSaction)))
                        {
                            return new FunctionResponse()
                            {
                                status = "error",
                                result = string.Format("The voucher {0} has been already cancelled.", vchrno),
                                message = string.Format("The voucher {0} has been already cancelled", vchrno)
                            };
                        }

                        // A voucher that another voucher references as REFBILL cannot be
                        // cancelled. The first referencing VCHRNO the query returns is named in
                        // the error.
                        string checkBillTrackSql = "SELECT VCHRNO from RMD_BILLTRACK WHERE REFBILL=@VCHRNO";
                        var checkBillTrackRes = con.ExecuteScalar<string>(checkBillTrackSql, new { VCHRNO = vchrno }, tranSaction);
                        if (!string.IsNullOrEmpty(checkBillTrackRes))
                        {
                            return new FunctionResponse()
                            {
                                status = "error",
                                result = string.Format("The voucher {0} has been adjusted against {1}", vchrno, checkBillTrackRes),
                                message = string.Format("The voucher {0} has been adjusted against {1}", vchrno, checkBillTrackRes)
                            };
                        }

                        if (DoUpdateTrnMain == true)
                        {
                            // Setting STATUS=1 is what makes the check above refuse a second call
                            // for the same voucher. The caller's REMARKS overwrite any existing
                            // remarks.
                            UpdateTrnmain = "update TrnMain set [STATUS]=1,REMARKS=@REMARKS where VCHRNO=@VCHRNO";
                            con.Execute(UpdateTrnmain, new { REMARKS = Convert.ToString((object)data.REMARKS), VCHRNO = vchrno }, tranSaction);
                        }

                        if (DoUpdateItemRate == true)
                        {
                            // Buffered (true) reads every row into memory and closes the reader
                            // before the inserts run on the same connection. An open reader would
                            // otherwise block the later commands on that connection.
                            prod = con.Query<TrnProd>("select * from TRNPROD_ITEM_RATE_ADJUSTMENT where vchrno =@VCHRNO", new { VCHRNO = vchrno }, tranSaction, true).ToList();
                            trnMain.ProdList = new ObservableCollection<TrnProd>(prod);
                            var InserttoLog_TRNPROD_ITEM_RATE_ADJUSTMENT = "insert into LOG_TRNPROD_ITEM_RATE_ADJUSTMENT ([USER],STAMP,MENUCODE,VCHRNO,DIVISION,PhiscalID,RATE,COMPANYID,DESCA,BATCH,STOCK,UNIT,MRP,ADJUSTMENTNEWRATE,DIFFERENCEAMOUNT,REMARKS,GSTRATE) " +
                                                                "VALUES (@LogUser, getdate(),@MENUCODE,@VCHRNO,@DIVISION,@PhiscalID,@RATE,@COMPANYID,@ITEMDESC,@BATCH,@STOCK,@UNIT,@MRP,@ADJUSTMENTNEWRATE,@DIFFERENCEAMOUNT,@REMARKS,@GSTRATE)";
                            // The copy must come before the delete on the next line; reversed, the
                            // query would find nothing left to log.
                            ExecuteRows(con, InserttoLog_TRNPROD_ITEM_RATE_ADJUSTMENT, trnMain.ProdList, new { LogUser = menuCode }, tranSaction);
                            con.Execute("DELETE FROM TRNPROD_ITEM_RATE_ADJUSTMENT WHERE VCHRNO=@VCHRNO", new { VCHRNO = vchrno }, tranSaction);
                        }


                        if (DoUpdateTrnTran == true)
                        {
                            // Only the listed columns are loaded. stamp is read, but the log row's
                            // STAMP comes from getdate() instead.
                            tran = con.Query<TrnTran>("select VCHRNO,CHALANNO,DIVISION,A_ACID,DRAMNT,CRAMNT,B_ACID,NARATION,TOACID,NARATION1,Chequeno,ChequeDate,FCurrency,FCurAmount,CostCenter,MultiJournalSno,PhiscaliD,BANKDATE,SNO,stamp,COMPANYID from TRNTRAN where vchrno =@VCHRNO", new { VCHRNO = vchrno }, tranSaction, true).ToList();
                            trnMain.TrntranList = new ObservableCollection<TrnTran>(tran);
                            string Insert_Log_TrnTran = "Insert into ACCOUNT_TRNTRAN_DELETED ([USER],STAMP,VCHRNO,CHALANNO,DIVISION,A_ACID,DRAMNT,CRAMNT,B_ACID,NARATION,TOACID,NARATION1,VoucherType,ChequeNo,ChequeDate,FCurrency,FCurAmount,CostCenter,MultiJournalSno,PhiscalID,SNO)" +
                                                    "values(@LogUser,getdate(),@VCHRNO,@CHALANNO,@DIVISION,@A_ACID,@DRAMNT,@CRAMNT,@B_ACID,@NARATION,@TOACID,@NARATION1,@LogVoucherType,@ChequeNo,@ChequeDate,@FCurrency,@FCurAmount,@CostCenter,@MultiJournalSno,@PhiscalID,@SNO) ";
                            // The caller's VoucherPrefix goes into the log's VoucherType column
                            // through @LogVoucherType. The other parameters come from each TrnTran
                            // row.
                            ExecuteRows(con, Insert_Log_TrnTran, trnMain.TrntranList, new { LogUser = menuCode, LogVoucherType = Convert.ToString((object)data.VoucherPrefix) }, tranSaction);
                            con.Execute("DELETE FROM TRNTRAN WHERE VCHRNO=@VCHRNO", new { VCHRNO = vchrno }, tranSaction);
                        }
                        

                        if (DoUpdateRmdJournal == true)
                        {
                            List<TRmdJournal> journal = con.Query<TRmdJournal>("select  [VCHRNO],[ACID],[FILONO],[DRAMNT],[CRAMNT],[DIVISION],[SNO],[NARRATION],[ChequeNo],[ChequeDate],[FCurrency],[FCurAmount],[CostCenter],[MultiJournalSno],[OppAcid],[OppRemarks],[OppChequeNo],[OppChequeDate],[OppCostCenter],[PhiscalID],[VTRACKID],[TOACID],[guid] from RMD_JOURNAL where VCHRNO =@VCHRNO", new { VCHRNO = vchrno }, tranSaction, true).ToList();
                            string InsertToRmdJournalDeleted = "INSERT INTO RMD_JOURNAL_DELETED ([USER],[STAMP],[VCHRNO],[ACID],[FILONO],[DRAMNT],[CRAMNT],[DIVISION],[SNO],[NARRATION],[VoucherType],[ChequeNo],[ChequeDate],[FCurrency],[FCurAmount],[CostCenter],[MultiJournalSno],[OppAcid],[OppRemarks],[OppChequeNo],[OppChequeDate],[OppCostCenter],[PhiscalID],[VTRACKID],[TOACID],[guid]) values (@LogUser,getdate(),@VCHRNO,@ACID,@FILONO,@DRAMNT,@CRAMNT,@DIVISION,@SNO,@NARRATION,@VoucherType,@ChequeNo,@ChequeDate,@FCurrency,@FCurAmount,@CostCenter,@MultiJournalSno,@OppAcid,@OppRemarks,@OppChequeNo,@OppChequeDate,@OppCostCenter,@PhiscalID,@VTRACKID,@TOACID,@guid)";
                            // Only @LogUser comes from extras here; @VoucherType and the other
                            // parameters must be supplied by the TRmdJournal row properties.
                            ExecuteRows(con, InsertToRmdJournalDeleted, journal, new { LogUser = menuCode }, tranSaction);
                            con.Execute("DELETE FROM RMD_JOURNAL WHERE VCHRNO=@VCHRNO", new { VCHRNO = vchrno }, tranSaction);
                        }

                        if (DoUpdateJournalGst == true)
                        {
                            List<RMD_JOURNAL_GST> journalGst = con.Query<RMD_JOURNAL_GST>("select * from RMD_JOURNAL_GST where vchrno =@VCHRNO", new { VCHRNO = vchrno }, tranSaction, true).ToList();
                            // Unlike the other lists, this one is assigned directly rather than
                            // wrapped in an ObservableCollection.
                            trnMain.JournalGstList = journalGst;
                            string Insert_LOG_RMD_JOURNAL_GST = "INSERT INTO LOG_RMD_JOURNAL_GST ([USER],STAMP,VCHRNO,DIVISION,PhiscalID,GSTRATE,TAXABLE,NONTAXABLE,GST,TOTGST,NETAMNT,PARAC,TRNTYPE,ITC_ELIGIBILITY,REFTRNAC,COMPANYID,GSTMODE) VALUES(@LogUser,getdate(),@VCHRNO,@DIVISION,@PhiscalID,@GSTRATE,@TAXABLE,@NONTAXABLE,@GST,@TOTGST,@NETAMNT,@PARAC,@TRNTYPE,@ITC_ELIGIBILITY,@REFTRNAC,@COMPANYID,@GSTMODE)";
                            ExecuteRows(con, Insert_LOG_RMD_JOURNAL_GST, trnMain.JournalGstList, new { LogUser = menuCode }, tranSaction);
                            con.Execute("DELETE FROM RMD_JOURNAL_GST WHERE VCHRNO=@VCHRNO", new { VCHRNO = vchrno }, tranSaction);
                        }

                        // Reached only after every enabled step has succeeded, so the status
                        // change and all copies and deletes become visible together.
                        tranSaction.Commit();

                        return new FunctionResponse()
                        {
                            status = "ok",
                            result = string.Format("Voucher {0} Cancelled Successfully", vchrno)
                        };
                    }
                    catch (Exception ex)
                    {
                        // Undoes the status update and every log insert and delete made so far,
                        // leaving the voucher as it was before the call.
                        tranSaction.Rollback();
                        return new FunctionResponse()
                        {
                            status = "error",
                            result = ex.Message,

                        };
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures that happen outside the inner try, such as opening the
                // connection or beginning the transaction, when there is nothing to roll back.
                return new FunctionResponse()
                {
                    status = "error",
                    result = ex.Message
                };
            }
        }

        private static void ExecuteRows<T>(IDbConnection con, string sql, IEnumerable<T> rows, object extra, IDbTransaction transaction)
        {
            foreach (var row in rows)
            {
                var parameters = new DynamicParameters(row);
                parameters.AddDynamicParams(extra);
                con.Execute(sql, parameters, transaction);
            }
        }

    }
}
