/*
 * Deletes a saved voucher and writes the GST journal and ITC reversal rows that belong to one.
 * DeleteData picks the table names, refuses sales-type vouchers, then in one SQL transaction
 * copies each affected table's rows into a matching log table before deleting them, and for
 * vehicle vouchers checks and updates barcode rows. SaveJournalGstList and SavegstItcReversalList
 * use a connection and transaction owned by their caller: in edit mode they first delete the
 * voucher's existing rows, then stamp each list item with Main's keys and bulk-insert the list.
 * All three read the shared Main object.
 */
using System; using System.Collections.Generic; using System.Data; using System.Linq; using System.Text; using System.Threading.Tasks; using Dapper; using BelneRa.DataAccessLayer; using BelneRa.Helper; using BelneRa.Models;
namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        public FunctionResponse DeleteData(string extraCondition = "")
        {
            // The resolver fills the main, product and transaction table names from this object
            // and extraCondition; the log-table choices below depend on these names.
            TransactionTableResolver.GetTablesForSave(this, out string MainTable, out string prodTbl, out string TranTbl, extraCondition);
            // This refusal happens before any connection is opened, so nothing is logged or
            // changed for these voucher types.
            if (Main.VoucherType == VoucherTypeEnum.Sales || Main.VoucherType == VoucherTypeEnum.SalesReturn || Main.VoucherType == VoucherTypeEnum.DirectSalesReturn)
            {
                return new FunctionResponse { status = "error", result = "Sales/Sales Return transaction cannot be deleted." };
            }
            using (IDbConnection saveCon = new System.Data.SqlClient.SqlConnection(ConnStr))
            {
                // The dump is taken before the transaction begins and is not passed the
                // transaction.
                DumpData.SaveDumpData(Main);
                saveCon.Open();
                using (IDbCommand saveCmd = new System.Data.SqlClient.SqlCommand())
                {
                    // Every statement below runs in this transaction, and it is committed only at
                    // the end, so a failure at any step undoes all earlier deletes.
                    IDbTransaction saveTran = saveCon.BeginTransaction();
                    saveCmd.Connection = saveCon;
                    saveCmd.Transaction = saveTran;
                    try
                    {
                        // The activity log entry is given the transaction, so it is written or
                        // rolled back together with the deletes.
                        ActivityLog.SetUserActivityLog(GlobalClass.CurUser.UNAME, saveTran, Session.SessionId, Main.VoucherType.ToString(), "DELETE", "", Main.VCHRNO, "");
                        string q;
                        foreach (var item in Main.TrntranList)
                        {
                            if (item.SubledgerTranList != null && item.SubledgerTranList.Count > 0)
                            {
                                // Dapper runs this insert once for each element of
                                // SubledgerTranList, taking VCHRNO, DIVISION and PHISCALID from
                                // that element.
                                saveCon.Execute("INSERT INTO LOGSUBTRAN SELECT * FROM  rmd_subledgertran where vchrno = @VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PHISCALID;", item.SubledgerTranList, saveTran);
                            }
                        }
                        // This delete uses Main's keys and runs even when no transaction line had
                        // subledger rows.
                        q = "Delete from rmd_subledgertran where vchrno=@VCHRNO AND DIVISION=@DIVISION AND PHISCALID=@PHISCALID;";
                        saveCon.Execute(q, Main, saveTran);

                        // Each log copy appends GETDATE() as a float column after all source
                        // columns, so the log table needs the source columns in the same order
                        // plus one.
                        saveCon.Execute($"INSERT INTO LOGTRAN SELECT *, CONVERT(FLOAT, GETDATE()) FROM {TranTbl} where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;", Main, saveTran);
                        q = $"Delete from {TranTbl} where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;";
                        saveCon.Execute(q, Main, saveTran);

                        saveCon.Execute($"INSERT INTO LOGRMDJOURNAL SELECT *, CONVERT(FLOAT, GETDATE()) FROM  RMD_JOURNAL where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;", Main, saveTran);
                        q = $"Delete from RMD_JOURNAL where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;";
                        saveCon.Execute(q, Main, saveTran);

                        // The log table follows the product table: RMD_ORDERPROD logs to
                        // LOGPROD_ORDER, and any other product table logs to LOGPROD.
                        string logprodProd = prodTbl == "RMD_ORDERPROD" ? "LOGPROD_ORDER" : "LOGPROD";
                        saveCon.Execute($"INSERT INTO {logprodProd} SELECT *, CONVERT(FLOAT, GETDATE()) FROM {prodTbl} where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;", Main, saveTran);
                        q = $"Delete from {prodTbl} where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;";
                        saveCon.Execute(q, Main, saveTran);

                        // In the same way, RMD_ORDERMAIN logs to LOGMAIN_ORDER and any other main
                        // table to LOGMAIN.
                        var logmainTbl = MainTable == "RMD_ORDERMAIN" ? "LOGMAIN_ORDER" : "LOGMAIN";
                        saveCon.Execute($"INSERT INTO {logmainTbl} SELECT *, CONVERT(FLOAT, GETDATE()) FROM {MainTable} where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;", Main, saveTran);
                        q = $"Delete from {MainTable} where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;";
                        saveCon.Execute(q, Main, saveTran);
                        // The vehicle checks run after the main deletes but inside the same
                        // transaction, so an early return with a rollback undoes those deletes.
                        foreach (var item in Main.ProdList)
                        {
                            if (item.VehicleDetails != null && item.VehicleDetails.Count() > 0)
                            {
                                if (Main.VoucherType == VoucherTypeEnum.VehiclePurchase || Main.VoucherType == VoucherTypeEnum.SalesVehiclePurchase)
                                {
                                    // Rows come back as dynamic objects, so ISSOLD and
                                    // DELIVERY_VOUCHER are read by name at run time.
                                    var result = saveCon.Query("SELECT ISSOLD,DELIVERY_VOUCHER FROM BARCODE_DETAIL WHERE  VEHICLEPURCHASEVOUCHER=@VCHRNO", new { item.VCHRNO }, saveTran).ToList();
                                    if (result.Any(x => x.ISSOLD == 1))
                                    {
                                        // Returning here leaves the using blocks, which dispose
                                        // the command and connection after the rollback.
                                        saveTran.Rollback();
                                        return new FunctionResponse { status = "error", result = "Purchase Voucher can't be deleted.The vehicles is already sold" };
                                    }
                                    if (result.Any(x => !String.IsNullOrEmpty(x.DELIVERY_VOUCHER)))
                                    {
                                        saveTran.Rollback();
                                        return new FunctionResponse { status = "error", result = "Purchase Voucher can't be deleted.The vehicles is already delivered" };
                                    }
                                    // SELECT TOP 0 INTO creates LOGBARCODE_DETAIL with
                                    // BARCODE_DETAIL's columns and no rows, only the first time it
                                    // is missing.
                                    saveCon.Execute("IF not exists(SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'LOGBARCODE_DETAIL') SELECT TOP 0 * INTO LOGBARCODE_DETAIL FROM BARCODE_DETAIL", null, saveTran);
                                    // The copy and the delete share one filter, so only unsold,
                                    // undelivered barcode rows are logged and then removed.
                                    saveCon.Execute("INSERT INTO LOGBARCODE_DETAIL SELECT * FROM BARCODE_DETAIL WHERE VEHICLEPURCHASEVOUCHER=@VCHRNO AND ISNULL(ISSOLD,0)=0 AND ISNULL(DELIVERY_VOUCHER,'')=''", new { item.VCHRNO }, saveTran);
                                    saveCon.Execute("DELETE FROM BARCODE_DETAIL WHERE VEHICLEPURCHASEVOUCHER=@VCHRNO AND ISNULL(ISSOLD,0)=0 AND ISNULL(DELIVERY_VOUCHER,'')=''", new { item.VCHRNO }, saveTran);
                                }
                                else if (Main.VoucherType == VoucherTypeEnum.VehicleDelivery)
                                {
                                    var result = saveCon.Query("SELECT ISSOLD,DELIVERY_VOUCHER FROM BARCODE_DETAIL WHERE  VEHICLEPURCHASEVOUCHER=@VCHRNO", new { item.VCHRNO }, saveTran).ToList();
                                    if (result.Any(x => x.ISSOLD == 1))
                                    {
                                        saveTran.Rollback();
                                        return new FunctionResponse { status = "error", result = "Delivery Voucher can't be deleted.The vehicles is already sold" };
                                    }
                                    // Rather than deleting, this clears the delivery link on
                                    // unsold rows, using Main's voucher number as the delivery
                                    // voucher.
                                    saveCon.Execute("UPDATE BARCODE_DETAIL SET DELIVERY_VOUCHER=NULL WHERE DELIVERY_VOUCHER=@VCHRNO AND ISNULL(ISSOLD,0)=0", new { Main.VCHRNO }, saveTran);
                                }
                            }
                        }
                        // Reached only when every delete and vehicle check has passed.
                        saveTran.Commit();
                        return new FunctionResponse { status = "ok", result = new { Main.VCHRNO, Main.DIVISION, Main.PhiscalID }, RefNo = Main.VCHRNO };
                    }
                    catch (Exception ex)
                    {
                        // Any exception undoes the whole delete, and the caller gets the root
                        // exception's message with the exception attached.
                        saveTran.Rollback();
                        return new FunctionResponse { status = "error", result = ex.GetRootException().Message, Ex = ex };
                    }
                }
            }
        }
        /// <summary>
        /// The caller owns the connection and transaction; exceptions are rethrown, so rolling back
        /// is left to the caller.
        /// </summary>
        private FunctionResponse SaveJournalGstList(IDbConnection saveCon, IDbTransaction saveTran)
        {
            try
            {
                // ToLower makes the mode test ignore case, so "Edit" and "EDIT" both clear the
                // voucher's existing GST rows, matched on VCHRNO and COMPANYID only.
                if (Main.Mode.ToLower() == "edit")
                {
                    int deleteResult = saveCon.Execute("DELETE FROM RMD_JOURNAL_GST WHERE VCHRNO=@VCHRNO and companyid=@COMPANYID", new { Main.VCHRNO, Main.COMPANYID }, saveTran);
                }
                // Each row takes its keys from Main, overwriting any values it already held.
                foreach (var item in Main.JournalGstList)
                {
                    item.VCHRNO = Main.VCHRNO;
                    item.DIVISION = Main.DIVISION;
                    item.PhiscalID = Main.PhiscalID;
                    item.COMPANYID = Main.COMPANYID;
                }
                var QUERY = @"INSERT INTO RMD_JOURNAL_GST 
(VCHRNO,DIVISION,PhiscalID,GSTRATE,TAXABLE,NONTAXABLE,GST,TOTGST,NETAMNT,PARAC,TRNTYPE,ITC_ELIGIBILITY,REFTRNAC,COMPANYID,GSTMODE) 
VALUES(@VCHRNO,@DIVISION,@PhiscalID,@GSTRATE,@TAXABLE,@NONTAXABLE,@GST,@TOTGST,@NETAMNT,@PARAC,@TRNTYPE,@ITC_ELIGIBILITY,@REFTRNAC,@COMPANYID,@GSTMODE)";
                // Dapper inserts one row per list element and sums the affected counts; an empty
                // list inserts nothing and reports "0 rows effected".
                int resultcount = saveCon.Execute(QUERY, Main.JournalGstList, saveTran);

                return new FunctionResponse { status = "ok", result = resultcount + " rows effected" };
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace.
                throw;
            }
        }
        private FunctionResponse SavegstItcReversalList(IDbConnection saveCon, IDbTransaction saveTran)
        {
            try
            {
                if (Main.Mode.ToLower() == "edit")
                {
                    int deleteResult = saveCon.Execute("DELETE FROM RMD_JOURNAL_ITCR WHERE VCHRNO=@VCHRNO and companyid=@COMPANYID", new { Main.VCHRNO, Main.COMPANYID }, saveTran);
                }
                // Rows with no positive ITC amount are dropped: a row with all four amounts at
                // zero is removed, one with ITC_STATE of 5 is kept. Main's list is replaced, so
                // later readers see only the kept rows.
                Main.gstItcReversalList = new List<RMD_JOURNAL_ITCR>(Main.gstItcReversalList.Where(j => j.ITC_CENTRAL > 0 || j.ITC_CESS > 0 || j.ITC_INTEGRATED > 0 || j.ITC_STATE > 0));

                foreach (var item in Main.gstItcReversalList)
                {
                    item.VCHRNO = Main.VCHRNO;
                    item.DIVISION = Main.DIVISION;
                    item.PhiscalID = Main.PhiscalID;
                    item.COMPANYID = Main.COMPANYID;
                }
                var QUERY = @"INSERT INTO RMD_JOURNAL_ITCR 
(VCHRNO,DIVISION,PhiscalID,DECSRIPTION,MODE,ITC_INTEGRATED,ITC_CENTRAL,ITC_STATE,ITC_CESS,SNO,COMPANYID) 
VALUES(@VCHRNO,@DIVISION,@PhiscalID,@DECSRIPTION,@MODE,@ITC_INTEGRATED,@ITC_CENTRAL,@ITC_STATE,@ITC_CESS,@SNO,@COMPANYID)";
                // As with the GST list, one row is inserted per kept element, and the returned
                // count is the total.
                int resultcount = saveCon.Execute(QUERY, Main.gstItcReversalList, saveTran);

                return new FunctionResponse { status = "ok", result = resultcount + " rows effected" };
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
