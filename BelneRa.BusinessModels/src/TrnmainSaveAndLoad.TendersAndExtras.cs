/*
 * Builds reversing vouchers and writes a voucher's side tables: tenders, barcodes, recurring and
 * commission logs, pending bill info, remarks and additional cost JSON. ReverseData reloads a
 * stored voucher through a fresh TrnmainSaveAndLoad and turns it around line by line. It swaps
 * incoming and outgoing quantities, swaps debits and credits and negates tenders. Most save
 * helpers copy Main's header values (VCHRNO, DIVISION, PhiscalID, STAMP and others) onto their
 * rows, then run a Dapper insert or merge on the caller's connection and transaction.
 * saveRecurringItemsToDatabase also opens its own connection and transaction to take and advance
 * the "RL" sequence number shared by its log rows.
 */
using Dapper;
using BelneRa.Helper;
using BelneRa.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BelneRa.DataAccessLayer.BaseDataAccess
    {
        /// <summary>
        /// Returns a separate reversed voucher built from the loaded copy. Quantities, amounts and
        /// tenders are changed on that copy, not on Main's own lists.
        /// </summary>
        public TrnMainBaseModel ReverseData(TrnMainBaseModel Main, ConnectingUser connectingUser, SqlTransaction SaveTran)
        {
            TrnmainSaveAndLoad SaveAndLoad = new TrnmainSaveAndLoad(Main, connectingUser);

            // The helper instance is built from Main, and only the four table names and
            // "TRNPROD_SUMMARY" are passed. So the lines flipped below come from whatever
            // LoadVoucher returns, not from Main's ProdList, TrntranList or TenderList.
            TrnMainBaseModel ReverseBillData = SaveAndLoad.LoadVoucher("", "", "", "RMD_TRNMAIN", "RMD_TRNPROD", "TRNPROD_SUMMARY", "RMD_TRNTRAN", "", "", "");
            // The user of the loaded entry is kept in EditUser before TRNUSER is overwritten with
            // the user doing the reversal. Swapping these two lines would lose the original user.
            ReverseBillData.EditUser = ReverseBillData.TRNUSER;
            ReverseBillData.TRNUSER = connectingUser.user;
            // Item4 of the tuple from GetDefaultVoucherName, looked up from Main's voucher type
            // and number, becomes the voucher type of the reversal.
            VoucherTypeEnum reverseVoucherName = BelneRa.DataAccessLayer.GlobalClass.GetDefaultVoucherName(Main.VoucherType, Main.VCHRNO).Item4;
            ReverseBillData.VoucherType = reverseVoucherName;
            ReverseBillData.Mode = "NEW";
            // build production for reverse
            foreach (TrnProd production in ReverseBillData.ProdList)
            {
                // Outgoing quantity is checked first, so a line with both RealQty and REALQTY_IN
                // positive only has its outgoing side moved, overwriting the incoming values.
                // Example: RealQty 5, AltQty 2 becomes REALQTY_IN 5, ALTQTY_IN 2 with RealQty and
                // AltQty 0. Lines with neither quantity above zero are left unchanged.
                if (production.RealQty > 0)
                {
                    production.REALQTY_IN = production.RealQty;
                    production.ALTQTY_IN = production.AltQty;

                    production.RealQty = 0;
                    production.AltQty = 0;
                }
                else if (production.REALQTY_IN > 0)
                {
                    production.RealQty = production.REALQTY_IN;
                    production.AltQty = production.ALTQTY_IN;

                    production.ALTQTY_IN = 0;
                    production.REALQTY_IN = 0;
                }
            }
            // build transaction for reverse
            foreach (TrnTran transaction in ReverseBillData.TrntranList)
            {
                // Debit is checked first, so a line with both sides positive only moves DRAMNT
                // into CRAMNT, replacing the old credit. Example: DRAMNT 100 becomes CRAMNT 100,
                // DRAMNT 0. A line with both amounts zero or negative stays as it is.
                if (transaction.DRAMNT > 0)
                {
                    transaction.CRAMNT = transaction.DRAMNT;
                    transaction.DRAMNT = 0;
                }
                else if (transaction.CRAMNT > 0)
                {
                    transaction.DRAMNT = transaction.CRAMNT;
                    transaction.CRAMNT = 0;
                }
            }
            // build Tender for reverse
            // For Sales Amount is minus so change transaction as minus
            foreach (TBillTender tender in ReverseBillData.TenderList)
            {
                // Every tender is negated whatever its sign. AMOUNT 500 and CHANGE 20 become -500
                // and -20, and an already negative amount turns positive.
                tender.AMOUNT = -1 * tender.AMOUNT;
                tender.CHANGE = -1 * tender.CHANGE;
            }
            return ReverseBillData;
        }

        /// <summary>
        /// Upserts the additional cost JSON keyed on vchrno, division and fiscal id. On a match only the JSON is
        /// replaced, while division, fiscal id and stamp keep their first saved values. An empty or
        /// missing JSON throws before anything is written.
        /// </summary>
        private int SaveAddtionalCostJson(IDbConnection SaveCon, IDbTransaction SaveTran)
        {
            if (string.IsNullOrEmpty(Main.AdditionalCostJson))
            { throw new Exception("Addtional Cost Detail is not found"); }

            string Save_Vou_Cmd = @"merge AdditionalCost_json as target
                                using (select @Vchrno vchrno,@Division division,@PhiscalId PhiscalId,@PiVchrno PIVchrno,@VoucherType VoucherType,@JsonAdditionalCost JsonAdditionalCost) as source
                                on target.vchrno = source.vchrno and target.division = source.division and target.PhiscalId = source.PhiscalId
                                when matched then
                                update set jsonAdditionalCost = source.JsonAdditionalCost
                                when not matched by target then
                                insert(vchrno, division, PhiscalId, PIVchrno, VoucherType, JsonAdditionalCost,stamp) values(source.vchrno, source.division, source.PhiscalId, source.PIVchrno, source.VoucherType, source.JsonAdditionalCost,@Stamp); ";
            // The PIVchrno column takes the referenced bill and the VoucherType column the
            // voucher's abbreviation.
            int row = SaveCon.Execute(Save_Vou_Cmd, new { Vchrno = Main.VCHRNO, Division = Main.DIVISION, PhiscalId = Main.PhiscalID, PiVchrno = Main.REFBILL, VoucherType = Main.VoucherAbbName, JsonAdditionalCost = Main.AdditionalCostJson, Stamp = Main.STAMP }, SaveTran);

            // The unit cost update runs after the merge on the same transaction. A failure here
            // throws with the merge still pending in SaveTran.
            if (Main.SaveUnitCost == true)
            {
                // The JSON must parse as a JSON array, or JArray.Parse throws. This check only
                // happens when SaveUnitCost is set, so a non-array JSON can still be merged when
                // the flag is off.
                var token = JArray.Parse(Main.AdditionalCostJson);
                foreach (var cost in token)
                {
                    // Entries without an Mcode are skipped. Each other entry sets menuitem.crate
                    // for that item code to its UnitCost value. If two entries share an Mcode, the
                    // later one wins.
                    if (cost.Value<string>("Mcode") != null)
                    {
                        string Query = "Update menuitem set crate=@crate where mcode = @mcode";
                        SaveCon.Execute(Query, new { crate = cost.Value<decimal>("UnitCost"), Mcode = cost.Value<string>("Mcode") }, SaveTran);
                    }
                }
            }
            // Only the merge's affected row count is returned. The menuitem updates are not
            // counted.
            return row;
        }
        /// <summary>
        /// Header values from Main are written onto each tender in place, so Main.TenderList itself
        /// holds them after the call.
        /// </summary>
        private FunctionResponse SaveTenderInformaitonToDataBase(IDbConnection saveCon, IDbTransaction saveTran)
        {
            try
            {
                string OperationQuery;
                var rows = 0;
                foreach (var tender in Main.TenderList)
                {
                    tender.VCHRNO = Main.VCHRNO;
                    tender.DIVISION = Main.DIVISION;
                    tender.PHISCALID = Main.PhiscalID;
                    tender.STAMP = Main.STAMP;
                    tender.COMPANYID = Main.COMPANYID;
                    tender.guid = Main.guid;

                    // SalesManID must be numeric text when present, since Convert.ToInt32 throws
                    // on other text. When it is null or empty, each tender keeps the SALESMANID it
                    // already had.
                    if (!String.IsNullOrEmpty(Main.SalesManID))
                    {
                        tender.SALESMANID = Convert.ToInt32(Main.SalesManID);
                    }
                }
                OperationQuery = "INSERT INTO RMD_BILLTENDER (VCHRNO, DIVISION, TRNMODE, ACCOUNT, REMARKS, SN, AMOUNT, PHISCALID, CHANGE,STAMP,[guid], SALESMANID, TRANSACTIONID, CARDNO,APPROVALCODE,CARDHOLDERNAME) VALUES(@VCHRNO, @DIVISION, @TRNMODE, @ACCOUNT, @REMARKS, @SN, @AMOUNT, @PHISCALID, @CHANGE,@STAMP,@guid, @SALESMANID, @TRANSACTIONID,@CARDNO,@APPROVALCODE,@CARDHOLDERNAME)";
                // Passing the list makes Dapper run the insert once per tender and sum the
                // affected rows. An empty list inserts nothing and still returns status "ok" with
                // "0 rows effected".
                rows = saveCon.Execute(OperationQuery, Main.TenderList, saveTran);
                return new FunctionResponse() { status = "ok", result = rows.ToString() + " rows effected" };
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The merge only inserts when no barcode row has the same MCODE and BCODE. An existing
        /// pair is left as it is, since there is no WHEN MATCHED branch. ISDEACTIVE is always
        /// inserted as 0 and STAMP takes the server's getdate().
        /// </summary>
        public virtual FunctionResponse saveVariantToDatabase(IDbConnection SaveCon, IDbTransaction SaveTran, ConnectingUser CU = null)
        {
            int rows = 0;
            try
            {
                string SaveQuerys = @"MERGE INTO barcode AS TARGET 
                            USING (SELECT @MCODE AS MCODE,@BCODE AS BCODE) AS SOURCE 
                            ON (TARGET.MCODE =SOURCE.MCODE and TARGET.BCODE=SOURCE.BCODE) 
                               WHEN NOT MATCHED THEN
                            INSERT (VCHRNO,BCODE,MCODE,UNIT,EDATE,SUPCODE,BATCHNO,EXPIRY,REMARKS,DIV,FYEAR,SRATE,MFGDATE,PRATE,MRP,PCL,COMPANYID,STAMP,VARIANTDETAIL,ISSUENO,barcodeDetails,ISDEACTIVE) 
                            VALUES(@VCHRNO,@BCODE,@MCODE,@UNIT,@EDATE,@SUPCODE,@BATCHNO,@EXPIRY,@REMARKS,@DIV,@FYEAR,@SRATE,@MFGDATE,@PRATE,@MRP,@PCL,@COMPANYID,getdate(),@VARIANTDETAIL,@ISSUENO,@barcodeDetails,0);
                ";
                foreach (var prod in Main.ProdList)
                {
                    // The variant detail is serialized for every product, including ones skipped
                    // by the VARIANTLIST check below.
                    string tempJson = JsonConvert.SerializeObject(prod.VaraintDetailS);
                    if (prod.VARIANTLIST != null)
                    {
                        // rows is assigned, not added, on each product. The reported count is
                        // therefore that of the last product merged: three products inserting 1, 1
                        // and 0 rows report "0 rows effected".
                        rows = SaveCon.Execute(SaveQuerys, new
                        {
                            VCHRNO = Main.VCHRNO,
                            BCODE = prod.BC,
                            MCODE = prod.MCODE,
                            UNIT = prod.UNIT,
                            EDATE = Main.EDATE,
                            SUPCODE = Main.PARAC,
                            BATCHNO = prod.BATCH,
                            EXPIRY = prod.EXPDATE,
                            REMARKS = Main.REMARKS,
                            DIV = Main.DIVISION,
                            FYEAR = Main.PhiscalID,
                            SRATE = prod.SellingPrice,
                            MFGDATE = prod.MFGDATE,
                            PRATE = prod.PRATE,
                            MRP = prod.MRP,
                            PCL = Main.PCL,
                            COMPANYID = Main.COMPANYID,
                            VARIANTDETAIL = JsonConvert.SerializeObject(prod.VARIANTLIST),
                            ISSUENO = prod.SNO,
                            BarcodeDetails = tempJson.Substring(1, tempJson.Length - 2)
                        }, SaveTran);
                    }
                }
                return new FunctionResponse() { status = "ok", result = rows.ToString() + " rows effected" };
            }
            catch (Exception ex)
            {
                // Only the inner message is carried into the new exception. The original exception
                // type and stack trace are not attached.
                throw new Exception("Error on Saving Products List..." + ex.Message);
            }
        }

        /// <summary>
        /// Writes barcode rows for products with REQEXPDATE equal to 1, using the batch number as
        /// both BCODE and BATCHNO. A plain INSERT is used, so saving the same voucher twice adds
        /// duplicate rows. As in saveVariantToDatabase, the returned count is that of the last
        /// insert only.
        /// </summary>
        public virtual FunctionResponse SaveBatchAsBarcodeToDatabase(IDbConnection SaveCon, IDbTransaction SaveTran, Models.ConnectingUser CU = null)
        {
            int rows = 0;
            try
            {
                string SaveQuerys = @"INSERT into barcode (VCHRNO,BCODE,MCODE,UNIT,EDATE,SUPCODE,BATCHNO,EXPIRY,REMARKS,DIV,FYEAR,SRATE,MFGDATE,PRATE,MRP,PCL,COMPANYID,STAMP,ISSUENO) 
                                  VALUES(@VCHRNO,@BCODE,@MCODE,@UNIT,@EDATE,@SUPCODE,@BATCHNO,@EXPIRY,@REMARKS,@DIV,@FYEAR,@SRATE,@MFGDATE,@PRATE,@MRP,@PCL,@COMPANYID,getdate(),@ISSUENO)";

                foreach (var prod in Main.ProdList)
                {
                    if (prod.REQEXPDATE == 1)
                        rows = SaveCon.Execute(SaveQuerys, new
                        {
                            VCHRNO = Main.VCHRNO,
                            BCODE = prod.BATCH,
                            MCODE = prod.MCODE,
                            UNIT = prod.UNIT,
                            EDATE = Main.EDATE,
                            SUPCODE = Main.PARAC,
                            BATCHNO = prod.BATCH,
                            EXPIRY = prod.EXPDATE,
                            REMARKS = Main.REMARKS,
                            DIV = Main.DIVISION,
                            FYEAR = Main.PhiscalID,
                            SRATE = prod.SellingPrice,
                            MFGDATE = prod.MFGDATE,
                            PRATE = prod.PRATE,
                            MRP = prod.MRP,
                            PCL = Main.PCL,
                            COMPANYID = Main.COMPANYID,
                            ISSUENO = prod.SNO
                        }, SaveTran);
                }
                return new FunctionResponse() { status = "ok", result = rows.ToString() + " rows effected" };
            }
            catch (Exception ex)
            {
                throw new Exception("Error on Saving Products List..." + ex.Message);
            }
        }

        /// <summary>
        /// The sequence number is read and later advanced on a connection opened here from ConnStr.
        /// The log inserts run on the caller's saveCon and saveTran. Recurring and commission rows
        /// of one call all share the same ENTRYNO.
        /// </summary>
        private FunctionResponse saveRecurringItemsToDatabase(IDbConnection saveCon, IDbTransaction saveTran, ConnectingUser ConUser)
        {
            string SaveQuerys;
            string OutSequenceNo = string.Empty;
            string OutPreSeq = string.Empty;
            string OutPosteSeq = string.Empty;
            string NewSequenceno;
            SqlConnection Con = new SqlConnection(ConnStr);
            try
            {
                Con.Open();
                SqlTransaction SaveTran = Con.BeginTransaction();
                GeneralBusinessMethods GB = new GeneralBusinessMethods();
                // The "RL" sequence is fetched before the lists are checked, so it is read even
                // when nothing will be saved.
                GB.getBillSequenceNew(SaveTran, "RL", Main.DIVISION, Main.PhiscalID, "", ref OutSequenceNo, ref OutPreSeq, ref OutPosteSeq, ConUser);
                NewSequenceno = OutSequenceNo;
                try
                {
                    int Logrows = 0, CommRows = 0;
                    // Both RecurringItemList and CommissionItemList must be non-null, because
                    // Count is read on each directly.
                    if (Main.RecurringItemList.Count > 0)
                    {
                        foreach (RecurringItems log in Main.RecurringItemList)
                        {
                            log.ENTRYNO = NewSequenceno;
                            log.REFNO = Main.VCHRNO;
                            log.TRNDATE = Main.TRNDATE;
                            log.TRNAC = Main.TRNAC;
                            log.DIVISION = Main.DIVISION;
                            log.PHISCALID = Main.PhiscalID;
                            log.STAMP = Main.STAMP;
                            log.COMPANYID = Main.COMPANYID;
                        }

                        SaveQuerys = "INSERT INTO RECURRING_LOG (ENTRYNO, REFNO,TRNDATE,TRNAC,PARENT_MCODE,MCODE, CATEGORY,RECURRING_DATE,AMOUNT,VENDOR,REMARKS,RECURRING_MONTH,STAMP,COMPANYID,DIVISION,PHISCALID,LAST_RECUR_DATE) VALUES(@ENTRYNO, @REFNO,@TRNDATE,@TRNAC,@PARENT_MCODE,@MCODE,@CATEGORY,@RECURRING_DATE,@AMOUNT,@VENDOR,@REMARKS,@RECURRING_MONTH,@STAMP,@COMPANYID,@DIVISION,@PHISCALID,@LAST_RECUR_DATE)";
                        Logrows = saveCon.Execute(SaveQuerys, Main.RecurringItemList, saveTran);
                    }
                    if (Main.CommissionItemList.Count > 0)
                    {
                        foreach (CommissionChargeItems log in Main.CommissionItemList)
                        {
                            log.ENTRYNO = NewSequenceno;
                            log.REFNO = Main.VCHRNO;
                            log.TRNDATE = Main.TRNDATE;
                            log.TRNAC = Main.TRNAC;
                            log.DIVISION = Main.DIVISION;
                            log.PHISCALID = Main.PhiscalID;
                            log.STAMP = Main.STAMP;
                            log.COMPANYID = Main.COMPANYID;
                        }

                        SaveQuerys = "INSERT INTO COMMISSION_LOG (ENTRYNO, REFNO,TRNDATE,TRNAC,MCODE,SALESMAN,DEAL_AMOUNT,COMMISSION_PERCENTAGE,COMMISSION_AMOUNT,REMARKS,STAMP,COMPANYID,DIVISION,PHISCALID) VALUES(@ENTRYNO, @REFNO,@TRNDATE,@TRNAC,@MCODE,@SALESMAN,@DEAL_AMOUNT,@COMMISSION_PERCENTAGE,@COMMISSION_AMOUNT,@REMARKS,@STAMP,@COMPANYID,@DIVISION,@PHISCALID)";
                        CommRows = saveCon.Execute(SaveQuerys, Main.CommissionItemList, saveTran);
                    }
                    // The sequence is advanced and committed only when at least one log row was
                    // inserted. If both lists are empty, the local transaction is rolled back and
                    // an "error" status is returned instead of throwing.
                    if (Logrows > 0 || CommRows > 0)
                    {
                        GB.updateBillSequencesNew(SaveTran, "RL", Main.DIVISION, Main.PhiscalID);
                        SaveTran.Commit();
                        return new FunctionResponse() { status = "ok", result = "log saved" };
                    }
                    else
                    {
                        SaveTran.Rollback();
                        return new FunctionResponse() { status = "error", result = "cannot save log" };
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            finally
            {
                // Disposing the SqlConnection on an exception path also rolls back its uncommitted
                // local transaction, so the sequence is not advanced then.
                Con?.Dispose();
            }
        }

        /// <summary>
        /// Stamps each pending-info row with the voucher's number, division, fiscal id, guid and
        /// stamp, then inserts them all in one Dapper call. ACID, DRAMNT and CRAMNT come from the
        /// rows as given. An empty list inserts nothing and returns "0 rows effected".
        /// </summary>
        private FunctionResponse SaveBillPendingInformaitonToDataBase(IDbConnection saveCon, IDbTransaction saveTran)
        {
            try
            {
                string Query;
                var rows = 0;
                foreach (TBillPendingInfo bill in Main.BillPendingInfoList)
                {
                    bill.VCHRNO = Main.VCHRNO;
                    bill.DIVISION = Main.DIVISION;
                    bill.PHISCALID = Main.PhiscalID;
                    bill.guid = Main.guid;
                    bill.STAMP = Main.STAMP;
                }
                Query = "INSERT INTO RMD_BillPendingInfo (VCHRNO, DIVISION,PHISCALID, ACID, DRAMNT, CRAMNT,STAMP,guid) VALUES(@VCHRNO, @DIVISION, @PHISCALID, @ACID, @DRAMNT, @CRAMNT,@STAMP,@guid)";
                rows = saveCon.Execute(Query, Main.BillPendingInfoList, saveTran);
                return new FunctionResponse() { status = "ok", result = rows.ToString() + " rows effected" };
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Main.VoucherRemark must be set, because its fields are assigned before any query runs.
        /// One row is inserted per call.
        /// </summary>
        private FunctionResponse SaveVoucherRemarkToDataBase(IDbConnection saveCon, IDbTransaction saveTran)
        {
            try
            {
                Main.VoucherRemark.Vchrno = Main.VCHRNO;
                Main.VoucherRemark.Division = Main.DIVISION;
                Main.VoucherRemark.Phiscalid = Main.PhiscalID;
                string Query = "INSERT INTO VoucherRemark (Vchrno, Division,PhiscalId, RemType,Remark,Identification,Scheme,VoucherType,BillAmount,GiftVoucherName,GiftRemark) VALUES(@Vchrno, @Division,@PhiscalId, @RemType,@Remark,@Identification,@Scheme,@VoucherAbbName,@BillAmount,@GiftVoucherName,@GiftRemark)";
                // The remark object supplies most parameters. VoucherAbbName is added separately
                // because the VoucherType column takes the voucher's abbreviation from Main, not
                // from the remark.
                var parameters = new DynamicParameters(Main.VoucherRemark);
                parameters.Add("VoucherAbbName", Main.VoucherAbbName);
                var rows = saveCon.Execute(Query, parameters, saveTran);

                return new FunctionResponse() { status = "ok", result = rows.ToString() + " rows effected" };
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
