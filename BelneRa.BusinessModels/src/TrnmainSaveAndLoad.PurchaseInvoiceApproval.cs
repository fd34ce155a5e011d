/*
 * Saves and approves purchase-invoice data on SQL Server through Dapper. Two helpers insert
 * collections of rate-adjustment and ledger rows on a connection and transaction supplied by the
 * caller, so committing or rolling back is left to the caller. ApprovePurchaseInvoice filters the
 * shared Main.ProdList to approved items and updates the matching INVPROD batches of Main.VCHRNO.
 * UpdateMaintranAsync rewrites one STOCK_SETTLEMENT_MAIN_TMP header row in its own transaction.
 * None of the methods awaits anything, so each finishes its work before returning its task.
 */
using Dapper;
using BelneRa.Core;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// Inserts every TrnProd in the collection as a rate-adjustment row and reports "ok" or
        /// "error" in a FunctionResponse instead of throwing.
        /// </summary>
        public async Task<FunctionResponse> SaveEdittranAsync(IDbConnection SaveCon, ObservableCollection<TrnProd> param, IDbTransaction SaveTran)
        {
            try
            {
                // Dapper binds parameters by property name, so the DESCA column is filled from
                // each item's ITEMDESC property.
                string query = "insert into TRNPROD_ITEM_RATE_ADJUSTMENT (MENUCODE,VCHRNO,DIVISION,PhiscalID,RATE,COMPANYID,DESCA,BATCH,STOCK,UNIT,MRP,ADJUSTMENTNEWRATE,DIFFERENCEAMOUNT,REMARKS,GSTRATE) \r\n                                    VALUES (@MENUCODE,@VCHRNO,@DIVISION,@PhiscalID,@RATE,@COMPANYID,@ITEMDESC,@BATCH,@STOCK,@UNIT,@MRP,@ADJUSTMENTNEWRATE,@DIFFERENCEAMOUNT,@REMARKS,@GSTRATE)";
                // Given a collection, Dapper runs the insert once per element and returns the
                // summed row count, so an empty collection gives 0 and is reported as an error.
                if (SaveCon.Execute(query, param, transaction: SaveTran) == 0)
                {
                    return new FunctionResponse { status = "error", result = "product is not save" };
                }
                else
                {
                    return new FunctionResponse { status = "ok", result = $"product is save" };
                }
            }
            catch (Exception ex)
            {
                // The transaction is not rolled back here; the caller must check the status and do
                // that itself.
                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }

        public async Task<FunctionResponse> SaveTrnTranAsync(IDbConnection SaveCon, ObservableCollection<TrnTran> param, IDbTransaction SaveTran,string voucherprefix)
        {
            try
            {
                // VoucherType is written into the SQL text rather than bound, with each quote
                // doubled first, so a prefix of O'B becomes the literal 'O''B'; a null prefix
                // yields the literal '' in the SQL.
                string query = "Insert into TRNTRAN(VCHRNO,CHALANNO,DIVISION,A_ACID,DRAMNT,CRAMNT,B_ACID,NARATION,TOACID,NARATION1,VoucherType,ChequeNo,ChequeDate,FCurrency,FCurAmount,CostCenter,MultiJournalSno,PhiscalID,SNO,STAMP)\r\n                    values(@VCHRNO,@CHALANNO,@DIVISION,@A_ACID,@DRAMNT,@CRAMNT,@B_ACID,@NARATION,@TOACID,@NARATION1,'" + voucherprefix?.Replace("'", "''") + "',@ChequeNo,@ChequeDate,@FCurrency,@FCurAmount,@CostCenter,@MultiJournalSno,@PhiscalID,@SNO,@STAMP) ";
                // Runs once per TrnTran element, and the same voucher type goes into every row
                // inserted by this call.
                if (SaveCon.Execute(query, param, transaction: SaveTran) == 0)
                {
                    return new FunctionResponse { status = "error", result = "product is not save" };
                }
                else
                {
                    return new FunctionResponse { status = "ok", result = $"product is save" };
                }
            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }

        /// <summary>
        /// Approves the invoice held in Main by writing each approved item's quantities back to
        /// INVPROD, with no transaction around the updates.
        /// </summary>
        public async Task<FunctionResponse> ApprovePurchaseInvoice(ConnectingUser conUser)
        {
            try
            {
                string userconnection = conUser.userConnectionString;
                dynamic updatedbatch = null;
                using SqlConnection con = new SqlConnection(userconnection);
                if (Main.ProdList == null || Main.ProdList.Count == 0)
                {
                    return new FunctionResponse { status = "error", result ="Product list is empty" };
                }
                // Only items with isApproved equal to 1 survive, so the update below always writes
                // 1 to isApproved.
                ObservableCollection<TrnProd> batches = new ObservableCollection<TrnProd>(Main.ProdList.Where(x => x.isApproved == 1));
                // Main.ProdList itself is replaced, so code that reads it after this call sees
                // only the approved items.
                Main.ProdList = batches;
                foreach (var item in Main.ProdList)
                {
                    // Rows with RealQty of zero or less in the matching batch and voucher are left
                    // untouched.
                    string query = "update INVPROD set isApproved = @isApproved , OPQty = @Quantity,BaseQuantity=@BaseQuantity ,AlternateQuantiy=@AlternateQuantiy where  INVPROD.BATCH = @Batch  and INVPROD.VCHRNO = @Vchrno and INVPROD.RealQty>0";
                    // Each call overwrites the count, so only the last item's result is kept: with
                    // three items where the third matches no row, the method reports an error even
                    // though the first two were updated.
                    updatedbatch = con.Execute(query, new { isApproved = item.isApproved, Quantity = item.Quantity, BaseQuantity = item.BASEQUANTITY, AlternateQuantiy = item.ALTERNATEQUANTIY, Batch = item.BATCH, Vchrno = Main.VCHRNO });
                }
                if (updatedbatch == 0)
                {
                   // On failure the result holds the affected-row count, 0, rather than a message.
                   return new FunctionResponse { status = "error", result = updatedbatch };
                }
                return new FunctionResponse { status = "ok", result =Main.VCHRNO +" is Approved Successfully"};
            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }
        /// <summary>
        /// Copies every header field of main onto the STOCK_SETTLEMENT_MAIN_TMP row whose VCHRNO
        /// matches main.VCHRNO, after stamping the connecting user.
        /// </summary>
        public async Task<FunctionResponse> UpdateMaintranAsync(ConnectingUser conUser, TrnMainBaseModel main)
        {
            try
            {
                string userconnection = conUser.userConnectionString;
                // TRNUSER is set on the main argument, whose values the update below binds.
                main.TRNUSER = conUser.user;
                using (IDbConnection con = new SqlConnection(userconnection))
                {
                    con.Open();
                    using (IDbCommand cmdParent = new SqlCommand())
                    {
                        IDbTransaction tran;
                        // The transaction is committed only after the update succeeds; if Execute
                        // throws, Commit is skipped and the work is discarded when the connection
                        // is disposed.
                        tran = con.BeginTransaction();
                        cmdParent.Connection = con;
                        cmdParent.Transaction = tran;
                        string query = "UPDATE  STOCK_SETTLEMENT_MAIN_TMP  set [DIVISION]=@DIVISION,[CHALANNO]=@CHALANNO,[TRNDATE]=@TRNDATE,[BSDATE]=@BSDATE,[TRNTIME]=@TRNTIME,[TOTAMNT]=@TOTAMNT,[DCAMNT]=@DCAMNT,[DCRATE]=@DCRATE,[VATAMNT]=@VATAMNT,[NETAMNT]=@NETAMNT,[ADVANCE]=@ADVANCE,[TRNMODE]=@TRNMODE ,[BILLTO]=@BILLTO,[BILLTOADD]=@BILLTOADD,[TRNUSER]=@TRNUSER\r\n                                       ,[VATBILL]=@VATBILL,[DELIVERYDATE]=@DELIVERYDATE,[DELIVERYTIME]=@DELIVERYTIME,[ORDERS]=@ORDERS,[REFORDBILL]=@REFORDBILL,[INDDIS]=@INDDIS,[CREBATE]=@CREBATE,[CREDIT]=@CREDIT,[DUEDATE]=@DUEDATE,[TRNAC]=@TRNAC,[PARAC]=@PARAC,[PARTRNAMNT]=@PARTRNAMNT,[RETTO]=@RETTO,[REFBILL]=@REFBILL,[CHEQUENO]=@CHEQUENO,[CHEQUEDATE]=@CHEQUEDATE\r\n                                       ,[REMARKS]=@REMARKS,[POST]=@POST,[POSTUSER]=@POSTUSER,[FPOSTUSER]=@FPOSTUSER,[TERMINAL]=@TERMINAL,[SHIFT]=@SHIFT,[EXPORT]=@EXPORT,[CHOLDER]=@CHOLDER,[CARDNO]=@CARDNO,[EditUser]=@EditUser,[MEMBERNO]=@MEMBERNO,[MEMBERNAME]=@MEMBERNAME,[EDITED]=@EDITED,[TAXABLE]=@TAXABLE,[NONTAXABLE]=@NONTAXABLE\r\n                                       ,[VMODE]=@VMODE,[BILLTOTEL]=@BILLTOTEL,[BILLTOMOB]=@BILLTOMOB,[TRN_DATE]=@TRN_DATE,[BS_DATE]=@BS_DATE,[STAX]=@STAX,[TOTALCASH]=@TOTALCASH,[TOTALCREDIT]=@TOTALCREDIT,[TOTALCREDITCARD]=@TOTALCREDITCARD,[TOTALGIFTVOUCHER]=@TOTALGIFTVOUCHER,[TENDER]=@TENDER,[CHANGE]=@CHANGE,[CardTranID]=@CardTranID,[ReturnVchrID]=@ReturnVchrID\r\n                                       ,[TranID]=@TranID,[VoucherStatus]=@VoucherStatus,[VoucherType]=@VoucherType,[PRESCRIBEBY]=@PRESCRIBEBY,[DISPENSEBY]=@DISPENSEBY,[RECEIVEBY]=@RECEIVEBY,[Edate]=@Edate,[STATUS]=@STATUS,[CONFIRMEDBY]=@CONFIRMEDBY,[CONFIRMEDTIME]=@CONFIRMEDTIME,[PhiscalID]=@PhiscalID,[Stamp]=@Stamp,[ROUNDOFF]=@ROUNDOFF,[Customer_Count]=@Customer_Count,[DBUSER]=@DBUSER\r\n                                       ,[HOSTID]=@HOSTID,[VNUM]=@VNUM,[TOTALREBATE]=@TOTALREBATE,[DISVALUE]=@DISVALUE,[STAXVALUE]=@STAXVALUE,[TOTALFLATDISCOUNT]=@TOTALFLATDISCOUNT,[TOTALINDDISCOUNT]=@TOTALINDDISCOUNT,[TOTALLOYALTY]=@TOTALLOYALTY,[TOTALPROMOTION]=@TOTALPROMOTION,[NETWITHOUTROUNDOFF]=@NETWITHOUTROUNDOFF,[COSTCENTER]=@COSTCENTER,[guid]=guid,[JOBNO]=@JOBNO,[MWAREHOUSE]=@MWAREHOUSE,[POSTID]=@POSTID,[BRANCH]=@BRANCH\r\n                                       ,[COMPANYID]=@COMPANYID where [VCHRNO]=@VCHRNO";
                        // Dapper binds each @name to the property of main with the same name, and
                        // the affected-row count is not checked, so a VCHRNO with no matching row
                        // still reports success.
                        con.Execute(query, main, tran);
                        tran.Commit();
                    }
                }
                return new FunctionResponse { status = "ok", result = "successfully saved" };
            }
            catch (Exception ex)
            {
                // Unlike the other methods here, failures are rethrown to the caller instead of
                // being returned as an error response.
                throw ex;
            }
        }
    }
}
