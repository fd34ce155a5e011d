/*
 * Awards and reverses loyalty points for the voucher held in the shared Main header.
 * calculateMemberPoint prices each sold line against the member's scheme grades for that line's
 * menu category, adds points for the rest of the bill from wildcard ("%") grades, and can give a
 * referrer a percentage share. It writes the point rows and queued member messages inside the
 * caller's connection and transaction. ReturnMembershipPoint copies the rows of the bill named by
 * Main.REFBILL under the current voucher, with the points negated. Both methods overwrite
 * Main.MemPointMessageBody and leave the commit to the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using BelneRa.Models.Models;
using Newtonsoft.Json;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// Reads the voucher header from Main and only the product lines from productList.
        /// Not-found cases return status "ok" and write nothing. A failed insert returns status
        /// "error". Any exception rolls back SaveTran and is rethrown, so the caller must not
        /// commit after a throw.
        /// </summary>
        public FunctionResponse calculateMemberPoint(IDbConnection SaveCon, IDbTransaction SaveTran, ObservableCollection<TrnProd> productList)
        {
            try
            {
                var memProdList = productList.ToList(); 
                // memberPoint holds one summary row per beneficiary (the member, plus the referrer
                // if any) for MEMGRADETRAN. memberPointProdLavel holds one row per qualifying
                // product line for MEMGRADETRAN_DETAILS.
                var memberPoint = new List<MemberGradePoints>();
                var memberPointProdLavel = new List<MemberGradePoints>();
                var memberSmsmessages = new List<MemberPointMessage>();
                var memberPointMessageBodies = new List<MemPointMessageBody>();
                // Confirms that Main.MEMBERNO exists in MEMBERSHIP. A null or empty result ends
                // the method at the final return without touching the database.
                string memberSchemeId = SaveCon.ExecuteScalar<string>(@"select MEMID from MEMBERSHIP where MEMID = @MEMID", new {
                    MEMID = Main.MEMBERNO,
                }, SaveTran);
                if (!string.IsNullOrEmpty(memberSchemeId))
                {
                    if (SaveCon.Query(@"select SCHEMEID from MEMBERSHIP where  MEMID = @MEMID", new { MEMID = memberSchemeId }, SaveTran).ToList().Count != 0)
                    {

                        // One row per grade of the member's scheme. MCAT ties a grade to a menu
                        // category, and "%" marks a grade that applies to the bill amount not
                        // covered by category grades.
                        List<MemberGrade> schemeList = SaveCon.Query<MemberGrade>(@"select MG.SCHEMEID,MG.GRADEVALUE,MG.PhiscalID,MG.GRADEPOINT,MG.MCAT  
                                                                    from MEMBERSHIP MS inner join MEMGRADE MG on MG.SCHEMEID = MS.SCHEMEID where MS.MEMID =@MEMID", new { MEMID = memberSchemeId }, SaveTran).ToList();
                        decimal productSum = 0;
                        double point = 0.0;

                        // A membership whose SCHEMEID matches no MEMGRADE rows gives an empty list
                        // here.
                        if (schemeList.Count() == 0) return new FunctionResponse { status = "ok", result = $"scheme is not found" };
                        foreach (var item in productList)
                        {
                            MemberGradePoints memberGradePoint = new MemberGradePoints();
                            // Runs one query per product line to find the line's menu category.
                            string itemCategory = SaveCon.ExecuteScalar<string>(@"select MCAT from MENUITEM where MCODE = @MCODE", new  
                            {
                                MCODE = item.MCODE,
                            }, SaveTran);
                            var categorySchemeList = schemeList.Where(x => x.MCAT == itemCategory)
                            .ToList();
                            if (categorySchemeList != null && categorySchemeList.Count() > 0)
                            {
                                // productSum grows for every line whose category has a grade, even
                                // when the threshold below is not met. That amount is then kept
                                // out of the wildcard calculation.
                                productSum = productSum + item.NETAMOUNT;
                                // The threshold compares the total of all lines with the same
                                // MCODE, so a code split over lines can qualify as a whole. When
                                // several grades share the category, only the first one returned
                                // is used.
                                if (productList.Where(x => x.MCODE == item.MCODE).Sum(x => x.NETAMOUNT) >= categorySchemeList[0].GRADEVALUE)
                                {
                                    // Uses this line's own amount, not the MCODE total. Decimal
                                    // division keeps fractions: NETAMOUNT 500, GRADEVALUE 200 and
                                    // GRADEPOINT 2 give 500 / 200 * 2 = 5 points.
                                    var calc = ((item.NETAMOUNT / categorySchemeList[0].GRADEVALUE) * categorySchemeList[0].GRADEPOINT);
                                    point = point + (double)calc;

                                    // The detail row is only added when the threshold is met. Its
                                    // MCAT comes from the line itself, not from the MENUITEM
                                    // lookup.
                                    memberGradePoint.VCHRNO = Main.VCHRNO;
                                    memberGradePoint.PHISCALID = Main.PhiscalID;
                                    memberGradePoint.AMOUNT = item.NETAMOUNT;
                                    memberGradePoint.MEMTOTPOINT = (double)calc;
                                    memberGradePoint.TRNDATE = Main.TRNDATE;
                                    memberGradePoint.MCAT = item.Mcat;
                                    memberGradePoint.COMPANYID = Main.COMPANYID;
                                    memberGradePoint.MEMBERID = Main.MEMBERNO;
                                    memberGradePoint.DIVISION = Main.DIVISION;
                                    memberPointProdLavel.Add(memberGradePoint);
                                }


                            }

                        }
                        // Bill net amount left after the category-graded lines. For example,
                        // NETAMNT 1500 minus productSum 500 leaves 1000.
                        var AmountWithoutMCATProduct = Main.NETAMNT - productSum;
                        // Every wildcard grade whose GRADEVALUE is at most the remaining amount
                        // qualifies, so several grades can each add points for the same amount.
                        var schemeListWithoutMCAT = schemeList.Where(x => x.MCAT == "%").ToList().Where(x => x.GRADEVALUE <= AmountWithoutMCATProduct).ToList();
                        if (schemeListWithoutMCAT.Count() > 0)
                        {
                            foreach (var item in schemeListWithoutMCAT)
                            {
                                // With 1000 remaining, GRADEVALUE 100 and GRADEPOINT 1, this adds
                                // 1000 / 100 * 1 = 10 points.
                                var calc = ((AmountWithoutMCATProduct / item.GRADEVALUE) * item.GRADEPOINT);
                                point = point + (double)calc;
                            }
                        }
                        // When no grade produced points, nothing is written and the method returns
                        // the "not calculated" error further down.
                        if (point > 0)
                        {
                            MemberGradePoints memberGradePoint = new MemberGradePoints();
                            memberGradePoint.VCHRNO = Main.VCHRNO;
                            memberGradePoint.PHISCALID = Main.PhiscalID;
                            // AMOUNT records only the category-graded total, not the wildcard
                            // amount, while MEMTOTPOINT covers both.
                            memberGradePoint.AMOUNT = productSum;
                            memberGradePoint.MEMTOTPOINT = point;
                            memberGradePoint.TRNDATE = Main.TRNDATE;
                            memberGradePoint.COMPANYID = Main.COMPANYID;
                            memberGradePoint.MEMBERID = Main.MEMBERNO;
                            memberGradePoint.DIVISION = Main.DIVISION;
                            memberPoint.Add(memberGradePoint);

                            if (!string.IsNullOrEmpty(Main.REFERMEMBERNO))
                            {
                                // The referral rate is read as a percentage from SETTING.
                                var ReferPointRate = SaveCon.ExecuteScalar<double>(@"SELECT REFER_MEMPOINT_RATE FROM SETTING", transaction: SaveTran);
                                if (ReferPointRate > 0)
                                {
                                    // The referrer's row gets the given percentage of the member's
                                    // points. For example, 15 points at rate 10 give 15 * (10 /
                                    // 100) = 1.5. REFER_MODE 1 marks this row, so its message is
                                    // sent to REFERMEMBERNO.
                                    memberPoint.Add(new MemberGradePoints
                                    {
                                        VCHRNO = Main.VCHRNO,
                                        PHISCALID = Main.PhiscalID,
                                        AMOUNT = productSum,
                                        MEMTOTPOINT = (point * (ReferPointRate / 100)),
                                        TRNDATE = Main.TRNDATE,
                                        COMPANYID = Main.COMPANYID,
                                        MEMBERID = Main.REFERMEMBERNO,
                                        DIVISION = Main.DIVISION,
                                        REFER_MODE = 1

                                    });
                                }
                            }
                            if (memberPoint.Count() > 0)
                            {
                                foreach (var item in memberPoint)
                                {
                                    MemPointMessageBody messageBody = new MemPointMessageBody
                                    {
                                        vchrno = Main.VCHRNO,
                                        fiscalid = Main.PhiscalID,
                                        division = Main.DIVISION,
                                        pointsGained = item.MEMTOTPOINT,
                                        billamnt = Main.TOTAMNT,
                                    };
                                    // Overwritten on each pass, so Main keeps the body of the last
                                    // row, which is the referrer's row when there is one.
                                    Main.MemPointMessageBody = messageBody;
                                    var messageBody1 = new MemPointMessageBody1
                                    {
                                        vchrno = Main.VCHRNO,
                                        fiscalid = Main.PhiscalID,
                                        division = Main.DIVISION
                                    };
                                    // Each summary row queues two messages. This one carries the
                                    // points and bill total, with its type and header taken from
                                    // the voucher type.
                                    memberSmsmessages.Add(new MemberPointMessage
                                    {
                                        MemId = item.REFER_MODE == 1 ? Main.REFERMEMBERNO : Main.MEMBERNO,
                                        Type = PointMessageType(Main.VoucherType),
                                        MessageHeader = PointMessageHeader(Main.VoucherType),
                                        MessageBody = JsonConvert.SerializeObject(messageBody)
                                    });
                                    // This second message carries only the voucher, fiscal year
                                    // and division, under a fixed PURCHASE type.
                                    memberSmsmessages.Add(new MemberPointMessage
                                    {
                                        MemId = item.REFER_MODE == 1 ? Main.REFERMEMBERNO : Main.MEMBERNO,
                                        Type = "PURCHASE",
                                        MessageHeader = "PURCHASE",
                                        MessageBody = JsonConvert.SerializeObject(messageBody1)
                                    });
                                }
                            }


                        }

                        

                        if (memberPoint.Count() > 0)
                        {
                            // REMARKS and MEMREDEEMPOINT bind to properties that are never set
                            // here, so they take the model's defaults. STAMP is the server time
                            // converted to float.
                            string insertMemPointRn = @"insert into MEMGRADETRAN([VCHRNO],[DIVISION] ,[AMOUNT] ,[MEMTOTPOINT],[REMARKS] ,[PhiscalID] ,[STAMP],[MEMREDEEMPOINT],[TRNDATE],[COMPANY],MEMBERID,REFER_MODE) 
                                                                                        values(@VCHRNO,@DIVISION,@AMOUNT,@MEMTOTPOINT,@REMARKS,@PHISCALID,convert(float,getdate()),@MEMREDEEMPOINT,@TRNDATE,@COMPANYID,@MEMBERID,@REFER_MODE)";
                            // Dapper runs the insert once per list element, and the return value
                            // is the total number of rows affected.
                            var reuslt = SaveCon.Execute(insertMemPointRn, memberPoint, SaveTran);
                            // Zero rows written rolls back the whole caller transaction before
                            // returning the error.
                            if (reuslt == 0)
                            {
                                SaveTran.Rollback();
                                return new FunctionResponse { status = "error", result = "colud not insert value" };
                            }
                            if (memberPointProdLavel.Count() > 0)
                            {
                                string insertMemPointProdLavelRn = @"insert into MEMGRADETRAN_DETAILS([VCHRNO],[DIVISION] ,[AMOUNT] ,MEMBERID, [MEMTOTPOINT],[REMARKS] ,[PhiscalID] ,[STAMP],[MEMREDEEMPOINT],[TRNDATE],[COMPANY],MCAT) 
                                                                                        values(@VCHRNO,@DIVISION,@AMOUNT,@MEMBERID,@MEMTOTPOINT,@REMARKS,@PHISCALID,convert(float,getdate()),@MEMREDEEMPOINT,@TRNDATE,@COMPANYID,@MCAT)";
                                // Detail rows are written only after the summary rows have been
                                // inserted.
                                var reusltProdLavel = SaveCon.Execute(insertMemPointProdLavelRn, memberPointProdLavel, SaveTran);
                                if (reusltProdLavel == 0)
                                {
                                    return new FunctionResponse { status = "error", result = "colud not insert detail info" };
                                }
                            }

                            // MessageID is the current maximum plus one, or 1 on an empty table.
                            // Because Dapper inserts the rows one at a time in the same
                            // transaction, each insert sees the previous one and gets the next
                            // number.
                            string insertMemSmsMessage = @"insert into MessageTable(MessageID,MemId,Type,MessageHeader,MessageBody)
                                                                        values((select ISNULL(max(MessageID)+1,1) from MessageTable),@MemId,@Type,@MessageHeader,@MessageBody )";
                            var result = SaveCon.Execute(insertMemSmsMessage, memberSmsmessages, SaveTran);
                            if (result == 0)
                            {
                                SaveTran.Rollback();
                                return new FunctionResponse { status = "error", result = "colud not Save on Message info" };
                            }
                            // Success leaves SaveTran open with all inserts pending for the caller
                            // to commit.
                            return new FunctionResponse { status = "ok", result = "Point is successfully calcluated" };

                        }

                        // Reached only when the calculation produced no summary rows.
                        return new FunctionResponse { status = "error", result = "Point is not calcluated" };
                    }
                    // Reached when the membership lookup by MEMID returns no rows.
                    return new FunctionResponse { status = "ok", result = "scheme is not found" };
                }
                return new FunctionResponse { status = "ok", result = "member no is not belong to member info" };
            }
            catch (Exception)
            {
                // Rolling back here ends the caller's transaction, and rethrowing keeps the
                // original exception.
                SaveTran.Rollback();
                throw;
            }
        }
        /// <summary>
        /// Reverses the whole award of the referenced bill by copying every row it wrote, including
        /// a referrer's share, so the reversal is not scaled to the returned items. Unlike
        /// calculateMemberPoint, it turns exceptions into an error response and neither rolls back
        /// nor rethrows.
        /// </summary>
        public FunctionResponse ReturnMembershipPoint(IDbConnection SaveCon, IDbTransaction SaveTran)
        {

            try
            {
                var memberSmsmessages = new List<MemberPointMessage>();
                var memberPointMessageBodies = new List<MemPointMessageBody>();
                // The points are negated in SQL so the copied rows offset the originals when
                // summed. The column COMPANY reaches COMPANYID (MemberGradePoints.COMPANY), which
                // the insert binds as @COMPANYID.
                string getPrevPointInfo = @"select VCHRNO,DIVISION,MEMBERID,AMOUNT,-MEMTOTPOINT as MEMTOTPOINT,REMARKS,PhiscalID,MEMREDEEMPOINT,TRNDATE,REFER_MODE,COMPANY,REFER_MODE from memgradetran where VCHRNO =@REFBILL";
                // Each copied row keeps the original MEMBERID, DIVISION, PhiscalID, TRNDATE and
                // REFER_MODE.
                List<MemberGradePoints> returnPointList = SaveCon.Query<MemberGradePoints>(getPrevPointInfo, new { REFBILL = Main.REFBILL }, SaveTran).ToList();
                // A bill that earned no points gives an "ok" response with nothing written.
                if (returnPointList.Count() == 0) return new FunctionResponse { status = "ok", result = $"Member Point is not calculated" };
                foreach (var returnPoint in returnPointList)
                {
                    // Re-keying the copy to the current voucher makes the negative points belong
                    // to the return document rather than to the original bill.
                    returnPoint.VCHRNO = Main.VCHRNO;
                    MemPointMessageBody messageBody = new MemPointMessageBody
                    {
                        vchrno = Main.VCHRNO,
                        fiscalid = Main.PhiscalID,
                        division = Main.DIVISION,
                        pointsGained = returnPoint.MEMTOTPOINT,
                        billamnt = Main.TOTAMNT,
                    };
                    // As in calculateMemberPoint, Main keeps only the body of the last row. Here
                    // pointsGained is negative.
                    Main.MemPointMessageBody = messageBody;
                    var messageBody1 = new MemPointMessageBody1
                    {
                        vchrno = Main.VCHRNO,
                        fiscalid = Main.PhiscalID,
                        division = Main.DIVISION
                    };
                    // The recipient is chosen from the current voucher's MEMBERNO or
                    // REFERMEMBERNO, not from the copied row's MEMBERID.
                    memberSmsmessages.Add(new MemberPointMessage
                    {
                        MemId = returnPoint.REFER_MODE == 1 ? Main.REFERMEMBERNO : Main.MEMBERNO,
                        Type = PointMessageType(Main.VoucherType),
                        MessageHeader = PointMessageHeader(Main.VoucherType),
                        MessageBody = JsonConvert.SerializeObject(messageBody)
                    });
                    // The second message uses a fixed CREDITNOTE type with a RETURN header.
                    memberSmsmessages.Add(new MemberPointMessage
                    {
                        MemId = returnPoint.REFER_MODE == 1 ? Main.REFERMEMBERNO : Main.MEMBERNO,
                        Type = "CREDITNOTE",
                        MessageHeader = "RETURN",
                        MessageBody = JsonConvert.SerializeObject(messageBody1)
                    });
                }


                string insertMemPointProdLavelRn = @"insert into MEMGRADETRAN([VCHRNO],[DIVISION] ,[AMOUNT] ,[MEMTOTPOINT],[REMARKS] ,[PhiscalID] ,[STAMP],[MEMREDEEMPOINT],[TRNDATE],[COMPANY],MEMBERID,REFER_MODE) 
                                                                                        values(@VCHRNO,@DIVISION,@AMOUNT,@MEMTOTPOINT,@REMARKS,@PHISCALID,convert(float,getdate()),@MEMREDEEMPOINT,@TRNDATE,@COMPANYID,@MEMBERID,@REFER_MODE)";
                // The row count is not checked, so the messages are inserted even if this insert
                // writes nothing.
                SaveCon.Execute(insertMemPointProdLavelRn, returnPointList, SaveTran);
                if (memberSmsmessages.Count() > 0)
                {
                    string insertMemSmsMessage = @"insert into MessageTable(MessageID,MemId,Type,MessageHeader,MessageBody)
                                                                        values((select ISNULL(max(MessageID)+1,1) from MessageTable),@MemId,@Type,@MessageHeader,@MessageBody )";
                    // MessageIDs are numbered in sequence as in calculateMemberPoint. A zero count
                    // returns an error but leaves the transaction for the caller.
                    var result = SaveCon.Execute(insertMemSmsMessage, memberSmsmessages, SaveTran);
                    if (result == 0)
                    {
                        return new FunctionResponse { status = "error", result = "Member Point is not return" };
                    }
                    // Status "ok" is the success signal here, whatever the text says.
                    return new FunctionResponse { status = "ok", result = $"Member Point is not Return"};
                }
                return new FunctionResponse { status = "error", result = "Member point is not return" };
            }

            catch (Exception ex)
            {
                // Only the exception message reaches the caller, and the transaction is left
                // untouched.
                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }
    }
}
