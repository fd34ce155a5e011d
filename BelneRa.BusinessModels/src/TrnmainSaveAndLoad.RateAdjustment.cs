/*
 * Saves and reloads debit and credit note rate-adjustment vouchers in SQL Server through Dapper.
 * saveDebitNoteRateAdjustment fills in the voucher number and the user's company context, and
 * inserts a TRNMAIN header for new vouchers. It then builds balancing ledger rows from the product
 * difference amounts and GST, and on edit copies the existing rows into log tables and deletes
 * them before writing the new ones. The writes go through saveTrnProdItemRateAdjustment,
 * saveTrnTrnItemRateAdjustment and SaveJournalGstList, which all share the caller's connection and
 * transaction, so they commit or roll back together. NewRateAdjustment reads a saved voucher back,
 * and ValidateBarCodeDetail looks up barcode rows for a product.
 */
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using Dapper;
using System.Data.SqlClient;
using System.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BelneRa.Helper;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// Returns status "ok" only on the path that commits the transaction. Every other path
        /// returns "error" and never calls Commit, except an exception thrown before the inner try
        /// is entered, which is rethrown to the caller. TrnMain is changed in place: its number,
        /// context fields and ledger list are filled in here.
        /// </summary>
        public async Task<FunctionResponse> saveDebitNoteRateAdjustment(ConnectingUser conString, TrnMainBaseModel TrnMain)
        {
            try
            {
                // Keeps the incoming voucher in this partial class's shared Main field for the
                // rest of the save.
                Main = TrnMain;
                var constring = conString.userConnectionString;
                using (IDbConnection SaveConn = new SqlConnection(constring))
                {
                    // The connection must be open before BeginTransaction. Every command below is
                    // given SaveTran, and SaveCmd is attached to it, so the sequence lookups and
                    // the inserts all run in one transaction.
                    SaveConn.Open();

                    using (IDbCommand SaveCmd = new SqlCommand())
                    {
                        IDbTransaction SaveTran = SaveConn.BeginTransaction();
                        SaveCmd.Connection = SaveConn;
                        SaveCmd.Transaction = SaveTran;
                        try
                        {
                            string SysDate = "";
                            string BsDate = "";
                            string VNumber = "";

                            // Only NEW vouchers draw a fresh number. GetBillSequences fills
                            // SysDate, BsDate and VNumber by ref. The value returned in SysDate
                            // becomes VCHRNO and VNumber becomes VNUM. The description passed is
                            // "Debit Note" for prefix DN and "Credit Note" for any other prefix.
                            if (TrnMain.Mode.ToUpper() == "NEW")
                            {
                                GeneralBusinessMethods.GetBillSequences(SaveCmd,
                                    TrnMain.VoucherPrefix, TrnMain.VoucherPrefix == "DN" ? "Debit Note" : "Credit Note", TrnMain.VoucherPrefix, ref SysDate, ref BsDate, ref VNumber,
                                    TrnMain.DIVISION, "");
                                TrnMain.VCHRNO = SysDate;
                                TrnMain.VNUM = VNumber;
                            }

                            // On EDIT, BsDate is never filled, so a missing CHALANNO is only
                            // defaulted for new vouchers.
                            if (String.IsNullOrEmpty(TrnMain.CHALANNO))
                            {
                                TrnMain.CHALANNO = BsDate;
                            }

                            // The company, warehouse, division and fiscal id come from the
                            // logged-in profile and replace whatever the client sent.
                            // GetBillSequences above ran with the DIVISION from the client, before
                            // this assignment.
                            TrnMain.COMPANYID = conString.userProfile.CompanyInfo.COMPANYID;
                            TrnMain.MWAREHOUSE = conString.userProfile.userWarehouse;
                            TrnMain.DIVISION = conString.userProfile.userDivision;
                            TrnMain.PhiscalID = conString.userProfile.CompanyInfo.PhiscalID;

                            // The activity log entry is written inside the same transaction,
                            // labelled Debit Note or Credit Note by prefix.
                            ActivityLog.SetUserActivityLog(TrnMain.TRNUSER, SaveTran, Session.SessionId, TrnMain.VoucherPrefix == "DN" ? "Debit Note" : "Credit Note", "New", "", TrnMain.VCHRNO, "");


                            var trmmaincommand = "";
                            // Only NEW vouchers insert a header row. EDIT keeps the existing
                            // TRNMAIN row as it is. TRNTIME and Stamp are taken from the server
                            // clock. The VoucherType column receives VoucherPrefix.
                            if (TrnMain.Mode.ToUpper() == "NEW")
                            {
                                trmmaincommand = "insert into TRNMAIN(CNDN_MODE,VCHRNO, DIVISION, CHALANNO, TRNDATE, BSDATE, TRNTIME, " +
                                                                     "TOTAMNT, DCAMNT, DCRATE, VATAMNT, NETAMNT, ADVANCE, TRNMODE, BILLTO, BILLTOADD, TRNUSER, VATBILL, DELIVERYDATE, " +
                                                                     "DELIVERYTIME, ORDERS, REFORDBILL, INDDIS, CREBATE, CREDIT, DUEDATE, TRNAC, PARAC, PARTRNAMNT, RETTO, REFBILL, " +
                                                                     "CHEQUENO, CHEQUEDATE, REMARKS, POST, POSTUSER, FPOSTUSER, TERMINAL, SHIFT, EXPORT, CHOLDER, CARDNO, EditUser, " +
                                                                     "MEMBERNO, MEMBERNAME, EDITED, TAXABLE, NONTAXABLE, VMODE, BILLTOTEL, BILLTOMOB, TRN_DATE, BS_DATE, STAX, TOTALCASH, " +
                                                                     "TOTALCREDIT, TOTALCREDITCARD, TOTALGIFTVOUCHER, TENDER, CHANGE, CardTranID, ReturnVchrID, TranID, VoucherStatus, VoucherType, " +
                                                                     "PRESCRIBEBY, DISPENSEBY, RECEIVEBY, Edate, STATUS, CONFIRMEDBY, CONFIRMEDTIME, PhiscalID, Stamp, ROUNDOFF, Customer_Count, DBUSER, VNUM, " +
                                                                                   "TOTALREBATE, DISVALUE, STAXVALUE, TOTALFLATDISCOUNT, TOTALINDDISCOUNT, TOTALLOYALTY, TOTALPROMOTION, NETWITHOUTROUNDOFF, COSTCENTER, guid, JOBNO, MWAREHOUSE, POSTID, BRANCH, COMPANYID, INVOICETYPE)output inserted.stamp " +
                                                                    " Values(@CNDN_MODE,@VCHRNO,@DIVISION,@CHALANNO,@TRNDATE,@BSDATE,convert(varchar(5), getdate(),108),@TOTAMNT,@DCAMNT,@DCRATE,@VATAMNT,@NETAMNT,@ADVANCE,@TRNMODE,@BILLTO,@BILLTOADD,@TRNUSER,@VATBILL,@DELIVERYDATE,@DELIVERYTIME,@ORDERS,@REFORDBILL,@INDDIS,@CREBATE,@CREDIT,@DUEDATE,@TRNAC,@PARAC,@PARTRNAMNT,@RETTO,@REFBILL,@CHEQUENO,@CHEQUEDATE,@REMARKS,@POST,@POSTUSER,@FPOSTUSER,@TERMINAL,@SHIFT,@EXPORT,@CHOLDER,@CARDNO,@EditUser,@MEMBERNO,@MEMBERNAME,@EDITED,@TAXABLE,@NONTAXABLE,@VMODE,@BILLTOTEL,@BILLTOMOB,@TRN_DATE,@BS_DATE,@STAX,@TOTALCASH,@TOTALCREDIT,@TOTALCREDITCARD,@TOTALGIFTVOUCHER,@TENDER,@CHANGE,@CardTranID,@ReturnVchrID,@TranID,@VoucherStatus,@VoucherPrefix,@PRESCRIBEBY,@DISPENSEBY,@RECEIVEBY,@Edate,@STATUS,@CONFIRMEDBY,@CONFIRMEDTIME,@PhiscalID,convert(float,getdate()),@ROUNDOFF,@Customer_Count,@DBUSER,@VNUM,@TOTALREBATE,@DISVALUE,@STAXVALUE,@TOTALFLATDISCOUNT,@TOTALINDDISCOUNT,@TOTALLOYALTY,@TOTALPROMOTION,@NETWITHOUTROUNDOFF,@COSTCENTER,@guid,@JOBNO,@MWAREHOUSE,@POSTID,@BRANCH, @COMPANYID,@INVOICETYPE)";


                                // Dapper binds each @name to the TrnMain property of the same
                                // name. Execute returns the affected row count and ignores the
                                // output clause. A count of 0 returns an error without committing.
                                int row = SaveConn.Execute(trmmaincommand, TrnMain, SaveTran);
                                if (row == 0)
                                {
                                    return new FunctionResponse { status = "error", result = "Please contact to admin " };

                                }
                            }
                            // The throw is caught by the catch around the save, which turns it
                            // into an error response. Commit is not reached, even if the header
                            // insert above already ran.
                            if (TrnMain.ProdList == null || TrnMain.ProdList.Count == 0)
                            {
                                throw new Exception("Product list is empty");
                            }

                            // Stamps each product line with the voucher keys, which the product
                            // insert reads as parameters.
                            foreach (var x in TrnMain.ProdList)
                            {
                                x.VCHRNO = TrnMain.VCHRNO;
                                x.DIVISION = TrnMain.DIVISION;
                                x.PhiscalID = TrnMain.PhiscalID;
                                x.COMPANYID = TrnMain.COMPANYID;
                                x.WAREHOUSE = TrnMain.MWAREHOUSE;
                            }

                            // The ledger list is rebuilt from scratch here, so any rows the client
                            // sent in TrntranList are discarded.
                            TrnMain.TrntranList = new ObservableCollection<TrnTran>();


                            //trntran jornal list 
                            var trantrnmanual = new TrnTran();
                            // A reference bill starting with "PI" books against the purchase
                            // account, and any other prefix books against the sales account. A
                            // null REFBILL, or one shorter than two characters, throws here and
                            // the method returns an error.
                            if (TrnMain.REFBILL.Substring(0, 2) == "PI")
                            {
                                trantrnmanual.A_ACID = conString.systemsettings.PurchaseAc;
                            }
                            else
                            {
                                trantrnmanual.A_ACID = conString.systemsettings.SalesAc;
                            }
                            // The adjustment total is the sum of DIFFERENCEAMOUNT over all lines.
                            // For example, lines of 30 and 20 debit 50 to the chosen account with
                            // the party as counter account, and the next row credits the party 50.
                            trantrnmanual.DRAMNT = TrnMain.ProdList.Sum(x => x.DIFFERENCEAMOUNT);
                            trantrnmanual.CRAMNT = 0;
                            trantrnmanual.B_ACID = TrnMain.PARAC;
                            TrnMain.TrntranList.Add(trantrnmanual);

                            // This is the mirror entry for the adjustment. It credits the party by
                            // the same total against the account booked above, so the two rows balance.
                            TrnMain.TrntranList.Add(new TrnTran { A_ACID = TrnMain.PARAC, DRAMNT = 0, CRAMNT = TrnMain.ProdList.Sum(x => x.DIFFERENCEAMOUNT), B_ACID = trantrnmanual.A_ACID });

                            // The GST rows follow the same debit-then-credit pattern, with the
                            // party as the other side. DN uses the receivable GST accounts and any
                            // other prefix uses the payable ones. An "interstate" TRNTYPE posts
                            // the full VAT sum to IGST. Any other TRNTYPE, including null, splits
                            // it in half between SGST and CGST. AdditionalObj must be non-null.
                            if (TrnMain.VoucherPrefix == "DN")
                            {
                                if (TrnMain.AdditionalObj.TRNTYPE == "interstate")
                                {
                                    TrnMain.TrntranList.Add(new TrnTran { A_ACID = conString.systemsettings.IGST_RECEIVABLE, DRAMNT = TrnMain.ProdList.Sum(x => x.VAT), CRAMNT = 0, B_ACID = TrnMain.PARAC });
                                    TrnMain.TrntranList.Add(new TrnTran { A_ACID = TrnMain.PARAC, DRAMNT = 0, CRAMNT = TrnMain.ProdList.Sum(x => x.VAT), B_ACID = conString.systemsettings.IGST_RECEIVABLE });
                                }
                                else
                                {
                                    // For example, a VAT total of 18 posts 9 to SGST and 9 to
                                    // CGST, each with a matching 9 credit to the party.
                                    TrnMain.TrntranList.Add(new TrnTran { A_ACID = conString.systemsettings.SGST_RECEIVABLE, DRAMNT = TrnMain.ProdList.Sum(x => x.VAT) / 2, CRAMNT = 0, B_ACID = TrnMain.PARAC });
                                    TrnMain.TrntranList.Add(new TrnTran { A_ACID = TrnMain.PARAC, DRAMNT = 0, CRAMNT = TrnMain.ProdList.Sum(x => x.VAT) / 2, B_ACID = conString.systemsettings.SGST_RECEIVABLE });

                                    TrnMain.TrntranList.Add(new TrnTran { A_ACID = conString.systemsettings.CGST_RECEIVABLE, DRAMNT = TrnMain.ProdList.Sum(x => x.VAT) / 2, CRAMNT = 0, B_ACID = TrnMain.PARAC });
                                    TrnMain.TrntranList.Add(new TrnTran { A_ACID = TrnMain.PARAC, DRAMNT = 0, CRAMNT = TrnMain.ProdList.Sum(x => x.VAT) / 2, B_ACID = conString.systemsettings.CGST_RECEIVABLE });
                                }
                            }
                            else
                            {
                                // Mirrors the DN branch, using the payable GST accounts.
                                if (TrnMain.AdditionalObj.TRNTYPE == "interstate")
                                {
                                    TrnMain.TrntranList.Add(new TrnTran { A_ACID = conString.systemsettings.IGST_PAYABLE, DRAMNT = TrnMain.ProdList.Sum(x => x.VAT), CRAMNT = 0, B_ACID = TrnMain.PARAC });
                                    TrnMain.TrntranList.Add(new TrnTran { A_ACID = TrnMain.PARAC, DRAMNT = 0, CRAMNT = TrnMain.ProdList.Sum(x => x.VAT), B_ACID = conString.systemsettings.IGST_PAYABLE });
                                }
                                else
                                {
                                    TrnMain.TrntranList.Add(new TrnTran { A_ACID = conString.systemsettings.SGST_PAYABLE, DRAMNT = TrnMain.ProdList.Sum(x => x.VAT) / 2, CRAMNT = 0, B_ACID = TrnMain.PARAC });
                                    TrnMain.TrntranList.Add(new TrnTran { A_ACID = TrnMain.PARAC, DRAMNT = 0, CRAMNT = TrnMain.ProdList.Sum(x => x.VAT) / 2, B_ACID = conString.systemsettings.SGST_PAYABLE });

                                    TrnMain.TrntranList.Add(new TrnTran { A_ACID = conString.systemsettings.CGST_PAYABLE, DRAMNT = TrnMain.ProdList.Sum(x => x.VAT) / 2, CRAMNT = 0, B_ACID = TrnMain.PARAC });
                                    TrnMain.TrntranList.Add(new TrnTran { A_ACID = TrnMain.PARAC, DRAMNT = 0, CRAMNT = TrnMain.ProdList.Sum(x => x.VAT) / 2, B_ACID = conString.systemsettings.CGST_PAYABLE });
                                }
                            }

                            // SNO numbers the rows 1, 2, 3 and so on in list order. The adjustment
                            // pair is always 1 and 2, followed by 2 GST rows for interstate or 4
                            // otherwise.
                            decimal sno = 1;
                            foreach (var x in TrnMain.TrntranList)
                            {
                                x.VCHRNO = TrnMain.VCHRNO;
                                x.DIVISION = TrnMain.DIVISION;
                                x.PhiscalID = TrnMain.PhiscalID;
                                x.SNO = sno; sno++;
                                x.COMPANYID = TrnMain.COMPANYID;
                                x.CHALANNO = TrnMain.CHALANNO;
                            }

                            // JournalGstList must be non-null. An empty list skips this loop.
                            foreach (var x in TrnMain.JournalGstList)
                            {
                                x.COMPANYID = TrnMain.COMPANYID;
                                x.PhiscalID = TrnMain.PhiscalID;
                            }

                            // On EDIT, the stored rows for this VCHRNO are read and copied into
                            // the LOG_ tables before they are deleted. The insert steps below then
                            // write the new rows in their place. Reading has to come before
                            // deleting, or the log would be empty.
                            if (TrnMain.Mode.ToUpper() == "EDIT")
                            {
                                try
                                {
                                    // Single quotes are doubled because the user name is placed
                                    // inside a SQL string literal rather than passed as a
                                    // parameter.
                                    var user = conString.userProfile.username?.Replace("'", "''");
                                    //Save Log
                                    var DnVoucher = new TrnMainBaseModel();

                                    var vprod = new List<TrnProd>();
                                    var vtran = new List<TrnTran>();
                                    var jgst = new List<RMD_JOURNAL_GST>();
                                    // The final true asks Dapper to buffer the rows into a list
                                    // before the next query runs on the same connection.
                                    vprod = SaveConn.Query<TrnProd>("select * from TRNPROD_ITEM_RATE_ADJUSTMENT where vchrno = @VCHRNO", new { VCHRNO = TrnMain.VCHRNO }, SaveTran, true).ToList();
                                    vtran = SaveConn.Query<TrnTran>("select VCHRNO,CHALANNO,DIVISION,A_ACID,DRAMNT,CRAMNT,B_ACID,NARATION,TOACID,NARATION1,ChequeNo,ChequeDate,FCurrency,FCurAmount,CostCenter,MultiJournalSno,PhiscalID,SNO from TRNTRAN_ITEM_RATE_ADJUSTMENT where vchrno = @VCHRNO", new { VCHRNO = TrnMain.VCHRNO }, SaveTran, true).ToList();
                                    jgst = SaveConn.Query<RMD_JOURNAL_GST>("select * from RMD_JOURNAL_GST where vchrno = @VCHRNO", new { VCHRNO = TrnMain.VCHRNO }, SaveTran, true).ToList();
                                    DnVoucher.ProdList = new ObservableCollection<TrnProd>(vprod);
                                    DnVoucher.TrntranList = new ObservableCollection<TrnTran>(vtran);
                                    DnVoucher.JournalGstList = jgst;

                                    //log for TrnProd
                                    var trnProdLoginQry =
                                        $@"insert into LOG_TRNPROD_ITEM_RATE_ADJUSTMENT ([USER],STAMP,MENUCODE,VCHRNO,DIVISION,PhiscalID,RATE,COMPANYID,DESCA,BATCH,STOCK,UNIT,MRP,ADJUSTMENTNEWRATE,DIFFERENCEAMOUNT,REMARKS,GSTRATE) 
                                                                    VALUES ('{user}', getdate(),@MENUCODE,@VCHRNO,@DIVISION,@PhiscalID,@RATE,@COMPANYID,@ITEMDESC,@BATCH,@STOCK,@UNIT,@MRP,@ADJUSTMENTNEWRATE,@DIFFERENCEAMOUNT,@REMARKS,@GSTRATE)";

                                    // Dapper runs the insert once for each element of the list, so
                                    // an empty list logs nothing. The DESCA column is filled from
                                    // the ITEMDESC property.
                                    SaveConn.Execute(trnProdLoginQry, DnVoucher.ProdList, SaveTran);

                                    //log for trntran
                                    string trntrnLoginQry =
                                        $@"Insert into LOG_ITEM_RATE_ADJUSTMENT_TRNTRAN([USER],STAMP,VCHRNO,CHALANNO,DIVISION,A_ACID,DRAMNT,CRAMNT,B_ACID,NARATION,TOACID,NARATION1,VoucherType,ChequeNo,ChequeDate,FCurrency,FCurAmount,CostCenter,MultiJournalSno,PhiscalID,SNO)
                                                    values('{user}',getdate(),@VCHRNO,@CHALANNO,@DIVISION,@A_ACID,@DRAMNT,@CRAMNT,@B_ACID,@NARATION,@TOACID,@NARATION1,'{TrnMain.VoucherPrefix}',@ChequeNo,@ChequeDate,@FCurrency,@FCurAmount,@CostCenter,@MultiJournalSno,@PhiscalID,@SNO) ";

                                    // Each logged ledger row takes its VoucherType from the prefix
                                    // of the current request, not from the stored row.
                                    SaveConn.Execute(trntrnLoginQry, DnVoucher.TrntranList, SaveTran);

                                    //log for RMD_JOURNAL_GST

                                    string rmd_journal_gstLoginQry =
                                        $@"INSERT INTO LOG_RMD_JOURNAL_GST 
                                                                        ([USER],STAMP,VCHRNO,DIVISION,PhiscalID,GSTRATE,TAXABLE,NONTAXABLE,GST,TOTGST,NETAMNT,PARAC,TRNTYPE,ITC_ELIGIBILITY,REFTRNAC,COMPANYID,GSTMODE) 
                                                                            VALUES('{user}',getdate(),@VCHRNO,@DIVISION,@PhiscalID,@GSTRATE,@TAXABLE,@NONTAXABLE,@GST,@TOTGST,@NETAMNT,@PARAC,@TRNTYPE,@ITC_ELIGIBILITY,@REFTRNAC,@COMPANYID,@GSTMODE)";

                                    SaveConn.Execute(rmd_journal_gstLoginQry, DnVoucher.JournalGstList, SaveTran);


                                    // The product and GST deletes are limited to the user's
                                    // company, while the TRNTRAN delete matches on VCHRNO alone.
                                    SaveConn.Execute("DELETE FROM TRNPROD_ITEM_RATE_ADJUSTMENT WHERE VCHRNO=@VCHRNO and companyid=@COMPANYID", new { VCHRNO = TrnMain.VCHRNO, COMPANYID = TrnMain.COMPANYID }, SaveTran);

                                    SaveConn.Execute("DELETE FROM TRNTRAN_ITEM_RATE_ADJUSTMENT WHERE VCHRNO=@VCHRNO", new { VCHRNO = TrnMain.VCHRNO }, SaveTran);

                                    SaveConn.Execute("DELETE FROM RMD_JOURNAL_GST WHERE VCHRNO=@VCHRNO and companyid=@COMPANYID", new { VCHRNO = TrnMain.VCHRNO, COMPANYID = TrnMain.COMPANYID }, SaveTran);


                                }
                                catch (Exception ex)
                                {
                                    // This error is returned without Commit, so the log inserts
                                    // and deletes are not kept.
                                    return new FunctionResponse { status = "error", result = ex.Message };
                                }

                            }

                            var voucherprefix = TrnMain.VoucherPrefix;
                            // Both helpers catch their own exceptions and report them through
                            // status, so their results must be checked; a failure does not throw
                            // here.
                            var debitNoteProd = await saveTrnProdItemRateAdjustment(SaveConn, SaveTran, TrnMain.ProdList);

                            var trantrn = await saveTrnTrnItemRateAdjustment(SaveConn, SaveTran, TrnMain.TrntranList, voucherprefix);
                            // Only the connection and transaction are passed. Its result is not
                            // checked, so only an exception from it reaches the catch below.
                            SaveJournalGstList(SaveConn, SaveTran);

                            // Only NEW vouchers advance the bill sequence, inside the same
                            // transaction, so a rollback also undoes the advance. It is called
                            // with VoucherAbbName and VoucherName, and the result is stored in
                            // NextVno.
                            if (TrnMain.Mode.ToUpper() == "NEW")
                            {
                                TrnMain.NextVno = GeneralBusinessMethods.UpdateBillSequences(SaveCmd, TrnMain.VoucherAbbName,
                                 TrnMain.VoucherName, TrnMain.VoucherPrefix, TrnMain.DIVISION, TrnMain.PhiscalID, "");
                            }

                            // The product result is checked first, and an error there returns
                            // without Commit. Otherwise the ledger result decides between Commit
                            // and an explicit Rollback. On returns without Commit, disposing the
                            // SqlConnection at the end of the using block rolls back the open
                            // transaction.
                            if (debitNoteProd.status == "error")
                            {
                                return new FunctionResponse { status = "error", result = "Save Successfully" };
                            }
                            else if (trantrn.status == "ok")
                            {
                                SaveTran.Commit();
                                return new FunctionResponse { status = "ok", result = "Save Successfully" };
                            }
                            else
                            {
                                SaveTran.Rollback();
                                return new FunctionResponse { status = "error", result = trantrn };
                            }
                        }
                        catch (Exception ex)
                        {
                            return new FunctionResponse { status = "error", result = ex.Message };

                        }
                    }
                };
            }
            catch (Exception)
            {
                // Rethrows failures from outside the inner try, such as opening the connection,
                // unchanged to the caller.
                throw;
            }


        }

        public async Task<FunctionResponse> saveTrnProdItemRateAdjustment(IDbConnection SaveCon, IDbTransaction SaveTran, ObservableCollection<TrnProd> param)
        {
            try
            {
                string saveprod = $@"insert into TRNPROD_ITEM_RATE_ADJUSTMENT (CHALANNO,VCHRNO,BILHEAD,TRANSTID,TRNTYPE,UNIT,STOCK,RATE,FCRATE,MPRICE,BATCH,SIZE,FCAMNT,DISPER,DISAMNT,COSTPRICE,VATPER,VAT,EXPIRYDATE,OLDMRP,PRDISAMNT,AMOUNT,MANUAL,SNO,DIVISION,OLDQTY,NOTES,VCHRSNO,FCCOSTPRICE,SPDISPER,GPER,GAMT,FREEQTY,FPRICE,PDATE,BLISTER,WEIGHT,VOLUME,MINSQTY,MAXSQTY,CRITICALIST,DRINKINGMIN,PERSPERSION,CALORIES,ELEMENTS,ALLERGE,PROTIVE,COMPANYID,MFID,GSTper,CessPer,CessAmt,RedirectReport,CFCQty,CFreeQty,CFreeSize,pid,PhiscalID,itemcode,Qtyinbarcode,BARCODE,Printqty,ItemNumber,SchemeQty,SchemeItem,costprice_review,pestimate,tempqty,VATEXAMT,SCompany,localVAT,localAmount,rowguid,unitid,UCost,UFactor,vendorsubledgercode,selfsubledgercode,gstmode,cgst,cgstamt,sgst,sgstamt,igst,igstamt,Issue,Receipt

,ADJUSTMENTNEWRATE,DIFFERENCEAMOUNT,REMARKS)

                            values (@CHALANNO,@VCHRNO,@BILHEAD,@TRANSTID,@TRNTYPE,@UNIT,@STOCK,@RATE,@FCRATE,@MPRICE,@BATCH,@SIZE,@FCAMNT,@DISPER,@DISAMNT,@COSTPRICE,@VATPER,@VAT,@EXPIRYDATE,@OLDMRP,@PRDISAMNT,@AMOUNT,@MANUAL,@SNO,@DIVISION,@OLDQTY,@NOTES,@VCHRSNO,@FCCOSTPRICE,@SPDISPER,@GPER,@GAMT,@FREEQTY,@FPRICE,@PDATE,@BLISTER,@WEIGHT,@VOLUME,@MINSQTY,@MAXSQTY,@CRITICALIST,@DRINKINGMIN,@PERSPERSION,@CALORIES,@ELEMENTS,@ALLERGE,@PROTIVE,@COMPANYID,@MFID,@GSTper,@CessPer,@CessAmt,@RedirectReport,@CFCQty,@CFreeQty,@CFreeSize,@pid,@PhiscalID,@itemcode,@Qtyinbarcode,@BARCODE,@Printqty,@ItemNumber,@SchemeQty,@SchemeItem,@costprice_review,@pestimate,@tempqty,@VATEXAMT,@SCompany,@localVAT,@localAmount,@rowguid,@unitid,@UCost,@UFactor,@vendorsubledgercode,@selfsubledgercode,@gstmode,@cgst,@cgstamt,@sgst,@sgstamt,@igst,@igstamt,@Issue,@Receipt,
(SELECT case when @ADJUSTMENTNEWRATE > 0 THEN CONVERT(DECIMAL(18,2), convert(int, (@ADJUSTMENTNEWRATE * 100) / (100 + C.IGST )) / 100.0) ELSE 0 END FROM COA C WHERE C.AC=@GPC),@DIFFERENCEAMOUNT,@REMARKS
                                    )";
                var row = param;
                SaveCon.Execute(saveprod, row, SaveTran);

                return new FunctionResponse { status = "ok", result = "Save Sucessfully" };
            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }


        /// <summary>
        /// Inserts every ledger row in the caller's transaction. VoucherType is written as a
        /// literal built from voucherprefix, with its quotes doubled. Errors come back as status
        /// "error" rather than being thrown.
        /// </summary>
        public async Task<FunctionResponse> saveTrnTrnItemRateAdjustment(IDbConnection SaveCon, IDbTransaction SaveTran, ObservableCollection<TrnTran> param, string voucherprefix)
        {
            try
            {
                var vtran = $@"INSERT INTO TRNTRAN_ITEM_RATE_ADJUSTMENT (VCHRNO,CHALANNO,DIVISION,A_ACID,DRAMNT,CRAMNT,B_ACID,NARATION,TOACID,NARATION1,VoucherType,ChequeNo,ChequeDate,FCurrency,FCurAmount,CostCenter,MultiJournalSno,PhiscalID,SNO ) values (@VCHRNO,@CHALANNO,@DIVISION,@A_ACID,@DRAMNT,@CRAMNT,@B_ACID,@NARATION,@TOACID,@NARATION1,'{voucherprefix?.Replace("'", "''")}',@ChequeNo,@ChequeDate,@FCurrency,@FCurAmount,@CostCenter,@MultiJournalSno,@PhiscalID,@SNO)";

                var row = param;
                SaveCon.Execute(vtran, row, SaveTran);

                return new FunctionResponse { status = "ok", result = " Succeessfully" };
            }
            catch (Exception ex)
            {

                return new FunctionResponse { status = "error", result = ex.Message };
            }

        }
        /// <summary>
        /// param is dynamic, and its data member is the voucher number. A missing member throws at
        /// run time and comes back as an error response. Dapper opens the closed connection for
        /// each query. The result pairs the header rows (custom) with the item rows (items).
        /// </summary>
        public async Task<FunctionResponse> NewRateAdjustment(ConnectingUser conUser, dynamic param)
        {
            var vno = param;
            var SCON = conUser.userConnectionString;
            using (IDbConnection con = new SqlConnection(SCON))
            {
                try
                {
                    string vchrno = Convert.ToString(vno.data);
                    var prodqry =
                              "select * from TRNPROD_ITEM_RATE_ADJUSTMENT  where TRNPROD_ITEM_RATE_ADJUSTMENT.VCHRNO = @VCHRNO";
                    // A header is returned only when CNDN_MODE is 2. The left joins add the
                    // party's PTYPE and the TRNTYPE of the referenced bill, and either is null
                    // when there is no matching row.
                    var mainqry =
                          "select ac.PTYPE, tm.*,rm.TRNTYPE from TRNMAIN tm left join RMD_TRNMAIN_ADDITIONALINFO rm on rm.VCHRNO = tm.REFBILL left join RMD_ACLIST ac on ac.ACID = tm.PARAC where tm.VCHRNO= @VCHRNO and CNDN_MODE=2";



                    var prodList = await con.QueryAsync(prodqry, new { VCHRNO = vchrno });
                    var main = await con.QueryAsync(mainqry, new { VCHRNO = vchrno });
                    return new FunctionResponse { status = "ok", result = new { custom = main, items = prodList } };
                }
                catch (Exception ex)
                {
                    return new FunctionResponse { status = "error", result = ex.Message };

                }
            }
        }

        /// <summary>
        /// Mode must match "NEW" or "EDIT" exactly, with no case folding. Any other mode returns a
        /// new, empty BarCodeDetail.
        /// </summary>
        public BarCodeDetail ValidateBarCodeDetail(string Mode, ProductDetail pro, IDbConnection SaveCon,
            IDbTransaction SaveTran)
        {
            BarCodeDetail barcodedetail = new BarCodeDetail();
            if (Mode == "NEW")
            {
                string qry1 = "SELECT* from BARCODE_DETAIL WHERE BARCODE = @IEMI1 ";

                // QueryFirstOrDefault returns null when no barcode row matches, so NEW callers can
                // receive null.
                barcodedetail = SaveCon.QueryFirstOrDefault<BarCodeDetail>(qry1, new { IEMI1 = pro.IEMI1 }, SaveTran);
            }
            else if (Mode == "EDIT")
            {

                // Counts detail rows on other vouchers that use a barcode whose
                // VEHICLEPURCHASEVOUCHER is this voucher. Any such row stops the edit with an
                // exception.
                string QRYNotReturnSales =
                    "SELECT COUNT(*) FROM RMD_TRNPROD_DETAIL TPD JOIN BARCODE_DETAIL BD ON TPD.MCODE = BD.MCODE AND TPD.BARCODE= BD.BARCODE WHERE BD.VEHICLEPURCHASEVOUCHER = @VCHRNO AND TPD.VCHRNO <> @VCHRNO ";
                var count = SaveCon.QueryFirstOrDefault<int>(QRYNotReturnSales, new { VCHRNO = pro.VCHRNO }, SaveTran);
                if (count > 0)
                {
                    throw new Exception("product already sold from purchase invoice");
                }
                // Excludes barcode rows tied to this same voucher. isnull turns a null voucher
                // into an empty string, so unlinked rows are still found.
                string qry2 =
                    "select* from barcode_detail where barcode = @IEMI1 and isnull(VEHICLEPURCHASEVOUCHER,'') <> @VCHRNO";
                barcodedetail = SaveCon.QueryFirstOrDefault<BarCodeDetail>(qry2,
                    new { IEMI1 = pro.IEMI1, VCHRNO = pro.VCHRNO }, SaveTran);
            }

            return barcodedetail;
        }

    }

}
