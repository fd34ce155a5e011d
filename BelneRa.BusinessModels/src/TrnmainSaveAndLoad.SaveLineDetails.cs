/*
 * Saves the line-level parts of a voucher inside a transaction the caller has already opened,
 * working from the shared Main voucher object. For each product line it upserts batch prices and
 * writes the new batch ID back onto the line. It adds scheme cap usage for sales-type vouchers,
 * upserts per-line status rows, inserts shipping details, and bulk-inserts detail and summary
 * product rows into table names the caller passes. Two recipe methods append raw-material lines to
 * Main.AdditionProdList, one by querying the database and one from recipe lists already on each
 * product. Errors are thrown as exceptions; the returned FunctionResponse only carries an "ok"
 * status and a row count.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// Handles each line in turn: checks its dates, takes a fresh BATCHPRICE_MASTER ID, works
        /// out cost fields from the voucher type, runs the MERGE and then updates the sequence. An
        /// exception stops the loop, but lines already merged stay in the open transaction. On
        /// success the method returns true.
        /// </summary>
        public bool SaveNegativeStockBatchToBatchPriceMaster(IDbTransaction savetran, List<TrnProd> prodlist, ConnectingUser conUser, string parac)
        {
            // Keyed on MCODE plus BATCHCODE. When an existing batch matches, only the cost price,
            // landing cost, MRP and sell rate change. ID, dates, supplier and every other column
            // are set only when a new row is inserted.
            string comand = @"
MERGE INTO BATCHPRICE_MASTER AS TARGET 
USING (SELECT @MCODE AS MCODE,@BATCHCODE AS BATCHCODE) AS SOURCE 
ON (TARGET.MCODE =SOURCE.MCODE  AND TARGET.BATCHCODE=SOURCE.BATCHCODE)  
    WHEN MATCHED THEN 
UPDATE SET COSTPRICE = @COSTPRICE, LANDINGCOST = @LANDINGCOST, MRP = @MRP , SELLRATEBEFORETAX = @SELLRATEBEFORETAX
   WHEN NOT MATCHED THEN
INSERT (MCODE,BATCHCODE,MRP,LSP,SELLRATEBEFORETAX,STATUS,STAMP,CreateBy,UpdatedBy,BCODE,MFGDATE,EXPDATE,SELFLIFE,APPLYFROMDATE,UPTODATE,ID,PCL,STATE,LANDINGCOST,LANDINGPARTYTYPE,COSTPRICE,DCRATE,DCAMOUNT,NETRATE,SUPCODE,W_SELLRATEBEFORETAX,W_MRP,PRICEID,COMPANYID,BatchCreateVoucher) 
VALUES(@MCODE,@BATCHCODE,@MRP,@LSP,@SELLRATEBEFORETAX,@STATUS,@STAMP,@CreateBy,@UpdatedBy,@BCODE,@MFGDATE,@EXPDATE,@SELFLIFE,@APPLYFROMDATE,@UPTODATE,@ID,@PCL,@STATE,@LANDINGCOST,@LANDINGPARTYTYPE,@COSTPRICE,@DCRATE,@DCAMOUNT,@NETRATE,@SUPCODE,@W_SELLRATEBEFORETAX,@W_MRP,@PRICEID,@COMPANYID,@BatchCreateVoucher);";
            UniqueCodeHelper uniqueCodeHelper = new UniqueCodeHelper();
            foreach (TrnProd prod in prodlist)
            {
                // Both date checks apply only when REQEXPDATE is 1. The manufacturing date is
                // checked first, so a line missing both dates reports MFGDATE.
                if (prod.REQEXPDATE == 1)
                {
                    if (prod.MFGDATE.HasValue == false)
                    {
                        throw new Exception("Invalid MFGDATE of Itemcode :" + prod.MENUCODE + ", name: " + prod.ITEMDESC);
                    }
                }
                if (prod.REQEXPDATE == 1)
                {
                    if (prod.EXPDATE.HasValue == false)
                    {
                        throw new Exception("Invalid Expiry Date of Item :" + prod.MENUCODE + ", name: " + prod.ITEMDESC);
                    }
                }
                string sqlExistCheck = @"SELECT MCODE FROM BATCHPRICE_MASTER WHERE MCODE=@MCODE 
                     AND BATCHCODE=@BATCH ";
                savetran.Connection.ExecuteScalar<string>(sqlExistCheck, new { MCODE = prod.MCODE, BATCH = prod.BATCH }, savetran);
                // The ID is read before the MERGE, and the sequence is updated after it at the end
                // of each iteration. This pairing gives every line its own ID within the same
                // transaction.
                var generatedID = uniqueCodeHelper.GetMasterUniqueCode(savetran, "BATCHPRICE_MASTER");
                var sellrate = prod.SELLRATEBEFORETAX;
                decimal w_mrp;
                w_mrp = 0;
                decimal w_sellratebeforetax;
                w_sellratebeforetax = 0;
                decimal averageLandingCost;
                averageLandingCost = 0;
                decimal temCostPrice;
                temCostPrice = 0;
                // Chooses landing cost and cost price from the voucher type. StockIssue uses RATE
                // for both. Production and TakawayV use RATE for landing cost and leave cost at 0.
                // Every other type uses CRATE for landing and RATE for cost, so a line with RATE
                // 100 and CRATE 95 stores LANDINGCOST 95 and COSTPRICE 100.
                if (this.Main.VoucherType == VoucherTypeEnum.StockIssue)
                {
                    averageLandingCost = prod.RATE;
                    temCostPrice = prod.RATE;
                }
                else  if (this.Main.VoucherType == VoucherTypeEnum.ProductionVoucher || this.Main.VoucherType == VoucherTypeEnum.TakawayV)
                {
                    averageLandingCost = prod.RATE;
                }
                else
                {
                    averageLandingCost = prod.CRATE;
                    temCostPrice = prod.RATE;
                }
                
                // For production vouchers with ENABLEWSALESRATEBILLING at 0, both wholesale values
                // take W_MRP. Otherwise W_MRP takes VSRATE and the wholesale sell rate takes
                // VPRATE. All other voucher types copy the line's own wholesale fields.
                if (this.Main.VoucherType == VoucherTypeEnum.ProductionVoucher)
                {
                    w_mrp = conUser.systemsettings.ENABLEWSALESRATEBILLING == 0 ? prod.W_MRP : prod.VSRATE;
                    w_sellratebeforetax = conUser.systemsettings.ENABLEWSALESRATEBILLING == 0 ? prod.W_MRP : prod.VPRATE;
                }
                else
                {
                    w_mrp = prod.W_MRP;
                    w_sellratebeforetax = prod.W_SELLRATEBEFORETAX;
                }
                // For purchase vouchers SUPCODE is the voucher party, and for other types it is
                // the line's supplier. STAMP and APPLYFROMDATE come from server time, while
                // PRICEID comes from the local clock's tick count. NETRATE stores CRATE.
                BatchPrice_Master batch_price_master = new BatchPrice_Master {
                    BCODE = prod.BC,
                    MCODE = prod.MCODE,
                    BATCHCODE = prod.BATCH,
                    MRP = prod.MRP,
                    COMPANYID = this.Main.COMPANYID,
                    LSP = decimal.Zero,
                    SELLRATEBEFORETAX = sellrate,
                    W_MRP = w_mrp,
                    STATUS = 1,
                    STAMP = GlobalClass.GetServerDateTime(),
                    CreateBy = conUser.user,
                    NETRATE = prod.CRATE,
                    DCRATE = prod.INDDISCOUNTRATE,
                    DCAMOUNT = prod.INDDISCOUNT,
                    MFGDATE = prod.MFGDATE,
                    EXPDATE = prod.EXPDATE,
                    APPLYFROMDATE = GlobalClass.GetServerDate(),
                    ID = generatedID,
                    WAREHOUSE = prod.WAREHOUSE,
                    LANDINGCOST = averageLandingCost,
                    LANDINGPARTYTYPE = parac,
                    COSTPRICE = temCostPrice,
                    SUPCODE = Main.VoucherType == VoucherTypeEnum.PurchaseVoucher ? Main.PARAC : prod.SUPCODE,
                    W_SELLRATEBEFORETAX = w_sellratebeforetax,
                    PRICEID = DateTime.Now.Ticks.ToString(),
                    BatchCreateVoucher = prod.VCHRNO,
                    PCL = conUser.userProfile.PCL
                };
                BatchPrice_Master batch_price_masterPara = batch_price_master;
                // Sets the generated ID on the line whether the MERGE inserted a new batch or
                // updated an existing one.
                prod.BATCHID = generatedID;
                savetran.Connection.Execute(comand, batch_price_masterPara, savetran);
                uniqueCodeHelper.UpdateMasterSequence(savetran, "BATCHPRICE_MASTER");
            }
            return true;
        }


        /// <summary>
        /// Save Scheme Amount And Qty
        /// </summary>
        /// <param name="savetran"></param>
        /// <param name="prod"></param>
        /// <param name="vtype"></param>
        public void SaveSchemeCap(IDbTransaction savetran,TrnProd prod, VoucherTypeEnum vtype)
        {
            // Only the four sales-type voucher kinds touch scheme caps; any other type returns
            // without a database call. Consumed quantity is RealQty minus REALQTY_IN, and amount
            // is that times RATE. With RealQty 5, REALQTY_IN 0 and RATE 20 this adds 5 and 100. A
            // return line with RealQty 0 and REALQTY_IN 2 adds -2 and -40, reducing the consumed
            // totals.
            switch (vtype)
            {
            case VoucherTypeEnum.SalesVoucher:
                case VoucherTypeEnum.SalesInvoice:
                case VoucherTypeEnum.SalesReturn:
                case VoucherTypeEnum.SalesReturnInvoice:
            // Each counter is raised only when the discount row has a positive cap of that kind:
            // CapAmount for the amount, CapQty for the quantity. A NULL consumed value counts as 0
            // before the addition.
            savetran.Connection.Execute(@"if exists(select CapAmount from discount_rate where DisID=@DisID and isnull(CapAmount,0) > 0)
                    update discount_rate set CapAmountConsumed=isnull(CapAmountConsumed,0) + @ConsumedAmount where DisID=@DisID;
                    if exists(select CapAmount from discount_rate where DisID=@DisID and isnull(CapQty,0) > 0)
                    update discount_rate set CapQtyConsumed=isnull(CapQtyConsumed,0)+ @ConsumedQty where DisID=@DisID;", new { DisID = prod.SCHEMESAPPLIED, ConsumedAmount = (prod.RealQty - prod.REALQTY_IN) * prod.RATE, ConsumedQty = prod.RealQty - prod.REALQTY_IN }, savetran);
                    break;
            }
           
                
        }

        /// <summary>
        /// Async form of SaveSchemeCap with the same voucher filter, SQL and consumed values. It is
        /// awaited on the caller's transaction.
        /// </summary>
        public async Task SaveSchemeCapAsync(IDbTransaction savetran, TrnProd prod, VoucherTypeEnum vtype)
        {
            switch (vtype)
            {
                case VoucherTypeEnum.SalesVoucher:
                case VoucherTypeEnum.SalesInvoice:
                case VoucherTypeEnum.SalesReturn:
                case VoucherTypeEnum.SalesReturnInvoice:
                        await savetran.Connection.ExecuteAsync(@"if exists(select CapAmount from discount_rate where DisID=@DisID and isnull(CapAmount,0) > 0)
                    update discount_rate set CapAmountConsumed=isnull(CapAmountConsumed,0) + @ConsumedAmount where DisID=@DisID;
                    if exists(select CapAmount from discount_rate where DisID=@DisID and isnull(CapQty,0) > 0)
                    update discount_rate set CapQtyConsumed=isnull(CapQtyConsumed,0)+ @ConsumedQty where DisID=@DisID;", new { DisID = prod.SCHEMESAPPLIED, ConsumedAmount = (prod.RealQty - prod.REALQTY_IN) * prod.RATE, ConsumedQty = prod.RealQty - prod.REALQTY_IN }, savetran);
                   
                    break;
            }
        }
      




        public virtual FunctionResponse SaveProdStatusToDatabase(IDbConnection SaveCon, IDbTransaction SaveTran)
        {
            // For stock issues, a component line (MCODE different from PMCODE) takes the batch of
            // its parent line, the one whose MCODE equals both its own PMCODE and the component's
            // PMCODE. With no such parent, the line keeps its own batch. This runs before the
            // MERGE so status rows store the parent's batch.
            if (this.Main.VoucherType == VoucherTypeEnum.StockIssue)
            {
                foreach (TrnProd prod in this.Main.ProdList)
                {
                    if (prod.MCODE != prod.PMCODE)
                    {
                        prod.BATCH = Main.ProdList.ToList().Where(x => (x.MCODE == x.PMCODE && x.MCODE == prod.PMCODE)).FirstOrDefault()?.BATCH ?? prod.BATCH;
                    }
                }
            }

            // Rows match on voucher number, division, fiscal ID, item, serial number and BC, with
            // NULL and empty BC treated as equal. A match updates only takeaway, salesman and
            // start/end times, so unit, quantity, description, parent code, guid and batch are
            // written only when the row is first inserted.
            string mergeCommand = "MERGE DBO.RMD_TRNPROD_STATUS AS TARGET\r\nUSING (SELECT @VCHRNO, @DIVISION, @PHISCALID, @MCODE, @BC, @TAKEAWAY, @SalesMan, @StartTime, @EndTime, @SNO,@PUNIT,@ROUTQTY,@PDESCA,@PMCODE,@guid,@BATCH) AS SOURCE (VCHRNO, DIVISION, PHISCALID, MCODE, BC, TAKEAWAY, SalesMan, StartTime, EndTime, SNO,PUNIT,ROUTQTY,PDESCA,PMCODE,guid,BATCH) \r\nON (TARGET.VCHRNO = SOURCE.VCHRNO AND TARGET.DIVISION = SOURCE.DIVISION AND TARGET.PHISCALID = SOURCE.PHISCALID AND TARGET.MCODE = SOURCE.MCODE AND TARGET.SNO = SOURCE.SNO AND ISNULL(TARGET.BC, '') = ISNULL(SOURCE.BC, ''))\r\nWHEN MATCHED THEN\r\n\tUPDATE SET TAKEAWAY = SOURCE.TAKEAWAY, SalesMan= SOURCE.SalesMan, StartTime = SOURCE.StartTime, EndTime = SOURCE.EndTime\r\nWHEN NOT MATCHED THEN\r\n    INSERT (VCHRNO, DIVISION, PHISCALID, MCODE, BC, TAKEAWAY, SalesMan, StartTime, EndTime, SNO,PUNIT,ROUTQTY,PDESCA,PMCODE,guid,BATCH) VALUES (VCHRNO, DIVISION, PHISCALID, MCODE, BC, TAKEAWAY, SalesMan, StartTime, EndTime, SNO,PUNIT,ROUTQTY,PDESCA,PMCODE,guid,BATCH);";

            // Passing the whole list makes Dapper run the MERGE once per line and sum the affected
            // row counts.
            var effected_rows = SaveCon.Execute(mergeCommand, Main.ProdList, SaveTran);

            return new FunctionResponse
            {
                status = "ok",
                result = effected_rows.ToString() + " rows effected"
            };

        }

        public virtual FunctionResponse SaveShippingInfo(IDbConnection SaveCon, IDbTransaction SaveTran)
        {
            // Copies the voucher's keys onto the shipping record before inserting. This is a plain
            // insert with no matching, so calling it again for the same voucher adds another row.
            Main.Shipping.VCHRNO = Main.VCHRNO;
            Main.Shipping.DIVISION = Main.DIVISION;
            Main.Shipping.PHISCALID = Main.PhiscalID;

            var effected_rows = SaveCon.Execute("INSERT INTO tblShippingInfo" +
                "(VCHRNO, DIVISION, PHISCALID, DeliveryAgent, RecipientName, RecipientAddress, RecipientMobile, DeliveryDate) " +
                "VALUES (@VCHRNO, @DIVISION, @PHISCALID, @DeliveryAgent, @RecipientName, @RecipientAddress, @RecipientMobile, @DeliveryDate)", Main.Shipping, SaveTran);

            return new FunctionResponse
            {
                status = "ok",
                result = effected_rows.ToString() + " rows effected"
            };

        }

        public virtual FunctionResponse SaveDetailTrnprodToDatabase(IDbConnection SaveCon, IDbTransaction SaveTran, string TableProd = "GRNPROD")
        {
            try
            {
                // Every detail line gets the voucher's STAMP. The null-conditional call lets a
                // null list reach the check below, which throws for both null and empty lists.
                Main.DetailProdList?.ToList().ForEach(z => z.STAMP = Main.STAMP);
                if (Main.DetailProdList == null || Main.DetailProdList.Count == 0)
                {
                    throw new Exception("There is no product list found");
                }

                // The target table is TableProd, which defaults to GRNPROD. The VoucherType column
                // receives Main.VoucherAbbName as a literal in the SQL text, the same for every
                // row. All other values are bound by name from each line's properties.
                var nco = "insert into " + TableProd + "(VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER,ISVAT,PROMOTION,LOYALTY,INDDISCOUNT,FLATDISCOUNT,NETAMOUNT,PRODCONDITION,PRODMODE, ITEMTYPE, RECEIVEDTYPE, REMARKS,SCHEMESAPPLIED)VALUES"
                                 + "(@VCHRNO,@CHALANNO,@DIVISION,@MCODE,@UNIT,@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT,@VAT,"
                                 + "@REALRATE,@EXPORT,@IDIS,@OPQTY,@REALQTY_IN,@ALTQTY_IN,@WAREHOUSE,"
                                 + "@REFBILLQTY,@SPRICE,@EXPDATE,@REFOPBILL,@ALTUNIT,@TRNAC,@PRATE,@VRATE,@ALTRATE,"
                                 + "@VPRATE,@VSRATE,@TAXABLE,@NONTAXABLE,@INVRATE,@EXRATE,@NCRATE,@CRATE,@SNO,@CUSTOM,@WEIGHT,"
                                 + "@DRATE,@CARTON,@INVOICENO,@ISSUENO,@BC,@GENERIC,@BATCH,@MFGDATE,@MANUFACTURER,@SERVICETAX,"
                                 + "@BCODEID,'" + Main.VoucherAbbName + "',@SALESMANID,@PhiscalID,@STAMP,@ITEMDESC,@ADDTIONALROW,@COSTCENTER,"
                                 + "@ISVAT,@PROMOTION,@LOYALTY,@INDDISCOUNT,@FLATDISCOUNT,@NETAMOUNT,@PRODCONDITION,"
                                 + "@PRODMODE, @ITEMTYPE, @RECEIVEDTYPE, @REMARKS,@SCHEMESAPPLIED)";
                // The insert runs once per detail line, and the counts are summed. A total of zero
                // is treated as failure and thrown.
                var effected_rows = SaveCon.Execute(nco, Main.DetailProdList, SaveTran);

                if (effected_rows == 0)
                {
                    throw new Exception("Summary Produst is not saved");
                }
                return new FunctionResponse
                {
                    status = "ok",
                    result = effected_rows.ToString() + " rows effected"
                };
            }
            catch (Exception)
            {
                throw;
            }
        }


        public virtual FunctionResponse SaveProdSummaryToDatabase(IDbConnection SaveCon, IDbTransaction SaveTran, string summaryProd, ConnectingUser cnUser)
        {
            try
            {
                // Same pattern as the detail save but over ProdListWithDetailInfo. The column list
                // also covers discount breakdowns, GST, MRP, base and alternate quantities, guid,
                // free quantity, BATCHID and scheme numbers.
                Main.ProdListWithDetailInfo?.ToList().ForEach(z => z.STAMP = Main.STAMP);
                if (Main.ProdListWithDetailInfo == null || Main.ProdListWithDetailInfo.Count == 0)
                {
                    throw new Exception("There is no product list found");
                }
                var code_only_prod = @"insert into  " + summaryProd + "(VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,BASEUNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER,ISVAT,PROMOTION,LOYALTY,INDDISCOUNT,FLATDISCOUNT,NETAMOUNT,PRODCONDITION,PRODMODE, ITEMTYPE, RECEIVEDTYPE, REMARKS,SCHEMESAPPLIED,PrimaryDiscount,SecondaryDiscount,LiquiditionDiscount,GSTRATE,INDDISCOUNTRATE,COMPANYID,MRP,BASEQUANTITY,ALTERNATEQUANTIY,ALTCONFACTOR,guid,FREEQTY,PrimaryDiscountRate,BATCHID,PrimarySchemeNo,SecondarySchemeNo)VALUES"
                                 + "(@VCHRNO,@CHALANNO,@DIVISION,@MCODE,@UNIT,@BASEUNIT,@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT,@VAT,"
                                 + "@REALRATE,@EXPORT,@IDIS,@OPQTY,@REALQTY_IN,@ALTQTY_IN,@WAREHOUSE,"
                                 + "@REFBILLQTY,@SPRICE,@EXPDATE,@REFOPBILL,@ALTUNIT,@TRNAC,@PRATE,@VRATE,@ALTRATE,"
                                 + "@VPRATE,@VSRATE,@TAXABLE,@NONTAXABLE,@INVRATE,@EXRATE,@NCRATE,@CRATE,@SNO,@CUSTOM,@WEIGHT,"
                                 + "@DRATE,@CARTON,@INVOICENO,@ISSUENO,@BC,@GENERIC,@BATCH,@MFGDATE,@MANUFACTURER,@SERVICETAX,"
                                 + "@BCODEID,'" + Main.VoucherAbbName + "',@SALESMANID,@PhiscalID,@STAMP,@ITEMDESC,@ADDTIONALROW,@COSTCENTER,"
                                 + "@ISVAT,@PROMOTION,@LOYALTY,@INDDISCOUNT,@FLATDISCOUNT,@NETAMOUNT,@PRODCONDITION,"
                                 + "@PRODMODE, @ITEMTYPE, @RECEIVEDTYPE, @REMARKS,@SCHEMESAPPLIED,@PrimaryDiscount,@SecondaryDiscount,@LiquiditionDiscount,@GSTRATE,@INDDISCOUNTRATE,@COMPANYID,@MRP,@BASEQUANTITY,@ALTERNATEQUANTIY,@ALTCONFACTOR,@guid,@FREEQTY,@PrimaryDiscountRate,@BATCHID,@PrimarySchemeNo,@SecondarySchemeNo)";


                // Executed once per line; a zero total throws so the caller's transaction does not
                // continue with an empty summary.
                var effected_rows_detail = SaveCon.Execute(code_only_prod, Main.ProdListWithDetailInfo, SaveTran);

                if (effected_rows_detail == 0)
                {
                    throw new Exception("Product Summary is not saved");
                }

                return new FunctionResponse
                {
                    status = "ok",
                    result = effected_rows_detail.ToString() + " rows effected"
                };
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Expands recipe items into raw-material lines appended to Main.AdditionProdList. It
        /// returns true if at least one line was added. The list is not cleared first, so calling
        /// it twice appends the same lines again.
        /// </summary>
        public virtual bool CheckReceipe()
        {//Receipe Method
            bool haveReceipe = false;
            if (Main.AdditionProdList == null)
            {
                Main.AdditionProdList = new ObservableCollection<TrnProd>();
            }
            foreach (var currentProd in Main.ProdList)
            {
                // Each product opens its own connection from ConnStr, separate from any
                // transaction the save methods receive.
                using (var con = new System.Data.SqlClient.SqlConnection(ConnStr))
                {
                    con.Open();
                    using (var sqlcommand = new System.Data.SqlClient.SqlCommand())
                    {
                        sqlcommand.Connection = con;
                        // Only products with Ptype 2 or 10 are looked up as recipe items; others
                        // are skipped.
                        if (currentProd.Ptype == 2 || currentProd.Ptype == 10)
                        {
                            // Returns one row per raw material of the item's recipe where FACTOR
                            // is above 0 and the ingredient is not a takeaway item. QTY is the
                            // ingredient amount divided by FACTOR: 2 units for a batch of 4 gives
                            // 0.5 per item. PRATE falls back from the division CRATE to the
                            // division PRATE, then to the item's CRATE, then to its PRATE_A.
                            sqlcommand.CommandText = "select A.MCODE,C.BASEUNIT ,A.ENO,A.FACTOR,B.QTY QUANTITY,B.RMCODE,B.QTY/A.FACTOR QTY,CASE WHEN ISNULL(D.CRATE,0) =0 THEN CASE WHEN ISNULL(D.PRATE,0) =0 THEN CASE WHEN C.CRATE=0 THEN C.PRATE_A ELSE C.CRATE END ELSE D.PRATE END  ELSE D.CRATE END  PRATE FROM RECEIPEMAIN A INNER JOIN RECEIPEPROD B ON A.ENO=B.ENO \r\n\t\t\t\t\t\t\t\t\t\tINNER JOIN MENUITEM C ON B.RMCODE=C.MCODE LEFT JOIN MENUITEM_DIVISIONWISE_RATE D ON C.MCODE=D.MCODE AND D.DIVISION=@DIVISION \r\n\t\t\t\t\t\t\t\t\t\tWHERE A.FACTOR > 0 AND  A.MCODE=@MCODE AND ISNULL(B.IsTakeAwayItem,0)=0";
                            sqlcommand.Parameters.AddWithValue("@MCODE", currentProd.MCODE);
                            sqlcommand.Parameters.AddWithValue("@DIVISION", (object)currentProd.DIVISION ?? DBNull.Value);
                            System.Data.SqlClient.SqlDataReader sqldr = sqlcommand.ExecuteReader();
                            while (sqldr.Read())
                            {
                                var tempProd = new TrnProd();
                                // The copy starts from the sold line so voucher, warehouse and
                                // other fields carry over, then ingredient-specific fields are
                                // overwritten below.
                                GlobalClass.CopyPropertyValuesOnlyPresent(currentProd, tempProd);
                                tempProd.MCODE = sqldr["RMCODE"].ToString();
                                tempProd.UNIT = sqldr["BASEUNIT"].ToString();
                                tempProd.ALTUNIT = sqldr["BASEUNIT"].ToString();
                                // Every generated line gets SNO 1000 and ADDTIONALROW 1, with
                                // AMOUNT 0, so these rows carry no value of their own.
                                tempProd.SNO = 1000;
                                // Scales both directions by per-unit usage. Selling 3 items with
                                // QTY 0.5 gives RealQty 1.5.
                                tempProd.REALQTY_IN = (tempProd.REALQTY_IN * Convert.ToDecimal(sqldr["QTY"]));
                                tempProd.RealQty = (tempProd.RealQty * Convert.ToDecimal(sqldr["QTY"]));
                                // Quantity takes RealQty unless it is zero, as on inward lines, in
                                // which case it takes REALQTY_IN.
                                tempProd.Quantity = tempProd.RealQty == 0 ? tempProd.REALQTY_IN : tempProd.RealQty;
                                tempProd.REALRATE = Convert.ToDecimal(sqldr["PRATE"]);
                                tempProd.RATE = tempProd.REALRATE;
                                tempProd.AMOUNT = 0;
                                tempProd.ADDTIONALROW = 1;
                                Main.AdditionProdList.Add(tempProd);
                                haveReceipe = true;
                            }
                        }
                    }
                }
            }
            return haveReceipe;
        }

        public virtual bool CheckReceipeJSON()
        {//Receipe Method
            bool haveReceipe = false;
            if (Main.AdditionProdList == null)
            {
                Main.AdditionProdList = new ObservableCollection<TrnProd>();
            }
            // Unlike CheckReceipe, this version checks every product regardless of Ptype. It reads
            // recipes already attached to the line and makes no database call.
            foreach (var currentProd in Main.ProdList)
            {
                if (currentProd.ReceipeList != null && currentProd.ReceipeList.Count > 0)
                {
                    foreach (var rec in currentProd.ReceipeList)
                    {
                        // Each ingredient line is a clone of the sold line, so quantities start
                        // from the sold amounts before scaling.
                        var tempProd = currentProd.Clone() as TrnProd;
                        tempProd.MCODE = rec.RMCODE.ToString();
                        tempProd.UNIT = rec.BASEUNIT?.ToString();
                        tempProd.ALTUNIT = rec.BASEUNIT?.ToString();
                        tempProd.SNO = 1000;
                        // Uses rec.QTY as given, without the FACTOR division the database query
                        // applies.
                        tempProd.REALQTY_IN = (tempProd.REALQTY_IN * Convert.ToDecimal(rec.QTY));
                        tempProd.RealQty = (tempProd.RealQty * Convert.ToDecimal(rec.QTY));
                        tempProd.Quantity = tempProd.RealQty == 0 ? tempProd.REALQTY_IN : tempProd.RealQty;
                        // The rate comes only from the cached product list's PRATE_A, with no
                        // division or CRATE fallback. It is 0 when the ingredient is not in the
                        // cache.
                        tempProd.RATE = StaticCollection.ProductList.AsList().Find(X => X.MCODE == rec.RMCODE)?.PRATE_A ?? 0;
                        tempProd.REALRATE = tempProd.RATE;
                        tempProd.AMOUNT = 0;
                        tempProd.ADDTIONALROW = 1;
                        this.Main.AdditionProdList.Add(tempProd);
                        haveReceipe = true;
                    }
                }
            }
            return haveReceipe;
        }






    }
}
