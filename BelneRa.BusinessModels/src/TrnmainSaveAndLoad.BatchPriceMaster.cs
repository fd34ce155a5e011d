/*
 * Writes batch price rows into BATCHPRICE_MASTER for each product line of the current voucher in
 * Main, inside the caller's transaction, and stamps each line with the batch ID it should
 * reference. The save path checks dates and looks for an existing batch by item and batch code.
 * For purchase, PB invoice and credit note vouchers that match also needs cost, MRP and sell rate.
 * It inserts through a MERGE only when nothing is found, and otherwise copies the found ID onto
 * the line. The edit path skips those lookups and MERGEs every line on item and batch code,
 * updating cost and dates of a matched row. Both methods read voucher type, company and voucher
 * number from Main and settings from ConnectingUser, change TrnProd fields such as BATCH,
 * SELLRATEBEFORETAX and BATCHID in place, and run every Dapper call on savetran.Connection within
 * savetran.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BelneRa.Models;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using Newtonsoft.Json;

namespace BelneRa.BusinessModels
{
  public partial class TrnmainSaveAndLoad:BaseDataAccess
    {
        #region  BATCHPRICE_MASTER

        /// <summary>
        /// Walks Main.ProdList and returns true once every line is processed; any failure,
        /// including the date checks, leaves as an exception. parac is stored as LANDINGPARTYTYPE
        /// on rows this method inserts.
        /// </summary>
        public bool SaveBatchToBatchPriceMaster(
            IDbTransaction savetran, IEnumerable<TrnProd> prodlist, ConnectingUser conUser, string parac)
        {
            int i = 0;
            try
            {
                // The MERGE inserts only when no row has the same BCODE, MCODE, BATCHCODE,
                // MFGDATE, EXPDATE and COSTPRICE; with no WHEN MATCHED clause a match changes
                // nothing and reports 0 affected rows, which the insert step checks. Parameters
                // come from the BatchPrice_Master object, so its property names must match every
                // @name here.
                string batchPriceMasterSql = $@"
MERGE INTO BATCHPRICE_MASTER AS TARGET 
USING (SELECT @BCODE as BCODE,@MCODE AS MCODE,@BATCHCODE AS BATCHCODE,@MFGDATE AS MFGDATE,@EXPDATE AS EXPDATE,@COSTPRICE AS COSTPRICE) AS SOURCE 
ON (TARGET.MCODE =SOURCE.MCODE AND TARGET.BCODE=SOURCE.BCODE AND TARGET.BATCHCODE=SOURCE.BATCHCODE AND TARGET.MFGDATE=SOURCE.MFGDATE AND TARGET.EXPDATE=SOURCE.EXPDATE AND TARGET.COSTPRICE=SOURCE.COSTPRICE)  
   WHEN NOT MATCHED THEN
INSERT (MCODE,BATCHCODE,MRP,LSP,SELLRATEBEFORETAX,STATUS,STAMP,CreateBy,UpdatedBy,BCODE,MFGDATE,EXPDATE,SELFLIFE,APPLYFROMDATE,UPTODATE,ID,PCL,STATE,LANDINGCOST,LANDINGPARTYTYPE,COSTPRICE,DCRATE,DCAMOUNT,NETRATE,SUPCODE,W_SELLRATEBEFORETAX,W_MRP,PRICEID,COMPANYID,BatchCreateVoucher,BATCHCREATEDATE) 
VALUES(@MCODE,@BATCHCODE,@MRP,@LSP,@SELLRATEBEFORETAX,@STATUS,@STAMP,@CreateBy,@UpdatedBy,@BCODE,@MFGDATE,@EXPDATE,@SELFLIFE,@APPLYFROMDATE,@UPTODATE,@ID,@PCL,@STATE,@LANDINGCOST,@LANDINGPARTYTYPE,@COSTPRICE,@DCRATE,@DCAMOUNT,@NETRATE,@SUPCODE,@W_SELLRATEBEFORETAX,@W_MRP,@PRICEID,@COMPANYID,@BatchCreateVoucher,@BATCHCREATEDATE);";
                // One helper serves all lines, so fetching a master code and advancing the master
                // sequence go through the same object for the whole voucher.
                var unique = new UniqueCodeHelper();

                foreach (var prod in Main.ProdList)
                {
                    // batchexist stays empty unless a lookup runs and finds a row; empty marks the
                    // line as a candidate for a new batch row.
                    string batchexist = "";
                    i++;
                    // Items with REQEXPDATE == 1 must carry both a manufacturing and an expiry
                    // date; a missing one aborts the whole save with a message naming the item
                    // code and description.
                    if (prod.REQEXPDATE == 1)
                    {
                        if ((prod.MFGDATE) == null)
                        {
                            throw new Exception("Invalid MFGDATE of Itemcode :" + prod.MENUCODE + ", name: " + prod.ITEMDESC);
                        }

                    }

                    if (prod.REQEXPDATE == 1)
                    {
                        if ((prod.EXPDATE) == null)
                        {
                            throw new Exception("Invalid Expiry Date of Item :" + prod.MENUCODE + ", name: " + prod.ITEMDESC);
                        }

                    }

                    // Only lines with RealQty of 0 are looked up and may create a batch; other
                    // lines fall to the final branch, which only refreshes BATCHID.
                    if (prod.RealQty==0)
                    {

                        if (!(prod.WAREHOUSE == "Free Warehouse" && (Main.VoucherType == VoucherTypeEnum.PurchasesInvoice ||
                                            Main.VoucherType == VoucherTypeEnum.PBInvoice)))
                        {
                            decimal landingcost = 0;
                            if (Main.VoucherType != VoucherTypeEnum.CreditNote)
                            {
                                landingcost = ( prod.RATE * prod.REALQTY_IN- prod.INDDISCOUNT) / prod.REALQTY_IN;

                            }
                            else
                            {
                                landingcost = prod.PRATE;
                            }

                        }
                        
                        // Free Warehouse lines on purchase and PB invoices skip the lookup, so
                        // batchexist stays empty and they go straight to the creation check.
                        if (!(prod.WAREHOUSE == "Free Warehouse" && (Main.VoucherType == VoucherTypeEnum.PurchasesInvoice ||
                                                                        Main.VoucherType == VoucherTypeEnum.PBInvoice)))
                        {
                            decimal costprice = 0;
                           
                            // Default match for other voucher types: same item, batch code and
                            // dates, with ISNULL on both sides letting two null dates compare
                            // equal. ExecuteScalar<string> yields the first column, MCODE, of the
                            // first row, or null when none exists.
                            string batchexistsql = @"SELECT MCODE FROM BATCHPRICE_MASTER WHERE MCODE=@MCODE 
                     AND BATCHCODE=@BATCH AND  ISNULL(MFGDATE,'')=ISNULL(@MFGDATE,'')  AND ISNULL(EXPDATE,'')=ISNULL(@EXPDATE,'') ";
                            // For purchase, PB invoice and credit note vouchers a batch counts as
                            // the same only if cost, MRP and sell rate before tax also match, so a
                            // price change leads to a new batch row. Cost is per-unit taxable
                            // value for purchase invoices and credit notes, e.g. TAXABLE 500 over
                            // Quantity 4 gives 125, and RATE for PB invoices; with Quantity 0 it
                            // stays 0.
                            if (Main.VoucherType == VoucherTypeEnum.PurchasesInvoice || Main.VoucherType == VoucherTypeEnum.PBInvoice|| Main.VoucherType == VoucherTypeEnum.CreditNote)
                            {
                                if (Main.VoucherType == VoucherTypeEnum.PurchasesInvoice || Main.VoucherType == VoucherTypeEnum.CreditNote) {
                                    if (prod.Quantity > 0)
                                    {
                                        costprice = prod.TAXABLE / prod.Quantity;
                                    }

                                }
                                else if (Main.VoucherType == VoucherTypeEnum.PBInvoice)
                                {
                                    costprice = prod.RATE;
                                  
                                }
                                batchexistsql = @"SELECT TOP(1) MCODE,BATCHCODE,COSTPRICE,MRP,SELLRATEBEFORETAX FROM BATCHPRICE_MASTER WHERE MCODE=@MCODE 
                                AND BATCHCODE=@BATCH AND COSTPRICE=@COSTPRICE AND MRP=@MRP and SELLRATEBEFORETAX=@SELLRATEBEFORETAX";

                            }
                            // Runs inside savetran, so rows already merged for earlier lines of
                            // this voucher take part in the match.
                            batchexist = savetran.Connection.ExecuteScalar<string>(batchexistsql,
                            new { MFGDATE = prod.MFGDATE, MCODE = prod.MCODE, BATCH = prod.BATCH
                                    , MRP= prod.MRP, EXPDATE= prod.EXPDATE,COSTPRICE= costprice,SELLRATEBEFORETAX=prod.SELLRATEBEFORETAX }
                            , savetran);

                        }
                    }

                    // For credit notes where the reference bill is not compulsory, the sell rate
                    // before tax is replaced by the item's RATE_A from menuitem. This comes after
                    // the first lookup and before the recheck, so only the recheck and the new row
                    // see the replaced rate.
                    if (Main.VoucherType == VoucherTypeEnum.CreditNote && conUser.systemsettings.REFBILLCOMPULSORINCNOTE==0)
                    {
                        string batchcreatesql = @"Select RATE_A from menuitem where MCODE = @MCODE";

                        decimal mrp = savetran.Connection.ExecuteScalar<decimal>(batchcreatesql, new { MCODE = prod.MCODE}, savetran);
                        prod.SELLRATEBEFORETAX = mrp;
                    }

                    // A new batch is considered only when no matching batch was found, RealQty is
                    // 0 and NATURETYPE is not 7; everything else goes to the else branch.
                    if (string.IsNullOrEmpty(batchexist) && prod.RealQty==0 && prod.NATURETYPE != 7)
                    {
                        // The ID is fetched first so it can be stored on both the new row and the
                        // line.
                        var id = unique.GetMasterUniqueCode(savetran, "BATCHPRICE_MASTER");
                        decimal mrp = 0,wsrate=0, landingcost = 0, costprice = 0;
                        // Landing cost and cost price always end up equal: RATE for purchase
                        // orders, PB invoices and purchase quotations, TAXABLE / Quantity for
                        // purchase invoices and credit notes (0 when Quantity is not positive),
                        // and CRATE for every other type.
                        if (Main.VoucherType == VoucherTypeEnum.PurchasesOrder)
                        {
                            
                            landingcost = prod.RATE;
                            costprice = prod.RATE;                           

                        }
                        else if (Main.VoucherType == VoucherTypeEnum.PBInvoice || Main.VoucherType == VoucherTypeEnum.QuotationPur)
                        {
                            landingcost = prod.RATE;
                            costprice = prod.RATE;
                        }
                        else if (Main.VoucherType == VoucherTypeEnum.PurchasesInvoice || Main.VoucherType == VoucherTypeEnum.CreditNote)
                        {
                            if (prod.Quantity > 0)
                            {
                                landingcost = prod.TAXABLE / prod.Quantity;
                                costprice = prod.TAXABLE / prod.Quantity;
                            }


                        }
                        else
                        {
                           
                            landingcost = prod.CRATE;
                            costprice = prod.CRATE;
                        }
                        // Purchase invoices copy SPRICE into the line's sell rate before tax,
                        // which the recheck below then uses.
                        if (Main.VoucherType == VoucherTypeEnum.PurchasesInvoice)
                        {
                            prod.SELLRATEBEFORETAX = prod.SPRICE;
                            
                        }
                        // Sets W_MRP and W_SELLRATEBEFORETAX of the new row: for PB invoices with
                        // ENABLEWSALESRATEBILLING on they come from VSRATE and VPRATE, with it off
                        // both take W_MRP; other types copy the line's W_MRP and
                        // W_SELLRATEBEFORETAX.
                        if (Main.VoucherType == VoucherTypeEnum.PBInvoice)
                        {
                            if (conUser.systemsettings.ENABLEWSALESRATEBILLING!=0) {
                                mrp = prod.VSRATE;
                            }
                            else
                            {
                                mrp = prod.W_MRP;
                            }

                            if (conUser.systemsettings.ENABLEWSALESRATEBILLING != 0)
                            {
                                wsrate = prod.VPRATE;
                            }
                            else
                            {
                                wsrate = prod.W_MRP;
                            }
                            
                            prod.SELLRATEBEFORETAX = prod.SPRICE;

                        }
                        else
                        {
                            mrp = prod.W_MRP;
                            wsrate = prod.W_SELLRATEBEFORETAX;
                        }
                        string batchfound = null;
                        // Rechecks with the cost price computed here and the sell rate as it now
                        // stands, which also covers free warehouse lines that skipped the first
                        // lookup. Other voucher types leave batchfound null and always reach the
                        // insert.
                        if (Main.VoucherType == VoucherTypeEnum.PurchasesInvoice|| Main.VoucherType == VoucherTypeEnum.PBInvoice|| Main.VoucherType == VoucherTypeEnum.CreditNote)
                        {
                             string batchexistsql = @"SELECT TOP(1) MCODE,BATCHCODE,COSTPRICE,MRP,SELLRATEBEFORETAX FROM BATCHPRICE_MASTER WHERE MCODE=@MCODE 
                                AND BATCHCODE=@BATCH AND COSTPRICE=@COSTPRICE AND MRP=@MRP and SELLRATEBEFORETAX=@SELLRATEBEFORETAX";

                             batchfound = savetran.Connection.ExecuteScalar<string>(batchexistsql,
                            new { MCODE = prod.MCODE, BATCH = prod.BATCH
                                    , COSTPRICE= costprice, MRP= prod.MRP,
                                    SELLRATEBEFORETAX= prod.SELLRATEBEFORETAX }
                            , savetran);
                        }
                        
                        if (batchfound == null)
                        {
                            // SELLRATEBEFORETAX is SPRICE for purchase and PB invoices; SUPCODE is
                            // the voucher's PARAC for purchase invoices; PRICEID is MANUFACTURER
                            // when either DMS setting is 1, otherwise the current tick count as
                            // text; BatchCreateVoucher records the line's VCHRNO.
                            var batchmaster = new BatchPrice_Master
                            {

                                BCODE = prod.BC,
                                MCODE = prod.MCODE,
                                BATCHCODE = prod.BATCH,
                                MRP = prod.MRP,
                                COMPANYID=Main.COMPANYID,
                                LSP = 0,
                                SELLRATEBEFORETAX = Main.VoucherType == VoucherTypeEnum.PurchasesInvoice||Main.VoucherType == VoucherTypeEnum.PBInvoice? prod.SPRICE : prod.SELLRATEBEFORETAX,
                                W_MRP = mrp,
                                STATUS = 1,
                                STAMP = GlobalClass.GetServerDateTime(),
                                CreateBy = conUser.user,
                                NETRATE = prod.CRATE,
                                DCRATE = prod.INDDISCOUNTRATE,
                                DCAMOUNT = prod.INDDISCOUNT,
                                MFGDATE = prod.MFGDATE,
                                EXPDATE = prod.EXPDATE,
                                APPLYFROMDATE = GlobalClass.GetServerDate(),
                                ID = id,
                                WAREHOUSE = prod.WAREHOUSE,
                                LANDINGCOST = landingcost,
                                LANDINGPARTYTYPE = parac,
                                COSTPRICE = costprice,
                                SUPCODE = Main.VoucherType == VoucherTypeEnum.PurchasesInvoice ? Main.PARAC : prod.SUPCODE,
                                W_SELLRATEBEFORETAX=wsrate,
                                PRICEID = conUser.systemsettings.IsCalnevioDMS == 1|| conUser.systemsettings.IsNordeTorDMS==1 ? prod.MANUFACTURER : DateTime.Now.Ticks.ToString(),
                                BatchCreateVoucher = prod.VCHRNO,
                                BATCHCREATEDATE=GlobalClass.GetServerDateTime(),
                                PCL = conUser.userProfile.PCL
                            };
                            // The line takes the new ID before the MERGE, so it keeps it whenever
                            // a row is inserted.
                            prod.BATCHID = id;
                            // Execute returns the affected row count: 1 when the MERGE inserted, 0
                            // when a row with the same key already existed.
                            int inserted = savetran.Connection.Execute(batchPriceMasterSql, batchmaster, savetran);
                            if (inserted == 0)
                            {
                                // Nothing was inserted, so the line takes the ID of the row the MERGE matched.
                                prod.BATCHID = savetran.Connection.ExecuteScalar<string>(@"SELECT TOP(1) ID FROM BATCHPRICE_MASTER WHERE MCODE=@MCODE AND BCODE=@BCODE 
                                AND BATCHCODE=@BATCHCODE AND MFGDATE=@MFGDATE AND EXPDATE=@EXPDATE AND COSTPRICE=@COSTPRICE", batchmaster, savetran);
                            }
                            // The sequence is advanced after every attempt, including ones where
                            // the MERGE matched and the fetched ID went unused.
                            unique.UpdateMasterSequence(savetran, "BATCHPRICE_MASTER");


                        }
                        else if (Main.VoucherType == VoucherTypeEnum.PBInvoice || Main.VoucherType == VoucherTypeEnum.PurchasesInvoice || Main.VoucherType == VoucherTypeEnum.CreditNote)
                        {
                            // Reached when the recheck found a batch: the line takes the ID of the
                            // first row with the same item, batch code, cost and MRP, without
                            // comparing sell rate.
                            string batchidsql = @"SELECT TOP(1) ID BATCHID FROM BATCHPRICE_MASTER WHERE MCODE=@MCODE 
                                AND BATCHCODE=@BATCH AND COSTPRICE=@COSTPRICE AND MRP=@MRP ";

                            string batchid = savetran.Connection.ExecuteScalar<string>(batchidsql,
                           new { MCODE = prod.MCODE, BATCH = prod.BATCH, COSTPRICE = costprice, MRP = prod.MRP }
                           , savetran);
                            prod.BATCHID = batchid;

                        }


                    }
                    else
                    {
                        // Existing-batch lines and lines with nonzero RealQty on purchase, PB
                        // invoice and credit note vouchers are pointed at the first batch matching
                        // item, batch code, cost and MRP, with cost worked out by the same rules
                        // as above; other voucher types leave BATCHID untouched.
                        if (Main.VoucherType == VoucherTypeEnum.PBInvoice || Main.VoucherType == VoucherTypeEnum.PurchasesInvoice || Main.VoucherType == VoucherTypeEnum.CreditNote)
                        {
                            decimal costprice = 0;
                            if (Main.VoucherType == VoucherTypeEnum.PurchasesInvoice || Main.VoucherType == VoucherTypeEnum.CreditNote)
                            {
                                if (prod.Quantity > 0)
                                {
                                    costprice = prod.TAXABLE / prod.Quantity;
                                }

                            }
                            else if (Main.VoucherType == VoucherTypeEnum.PBInvoice)
                            {
                                costprice = prod.RATE;

                            }
                            string batchidsql = @"SELECT TOP(1) ID BATCHID FROM BATCHPRICE_MASTER WHERE MCODE=@MCODE 
                                AND BATCHCODE=@BATCH AND COSTPRICE=@COSTPRICE AND MRP=@MRP ";

                            string batchid = savetran.Connection.ExecuteScalar<string>(batchidsql,
                           new { MCODE = prod.MCODE, BATCH = prod.BATCH, COSTPRICE = costprice, MRP = prod.MRP }
                           , savetran);
                            // When no row matches, the line keeps whatever BATCHID it already
                            // carried instead of being cleared.
                            prod.BATCHID = string.IsNullOrEmpty(batchid)?prod.BATCHID:batchid;
                        }

                    }

                }
                return true;
            }
            catch (Exception)
            {


                // Rethrows the original exception with its stack; nothing written earlier in
                // savetran is undone here.
                throw;




            }





        }
        /// <summary>
        /// Edit-mode counterpart with no existence lookups and no RealQty or NATURETYPE filter:
        /// every line of Main.ProdList is merged on item and batch code under the ID from
        /// GetBatchIDInEditMode. parac again feeds LANDINGPARTYTYPE.
        /// </summary>
        public bool SaveBatchToBatchPriceMasterINEDITMODE(
           IDbTransaction savetran, IEnumerable<TrnProd> prodlist, ConnectingUser conUser, string parac)
        {
            // The MERGE key is only MCODE and BATCHCODE. A matched row gets the new cost price and
            // landing cost, and its dates are overwritten from the source with ISNULL applied to
            // nulls; MRP, sell rates and other columns keep their stored values. Unmatched, a full
            // row is inserted under the object's ID.
            string batchPriceMasterSql = $@"
            MERGE INTO BATCHPRICE_MASTER AS TARGET 
            USING (SELECT @BCODE as BCODE,@MCODE AS MCODE,@BATCHCODE AS BATCHCODE,@MFGDATE AS MFGDATE,@EXPDATE AS EXPDATE,@COSTPRICE AS COSTPRICE,@LANDINGCOST AS LANDINGCOST) AS SOURCE 
            ON (TARGET.MCODE =SOURCE.MCODE AND TARGET.BATCHCODE=SOURCE.BATCHCODE )  
            WHEN MATCHED THEN
                UPDATE SET COSTPRICE = SOURCE.COSTPRICE, LANDINGCOST =SOURCE.LANDINGCOST,TARGET.MFGDATE=ISNULL(SOURCE.MFGDATE,''),TARGET.EXPDATE=ISNULL(SOURCE.EXPDATE,'')  
            WHEN NOT MATCHED THEN
            INSERT (MCODE,BATCHCODE,MRP,LSP,SELLRATEBEFORETAX,STATUS,STAMP,CreateBy,UpdatedBy,BCODE,MFGDATE,EXPDATE,SELFLIFE,APPLYFROMDATE,UPTODATE,ID,PCL,STATE,LANDINGCOST,LANDINGPARTYTYPE,COSTPRICE,DCRATE,DCAMOUNT,NETRATE,SUPCODE,W_SELLRATEBEFORETAX,W_MRP,PRICEID,COMPANYID,BatchCreateVoucher,BATCHCREATEDATE) 
            VALUES(@MCODE,@BATCHCODE,@MRP,@LSP,@SELLRATEBEFORETAX,@STATUS,@STAMP,@CreateBy,@UpdatedBy,@BCODE,@MFGDATE,@EXPDATE,@SELFLIFE,@APPLYFROMDATE,@UPTODATE,@ID,@PCL,@STATE,@LANDINGCOST,@LANDINGPARTYTYPE,@COSTPRICE,@DCRATE,@DCAMOUNT,@NETRATE,@SUPCODE,@W_SELLRATEBEFORETAX,@W_MRP,@PRICEID,@COMPANYID,@BatchCreateVoucher,@BATCHCREATEDATE);";

            var unique = new UniqueCodeHelper();
            foreach (var prod in Main.ProdList)
            {

                // For NordeTorDMS PB invoices, a line with no batch code takes the voucher number as
                // its batch code. This happens before the ID lookup and the MERGE, which key on
                // it.
                if(conUser.systemsettings.IsNordeTorDMS==1 && string.IsNullOrEmpty(prod.BATCH) &&  Main.VoucherType == VoucherTypeEnum.PBInvoice)
                {
                    prod.BATCH = Main.VCHRNO;
                }
                // Same date checks as the save path; a missing date aborts before any SQL runs for
                // this line.
                if (prod.REQEXPDATE == 1)
                {
                    if ((prod.MFGDATE) == null)
                    {
                        throw new Exception("Invalid MFGDATE of Itemcode :" + prod.MENUCODE + ", name: " + prod.ITEMDESC);
                    }

                }

                if (prod.REQEXPDATE == 1)
                {
                    if ((prod.EXPDATE) == null)
                    {
                        throw new Exception("Invalid Expiry Date of Item :" + prod.MENUCODE + ", name: " + prod.ITEMDESC);
                    }

                }
                // The ID is looked up by the line's batch code and item code and serves both as
                // the inserted row's ID and as the line's BATCHID.
                var id = GetBatchIDInEditMode(prod.BATCH, prod.MCODE, savetran);
                decimal mrp = 0,wsrate=0, landingcost = 0, costprice = 0;
                // Unlike the save path there is no TAXABLE / Quantity case: purchase orders and PB
                // invoices use RATE, and every other type, purchase invoices and credit notes
                // included, uses CRATE.
                if (Main.VoucherType == VoucherTypeEnum.PurchasesOrder)
                {

                    landingcost = prod.RATE;
                    costprice = prod.RATE;

                }
                else if (Main.VoucherType == VoucherTypeEnum.PBInvoice)
                {
                    landingcost = prod.RATE;
                    costprice = prod.RATE;
                }
                else
                { 
                    landingcost = prod.CRATE;
                    costprice = prod.CRATE;
                }
                // Wholesale columns follow the same rules as in the save path, and PB invoices
                // again copy SPRICE into the line's sell rate.
                if (Main.VoucherType == VoucherTypeEnum.PBInvoice)
                {
                    if (conUser.systemsettings.ENABLEWSALESRATEBILLING != 0)
                    {
                        mrp = prod.VSRATE;
                    }
                    else
                    {
                        mrp = prod.W_MRP;
                    }

                    if (conUser.systemsettings.ENABLEWSALESRATEBILLING != 0)
                    {
                        wsrate = prod.VPRATE;
                    }
                    else
                    {
                        wsrate = prod.W_MRP;
                    }

                    prod.SELLRATEBEFORETAX = prod.SPRICE;

                }
                else
                {
                    mrp = prod.W_MRP;
                    wsrate = prod.W_SELLRATEBEFORETAX;
                }
                // BCODE falls back to MCODE when the line has no BC, and BatchCreateVoucher is the
                // voucher's VCHRNO rather than the line's.
                var batchmaster = new BatchPrice_Master
                {

                    BCODE = prod.BC??prod.MCODE,
                    MCODE = prod.MCODE,
                    BATCHCODE = prod.BATCH,
                    MRP = prod.MRP,
                    COMPANYID = Main.COMPANYID,
                    LSP = 0,
                    SELLRATEBEFORETAX = Main.VoucherType == VoucherTypeEnum.PBInvoice ? prod.SPRICE : prod.SELLRATEBEFORETAX,
                    W_MRP = mrp,
                    STATUS = 1,
                    STAMP = GlobalClass.GetServerDateTime(),
                    CreateBy = conUser.user,
                    NETRATE = prod.CRATE,
                    DCRATE = prod.INDDISCOUNTRATE,
                    DCAMOUNT = prod.INDDISCOUNT,
                    MFGDATE = prod.MFGDATE,
                    EXPDATE = prod.EXPDATE,
                    APPLYFROMDATE = GlobalClass.GetServerDate(),
                    ID = id,
                    WAREHOUSE = prod.WAREHOUSE,
                    LANDINGCOST = landingcost,
                    LANDINGPARTYTYPE = parac,
                    COSTPRICE = costprice,
                    SUPCODE = Main.VoucherType == VoucherTypeEnum.PurchasesInvoice ? Main.PARAC : prod.SUPCODE,
                    W_SELLRATEBEFORETAX = wsrate,
                    PRICEID = conUser.systemsettings.IsCalnevioDMS == 1 || conUser.systemsettings.IsNordeTorDMS == 1 ? prod.MANUFACTURER : DateTime.Now.Ticks.ToString(),
                    BatchCreateVoucher = Main.VCHRNO,
                    BATCHCREATEDATE = GlobalClass.GetServerDateTime(),
                    PCL = conUser.userProfile.PCL
                };
                // BATCHID is set to the looked-up ID whether the MERGE updates or inserts; the row
                // count from Execute is not checked.
                prod.BATCHID = id;
                savetran.Connection.Execute(batchPriceMasterSql, batchmaster, savetran);
                // The master sequence is advanced once per line, whether or not a row was
                // inserted.
                unique.UpdateMasterSequence(savetran, "BATCHPRICE_MASTER");
            }
            // Returns true after all lines; exceptions from the checks or SQL propagate uncaught.
            return true;
        }
    }
    #endregion
}
