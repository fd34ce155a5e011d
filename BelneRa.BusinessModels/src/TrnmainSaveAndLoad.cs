/*
 * Saves, edits and deletes vouchers whose header, lines and ledger rows live in tables chosen per
 * voucher type, using Dapper over SqlConnection. The voucher being written sits in Main, and the
 * DoSave flags decide which table groups SaveData writes. TransactionTableResolver sets those
 * flags and names the tables. For a new voucher the usual order is getVoucherNo, which fills
 * VCHRNO, CHALANNO and VNUM from the bill sequence, then SaveData, which advances that sequence.
 * An edit runs DeleteSaveTransaction inside SaveData's transaction, so the old copy is moved to
 * the log tables and removed only if the new copy commits.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using BelneRa.Models.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;


namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// The voucher model that getVoucherNo, SaveData and CHeckMenuRight read and write. It is
        /// set by the model constructor or by TrnMain, and it stays null after the parameterless
        /// constructors, so it must be assigned before any of those methods runs.
        /// </summary>
        internal TrnMainBaseModel Main;
        /// <summary>
        /// Each flag switches on one saver in SaveData. TransactionTableResolver.GetTablesForSave
        /// receives this object and sets them before the transaction opens, so values set by a
        /// caller beforehand may be overwritten there.
        /// </summary>
        private bool _DoSaveTran;
        private bool _DoSaveProd;
        private bool _DoSaveProdDetail;
        private bool _DoSaveReceipe;
        private bool _DoSavePaymenMode;
        private bool _DoSaveBarcode;
        private bool _DoSaveUpdateinMenuitem;
        private bool _DoSaveDivisionWiseRate;
        private bool _DoSaveNonInventoryCost;
        private bool _DoSaveRmdJournal;
        /// <summary>
        /// Barcode rows handed to SaveBarcodeToDatabase. Assigning them through BcodeList is what
        /// turns barcode saving on.
        /// </summary>
        private IList<TBarcode> _BcodeList;

        public bool ManualVoucherInfoInAddtionalProd = false;




        public bool HasMultiCurrencyEnabled { get; set; }
        /// <summary>
        /// Write-only, so it simply swaps the voucher that the next save or lookup works on.
        /// </summary>
        public TrnMainBaseModel TrnMain
        {
            set
            {
                Main = value;
            }
        }

        public bool DoSaveUpdateinMenuitem
        {
            get
            {
                return _DoSaveUpdateinMenuitem;
            }
            set
            {
                _DoSaveUpdateinMenuitem = value;
            }
        }
        public bool DoSaveDivisionWiseRate
        {
            get
            {
                return _DoSaveDivisionWiseRate;
            }
            set
            {
                _DoSaveDivisionWiseRate = value;
            }
        }
        public bool DoSaveNonInventoryCost
        {
            get
            {
                return _DoSaveNonInventoryCost;
            }
            set
            {
                _DoSaveNonInventoryCost = value;
            }
        }

        /// <summary>
        /// The setter raises _DoSaveBarcode only for a non-empty list. Assigning null or an empty
        /// list later leaves an earlier true in place, and no public property clears it.
        /// </summary>
        public IList<TBarcode> BcodeList
        {
            get
            {
                return _BcodeList;
            }
            set
            {
                _BcodeList = value;
                if (value != null && value.Count > 0)
                {
                    _DoSaveBarcode = true;
                }
            }
        }

        public bool DoSaveProd
        {
            get
            {
                return _DoSaveProd;
            }
            set
            {
                _DoSaveProd = value;
            }
        }
        public bool DoSaveProdDetail
        {
            get
            {
                return _DoSaveProdDetail;
            }
            set
            {
                _DoSaveProdDetail = value;
            }
        }

        public bool DoSaveReceipe
        {
            get
            {
                return _DoSaveReceipe;
            }
            set
            {
                _DoSaveReceipe = value;
            }
        }
        public bool DoSavePaymenMode
        {
            get
            {
                return _DoSavePaymenMode;
            }
            set
            {
                _DoSavePaymenMode = value;
            }
        }
        public bool DoSaveTran
        {
            get
            {
                return _DoSaveTran;
            }
            set
            {
                _DoSaveTran = value;
            }
        }
        public bool DoSaveRmdJournal { get => _DoSaveRmdJournal; set => _DoSaveRmdJournal = value; }
        /// <summary>
        /// Read by SaveData only after the commit, so the status update never runs for a voucher
        /// that failed to save.
        /// </summary>
        public bool DoUpdateVoucherStatus { get; set; }
        public bool DoSaveProdSummary { get; set; }

        public ConnectingUser conUser { get; set; }

        /// <summary>
        /// The connecting user is handed on as the other public methods take it; LoadVoucher and
        /// the table resolver read it from conUser.
        /// </summary>
        public TrnmainSaveAndLoad(TrnMainBaseModel ModelObject, ConnectingUser conUser = null) : base()
        {
            Main = ModelObject;
            this.conUser = conUser;
        }
        public TrnmainSaveAndLoad() : base()
        {

        }
        public TrnmainSaveAndLoad(ConnectingUser conUser) : this()
        {
            this.conUser = conUser;
        }
        #region Get VoucherNo
        /// <summary>
        /// Takes the user as an argument rather than reading conUser. It reads the series keys from
        /// Main (VoucherPrefix, DIVISION, PhiscalID, VoucherName) and writes the three numbers back
        /// into Main. On success it returns Main itself as the result, so the caller gets the model
        /// with the numbers filled in.
        /// </summary>
        public FunctionResponse getVoucherNo(ConnectingUser connectingUser)
        {

            try
            {
                string vchrno = string.Empty;
                string cno = string.Empty;
                string vnum = string.Empty;


                using (var connection = new SqlConnection(this.ConnStr))
                {
                    connection.Open();
                    // getBillSequenceNew works on a transaction rather than a bare connection, so
                    // one is opened here just for the lookup.
                    var transaction = connection.BeginTransaction();


                    GeneralBusinessMethods generalBusinessMethods = new GeneralBusinessMethods();
                    // get Vchrno,CHALANNO,VNUM from the table
                    generalBusinessMethods.getBillSequenceNew(transaction, this.Main.VoucherPrefix, this.Main.DIVISION,
                        this.Main.PhiscalID, this.Main.VoucherName, ref vchrno, ref cno, ref vnum, connectingUser);

                    // These assignments come only after the lookup returns, so a lookup that
                    // throws leaves Main's numbers as they were.
                    Main.VCHRNO = vchrno;
                    Main.CHALANNO = cno;
                    Main.VNUM = vnum;
                    // The lookup only reads the counter, but it creates the series' first row;
                    // committing keeps that row for the save to advance.
                    transaction.Commit();
                }
                return new FunctionResponse()
                {
                    status = "ok",
                    result = Main
                };
            }
            catch (Exception ex)
            {
                // Only the top-level message is returned here, unlike SaveData, which unwraps to
                // the root exception.
                return new FunctionResponse()
                {
                    status = "error",
                    result = ex.Message
                };
            }

        }
        #endregion
        /// <summary>
        /// Writes only the tender and pending-amount rows held in Main, on its own transaction and
        /// without the voucher header. This path is for recording a payment against a bill outside
        /// SaveData.
        /// </summary>
        public FunctionResponse SaveBillPayment()
        {
            var connectingdatabase = this.ConnStr;
            using (IDbConnection conn = new SqlConnection(connectingdatabase))
            {
                conn.Open();
                using (var trans = conn.BeginTransaction())
                {
                    try
                    {

                        // The tenders go first. If they fail, the pending rows are not attempted.
                        var svc = SaveTenderInformaitonToDataBase(conn, trans);
                        if (svc.status != "ok")
                        {
                            // Returning before Commit leaves the transaction to be disposed by its
                            // using block, and SqlTransaction rolls back uncommitted work on
                            // dispose. Any tender rows already written are therefore undone.
                            return svc;
                        }


                        svc = SaveBillPendingInformaitonToDataBase(conn, trans);
                        if (svc.status != "ok")
                        {
                            return svc;
                        }

                        trans.Commit();

                        return new FunctionResponse()
                        {
                            status = "ok"

                        };
                    }
                    catch (Exception ex)
                    {
                        // An exception also leaves before Commit, so the same dispose rollback
                        // applies. The message reported is that of the innermost exception.
                        return new FunctionResponse()
                        {
                            status = "error",
                            result = GlobalClass.GetRootException(ex).Message
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Runs SaveData on a thread-pool thread. SaveData turns its own failures into a status
        /// "error" response, so a failed save comes back as a normal result and not as a faulted
        /// task.
        /// </summary>
        public async Task<FunctionResponse> SaveDataAsync(string extraCondition = "", ConnectingUser conUser = null)
        {
            return await Task.Run(() => SaveData(extraCondition, conUser));
        }

        /// <summary>
        /// The voucher save. GetTablesForSave picks the tables for Main's voucher type and sets
        /// the DoSave flags; then, in one transaction on ConnStr, the header is written and each
        /// saver whose flag is on runs (and those that Main's data call for: DMS schemes, ITC
        /// reversal, order delivery, member points, KOT split, CBMS queue), the bill sequence of a
        /// new voucher advances, and the
        /// transaction commits. Any failure rolls the whole voucher back and is returned as
        /// status "error". Without a conUser argument the class's conUser is used.
        /// </summary>
        public FunctionResponse SaveData(string extraCondition = "", ConnectingUser conUser = null)
        {
            try
            {
                conUser = conUser ?? this.conUser;
                // Runs before any connection opens. It gets this object so it can set the DoSave
                // flags, and extraCondition is passed through to it. If it throws, the outer catch
                // returns the error without touching the database.
                TransactionTableResolver.GetTablesForSave(this, out string MainTable, out string ProdTable, out string TranTable, extraCondition);
                using (SqlConnection saveCon = new SqlConnection(ConnStr))
                {
                    saveCon.Open();
                    using (SqlTransaction saveTran = saveCon.BeginTransaction())
                    {
                        try
                        {
                            // An edit first moves the stored voucher to the log tables and
                            // deletes it, as DeleteSaveTransaction does, in this transaction.
                            if (Main.Mode?.ToUpper() == "EDIT")
                            {
                                // The old copy is keyed by Main's own VCHRNO, DIVISION and
                                // PhiscalID. Because saveTran is passed in, DeleteSaveTransaction
                                // neither commits nor rolls back, and this method decides.
                                var deleteResponse = DeleteSaveTransaction(new FunctionRequest<BillInfo> { data = new BillInfo { VCHRNO = Main.VCHRNO, DIVISION = Main.DIVISION, PHISCALID = Main.PhiscalID } }, conUser, saveTran);
                                if (deleteResponse.status != "ok")
                                {
                                    saveTran.Rollback();
                                    return deleteResponse;
                                }
                            }
                            // The header goes first: it sets Main.STAMP, which every later row
                            // carries.
                            if (!SaveTrnmainToDatabase(saveCon, saveTran, MainTable, conUser))
                            {
                                saveTran.Rollback();
                                // A false return carries no detail, so a fixed message is returned
                                // after the rollback.
                                return new FunctionResponse { status = "error", result = "Voucher is not saved" };
                            }
                            if (DoSaveProd)
                            {
                                // The batch writer sets the BATCHID that the line insert binds; it
                                // prices incoming stock, so it runs where lines bring stock in.
                                bool stockIn = Main.ProdList.Any(x => x.REALQTY_IN > 0);
                                if (stockIn && Main.Mode?.ToUpper() == "EDIT")
                                    SaveBatchToBatchPriceMasterINEDITMODE(saveTran, Main.ProdList, conUser, Main.PARAC);
                                else if (stockIn)
                                    SaveBatchToBatchPriceMaster(saveTran, Main.ProdList, conUser, Main.PARAC);
                                // This line insert is one of the few savers whose response is
                                // checked. Each of the others stops the save only by throwing.
                                var prodResponse = SaveTrnprodToDatabase(saveCon, saveTran, ProdTable, conUser);
                                if (prodResponse.status != "ok")
                                {
                                    saveTran.Rollback();
                                    return prodResponse;
                                }
                                // The scheme rows come from the saved lines (their primary
                                // schemes) and Main.DmsSchemesApplied; with neither it writes
                                // nothing.
                                SaveDmsSchemeToDataBase(saveCon, saveTran);
                            }
                            if (DoSaveProdDetail)
                            {
                                var detailResponse = SaveDetailTrnprodToDatabase(saveCon, saveTran);
                                if (detailResponse.status != "ok")
                                {
                                    saveTran.Rollback();
                                    return detailResponse;
                                }
                            }
                            // The summary table is chosen from the voucher type alone, not from
                            // GetTablesForSave's output.
                            if (DoSaveProdSummary)
                                SaveProdSummaryToDatabase(saveCon, saveTran, TransactionTableResolver.GetPrimaryProdSummary(Main.VoucherType), conUser);
                            // The ledger rows and the RMD journal rows both go to TranTable.
                            if (DoSaveTran)
                                SaveTrantranToDatabase(saveCon, saveTran, TranTable, conUser);
                            if (DoSaveRmdJournal)
                                SaveRMDJournalToDatabase(saveCon, saveTran, TranTable);
                            // These savers run whenever their list or value is present, not when a
                            // flag is set. A non-null but empty list still makes the call.
                            if (Main.gstItcReversalList != null)
                                SavegstItcReversalList(saveCon, saveTran);
                            if (Main.JournalGstList != null)
                                SaveJournalGstList(saveCon, saveTran);
                            if (Main.VoucherRemark != null)
                                SaveVoucherRemarkToDataBase(saveCon, saveTran);
                            if (!string.IsNullOrEmpty(Main.AdditionalCostJson))
                                SaveAddtionalCostJson(saveCon, saveTran);
                            // This flag comes from the BcodeList setter, not from
                            // GetTablesForSave.
                            if (_DoSaveBarcode)
                                SaveBarcodeToDatabase(saveCon, saveTran, BcodeList);
                            // The division rates copy the item rates, so they follow the item
                            // update.
                            if (DoSaveUpdateinMenuitem)
                                SavePurchaseInfoinMenuitem(saveCon, saveTran, ProdTable);
                            if (DoSaveDivisionWiseRate)
                                UpdateDivisioWiseRate(saveCon, saveTran, ProdTable);
                            if (DoSaveNonInventoryCost)
                                UpdateNONINVENTORYCOST(saveCon, saveTran, ProdTable);
                            // A bill's tenders and pending amounts are written where it carries
                            // them, as well as when DoSavePaymenMode asks for them.
                            if (DoSavePaymenMode || Main.TenderList?.Count > 0)
                                SaveTenderInformaitonToDataBase(saveCon, saveTran);
                            if (DoSavePaymenMode || Main.BillPendingInfoList?.Count > 0)
                                SaveBillPendingInformaitonToDataBase(saveCon, saveTran);
                            // Delivery rows against the order this voucher refers to; without
                            // REFORDBILL there is no order to tie them to.
                            if (!string.IsNullOrEmpty(Main.REFORDBILL))
                            {
                                // Mode is passed uppercased, so "edit" and "EDIT" are treated
                                // alike. A null Mode passes null.
                                var poResponse = SavePOdetailsToDatabase(saveCon, saveTran, conUser, Main.Mode?.ToUpper());
                                if (poResponse.status != "ok")
                                {
                                    saveTran.Rollback();
                                    return poResponse;
                                }
                            }
                            // Member points: a billing voucher earns them, a sales return
                            // reverses those of its REFBILL (PointMessageHeader: POINTSGAINED /
                            // POINTSDEDUCTION). A bill that earns no points still saves.
                            if (Main.VoucherType == VoucherTypeEnum.BillingVoucher)
                            {
                                var pointResponse = calculateMemberPoint(saveCon, saveTran, Main.ProdList);
                                // calculateMemberPoint rolls the transaction back itself when
                                // its insert fails.
                                if (saveTran.Connection == null)
                                    return pointResponse;
                            }
                            else if (Main.VoucherType == VoucherTypeEnum.SalesReturnVoucher)
                            {
                                var pointResponse = ReturnMembershipPoint(saveCon, saveTran);
                                if (pointResponse.status != "ok")
                                {
                                    saveTran.Rollback();
                                    return pointResponse;
                                }
                            }
                            // Runs only when both the main and the temporary split KOT are
                            // present. With either one missing, the split is skipped.
                            if (Main.MainKotAfterSplit != null && Main.TempKotAfterSplit != null)
                                SplitItemBeforeBillingForBillSplit(saveTran);
                            // Queues the bill for CBMS sync unless SyncToCBMS is 0.
                            SaveCbmsLog(saveTran, conUser);
                            // An edited voucher keeps its number; a new one uses up the number
                            // that getVoucherNo read.
                            if (Main.Mode?.ToUpper() != "EDIT")
                                new GeneralBusinessMethods().updateBillSequencesNew(saveTran, Main.VoucherPrefix, Main.DIVISION, Main.PhiscalID);
                            // Everything above, including an edit's delete of the old copy and the
                            // sequence advance, becomes visible at once here or not at all.
                            saveTran.Commit();
                            // The status runs on its own connection, so only a committed
                            // voucher changes it.
                            if (DoUpdateVoucherStatus)
                                UpdateVoucherStatusToDatabase(ConnStr, Main.VoucherStatus);
                            // The result identifies the saved voucher by its three key parts, and
                            // RefNo repeats VCHRNO for callers that read only that field.
                            return new FunctionResponse { status = "ok", result = new { Main.VCHRNO, Main.DIVISION, Main.PhiscalID }, RefNo = Main.VCHRNO };
                        }
                        catch (Exception)
                        {
                            // A saver that already rolled back (calculateMemberPoint) leaves
                            // the transaction without a connection.
                            if (saveTran.Connection != null)
                                saveTran.Rollback();
                            // Rethrowing hands the exception to the outer catch, which turns it
                            // into the status "error" response.
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Ex carries the full exception alongside the root message, so callers can log the
                // whole chain.
                return new FunctionResponse { status = "error", result = GlobalClass.GetRootException(ex).Message, Ex = ex };
            }
        }

        //Delete Transaction
        public FunctionResponse DeleteSaveTransaction(FunctionRequest<BillInfo> receivedObj, ConnectingUser connectingUser, IDbTransaction editTran = null)
        {
            // Moves a voucher's ledger, line and header rows to LOGTRAN, LogProd and LOGMAIN, then
            // deletes them together with its FCURRENCY, summary and some barcode rows. The tables
            // are picked from the VCHRNO prefix. On its own connection it commits or rolls back
            // itself; given editTran it leaves that to the caller.
            try
            {

                var obj = receivedObj.data;

                // The voucher type is taken from the first two characters of VCHRNO. A VCHRNO
                // shorter than two characters throws here and comes back as status "error".
                var vtype = GlobalClass.GetVoucherType(obj.VCHRNO.Substring(0, 2));

                var trnMain = TransactionTableResolver.GetPrimaryMain(vtype, connectingUser);
                var trnProd = TransactionTableResolver.GetPrimaryProd(vtype, connectingUser);
                var trnTran = TransactionTableResolver.GetPrimaryTran(vtype, connectingUser);

                // With editTran (an edit in SaveData) the statements run on the caller's
                // transaction, which the caller commits or rolls back.
                using (var ownConn = editTran == null ? new SqlConnection(ConnStr) : null)
                {
                    // ownConn is null when editTran is given, and a using block accepts a null
                    // resource. The caller's connection is then used and is neither opened nor
                    // disposed here.
                    var conn = editTran?.Connection ?? ownConn;
                    if (editTran == null)
                        conn.Open();
                    var trans = editTran ?? conn.BeginTransaction();
                    #region log user activity
                    // The activity is logged under "Edit" with the prefix and VCHRNO before
                    // anything is deleted, and it is passed the same transaction.
                    DataAccessLayer.ActivityLog.SetUserActivityLog(connectingUser.user, trans, Session.SessionId, obj.VCHRNO.Substring(0, 2),
                        activity: "Edit", note: "", vnum: obj.VCHRNO);
                    #endregion

                    #region Delete TrnTran
                    //INSERT DATA FROM TrnTran to logtran

                    string copytrntrnlog = $@"INSERT INTO LOGTRAN ( VCHRNO, CHALANNO, DIVISION, A_ACID, DRAMNT, CRAMNT, B_ACID, NARATION, TOACID, NARATION1, VoucherType, ChequeNo, ChequeDate, FCurrency, FCurAmount, CostCenter, MultiJournalSno, PhiscalID, BANKDATE, SNO, 
                         stamp, COMPANYID,EDITSTAMP
) SELECT  VCHRNO, CHALANNO, DIVISION, A_ACID, DRAMNT, CRAMNT, B_ACID, NARATION, TOACID, NARATION1, VoucherType, ChequeNo, ChequeDate, FCurrency, FCurAmount, CostCenter, MultiJournalSno, PhiscalID, BANKDATE, SNO, 
                         stamp, COMPANYID,
 CONVERT(FLOAT, GETDATE()) EDITSTAMP FROM {trnTran} where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;";

                    // Each log row gets EDITSTAMP from CONVERT(FLOAT, GETDATE()). In SQL Server
                    // that is the number of days since 1900-01-01, with the time of day as the
                    // fraction, so a delete at noon stores a value ending in .5.
                    conn.Execute(copytrntrnlog, new { obj.VCHRNO, obj.DIVISION, obj.PHISCALID }, transaction: trans);


                    // Foreign-currency rows are deleted without a log copy, so they cannot be
                    // recovered from the log tables.
                    conn.Execute($"DELETE FROM FCURRENCY WHERE VCHRNO =@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;",
                        new { obj.VCHRNO, obj.DIVISION, obj.PHISCALID }, transaction: trans);

                    // The copy must run before this delete. In the other order the copy would find
                    // no rows and the log would stay empty.
                    var delSql = $"Delete from {trnTran} where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;";
                    conn.Execute(delSql, new { obj.VCHRNO, obj.DIVISION, obj.PHISCALID }, transaction: trans);

                    #endregion

                    #region Delete TrnProd
                    //INSERT DATA FROM TrnProd to logProd
                    string copytrnprodlog =
                        $@"INSERT INTO  LogProd (VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER,ISVAT,PROMOTION,LOYALTY,INDDISCOUNT,FLATDISCOUNT,NETAMOUNT,PRODCONDITION,PRODMODE, ITEMTYPE, RECEIVEDTYPE, REMARKS,SCHEMESAPPLIED,PrimaryDiscount,SecondaryDiscount,LiquiditionDiscount,GSTRATE,INDDISCOUNTRATE,COMPANYID,MRP, EDITSTAMP
                    ) SELECT   VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER,ISVAT,PROMOTION,LOYALTY,INDDISCOUNT,FLATDISCOUNT,NETAMOUNT,PRODCONDITION,PRODMODE, ITEMTYPE, RECEIVEDTYPE, REMARKS,SCHEMESAPPLIED,PrimaryDiscount,SecondaryDiscount,LiquiditionDiscount,GSTRATE,INDDISCOUNTRATE,COMPANYID,MRP, 
                     CONVERT(FLOAT, GETDATE()) EDITSTAMP FROM {trnProd} where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;";

                    // Line rows are logged the same way, with the line-level columns listed
                    // explicitly, so a column added to the line table but not to this list is not
                    // logged.
                    conn.Execute(copytrnprodlog, new { obj.VCHRNO, obj.DIVISION, obj.PHISCALID }, transaction: trans);

                    //delete trnprod
                    var delSql1 = $"Delete from {trnProd} where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;";
                    conn.Execute(delSql1, new { obj.VCHRNO, obj.DIVISION, obj.PHISCALID }, transaction: trans);
                    #endregion

                    #region Delete BarcodeDetail for Vehicle Purchase
                    // Only vouchers with the prefix "PI" or "OP" clear barcode details. That
                    // delete matches VCHRNO alone, not DIVISION or PHISCALID.
                    if (obj.VCHRNO.ToString().Substring(0, 2) == "PI" || obj.VCHRNO.ToString().Substring(0, 2) == "OP")
                    {
                        string delSqlb = "Delete from BARCODE_DETAIL where VEHICLEPURCHASEVOUCHER=@VCHRNO";
                        conn.Execute(delSqlb, new { obj.VCHRNO }, transaction: trans);
                    }
                    #endregion

                    #region Delete TrnProdSummary

                    // Unlike the three tables above, the summary table is resolved without the
                    // connecting user.
                    var trnProdSummary = TransactionTableResolver.GetPrimaryProdSummary(vtype);
                    //delete trnprodsummary
                    var delSql2 = $"Delete from {trnProdSummary} where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;";
                    conn.Execute(delSql2, new { obj.VCHRNO, obj.DIVISION, obj.PHISCALID }, transaction: trans);
                    #endregion

                    #region Copy trnMain to LogMain and then Delete trnMain
                    //INSERT DATA FROM TRNMAIN to LOGMAIN
                    string trnmainmoved = $@"INSERT INTO LOGMAIN ( VCHRNO, DIVISION, CHALANNO, TRNDATE, BSDATE, TRNTIME, TOTAMNT, DCAMNT, DCRATE, VATAMNT, NETAMNT, ADVANCE, TRNMODE, BILLTO, BILLTOADD, TRNUSER, VATBILL, DELIVERYDATE, DELIVERYTIME, ORDERS, 
                         REFORDBILL, INDDIS, CREBATE, CREDIT, DUEDATE, TRNAC, PARAC, PARTRNAMNT, RETTO, REFBILL, CHEQUENO, CHEQUEDATE, REMARKS, POST, POSTUSER, FPOSTUSER, TERMINAL, SHIFT, EXPORT, CHOLDER, 
                         CARDNO, EditUser, MEMBERNO, MEMBERNAME, EDITED, TAXABLE, NONTAXABLE, VMODE, BILLTOTEL, BILLTOMOB, TRN_DATE, BS_DATE, STAX, TOTALCASH, TOTALCREDIT, TOTALCREDITCARD, TOTALGIFTVOUCHER, 
                         TENDER, CHANGE, CardTranID, ReturnVchrID, TranID, VoucherStatus, VoucherType, PRESCRIBEBY, DISPENSEBY, RECEIVEBY, Edate, STATUS, CONFIRMEDBY, CONFIRMEDTIME, PhiscalID, Stamp, ROUNDOFF, 
                         Customer_Count, DBUSER, HOSTID, VNUM, TOTALREBATE, DISVALUE, STAXVALUE, TOTALFLATDISCOUNT, TOTALINDDISCOUNT, TOTALLOYALTY, TOTALPROMOTION, NETWITHOUTROUNDOFF, COSTCENTER, guid, JOBNO, 
                         MWAREHOUSE, POSTID, BRANCH, COMPANYID, INVOICETYPE, CNDN_MODE,
EDITSTAMP) SELECT  VCHRNO, DIVISION, CHALANNO, TRNDATE, BSDATE, TRNTIME, TOTAMNT, DCAMNT, DCRATE, VATAMNT, NETAMNT, ADVANCE, TRNMODE, BILLTO, BILLTOADD, TRNUSER, VATBILL, DELIVERYDATE, DELIVERYTIME, ORDERS, 
                         REFORDBILL, INDDIS, CREBATE, CREDIT, DUEDATE, TRNAC, PARAC, PARTRNAMNT, RETTO, REFBILL, CHEQUENO, CHEQUEDATE, REMARKS, POST, POSTUSER, FPOSTUSER, TERMINAL, SHIFT, EXPORT, CHOLDER, 
                         CARDNO, EditUser, MEMBERNO, MEMBERNAME, EDITED, TAXABLE, NONTAXABLE, VMODE, BILLTOTEL, BILLTOMOB, TRN_DATE, BS_DATE, STAX, TOTALCASH, TOTALCREDIT, TOTALCREDITCARD, TOTALGIFTVOUCHER, 
                         TENDER, CHANGE, CardTranID, ReturnVchrID, TranID, VoucherStatus, VoucherType, PRESCRIBEBY, DISPENSEBY, RECEIVEBY, Edate, STATUS, CONFIRMEDBY, CONFIRMEDTIME, PhiscalID, Stamp, ROUNDOFF, 
                         Customer_Count, DBUSER, HOSTID, VNUM, TOTALREBATE, DISVALUE, STAXVALUE, TOTALFLATDISCOUNT, TOTALINDDISCOUNT, TOTALLOYALTY, TOTALPROMOTION, NETWITHOUTROUNDOFF, COSTCENTER, guid, JOBNO, 
                         MWAREHOUSE, POSTID, BRANCH, COMPANYID, INVOICETYPE,CNDN_MODE
, CONVERT(FLOAT, GETDATE()) EDITSTAMP FROM {trnMain} where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;";

                    // The header is logged last of the copies, after its lines and ledger rows are
                    // already gone from the live tables.
                    conn.Execute(trnmainmoved, new { obj.VCHRNO, obj.DIVISION, obj.PHISCALID }, transaction: trans);


                    //delete trnmain
                    var delSql3 = $"Delete from {trnMain} where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;";
                    // Only the header delete decides the outcome. If no header row matches (for
                    // example, a mistyped VCHRNO), the count is 0 and the error branch is taken.
                    // On its own transaction, that rollback also undoes the ledger, line and log
                    // changes made above.
                    if (conn.Execute(delSql3, new { obj.VCHRNO, obj.DIVISION, obj.PHISCALID }, transaction: trans) > 0)
                    {
                        if (editTran == null)
                            trans.Commit();
                        return new FunctionResponse
                        {
                            status = "ok",
                            result = "Voucher deleted successfully"
                        };
                    }
                    else
                    {
                        // With editTran the rollback is left to the caller. SaveData does it as
                        // soon as it sees this error status.
                        if (editTran == null)
                            trans.Rollback();
                        return new FunctionResponse
                        {
                            status = "error",
                            result = "Voucher is not deleted "
                        };
                    }
                    #endregion



                }
            }
            catch (Exception ex)
            {
                // An exception here is not followed by an explicit rollback. On the method's own
                // connection, disposing the connection ends the uncommitted transaction. With
                // editTran, SaveData rolls back when it sees the error status.
                return new FunctionResponse { status = "error", result = (ex.Message) };
            }
        }


        /// <summary>
        /// Marked async but containing no await, so it runs to completion on the caller's thread
        /// and returns an already finished task. All its work runs on one connection and
        /// transaction opened from ConnStr.
        /// </summary>
        public async Task<FunctionResponse> cancelAccountingVoucher(ConnectingUser conUser, object data, bool DoUpdateTrnMain,
            bool DoUpdateTrnTran, bool DoUpdateRmdJournal, bool DoUpdateJournalGst, bool DoUpdateItemRate,
            bool DoUpdateRmdBillTrack)
        {
            using (var connection = new SqlConnection(this.ConnStr))
            {
                connection.Open();

                using (var transaction = connection.BeginTransaction())
                {

                    try
                    {
                        DynamicParameters dymParam = new DynamicParameters();
                        // A data object that is not a BillInfo casts to null and throws here. The
                        // catch below then rolls back and returns status "error".
                        dymParam.Add("@VCHRNO", (data as BillInfo).VCHRNO);
                        // The fiscal year comes from the user's profile, not from the voucher.
                        dymParam.Add("@PHISCALID", conUser.userProfile.PhiscalYearInfo.PhiscalID);
                        // A missing division or company id is bound as an empty string, so neither
                        // parameter is ever null.
                        dymParam.Add("@DIVISION", conUser.userProfile.userDivision == null ? "" : conUser.userProfile.userDivision);
                        dymParam.Add("@Company", conUser.userProfile.CompanyInfo.COMPANYID == null ? "" : conUser.userProfile.CompanyInfo.COMPANYID);



                        // The voucher type is derived from the first two characters of VCHRNO, as
                        // in DeleteSaveTransaction.
                        VoucherTypeEnum vType =
                        GlobalClass.GetVoucherType((data as BillInfo).VCHRNO.Substring(0, 2));
                        var result = new { Info = "" };

                        if (result.Info != null && result.Info != "")
                            return new FunctionResponse()
                            {
                                status = "error",
                                result = result.Info
                            };

                        var trntri = TransactionTableResolver.GetPrimaryTran(vType, conUser);
                        var trnProd = TransactionTableResolver.GetPrimaryProd(vType, conUser);
                        var trnMain = TransactionTableResolver.GetPrimaryMain(vType, conUser);

                        transaction.Commit();

                        return new FunctionResponse()
                        {
                            status = "ok",
                            result = ""
                        };

                    }
                    catch (Exception ex)
                    {
                        // Rolls back and reports only the exception's own message, not its root
                        // cause.
                        transaction.Rollback();
                        return new FunctionResponse()
                        {
                            status = "error",
                            result = ex.Message
                        };
                    }



                }
            }
        }
        /// <summary>
        /// Answers a menu-right check for Main's voucher type, so Main must be set. The right name
        /// in Right is passed through unchanged.
        /// </summary>
        public bool CHeckMenuRight(ConnectingUser connectingUser, string Right)
        {
            bool result = false;
            switch (Main.VoucherType)
            {
                // Check Sales Right
                case VoucherTypeEnum.Sales:
                    // The check is delegated to a SalesCalculation built on Main, always under the
                    // module name "Sales".
                    result = new SalesCalculation(Main).getMenuRight("Sales", Right, connectingUser);
                    break;
                case VoucherTypeEnum.DeliveryNote:
                    break;
                case VoucherTypeEnum.SalesOrder:
                    break;
                case VoucherTypeEnum.ProForma:
                    break;
                case VoucherTypeEnum.Quotation:
                    break;
                case VoucherTypeEnum.OnlineSales:
                    break;
                case VoucherTypeEnum.SalesReturn:
                    break;
                case VoucherTypeEnum.SalesChallan:
                    break;
                case VoucherTypeEnum.Purchase:
                    break;
                case VoucherTypeEnum.PreviousOrderChallan:
                    break;
                case VoucherTypeEnum.PurchaseOrder:
                    break;
                case VoucherTypeEnum.PurchaseDN:
                    break;
                case VoucherTypeEnum.PurchaseReturn:
                    break;
                case VoucherTypeEnum.Payment:
                    break;
                case VoucherTypeEnum.Receipt:
                    break;
                case VoucherTypeEnum.Expense:
                    break;
                case VoucherTypeEnum.Income:
                    break;
                case VoucherTypeEnum.ChequePayment:
                    break;
                case VoucherTypeEnum.ChequeReceipt:
                    break;
                case VoucherTypeEnum.BankPayemnt:
                    break;
                case VoucherTypeEnum.BankReceipt:
                    break;
                case VoucherTypeEnum.ChurnOut:
                    break;
                case VoucherTypeEnum.ChurnIn:
                    break;
                case VoucherTypeEnum.AssignOut:
                    break;
                case VoucherTypeEnum.AssignIn:
                    break;
                case VoucherTypeEnum.StockIssue:
                    break;
                case VoucherTypeEnum.StockReceive:
                    break;
                case VoucherTypeEnum.StockSwap:
                    break;
                case VoucherTypeEnum.Production:
                    break;
                case VoucherTypeEnum.Service:
                    break;
                case VoucherTypeEnum.Jobwork:
                    break;
                case VoucherTypeEnum.JobworkOut:
                    break;
                case VoucherTypeEnum.JobworkIn:
                    break;
                case VoucherTypeEnum.Indent:
                    break;
                case VoucherTypeEnum.SubIndent:
                    break;
                case VoucherTypeEnum.AdvancePayment:
                    break;
                case VoucherTypeEnum.AdvanceReceipt:
                    break;
                case VoucherTypeEnum.Receivable:
                    break;
                case VoucherTypeEnum.CreditCreate:
                    break;
                case VoucherTypeEnum.DueInformation:
                    break;
                case VoucherTypeEnum.SchemeAccount:
                    break;
                case VoucherTypeEnum.AcConfiscation:
                    break;
                case VoucherTypeEnum.BSAccount:
                    break;
                case VoucherTypeEnum.GeneralJournal:
                    break;
                case VoucherTypeEnum.AcReconcile:
                    break;
                case VoucherTypeEnum.FixedAssets:
                    break;
                case VoucherTypeEnum.Payable:
                    break;
                case VoucherTypeEnum.Material:
                    break;
                case VoucherTypeEnum.Wastage:
                    break;
                case VoucherTypeEnum.CashRetentionOut:
                    break;
                case VoucherTypeEnum.CashRetentionIn:
                    break;
                case VoucherTypeEnum.NetOutstandingMaterial:
                    break;
                case VoucherTypeEnum.WeightRetentionIn:
                    break;
                case VoucherTypeEnum.WeightRetentionOut:
                    break;
                case VoucherTypeEnum.ConsolidatedIssue:
                    break;
                case VoucherTypeEnum.TaxPayment:
                    break;
                case VoucherTypeEnum.MachineOut:
                    break;
                case VoucherTypeEnum.MachineIn:
                    break;
                case VoucherTypeEnum.Atesuwa:
                    break;
                case VoucherTypeEnum.AtesuwaOut:
                    break;
                case VoucherTypeEnum.AtesuwaIn:
                    break;
                case VoucherTypeEnum.Finish:
                    break;
                case VoucherTypeEnum.SalesZero:
                    break;
                case VoucherTypeEnum.PaymentTDS:
                    break;
                case VoucherTypeEnum.ReceiptTDS:
                    break;
                case VoucherTypeEnum.SalesTDS:
                    break;
                case VoucherTypeEnum.PurchaseTDS:
                    break;
                case VoucherTypeEnum.BranchTransfer:
                    break;
                case VoucherTypeEnum.PurchaseFixedAssets:
                    break;
                case VoucherTypeEnum.PurchaseExpenses:
                    break;
                case VoucherTypeEnum.OrderBooking:
                    break;
                case VoucherTypeEnum.ProductionLot:
                    break;
            }
            // The Sales case is the only one that calls the right check. Every other listed type,
            // and any type not listed, leaves result false.
            return result;
        }
    }
}
