/*
 * Works out loyalty points for the bill held in the shared Main object, writes billing and sync
 * log rows, and does the KOT table bookkeeping for billing and for bill splits.
 * calculateMemberPointForView reads the member's scheme grades, then walks Main.ProdList. It
 * awards points per matching item category and then on the rest of the bill. It only reads and
 * returns a result, storing nothing. SaveCbmsLog, ClearKOT and SplitItemBeforeBillingForBillSplit
 * all write through the caller's IDbTransaction, so their changes commit or roll back with the
 * caller's work. SaveBillingActivityLog opens its own connection and reports failure in its
 * FunctionResponse instead of throwing.
 */
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Data.Common;
using BelneRa.Models.Models;
using System.Security.Policy;
using System.Net.Http;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : DataAccessLayer.BaseDataAccess
    {
        #region member point

        /// <summary>
        /// Every outcome comes back with status "ok". A text result means no points: the member is
        /// unknown, there is no scheme, or the total is zero. A MemPointMessageBody result carries
        /// the points gained.
        /// </summary>
        public Models.FunctionResponse calculateMemberPointForView(Models.ConnectingUser conUser)
        {
            try
            {
                List<MemberGradePoints> MemberGradePointsList = new List<MemberGradePoints>();
                List<MemberGradePoints> MemberGradePointsListView = new List<MemberGradePoints>();
                List<MemberPointMessage> responseText = new List<MemberPointMessage>();
                List<MemPointMessageBody> memberPointMessageBodies = new List<MemPointMessageBody>();

                using (SqlConnection con = new SqlConnection(conUser.userConnectionString))
                {
                    con.Open();
                    // Every query below passes tran, because SqlClient rejects a command on a
                    // connection whose open transaction the command has not joined.
                    SqlTransaction tran = con.BeginTransaction();

                    // Returns null when Main.MEMBERNO has no membership row. That leads to the
                    // "member no is not belong to member info" response at the bottom.
                    string MemberSchemaID = con.ExecuteScalar<string>("select MEMID from membership where MEMID = @MEMID", new { MEMID = Main.MEMBERNO }, tran);
                    if (!string.IsNullOrEmpty(MemberSchemaID))
                    {
                        // Only the row count of this lookup is checked. The SCHEMEID values it
                        // returns are not read.
                        var schemaFind = con.Query("select SCHEMEID from membership where  MEMID = @MEMID", new { @MEMID = MemberSchemaID }, tran).ToList();
                        if (schemaFind.Count != 0)
                        {
                            // Each grade row pairs a threshold (GRADEVALUE) with points per
                            // threshold (GRADEPOINT) for one MCAT. Rows with MCAT "%" are applied
                            // later to the part of the bill not covered by category grades.
                            var schemeDetail = con.Query<MemberGrade>(@"select MG.SCHEMEID,MG.GRADEVALUE,MG.PhiscalID,MG.GRADEPOINT,MG.MCAT  
                                                                    from MEMBERSHIP MS inner join MEMGRADE MG on MG.SCHEMEID = MS.SCHEMEID where MS.MEMID =@MEMID", new { @MEMID = MemberSchemaID }, tran).ToList();

                            // Running total of net amounts from lines whose category has a grade,
                            // whether or not they reached the threshold. It is subtracted from the
                            // bill before the "%" grades run.
                            decimal AmountDiscountedSpecifiedMCATProducts = 0;
                            double TotalPointsGained = 0;

                            if (schemeDetail.Count() == 0)
                            {
                                return new Models.FunctionResponse()
                                {
                                    status = "ok",
                                    result = "scheme is not found"
                                };
                            }
                            else
                            {
                                // Each product line is checked on its own, so an item that appears
                                // on two lines is matched and scored twice, once per line.
                                foreach (var item in Main.ProdList)
                                {
                                    MemberGradePoints tempMemGradePoint = new MemberGradePoints();

                                    // The category is read from MENUITEM by item code for each
                                    // line. It is used only for matching; the point record below
                                    // stores item.Mcat instead.
                                    string itemCategory = con.ExecuteScalar<string>("select MCAT from MENUITEM where MCODE = @MCODE", new { @MCODE = item.MCODE }, tran);

                                    // If several grades share a category, only the first one
                                    // returned ([0]) is used.
                                    var ITEMCategoryFind = schemeDetail.Where(x => x.MCAT == itemCategory).ToList();

                                    if (ITEMCategoryFind != null && ITEMCategoryFind.Count() > 0)
                                    {
                                        // The amount is added before the threshold test. A line
                                        // below its threshold therefore earns no category points
                                        // and is also left out of the "%" remainder.
                                        AmountDiscountedSpecifiedMCATProducts += item.NETAMOUNT;
                                        // The threshold is tested against the total for this MCODE
                                        // across all lines, but points use this line's NETAMOUNT
                                        // alone. Example: GRADEVALUE 100, GRADEPOINT 2, and two
                                        // lines of 60 each. The total of 120 passes, and each line
                                        // earns 60/100*2 = 1.2.
                                        var AmountInTotal = Main.ProdList.Where(x => x.MCODE == item.MCODE).Sum(x => x.NETAMOUNT);

                                        if (AmountInTotal >= ITEMCategoryFind[0].GRADEVALUE)
                                        {
                                            // Points are proportional and not rounded down to
                                            // whole thresholds. Example: NETAMOUNT 150 against
                                            // GRADEVALUE 100 and GRADEPOINT 2 gives 3 points. A
                                            // GRADEVALUE of zero would throw DivideByZeroException
                                            // here.
                                            decimal MemberPointToBeAdded = ((item.NETAMOUNT / ITEMCategoryFind[0].GRADEVALUE) * ITEMCategoryFind[0].GRADEPOINT);
                                            TotalPointsGained = TotalPointsGained + (double)MemberPointToBeAdded;

                                            tempMemGradePoint.VCHRNO = Main.VCHRNO;
                                            tempMemGradePoint.PHISCALID = Main.PhiscalID;
                                            tempMemGradePoint.AMOUNT = item.NETAMOUNT;
                                            tempMemGradePoint.MEMTOTPOINT = (double)MemberPointToBeAdded;
                                            tempMemGradePoint.TRNDATE = Main.TRNDATE;
                                            tempMemGradePoint.MCAT = item.Mcat;
                                            tempMemGradePoint.COMPANYID = Main.COMPANYID;
                                            tempMemGradePoint.MEMBERID = Main.MEMBERNO;
                                            tempMemGradePoint.DIVISION = Main.DIVISION;

                                            // One record per scoring line goes into
                                            // MemberGradePointsListView. The response built below
                                            // does not include this list.
                                            MemberGradePointsListView.Add(tempMemGradePoint);
                                        }
                                    }
                                }

                                //calculate % grade point
                                decimal AmountWithoutMCATProduct = Main.NETAMNT - AmountDiscountedSpecifiedMCATProducts;

                                // Every "%" grade whose threshold is at or below the remainder
                                // applies, not just the highest. Example: grades 100→1 and 500→3
                                // with a remainder of 600 give 600/100*1 + 600/500*3 = 6 + 3.6 =
                                // 9.6 points.
                                var tempPercentSchemeDetail = schemeDetail.Where(x => x.MCAT == "%").ToList().Where(x => x.GRADEVALUE <= AmountWithoutMCATProduct).ToList();
                                if (tempPercentSchemeDetail.Count() > 0)
                                {
                                    foreach (MemberGrade memberGrade in tempPercentSchemeDetail)
                                    {
                                        // AmountWithoutMCATProduct comes from Main.NETAMNT. The
                                        // message body below reports Main.TOTAMNT as billamnt.
                                        decimal MemberPointToBeAdded = ((AmountWithoutMCATProduct / memberGrade.GRADEVALUE) * memberGrade.GRADEPOINT);
                                        TotalPointsGained = TotalPointsGained + (double)MemberPointToBeAdded;
                                    }
                                }

                                // A total of zero, or a negative total from negative line amounts,
                                // takes the "Point is not calcluated" branch.
                                if (TotalPointsGained > 0)
                                {
                                    MemberGradePoints tempMemGradePoints = new MemberGradePoints();

                                    tempMemGradePoints.VCHRNO = Main.VCHRNO;
                                    tempMemGradePoints.PHISCALID = Main.PhiscalID;
                                    // AMOUNT holds only the category-matched amount, not the
                                    // remainder scored by the "%" grades.
                                    tempMemGradePoints.AMOUNT = AmountDiscountedSpecifiedMCATProducts;
                                    tempMemGradePoints.MEMTOTPOINT = TotalPointsGained;
                                    tempMemGradePoints.TRNDATE = Main.TRNDATE;
                                    tempMemGradePoints.COMPANYID = Main.COMPANYID;
                                    tempMemGradePoints.MEMBERID = Main.MEMBERNO;
                                    tempMemGradePoints.DIVISION = Main.DIVISION;

                                    MemberGradePointsList.Add(tempMemGradePoints);

                                    // The caller gets only this summary. MemberGradePointsList,
                                    // filled just above, is not returned.
                                    MemPointMessageBody messageBody = new MemPointMessageBody()
                                    {
                                        vchrno = Main.VCHRNO,
                                        fiscalid = Main.PhiscalID,
                                        division = Main.DIVISION,
                                        pointsGained = TotalPointsGained,
                                        billamnt = Main.TOTAMNT

                                    };

                                    return new Models.FunctionResponse()
                                    {
                                        status = "ok",
                                        result = messageBody
                                    };

                                }
                                else
                                {
                                    return new Models.FunctionResponse()
                                    {
                                        status = "ok",
                                        result = "Point is not calcluated"
                                    };
                                }
                            }
                        }
                        else
                        {
                            return new Models.FunctionResponse()
                            {
                                status = "ok",
                                result = "scheme is not found"
                            };
                        }
                    }
                    else
                    {
                        return new Models.FunctionResponse()
                        {
                            status = "ok",
                            result = "member no is not belong to member info"
                        };

                    }
                }

               
            }
            catch (Exception)
            {

                // A bare throw rethrows and keeps the original stack trace. Any error therefore
                // reaches the caller as an exception, not as an error FunctionResponse.
                throw;
            }
        }

        /// <summary>
        /// Both billing and sales-return vouchers map to "POINTS". Every other voucher type gets an
        /// empty string.
        /// </summary>
        public string PointMessageType(Models.VoucherTypeEnum VoucherType)
        {
            switch (VoucherType)
            {
                case Models.VoucherTypeEnum.BillingVoucher:
                    return "POINTS";

                case Models.VoucherTypeEnum.SalesReturnVoucher:
                    return "POINTS";

                case Models.VoucherTypeEnum.SalesVoucher:
                    return "";

                default:
                    return "";
            }
        }

        /// <summary>
        /// The header tells a gain (billing) from a deduction (sales return). Any other voucher
        /// type gets an empty string, the same rule as PointMessageType.
        /// </summary>
        public string PointMessageHeader(Models.VoucherTypeEnum VoucherType)
        {
            switch (VoucherType)
            {
                case Models.VoucherTypeEnum.BillingVoucher:
                    return "POINTSGAINED";

                case Models.VoucherTypeEnum.SalesReturnVoucher:
                    return "POINTSDEDUCTION";

                case Models.VoucherTypeEnum.SalesVoucher:
                    return "";

                default:
                    return "";
            }
        }

        #endregion end mememberPoint
        /// <summary>
        /// Inserts one BillingActivityLog row stamped with the database server's GETDATE(), not the
        /// client clock. Zero affected rows and exceptions both return status "error". For an
        /// exception, the innermost exception's message is the result.
        /// </summary>
        public Models.FunctionResponse SaveBillingActivityLog(int SessionId,int EntryNo, string EntryUser, string AuthorizeUser,string MCODE, string ActionType, decimal OriginalValue, decimal ChangeValue, string Remarks)
        {
            try
            {
                var para = new { SESSIONID = SessionId, ENTRYNO = EntryNo, EntryUser = EntryUser, AuthorizeUser = AuthorizeUser, ActionType = ActionType, MCODE = MCODE, OriginalValue = OriginalValue, ChangeValue = ChangeValue, Remarks = Remarks };
                string T_SQL = "INSERT INTO BillingActivityLog (SESSIONID, ENTRYNO, TrnDate, EntryUser, AuthorizeUser, ActionType, MCODE, OriginalValue, ChangeValue, Remarks)" 
                                + "\r\nVALUES (@SESSIONID, @ENTRYNO, GETDATE(), @EntryUser, @AuthorizeUser, @ActionType, @MCODE, @OriginalValue, @ChangeValue, @Remarks)";

                // Dapper opens a closed connection for Execute and closes it again afterwards.
                // That is why no Open call is needed here.
                using (SqlConnection cn = new SqlConnection(ConnStr))
                {
                    int rows = cn.Execute(T_SQL, para);

                    if (rows > 0)
                        return new Models.FunctionResponse()
                        {
                            status = "ok",
                        };

                    return new Models.FunctionResponse()
                    {
                        status = "error",
                        result = "Unknown Error: Log could not be saved",
                    };
                }

            }
            catch (Exception ex)
            {
                return new Models.FunctionResponse() { status = "error", result = ex.GetBaseException().Message };
            }
        }
        /// <summary>
        /// Does nothing when SyncToCBMS is 0. Otherwise it writes one tblSyncLog row with STATUS 2,
        /// ISREALTIME 1, and empty JSON_DATA and RETURN_CODE. The other parameters are bound by
        /// name from Main's properties.
        /// </summary>
        private void SaveCbmsLog(IDbTransaction tran, Models.ConnectingUser conUser)
        {
            if (conUser.systemsettings.SyncToCBMS == 0)
                return;
            string trantype = "SalesBill";
            // Credit corrections are logged as "SalesReturn" along with sales returns. Every other
            // voucher type is logged as "SalesBill".
            if (Main.VoucherType == Models.VoucherTypeEnum.SalesReturnVoucher || Main.VoucherType == Models.VoucherTypeEnum.CreditCorrection)
                trantype = "SalesReturn";
            // TERMINAL and TRNTIME are overwritten on Main itself before the insert, so the caller
            // sees these values after this call.
            Main.TERMINAL = "AAA";
            Main.TRNTIME = BelneRa.DataAccessLayer.GlobalClass.GetServerTime();

            // trantype is placed into the SQL text directly. It can only be one of the two
            // literals set above.
            string T_SQL = "INSERT INTO tblSyncLog(VCHRNO, JSON_DATA, RETURN_CODE, STATUS, TERMINAL, VCHR_TYPE, DIVISION, PHISCALID, TRNDATE, BSDATE, VATAMNT, BILLTO, REFBILL, REMARKS, TAXABLE, NONTAXABLE, BILLTOTEL, VNUM, NETAMNT, TRNTIME,ISREALTIME)\r\n                                VALUES (@VCHRNO, '', '', 2, @TERMINAL, '" + trantype + "', @DIVISION, @PHISCALID, @TRNDATE, @BSDATE, @VATAMNT, @BILLTO, @REFBILL, @REMARKS, @TAXABLE, @NONTAXABLE, @BILLTOTEL, @VNUM, @NETAMNT, @TRNTIME,1)";

            tran.Connection.Execute(T_SQL, Main, tran);

        }

        /// <summary>
        /// For SplitBeforeBilling, active KOT rows of the table stay active: they are flagged as
        /// pre-billed, and the voucher number is appended to REF_PREBILL_NOS. Example: '' becomes
        /// 'A1', and 'A1' becomes 'A1,A2'. Otherwise, for billing and hotel billing, they are
        /// marked BILLED with the bill number in REMARKS.
        /// </summary>
        private void ClearKOT(string billedNo, string tableNo, IDbTransaction tran, Models.VoucherTypeEnum vtype)
        {
            if (vtype == Models.VoucherTypeEnum.SplitBeforeBilling)
            {
                tran.Connection.Execute("UPDATE RMD_KOTMAIN_STATUS SET PREBILL_STATUS = 1, REF_PREBILL_NOS = REF_PREBILL_NOS + CASE WHEN REF_PREBILL_NOS <> '' THEN ',' ELSE '' END + @VCHRNO  WHERE STATUS='ACTIVE' AND TABLENO=@TABLENO", new { VCHRNO = Main.VCHRNO, TABLENO = tableNo }, tran);
            }
            else if (new Models.VoucherTypeEnum[] { Models.VoucherTypeEnum.BillingVoucher, Models.VoucherTypeEnum.HotelBillingVoucher }.Any(x => x == Main.VoucherType))
                tran.Connection.Execute("UPDATE RMD_KOTMAIN_STATUS SET STATUS='BILLED',REMARKS=@BILLNO  WHERE STATUS='ACTIVE' AND TABLENO=@TABLENO", new { BILLNO = billedNo, TABLENO = tableNo }, tran);
        }

        /// <summary>
        /// Replaces one KOT with two. The parent is marked SPLIT, then new headers, status rows and
        /// product lines are inserted for MainKotAfterSplit and then TempKotAfterSplit. Finally the
        /// parent's remarks record both new ids. Example: parent 40 with the sequence at 57 gives
        /// new KOTs 58 and 59, and REMARKS 'BILL SPLIT-58,59'.
        /// </summary>
        private void SplitItemBeforeBillingForBillSplit(IDbTransaction tran)
        {
            // The OUTPUT clause returns the parent's KOTID. It is held in parentKOTId because
            // MainKotAfterSplit.KOTID is replaced on the next line.
            int parentKOTId = tran.Connection.ExecuteScalar<int>("UPDATE RMD_KOTMAIN_STATUS SET STATUS='SPLIT',REMARKS='BILL SPLIT' output inserted.KOTID  WHERE KOTID=" + Main.MainKotAfterSplit.KOTID.ToString(), null, tran);
            // Incrementing the sequence and reading it back happen in one UPDATE inside the
            // transaction, so another session cannot be handed the same number before this commit.
            Main.MainKotAfterSplit.KOTID = tran.Connection.ExecuteScalar<int>("UPDATE RMD_SEQUENCES SET CurNo = CurNo + 1 output inserted.CurNo WHERE VNAME = 'KOTID'", null, tran);
            // Product lines must carry the new KOTID before the RMD_KOTPROD insert below, or they
            // would still point at the parent KOT.
            Main.MainKotAfterSplit.KotProdList.ToList().ForEach(x => x.KOTID = Main.MainKotAfterSplit.KOTID);

            // REMARKS is not set on this KOTMAINSTATUS object, so the column gets whatever value
            // the object carries by default.
            tran.Connection.Execute("INSERT INTO RMD_KOTMAIN_STATUS(KOTID,TABLENO,STATUS,REMARKS) VALUES (@KOTID,@TABLENO,@STATUS,@REMARKS)", new Models.KOTMAINSTATUS() { KOTID = Main.MainKotAfterSplit.KOTID, STATUS = "ACTIVE", TABLENO = Main.MainKotAfterSplit.TABLENO }, tran);
            tran.Connection.Execute("INSERT INTO RMD_KOTMAIN (TABLENO,TRNDATE,BSDATE,TRNTIME,TOTAMNT,DCAMNT,DCRATE,VATAMNT,NETAMNT,WAITER,TRNUSER,INDDIS,REMARKS,TERMINAL,EDITUSER,BILLNO,DCRATE2,DIVISION,STAX,MEMID,BILLTO,BILLTOVAT,FLG,BILLTOADD,ROUNDUP,Pax,PHISCALID,KOTID) values(@TABLENO,@TRNDATE,@BSDATE,@TRNTIME,@TOTAMNT,@DCAMNT,@DCRATE,@VATAMNT,@NETAMNT,@WAITER,@TRNUSER,@INDDIS,@REMARKS,@TERMINAL,@EDITUSER,@BILLNO,@DCRATE2,@DIVISION,@STAX,@MEMID,@BILLTO,@BILLTOVAT,@FLG,@BILLTOADD,@ROUNDUP,@Pax,@PHISCALID,@KOTID)", Main.MainKotAfterSplit, tran);
            // Dapper runs this INSERT once for each element of KotProdList, binding that element's
            // properties as the parameters.
            tran.Connection.Execute("INSERT INTO RMD_KOTPROD(TABLENO,TRNDATE,MCODE,UNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,IDIS,ALTUNIT,WAREHOUSE,KOT,SNO,ItemDesc,DIVISION,SERVICETAX,NAMNT,KOTTIME,KitchenDispatch,DispatchTime,DispatchUser,Remarks,ISBOT,ComboItem,ComboItemQty, WaiterName, REFSNO,RECEIPES,TAKEAWAY,KOTID) VALUES(@TABLENO,@TRNDATE,@MCODE,@UNIT,@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT,@VAT,@REALRATE,@IDIS,@ALTUNIT,@WAREHOUSE,@KOT,@SNO,@ItemDesc,@DIVISION,@SERVICETAX,@NAMNT,@KOTTIME,@KitchenDispatch,@DispatchTime,@DispatchUser,@Remarks,@ISBOT,@ComboItem,@ComboItemQty, @WaiterName, @REFSNO,@RECEIPES,@TAKEAWAY,@KOTID)", Main.MainKotAfterSplit.KotProdList, tran);

            // The second KOT takes the next sequence number after the first, so its id is always
            // one higher within this transaction.
            Main.TempKotAfterSplit.KOTID = tran.Connection.ExecuteScalar<int>("UPDATE RMD_SEQUENCES SET CurNo = CurNo + 1 output inserted.CurNo WHERE VNAME = 'KOTID'", null, tran);
            Main.TempKotAfterSplit.KotProdList.ToList().ForEach(x => x.KOTID = Main.TempKotAfterSplit.KOTID);

            tran.Connection.Execute("INSERT INTO RMD_KOTMAIN_STATUS(KOTID,TABLENO,STATUS,REMARKS) VALUES (@KOTID,@TABLENO,@STATUS,@REMARKS)", new Models.KOTMAINSTATUS() { KOTID = Main.TempKotAfterSplit.KOTID, STATUS = "ACTIVE", TABLENO = Main.TempKotAfterSplit.TABLENO }, tran);

            tran.Connection.Execute("INSERT INTO RMD_KOTMAIN (TABLENO,TRNDATE,BSDATE,TRNTIME,TOTAMNT,DCAMNT,DCRATE,VATAMNT,NETAMNT,WAITER,TRNUSER,INDDIS,REMARKS,TERMINAL,EDITUSER,BILLNO,DCRATE2,DIVISION,STAX,MEMID,BILLTO,BILLTOVAT,FLG,BILLTOADD,ROUNDUP,Pax,PHISCALID,KOTID) values(@TABLENO,@TRNDATE,@BSDATE,@TRNTIME,@TOTAMNT,@DCAMNT,@DCRATE,@VATAMNT,@NETAMNT,@WAITER,@TRNUSER,@INDDIS,@REMARKS,@TERMINAL,@EDITUSER,@BILLNO,@DCRATE2,@DIVISION,@STAX,@MEMID,@BILLTO,@BILLTOVAT,@FLG,@BILLTOADD,@ROUNDUP,@Pax,@PHISCALID,@KOTID)", Main.TempKotAfterSplit, tran);
            tran.Connection.Execute("INSERT INTO RMD_KOTPROD(TABLENO,TRNDATE,MCODE,UNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,IDIS,ALTUNIT,WAREHOUSE,KOT,SNO,ItemDesc,DIVISION,SERVICETAX,NAMNT,KOTTIME,KitchenDispatch,DispatchTime,DispatchUser,Remarks,ISBOT,ComboItem,ComboItemQty, WaiterName, REFSNO,RECEIPES,TAKEAWAY,KOTID) VALUES(@TABLENO,@TRNDATE,@MCODE,@UNIT,@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT,@VAT,@REALRATE,@IDIS,@ALTUNIT,@WAREHOUSE,@KOT,@SNO,@ItemDesc,@DIVISION,@SERVICETAX,@NAMNT,@KOTTIME,@KitchenDispatch,@DispatchTime,@DispatchUser,@Remarks,@ISBOT,@ComboItem,@ComboItemQty, @WaiterName, @REFSNO,@RECEIPES,@TAKEAWAY,@KOTID)", Main.TempKotAfterSplit.KotProdList, tran);

            // Runs last because it needs both new ids. The ids are integers joined into the SQL
            // text. The OUTPUT clause returns a value that is not read.
            tran.Connection.Execute("UPDATE RMD_KOTMAIN_STATUS SET REMARKS='BILL SPLIT-" + Main.MainKotAfterSplit.KOTID.ToString() + "," + Main.TempKotAfterSplit.KOTID.ToString() + "' output inserted.KOTID  WHERE KOTID=" + parentKOTId.ToString(), null, tran);
        }



    }
}
