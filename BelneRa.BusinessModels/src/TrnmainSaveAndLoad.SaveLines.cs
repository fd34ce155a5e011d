/*
 * Saves the product lines of the voucher held in Main as part of a connection and transaction that
 * the caller opens and owns. Lines carrying serial or IMEI details are first expanded into one row
 * per detail, with the money columns split evenly across those rows. The method then picks an
 * insert statement from the target table name, adjusts rates for the voucher type and currency,
 * and batch-inserts the lines with Dapper. Afterwards it writes barcode records for purchases,
 * warranty records for sales, and item price updates for purchases, and it inserts additional
 * items into a separate table. Main carries all shared state between these steps, and its ProdList
 * is replaced when expansion happens.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// Returns an "ok" response with the row count of the last insert it ran. It returns an
        /// "error" response without throwing when a vehicle batch cannot be found or a quantity
        /// check fails. Every other failure is thrown, so the caller must roll back SaveTran.
        /// TableProd selects the insert statement. CU supplies the settings, the user connection
        /// string and the user profile used for the price log.
        /// </summary>
        public virtual FunctionResponse SaveTrnprodToDatabase(IDbConnection SaveCon, IDbTransaction SaveTran, string TableProd = "RMD_TRNPROD", ConnectingUser CU=null)
        {
            try
            {
                // Stamping runs before the empty check, and the null-conditional lets a null list
                // fall through to that check. ToList gives ForEach a List to run over. Each line's
                // ProductRates is kept on the line as JSON text in DEFAULTPRICES.
                Main.ProdList?.ToList().ForEach(z =>
                {
                    z.STAMP = Main.STAMP;
                    z.DEFAULTPRICES = JsonConvert.SerializeObject(z.ProductRates);
                });
                #region Check Product Availability
                // A missing or empty list throws instead of returning an error response, so the
                // caller sees it as an exception.
                if (Main.ProdList == null || Main.ProdList.Count == 0)
                {
                    throw new Exception("There is no product list found");
                }
                #endregion 
                // Holds the rows affected by the most recent Execute. The final response reports
                // it.
                int a = 0;
                #region Product Details
                
                string query;
                // Set only when at least one line is expanded into detail rows. Main.ProdList is
                // replaced only in that case.
                bool details = false;
                List<TrnProd> prodDetails = new List<TrnProd>();
                // The copy lets RemoveAll and AddRange below leave Main.ProdList alone until the
                // reassignment. The line objects are shared, so a BATCH set here is also visible
                // through Main.
                var prodList = new List<TrnProd>(Main.ProdList);
                foreach (var x in prodList)
                {
                    #region Get Batch from Barcode Detials
                    // A vehicle line that already carries a barcode gets its batch from the
                    // purchase row that brought that barcode in. BARCODE_DETAIL links the barcode
                    // to its purchase voucher, and the join goes back to RMD_TRNPROD on voucher,
                    // item code and barcode. This query always reads RMD_TRNPROD, whatever
                    // TableProd is.
                    if (!string.IsNullOrEmpty(x.BC)&&x.NATURETYPE==(int)ItemNatureValues.VEHICLE)
                    {
                        string sql = $" select RT.BATCH from RMD_TRNPROD RT "
                                      + $" inner join\r\n                                                     ( select VEHICLEPURCHASEVOUCHER,MCODE,BARCODE " +
                                                  $"from BARCODE_DETAIL BD where BD.MCODE = @MCODE and BD.BARCODE = @BC ) IMD\r\n   " +
                                                  $"                                                  on RT.VCHRNO = IMD.VEHICLEPURCHASEVOUCHER and RT.MCODE = IMD.MCODE and RT.BC = IMD.BARCODE ";

                        // When several purchase rows match, only the first one's batch is used.
                        var check = SaveCon.Query<BatchWiseStockForSplit>(sql, new { MCODE = x.MCODE, BC = x.BC }, SaveTran, true).FirstOrDefault();
                        // With no matching purchase row the method stops with an error response
                        // before inserting anything. Lines stamped above keep their changes.
                        if(check==null)
                        {
                            return new FunctionResponse { status = "error", result = "product batch is not found " };
                        }
                        x.BATCH = check.BATCH;
                    }

                    #endregion
                    // A line with details and no barcode becomes one row per detail, and each row
                    // takes the detail's IEMI1 as its barcode. A line that already has a barcode
                    // is kept as it is, even if it has details.
                    if ((x.ProductDetails?.Count ?? 0) > 0 && string.IsNullOrEmpty(x.BC))
                    {
                        details = true;
                        // This is the divisor for the money columns. The condition above
                        // guarantees it is at least 1. For example, AMOUNT 300 with 3 details
                        // gives each row an AMOUNT of 100.
                        var recordCount = x.ProductDetails.Count;
                       
                       
                        foreach (var y in x.ProductDetails)
                        {

                            
                            string sql = "";
                           var q = new List<BatchWiseStockForSplit>();

                            // For sales and WoDC vouchers, a vehicle detail looks up its batch by
                            // engine number (IEMI1) through the same barcode-to-purchase join as
                            // above. In every other case q stays empty and the row keeps the
                            // parent line's batch.
                            if (Main.VoucherType == VoucherTypeEnum.Sales || Main.VoucherType == VoucherTypeEnum.WoDC)
                            {
                                if (x.NATURETYPE == (int)ItemNatureValues.VEHICLE)
                                {
                                     sql = " select RT.BATCH from RMD_TRNPROD RT " +
                                                               " inner join" +
                                                               " ( select VEHICLEPURCHASEVOUCHER,MCODE,BARCODE " +
                                                               "  from BARCODE_DETAIL BD where BD.MCODE =@MCODE " +
                                                               " and BD.BARCODE =@IEMI1 ) IMD" +
                                                               " on RT.VCHRNO = IMD.VEHICLEPURCHASEVOUCHER and RT.MCODE = IMD.MCODE and RT.BC = IMD.BARCODE ";
                                q = SaveCon.Query<BatchWiseStockForSplit>(sql, new { MCODE = x.MCODE,  IEMI1 = y.IEMI1 }, SaveTran, true).ToList();

                                }

                                

                            }
                            // Per-unit values such as RATE, ALTRATE and INDDISCOUNTRATE are
                            // copied, while totals are divided by recordCount. A quantity column
                            // takes the detail's quantity only when the parent's matching column
                            // is positive, otherwise 0, so inward and outward direction is kept.
                            // AltQty is copied whole. Every split row keeps the parent's SNO and
                            // guid.
                            prodDetails.Add(new TrnProd
                            {
                                VCHRNO = Main.VCHRNO,
                                BATCH=(Main.VoucherType==VoucherTypeEnum.Sales || Main.VoucherType == VoucherTypeEnum.WoDC) && q.Count > 0 ?q[0].BATCH: x.BATCH,
                                REALQTY_IN = x.REALQTY_IN > 0 ? y.Quantity : 0,
                                ALTQTY_IN = x.ALTQTY_IN > 0 ? y.Quantity : 0,
                                RealQty = x.RealQty > 0 ? y.Quantity : 0,
                                Quantity = y.Quantity,
                                AltQty = x.AltQty,
                                DIVISION = Main.DIVISION,
                                MCODE = y.MCODE,
                                BC = y.IEMI1,
                                PhiscalID = Main.PhiscalID,
                                SNO = x.SNO,
                                COMPANYID = Main.COMPANYID,
                                UNIT = x.UNIT,
                                BASEUNIT = x.BASEUNIT,
                                ALTUNIT = x.ALTUNIT,
                                Mcat = x.Mcat,
                                RATE = x.RATE,
                                ALTRATE = x.ALTRATE,
                                AMOUNT = x.AMOUNT / recordCount,
                                VAT = x.VAT / recordCount,
                                NETAMOUNT = x.NETAMOUNT / recordCount,
                                WAREHOUSE = x.WAREHOUSE,
                                STAMP = x.STAMP,
                                CHALANNO = x.CHALANNO,
                                INDDISCOUNT = x.INDDISCOUNT / recordCount,
                                TAXABLE = x.TAXABLE / recordCount,
                                NONTAXABLE = x.NONTAXABLE / recordCount,
                                DISCOUNT = x.DISCOUNT / recordCount,
                                INDDISCOUNTRATE = x.INDDISCOUNTRATE,
                                MFGDATE = x.MFGDATE,
                                EXPDATE = x.EXPDATE,
                                ITEMDESC = x.ITEMDESC,
                                WARRANTY = x.WARRANTY,
                                guid=x.guid,
                                
                                
                            }) ;
                        }
                    }
                }
                // Originals are removed by item code, so every barcode-less line whose MCODE was
                // expanded is dropped, not only the expanded line. The expanded rows are added
                // afterwards, so the removal cannot touch them.
                if (prodDetails.Count() > 0)
                {
                    var origProds = prodDetails.Select(x => x.MCODE).Distinct();
                    if (origProds.Count() > 0)
                    {
                        foreach (var item in origProds)
                        {
                            prodList.RemoveAll(x => x.MCODE == item && string.IsNullOrEmpty(x.BC));
                        }
                    }
                }

                // Expanded rows go to the end, after all lines that were not expanded, so insert
                // order follows that arrangement rather than the original line order.
                prodList.AddRange(prodDetails);
                if (details)
                {
                    // From here on, the insert, the warranty loop and the negative check all see
                    // the expanded rows. Without details, Main.ProdList stays the list the caller
                    // supplied.
                    Main.ProdList = new ObservableCollection<TrnProd>(prodList);
                }
                // A line is rejected only when both Quantity and FREEQTY are negative, and the
                // message names only the first such line.
                var qtyError = Main.ProdList.Where(x => x.Quantity < 0 && x.FREEQTY<0).ToList();
                if(qtyError.Count>0)
                {
                    return new FunctionResponse { status = "error", result = "Invalid Quantity is found on Item:" + qtyError[0].ITEMDESC };
                }

                #endregion


                #region Save Trnprod

                // There are three statement shapes: the order table, the requisition table and a
                // generic one built on the table named by TableProd. Only the generic branch
                // applies the voucher-type rate adjustments below.
                if (TableProd == "RMD_ORDERPROD")
                {
                    query = "INSERT INTO RMD_ORDERPROD(VCHRNO, DIVISION, UNIT,BASEUNIT, QUANTITY, RATE, AMOUNT,  MCODE, SNO,  BC, EXRATE, RMKS, PhiscalID,STAMP, REALQTY, REALRATE, ALTQTY, REALQTY_IN, ALTQTY_IN, ALTRATE, ALTUNIT,ALTRATE2,CONFACTOR,GSTRATE,ITEMDESC,MRP,VAT,COMPANYID,ALTCONFACTOR,ISVAT,ALTERNATEQUANTIY,INVRATE,INDDISCOUNTRATE,INDDISCOUNT,DISCOUNT,TAXABLE)\r\n" +
                              "\t\t\t\t\t\t\t\tVALUES (@VCHRNO, @DIVISION, @UNIT,@BASEUNIT, @QUANTITY, @RATE, @AMOUNT, @MCODE, @SNO, @BC, @EXRATE, @REMARKS, @PhiscalID,@STAMP, @REALQTY, @REALRATE, @ALTQTY, @REALQTY_IN, @ALTQTY_IN, @ALTRATE2 , @ALTUNIT,@ALTRATE,@CONFACTOR,@GSTRATE,@ITEMDESC,@MRP,@VAT,@COMPANYID,@ALTCONFACTOR,@ISVAT,@ALTERNATEQUANTIY,@INVRATE,@INDDISCOUNTRATE,@INDDISCOUNT,@DISCOUNT,@TAXABLE)";
                }
                else if (TableProd == "REQUISITION_ORDERPROD")
                {
                    // The VoucherType column is written inline from VoucherAbbName with single
                    // quotes doubled, and a null name concatenates as an empty literal. In this
                    // statement and the generic one, the STAMP column takes the server time as a
                    // float from GETDATE, not the Main.STAMP put on the lines above.
                    query = "insert into REQUISITION_ORDERPROD " +
                                      "       (VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,BASEUNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER,ISVAT,PROMOTION,LOYALTY,INDDISCOUNT,FLATDISCOUNT,NETAMOUNT,PRODCONDITION,PRODMODE, ITEMTYPE, RECEIVEDTYPE, REMARKS,SCHEMESAPPLIED,PrimaryDiscount,SecondaryDiscount,LiquiditionDiscount,GSTRATE,INDDISCOUNTRATE,COMPANYID,MRP,BASEQUANTITY,ALTERNATEQUANTIY,ALTCONFACTOR,guid,BATCHID,ECSAMOUNT,comments)\r\n" +
                                      "                   VALUES(@VCHRNO,@CHALANNO,@DIVISION,@MCODE,@UNIT,@BASEUNIT," +
                                      "@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT,@VAT,@REALRATE,@EXPORT,@IDIS,@OPQTY,@REALQTY_IN,@ALTQTY_IN,@WAREHOUSE,@REFBILLQTY,@SPRICE,@EXPDATE,@REFOPBILL,@ALTUNIT,@TRNAC,@PRATE,@VRATE,@ALTRATE,@VPRATE,@VSRATE,@TAXABLE,@NONTAXABLE,@INVRATE,@EXRATE,@NCRATE,@CRATE,@SNO,@CUSTOM,@WEIGHT,@DRATE,@CARTON,@INVOICENO,@ISSUENO,@BC,@GENERIC,@BATCH,@MFGDATE,@MANUFACTURER,@SERVICETAX,@BCODEID,'" + Main.VoucherAbbName?.Replace("'", "''") + "',@SALESMANID,@PhiscalID,convert(float,GETDATE()),@ITEMDESC,@ADDTIONALROW,@COSTCENTER,@ISVAT,@PROMOTION,@LOYALTY,@INDDISCOUNT,@FLATDISCOUNT,@NETAMOUNT,@PRODCONDITION,@PRODMODE, @ITEMTYPE, @RECEIVEDTYPE, @REMARKS,@SCHEMESAPPLIED,@PrimaryDiscount,@SecondaryDiscount,@LiquiditionDiscount,@GSTRATE,@INDDISCOUNTRATE,@COMPANYID,@MRP,@BASEQUANTITY,@ALTERNATEQUANTIY,@ALTCONFACTOR,@guid,@BATCHID,@ECSAMOUNT, @COMMENTS)";
                }
                else
                {
                    // Uses the requisition column set plus free quantity, discount rate, scheme,
                    // HS code and PCL columns. The table name is concatenated directly from
                    // TableProd.
                    query = "insert into " + TableProd + "" +
                                   "(VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,BASEUNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER,ISVAT,PROMOTION,LOYALTY,INDDISCOUNT,FLATDISCOUNT,NETAMOUNT,PRODCONDITION,PRODMODE, ITEMTYPE, RECEIVEDTYPE, REMARKS,SCHEMESAPPLIED,PrimaryDiscount,SecondaryDiscount,LiquiditionDiscount,GSTRATE,INDDISCOUNTRATE,COMPANYID,MRP,BASEQUANTITY,ALTERNATEQUANTIY,ALTCONFACTOR,guid,BATCHID,ECSAMOUNT,FreeQty,PrimaryDiscountRate,PrimarySchemeNo,SecondarySchemeNo,ADDITIONAL_SCHEME,ADDITIONAL_SCHEME_NO,HS_Code,PCL)" +
                                   "VALUES(@VCHRNO,@CHALANNO,@DIVISION,@MCODE,@UNIT,@BASEUNIT," +
                                   "@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT,@VAT,@REALRATE,@EXPORT,@IDIS,@OPQTY,@REALQTY_IN,@ALTQTY_IN,@WAREHOUSE,@REFBILLQTY,@SPRICE,@EXPDATE,@REFOPBILL,@ALTUNIT,@TRNAC,@PRATE,@VRATE,@ALTRATE,@VPRATE,@VSRATE,@TAXABLE,@NONTAXABLE,@INVRATE,@EXRATE,@NCRATE,@CRATE,@SNO,@CUSTOM,@WEIGHT,@DRATE,@CARTON,@INVOICENO,@ISSUENO,@BC,@GENERIC,@BATCH,@MFGDATE,@MANUFACTURER,@SERVICETAX,@BCODEID,'" + Main.VoucherAbbName?.Replace("'", "''") + "',@SALESMANID,@PhiscalID,convert(float,GETDATE()),@ITEMDESC,@ADDTIONALROW,@COSTCENTER,@ISVAT,@PROMOTION,@LOYALTY,@INDDISCOUNT,@FLATDISCOUNT,@NETAMOUNT,@PRODCONDITION,@PRODMODE, @ITEMTYPE, @RECEIVEDTYPE, @REMARKS,@SCHEMESAPPLIED,@PrimaryDiscount,@SecondaryDiscount,@LiquiditionDiscount,@GSTRATE,@INDDISCOUNTRATE,@COMPANYID,@MRP,@BASEQUANTITY,@ALTERNATEQUANTIY,@ALTCONFACTOR,@guid,@BATCHID,@ECSAMOUNT,@FreeQty,@PrimaryDiscountRate,@PrimarySchemeNo,@SecondarySchemeNo,@ADDITIONAL_SCHEME,@ADDITIONAL_SCHEME_NO,@HS_Code,@PCL"+
                                   ")";

                    // These assignments change the line objects in place before the insert. A
                    // purchase stores CRATE as PRATE, a purchase return stores RATE as PRATE, and
                    // a stock adjustment stores ADJUSTBATCH in PRODMODE.
                    foreach (var x in Main.ProdList)
                    {
                        if (Main.VoucherType == VoucherTypeEnum.Purchase)
                        {
                            x.PRATE = x.CRATE;
                        }

                        if (Main.VoucherType == VoucherTypeEnum.PurchaseReturn || Main.VoucherType == VoucherTypeEnum.PURCHASERETURNWODC)
                        {
                            x.PRATE = x.RATE;
                        }

                        if (Main.VoucherType == VoucherTypeEnum.StockAdjustment)
                        {
                            x.PRODMODE = x.ADJUSTBATCH;
                        }
                    }
                }

                // Either the system setting or HasMultiCurrencyEnabled turns this on. An exchange
                // rate of 0 is treated as 1 so the division cannot fail. For example, AMOUNT 1000
                // with EXRATE 4 gives NCRATE 250, and with EXRATE 0 gives EXRATE 1 and NCRATE
                // 1000.
                if (CU.systemsettings.ENABLEMULTICURRENCY == 1 || HasMultiCurrencyEnabled)
                {
                    Main.ProdList.ToList().ForEach(x => {
                        x.EXRATE = Main.EXRATE == 0 ? 1 : Main.EXRATE;
                        x.NCRATE = x.AMOUNT / (Main.EXRATE == 0 ? 1 : Main.EXRATE);
                    });
                }

                // Given a collection, Dapper runs the statement once per line and returns the
                // total rows affected.
                a = SaveCon.Execute(query, Main.ProdList, SaveTran);

                // If no row was written at all, the method throws so the caller rolls back the
                // transaction.
                if (a == 0)
                {
                    throw new Exception("Product is not saved");
                }

                #endregion

                /// Barcode Implementation for IMEI number and 
                /// Serial Number
                if (Main.VoucherType != VoucherTypeEnum.Expiry)
                {
                    // Nothing in this block runs for expiry vouchers.
                    List<WarrantyInfo> warrantyList = new List<WarrantyInfo>();
                    // The barcode work reads ProdListWithDetailInfo, a separate list from the
                    // ProdList that was just inserted.
                    if (Main.ProdListWithDetailInfo?.Count() > 0)
                    {
                        foreach (var x in Main.ProdListWithDetailInfo)
                        {
                            if ((x.ProductDetails?.Count() ?? 0) > 0)
                            {
                                List<BarCodeDetail> barCodeDetailCheckList = new List<BarCodeDetail>();
                                
                                var barList = new List<BarCode>();
                                var addBarCodeList = new List<BarCodeDetail>();
                                
                                foreach (var y in x.ProductDetails)
                                {
                                    #region  BarCodeDetail

                                    // For purchases and purchase returns, a non-null result from
                                    // ValidateBarCodeDetail counts that detail as an existing
                                    // IMEI. Results are collected so that every duplicate appears
                                    // in one message.
                                    if (Main.VoucherType == VoucherTypeEnum.Purchase || Main.VoucherType == VoucherTypeEnum.PurchaseReturn)
                                    {
                                        var chkBarCodeDetail =ValidateBarCodeDetail(Main.Mode,y,SaveCon,SaveTran);
                                        if (chkBarCodeDetail != null)
                                        {
                                            addBarCodeList.Add(chkBarCodeDetail);
                                        }
                                    }

                                    // Each detail yields one BARCODE row and one BARCODE_DETAIL
                                    // row. IEMI1 serves as both barcode and engine number, and
                                    // IEMI2 as chassis number. Recording Main.VCHRNO as the
                                    // purchase voucher is what lets the later sales-side joins
                                    // above find the batch.
                                    barList.Add(new BarCode
                                    {
                                        BCODE = y.IEMI1,
                                        MCODE = y.MCODE,
                                        COMPANYID = Main.COMPANYID
                                    });
                                    barCodeDetailCheckList.Add(new BarCodeDetail
                                    {
                                        BARCODE = y.IEMI1,
                                        MCODE = y.MCODE,
                                        COLOR = y.color,
                                        SIZE = y.Volume,
                                        VEHICLEENGINENO = y.IEMI1,
                                        VEHICLECHASISNO = y.IEMI2,
                                        VEHICLEPURCHASEVOUCHER = Main.VCHRNO

                                    });

                                    // The transaction date goes through a string round-trip, and
                                    // then WARRANTY months are added. A WARRANTY of 12 gives an
                                    // expiry date one year later. AddMonths clamps to the month's
                                    // end, so day 31 plus one month lands on the last day of a
                                    // shorter month.
                                    var wDate = Convert.ToDateTime(Main.TRNDATE.ToString());
                                    var exDate = wDate.AddMonths(x.WARRANTY);

                                    warrantyList.Add(new WarrantyInfo
                                    {
                                        SALES_INVOICE_NO = Main.VCHRNO,
                                        SALES_DATE = wDate,
                                        CUSTID = Main.TRNAC,
                                        DIVISION = Main.DIVISION,
                                        MCODE = y.MCODE,
                                        COMPANYID = Main.COMPANYID,
                                        IMEINO = y.IEMI1,
                                        WARRANTY_PERIOD = x.WARRANTY,
                                        WARRANTY_EXPIRY_DATE = exDate
                                       
                                    });
                                    #endregion

                                }
                                // Any duplicates stop the save before this line's barcodes are
                                // inserted. The message lists the barcodes separated by spaces.
                                if (addBarCodeList.Count > 0)
                                {
                                    string barCodeDetailLabel = "";
                                    foreach (var z in addBarCodeList)
                                    {
                                        barCodeDetailLabel = barCodeDetailLabel + " " + z.BARCODE;
                                    }
                                    throw new Exception("IMEI No. " + barCodeDetailLabel + " already exists.");
                                }

                                // The inserts run on SaveCon inside SaveTran. ExistingConn is
                                // opened on the user's connection string only to read its database
                                // name. With central master creation on, SaveCon is switched to
                                // that database after the inserts, and later statements in this
                                // method run there too.
                                if (Main.VoucherType == VoucherTypeEnum.Purchase || Main.VoucherType == VoucherTypeEnum.PurchaseReturn)
                                {
                                    using (var ExistingConn = new SqlConnection(CU.userConnectionString))
                                    {
                                        ExistingConn.Open();
                                        query = "insert into BARCODE(BCODE,MCODE,COMPANYID) Values(@BCODE,@MCODE,@COMPANYID) ";
                                        // The details list is non-empty here, so a total of zero
                                        // rows means nothing was stored, and the method throws.
                                        if (SaveCon.Execute(query, barList, SaveTran) == 0)
                                        {
                                            throw new Exception("Product Barcode is not saved");
                                        }
                                        query = "insert into BARCODE_DETAIL(BARCODE,MCODE,COLOR,SIZE,VEHICLEENGINENO, VEHICLECHASISNO, VEHICLEPURCHASEVOUCHER) Values(@BARCODE,@MCODE,@COLOR,@SIZE,@VEHICLEENGINENO,@VEHICLECHASISNO,@VEHICLEPURCHASEVOUCHER)";
                                        if (SaveCon.Execute(query, barCodeDetailCheckList, SaveTran) == 0)
                                        {
                                            throw new Exception("Product  barcode detail is not saved");
                                        }


                                        if(CU.systemsettings.EnableCentralMasterCreation == 1)
                                        {
                                            SaveCon.ChangeDatabase(ExistingConn.Database);
                                        }
                                       
                                    }
                                }

                            }
                        }
                    }
                    // Only sales lines with a barcode and PTYPE 6 get warranty rows. Because this
                    // loop reads Main.ProdList after expansion, split rows qualify through the
                    // IEMI1 they took as BC.
                    if (Main.VoucherType == VoucherTypeEnum.Sales && CU.systemsettings.ENABLEWARRANTYPERIOD==1)
                    {
                        List<WarrantyInfo> pWarrant = new List<WarrantyInfo>();
                        foreach (var x in Main.ProdList)
                        {
                            if (!string.IsNullOrEmpty(x.BC) && x.PTYPE == 6)
                            {
                                var wDate = Convert.ToDateTime(Main.TRNDATE.ToString());
                                var exDate = wDate.AddMonths(x.WARRANTY);
                                pWarrant.Add(new WarrantyInfo
                                {
                                    SALES_INVOICE_NO = Main.VCHRNO,
                                    SALES_DATE = wDate,
                                    CUSTID = Main.TRNAC,
                                    DIVISION = Main.DIVISION,
                                    MCODE = x.MCODE,
                                    COMPANYID = Main.COMPANYID,
                                    IMEINO = x.BC,
                                    WARRANTY_PERIOD = x.WARRANTY,
                                    WARRANTY_EXPIRY_DATE = exDate
                                });
                            }
                        }

                        // The insert runs only when at least one line qualified. A zero row count
                        // throws.
                        if (pWarrant.Count() > 0)
                        {
                            query = "insert into WARRANTY_INFO(CUSTID,IMEINO,MCODE,SALES_INVOICE_NO,WARRANTY_EXPIRY_DATE,WARRANTY_PERIOD, DIVISION,COMAPNYID)\r\n" +
                                          "                                          values(@CUSTID,@IMEINO,@MCODE,@SALES_INVOICE_NO,@WARRANTY_EXPIRY_DATE,@WARRANTY_PERIOD,@DIVISION,@COMPANYID)";
                            if (SaveCon.Execute(query, pWarrant, SaveTran) == 0)
                            {
                                throw new Exception("Product  Warrenty Info  is not saved");
                            }
                        }
                    }
                }
                /**  IMEI Section End  ****/

                if (Main.VoucherType == VoucherTypeEnum.Purchase)
                {
                    // For purchases, each detailed line's alternate selling prices with a positive
                    // NRATE_A may update the item master and are logged.
                    foreach (var x in Main.ProdListWithDetailInfo)
                    {
                        // The null-conditionals let a null line or a missing price list skip the
                        // line instead of failing.
                        var updateAVL = x?.Product.AltSellingPrices?.Where(x => x.NRATE_A > 0).ToList();
                        if (updateAVL?.Count > 0)
                        {
                            foreach (var upd in updateAVL)
                            {
                                string unitQuery = "select BASEUNIT from menuitem where BASEUNIT =@UNIT and mcode =@mcode ";


                                // ExecuteScalar returns null when no row matches, so a non-empty
                                // result means this price's unit is the item's base unit. Only
                                // then is menuitem updated.
                                if (!string.IsNullOrEmpty(SaveCon.ExecuteScalar<string>(unitQuery, new
                                {
                                    UNIT = upd.UNIT,
                                    MCODE = upd.MCODE
                                },
                              SaveTran)))
                                {

                                    // VAT items store the rate with VAT removed. For example,
                                    // NRATE_A 113 with VatConRate 1.13 gives an EXRATE of 100.
                                    decimal newExRate = x.ISVAT == 1 ? upd.NRATE_A / CU.systemsettings.VatConRate : upd.NRATE_A;
                                    decimal newExWRate = x.ISVAT == 1 ? upd.WNRATE_A / CU.systemsettings.VatConRate : upd.WNRATE_A;
                                    string sql = "update menuitem  set IN_RATE_A =@NRATE_A, RATE_A=@EXRATE , IN_RATE_B=@WNRATE_A ,RATE_B =@RATE_B  where mcode =@MCODE";
                                    SaveCon.Execute(sql, new { NRATE_A = upd.NRATE_A, EXRATE = newExRate, WNRATE_A = newExWRate, RATE_B = upd.WNRATE_A, MCODE = upd.MCODE }, SaveTran);
                                }
                                // The log row is written for every positive-rate price, even when
                                // the unit check above skipped the menuitem update. User and
                                // division come from CU.userProfile.
                                string idetailsql = "INSERT INTO LOG_PRICE_CHANGE (LOGDATE,LOGUSER,LOGACTION,DIV,MCODE,UNIT,CRATE,NRATE_A,WNRATE_A,STAMP)\r\n                                               VALUES(getdate(),@LOGUSER,'EDIT',@DIV,@MCODE,@UNIT,@CRATE,@NRATE_A,@WNRATE_A,convert(float,getdate()))";
                                SaveCon.Execute(idetailsql, new
                                {
                                    LOGUSER = CU.userProfile.username,
                                    DIV = CU.userProfile.userDivision,
                                    MCODE = upd.MCODE,
                                    UNIT = upd.UNIT,
                                    CRATE = upd.CRATE_A,
                                    NRATE_A = upd.NRATE_A,
                                    WNRATE_A = upd.WNRATE_A,

                                },
                            SaveTran);
                            }
                        }

                    }

                    // Only lines with FREEQTY 0 update the item's purchase rate, cost rate, MRP
                    // and last purchase date, so free-quantity lines never overwrite these values.
                    // The date comes from the server.
                    if (Main.VoucherType == VoucherTypeEnum.Purchase)
                    {
                        foreach (var x in Main.ProdListWithDetailInfo)
                        {
                            if (x.FREEQTY == 0)
                            {
                                string sql = "update MENUITEM set PRATE_A =@PRATE_A,CRATE  =@CRATE, MRP=@MRP, LPDATE=@LPDATE where  MCODE = @MCODE";
                                SaveCon.Execute(sql, new
                                {
                                    PRATE_A = x.RATE,
                                    CRATE = x.CRATE,
                                    MRP = x.MRP,
                                    LPDATE = DataAccessLayer.GlobalClass.GetServerDate(),
                                    MCODE = x.MCODE
                                }, SaveTran);

                            }

                        }
                    }
                }

                #region AdditionalItems
                // Additional items are dropped for purchase challans, sales and sales returns. Of
                // the four types in the branch below, only a debit note can still reach a con
                // table.
                if (Main.VoucherType == VoucherTypeEnum.PurchaseChallan || Main.VoucherType == VoucherTypeEnum.Sales
                    || Main.VoucherType == VoucherTypeEnum.SalesReturn)
                {
                    Main.AdditionProdList = null;
                }
                if (Main.AdditionProdList != null && Main.AdditionProdList.Count > 0)
                {
                    if (Main.VoucherType == VoucherTypeEnum.Sales || Main.VoucherType == VoucherTypeEnum.PurchaseChallan ||
                        Main.VoucherType == VoucherTypeEnum.DebitNote || Main.VoucherType == VoucherTypeEnum.SalesReturn)
                    {
                        // The table is chosen by voucher type: sales and sales returns go to
                        // TrnConProd, purchase challans and debit notes to AbbConProd.
                        string table = "";
                        if (Main.VoucherType == VoucherTypeEnum.Sales || Main.VoucherType == VoucherTypeEnum.SalesReturn)
                        {
                            table = "TrnConProd";
                        }
                        else if (Main.VoucherType == VoucherTypeEnum.PurchaseChallan || Main.VoucherType == VoucherTypeEnum.DebitNote)
                        {
                            table = "AbbConProd";
                        }
                        // Additional items carry Main.STAMP, and unlike the main insert, their
                        // STAMP column is filled from @STAMP.
                        Main.AdditionProdList.ToList().ForEach(z =>
                        {
                            z.STAMP = Main.STAMP;
                        });
                        // Uses a shorter column list than the main insert: there are no base unit,
                        // discount-scheme or company columns.
                        query = "insert into " + table + "" +
                                "(VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER, ITEMTYPE, RECEIVEDTYPE, NETAMOUNT, REMARKS)" +
                                "VALUES(@VCHRNO,@CHALANNO,@DIVISION,@MCODE,@UNIT,@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT,@VAT,@REALRATE,@EXPORT,@IDIS,@OPQTY,@REALQTY_IN,@ALTQTY_IN,@WAREHOUSE,@REFBILLQTY,@SPRICE,@EXPDATE,@REFOPBILL,@ALTUNIT,@TRNAC,@PRATE,@VRATE,@ALTRATE,@VPRATE,@VSRATE,@TAXABLE,@NONTAXABLE,@INVRATE,@EXRATE,@NCRATE,@CRATE,@SNO,@CUSTOM,@WEIGHT,@DRATE,@CARTON,@INVOICENO,@ISSUENO,@BC,@GENERIC,@BATCH,@MFGDATE,@MANUFACTURER,@SERVICETAX,@BCODEID,'" + Main.VoucherAbbName?.Replace("'", "''") + "',@SALESMANID,@PhiscalID,@STAMP,@ITEMDESC,@ADDTIONALROW,@COSTCENTER, @ITEMTYPE, @RECEIVEDTYPE, @NETAMOUNT, @REMARKS)";
                        a = SaveCon.Execute(query, Main.AdditionProdList, SaveTran);
                    }
                    else
                    {
                        // All other voucher types put their additional items into the same table
                        // as the main lines, using the shorter column list.
                        Main.AdditionProdList.ToList().ForEach(z =>
                        {
                            z.STAMP = Main.STAMP;
                        });
                        query = "insert into " + TableProd + "" +
                                "(VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER, ITEMTYPE, RECEIVEDTYPE, NETAMOUNT, REMARKS)" +
                                "VALUES(@VCHRNO,@CHALANNO,@DIVISION,@MCODE,@UNIT,@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT,@VAT,@REALRATE,@EXPORT,@IDIS,@OPQTY,@REALQTY_IN,@ALTQTY_IN,@WAREHOUSE,@REFBILLQTY,@SPRICE,@EXPDATE,@REFOPBILL,@ALTUNIT,@TRNAC,@PRATE,@VRATE,@ALTRATE,@VPRATE,@VSRATE,@TAXABLE,@NONTAXABLE,@INVRATE,@EXRATE,@NCRATE,@CRATE,@SNO,@CUSTOM,@WEIGHT,@DRATE,@CARTON,@INVOICENO,@ISSUENO,@BC,@GENERIC,@BATCH,@MFGDATE,@MANUFACTURER,@SERVICETAX,@BCODEID,'" + Main.VoucherAbbName?.Replace("'", "''") + "',@SALESMANID,@PhiscalID,@STAMP,@ITEMDESC,@ADDTIONALROW,@COSTCENTER, @ITEMTYPE, @RECEIVEDTYPE, @NETAMOUNT, @REMARKS)";
                        // This reassignment means the reported row count becomes the
                        // additional-item count whenever this insert runs.
                        a = SaveCon.Execute(query, Main.AdditionProdList, SaveTran);
                    }
                }
                #endregion


                // The wording is fixed. Only the count changes.
                return new FunctionResponse { status = "ok", result = a + " rows effected" };



            }
            catch (Exception ex)
            {
                // Exceptions go back to the caller, which holds SaveTran and decides on rollback.
                throw ex;
            }
        }
    }
}
