/*
 * Loads, restamps and splits voucher product lines against batch stock. It uses the voucher header
 * held in Main and the settings and profile in the ConnectingUser, and runs every query on the
 * caller's connection and transaction. Two loaders copy the lines of a referenced bill into the
 * current voucher, and mergeProdList appends such lines after the existing ones.
 * splitStockAndAssignBatchInEditMode checks lines that already carry a batch, and gives each
 * batchless line either the oldest batch that covers it or one new line per batch, with amounts
 * and taxes worked out for each split. The remaining helpers build IN lists, check batched lines
 * in one query, fetch batch stock for all batchless lines at once, narrow that stock for one line,
 * and choose the warehouse to read stock from.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// Reads the PURPROD lines of the bill named in Main.AdditionalObj.CREFBILL, with ITEMDESC
        /// falling back to the MENUITEM description, and rebinds each line to the current voucher.
        /// Number, company, fiscal id and challan come from Main, while division and warehouse come
        /// from the user's profile. Quantities and rates read from the bill are kept as they are.
        /// </summary>
        public List<TrnProd> getProdListFroStockInVoucherType(ObservableCollection<TrnProd> rawProductList,
              IDbConnection SaveCon, IDbTransaction tran, ConnectingUser cnUser)
        {
            try
            {

                // Without a reference bill there is nothing to copy, so the call fails before any
                // query runs.
                if (string.IsNullOrEmpty(Main.AdditionalObj.CREFBILL))
                {
                    throw new Exception("Ref bill can not be null");
                }
                string prodGettingQuery = $@"select A.[VCHRNO], A.[CHALANNO], A.[DIVISION], A.[MCODE], A.[UNIT],A.[BASEUNIT], A.[Quantity], A.[RealQty], A.[AltQty],A.[BASEQUANTITY],A.[ALTERNATEQUANTIY],A.[ALTCONFACTOR], 
                                    A.[RATE], A.[AMOUNT], A.[DISCOUNT], A.[VAT], A.[REALRATE], A.[EXPORT], A.[IDIS], A.[OPQTY], A.[REALQTY_IN],A.[guid], 
					A.[ALTQTY_IN], A.[WAREHOUSE], A.[REFBILLQTY], A.[SPRICE], A.[EXPDATE], A.[REFOPBILL], A.[ALTUNIT], A.[TRNAC], 
					A.[PRATE],A.[CRATE],A.[VRATE], A.[ALTRATE], A.[VPRATE], A.[VSRATE], A.[TAXABLE], A.[NONTAXABLE], A.[INVRATE], A.[EXRATE], 
					A.[NCRATE], A.[CRATE], A.[SNO], A.[CUSTOM], A.[WEIGHT], A.[DRATE], A.[CARTON], A.[INVOICENO], A.[ISSUENO], A.[BC], 
					A.[GENERIC], A.[BATCH], A.[MFGDATE], A.[MANUFACTURER], A.[SERVICETAX], A.[BCODEID],  A.[SALESMANID], 
					A.[PhiscalID], A.[STAMP], ISNULL(A.[ITEMDESC], B.[DESCA])[ITEMDESC], A.[DNID], A.[PROMOTION], A.[LOYALTY], 
					A.[INDDISCOUNT], A.[FLATDISCOUNT], A.[NETAMOUNT], A.[ADDTIONALROW], A.[COSTCENTER], A.[ISVAT], A.[PRODCONDITION], 
					A.[PRODMODE], A.[ITEMTYPE], A.[RECEIVEDTYPE], A.[REMARKS],A.ISSERVICECHARGE,A.SCHEMESAPPLIED,A.PrimaryDiscount,A.SecondaryDiscount,A.LiquiditionDiscount,
                                  A.GSTRATE,A.INDDISCOUNTRATE,A.COMPANYID,A.MRP,A.CRATE,B.DESCA DESCRIPTION, B.Ptype ,B.PTYPE, B.MENUCODE,B.Mcat,B.RATE_A SELLRATEBEFORETAX,A.BATCHID from PURPROD
                                   A INNER JOIN MENUITEM B ON A.MCODE = B.MCODE
                                   where VCHRNO =@CREFBILL ";
                // The query runs inside the caller's transaction, so it also sees rows that
                // transaction has written but not yet committed.
                var productList = SaveCon.Query<TrnProd>(prodGettingQuery, new { CREFBILL = Main.AdditionalObj.CREFBILL }, tran).ToList();
                if (productList.Count() < 0)
                {
                    throw new Exception("Prod list can not be null");
                }

                foreach (var item in productList)
                {
                    item.VCHRNO = Main.VCHRNO;
                    item.COMPANYID = Main.COMPANYID;
                    item.PhiscalID = Main.PhiscalID;
                    item.DIVISION = cnUser.userProfile.userDivision;
                    item.COMPANYID = Main.COMPANYID;
                    item.CHALANNO = Main.CHALANNO;
                    // The warehouse here is the user's own, not Main.MWAREHOUSE as in the branch
                    // transfer loader below.
                    item.WAREHOUSE = cnUser.userProfile.userWarehouse;
                }

                return productList;

            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Reads the lines of the voucher named in Main.REFBILL and turns them into incoming lines
        /// of the current branch transfer in. The shipped RealQty and AltQty move into REALQTY_IN
        /// and ALTQTY_IN and the outgoing quantities are zeroed. Number, company, fiscal id,
        /// challan and warehouse are taken from Main, and division from the user's profile.
        /// </summary>
        public List<TrnProd> getRealProdForBranchTransferIn(ObservableCollection<TrnProd> rawProductList,
              IDbConnection SaveCon, IDbTransaction tran, ConnectingUser cnUser)
        {
            try
            {
                string productSourceTable = "RMD_TRNPRODS";
                string refbill = Main.REFBILL;
                // With centralizeddbmode 1 the lines are read from INVPROD, otherwise from
                // RMD_TRNPRODS, and only in that second mode is an empty Main.REFBILL rejected.
                if (cnUser.systemsettings.centralizeddbmode == 1)
                {

                    productSourceTable = "INVPROD";
                }
                if (cnUser.systemsettings.centralizeddbmode == 0 && string.IsNullOrEmpty(refbill))
                {
                    throw new Exception("Ref bill can not be null");
                }
                string prodGettingQuery = $@"select A.[VCHRNO], A.[CHALANNO], A.[DIVISION], A.[MCODE], A.[UNIT],A.[BASEUNIT], A.[Quantity], A.[RealQty], A.[AltQty],A.[BASEQUANTITY],A.[ALTERNATEQUANTIY],A.[ALTCONFACTOR], 
                                    A.[RATE], A.[AMOUNT], A.[DISCOUNT], A.[VAT], A.[REALRATE], A.[EXPORT], A.[IDIS], A.[OPQTY], A.[REALQTY_IN],A.[guid], 
					A.[ALTQTY_IN], A.[WAREHOUSE], A.[REFBILLQTY], A.[SPRICE], A.[EXPDATE], A.[REFOPBILL], A.[ALTUNIT], A.[TRNAC], 
					A.[PRATE],A.[CRATE],A.[VRATE], A.[ALTRATE], A.[VPRATE], A.[VSRATE], A.[TAXABLE], A.[NONTAXABLE], A.[INVRATE], A.[EXRATE], 
					A.[NCRATE], A.[CRATE], A.[SNO], A.[CUSTOM], A.[WEIGHT], A.[DRATE], A.[CARTON], A.[INVOICENO], A.[ISSUENO], A.[BC], 
					A.[GENERIC], A.[BATCH], A.[MFGDATE], A.[MANUFACTURER], A.[SERVICETAX], A.[BCODEID],  A.[SALESMANID], 
					A.[PhiscalID], A.[STAMP], ISNULL(A.[ITEMDESC], B.[DESCA])[ITEMDESC], A.[DNID], A.[PROMOTION], A.[LOYALTY], 
					A.[INDDISCOUNT], A.[FLATDISCOUNT], A.[NETAMOUNT], A.[ADDTIONALROW], A.[COSTCENTER], A.[ISVAT], A.[PRODCONDITION], 
					A.[PRODMODE], A.[ITEMTYPE], A.[RECEIVEDTYPE], A.[REMARKS],A.ISSERVICECHARGE,A.SCHEMESAPPLIED,A.PrimaryDiscount,A.SecondaryDiscount,A.LiquiditionDiscount,
                                  A.GSTRATE,A.INDDISCOUNTRATE,A.COMPANYID,A.MRP,A.CRATE,B.DESCA DESCRIPTION, B.Ptype ,B.PTYPE, B.MENUCODE,B.Mcat,B.RATE_A SELLRATEBEFORETAX from {productSourceTable}
                                   A INNER JOIN MENUITEM B ON A.MCODE = B.MCODE
                                   where VCHRNO =@vchrno ";
                var productList = SaveCon.Query<TrnProd>(prodGettingQuery, new { vchrno = refbill }, tran).ToList();
                if (productList.Count() < 0)
                {
                    throw new Exception("Prod list can not be null");
                }

                foreach (var item in productList)
                {
                    item.VCHRNO = Main.VCHRNO;
                    item.COMPANYID = Main.COMPANYID;
                    item.PhiscalID = Main.PhiscalID;
                    item.DIVISION = cnUser.userProfile.userDivision;
                    item.COMPANYID = Main.COMPANYID;
                    item.CHALANNO = Main.CHALANNO;
                    item.VoucherType = VoucherTypeEnum.BranchTransferIn;
                    item.WAREHOUSE = Main.MWAREHOUSE;
                    // Order matters: the quantities are copied to the _IN fields before they are
                    // cleared. For example, RealQty 12 and AltQty 1 become REALQTY_IN 12,
                    // ALTQTY_IN 1, RealQty 0 and AltQty 0.
                    item.REALQTY_IN = item.RealQty;
                    item.ALTQTY_IN = item.AltQty;
                    item.RealQty = 0;
                    item.AltQty = 0;
                }

                return productList;

            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Stamps fiscal id, division, voucher number, warehouse and company from Main onto each
        /// line of prodList, then returns a new list holding realProdList's lines followed by
        /// prodList's. For example, two existing lines and three added lines give five, in that
        /// order. realProdList gains no items, but the line objects are shared, so the stamping
        /// shows wherever prodList's lines are held.
        /// </summary>
        public List<TrnProd> mergeProdList(ObservableCollection<TrnProd> realProdList, List<TrnProd> prodList)
        {

            try
            {
                foreach (var item in prodList)
                {
                    item.PhiscalID = Main.PhiscalID;
                    item.DIVISION = Main.DIVISION;
                    item.VCHRNO = Main.VCHRNO;
                    item.WAREHOUSE = Main.MWAREHOUSE;
                    item.COMPANYID = Main.COMPANYID;
                }
                var mergedProdList = new List<TrnProd>(realProdList);
                mergedProdList.AddRange(prodList);
                return mergedProdList;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Prepares the voucher's lines for saving against batch stock and returns the resulting
        /// list. Lines that already name a batch are checked when the voucher is new, and batchless
        /// stock lines are either given one batch in place or replaced by one line per batch. Lines
        /// given a batch in place are the same objects as in rawProductList, so those changes show
        /// there too.
        /// </summary>
        public List<TrnProd> splitStockAndAssignBatchInEditMode(ObservableCollection<TrnProd> rawProductList,
               IDbConnection SaveCon, IDbTransaction tran, ConnectingUser cnUser)
        {
            try
            {
                // When ISUSEDFORDMS is 1, stock is read from STOCKSUMMARYFORWEBPOS, otherwise from
                // STOCKSUMMARY; the chosen name is built into every stock query below.
                string stockSumaryView = "STOCKSUMMARY";
                if (cnUser.systemsettings.ISUSEDFORDMS == 1)
                {
                    stockSumaryView = "STOCKSUMMARYFORWEBPOS";
                }
                // Stock is read from the header warehouse, else the user's, except that a branch
                // transfer out reads from Main.BILLTO. getWarehouseForExpand makes a similar
                // choice but also covers debit notes and goods returns.
                var warehouse = "";
                if (!string.IsNullOrEmpty(Main.MWAREHOUSE))
                {
                    warehouse = Main.MWAREHOUSE;
                }
                else
                {
                    warehouse = cnUser.userProfile.userWarehouse;
                }
                if (Main.VoucherType == VoucherTypeEnum.BranchTransferOut)
                {
                    warehouse = Main.BILLTO;
                }
                // A new list of the same line references, so lines can be removed and appended
                // without changing rawProductList itself.
                var forStockProductList = new List<TrnProd>(rawProductList);
                // splitProductList collects the per-batch lines created below, and splitSources
                // remembers the lines they replace, so that only those are removed afterwards.
                List<TrnProd> splitProductList = new List<TrnProd>();
                List<TrnProd> splitSources = new List<TrnProd>();
                foreach (var item in forStockProductList)
                {
                    // Only in NEW mode is a line that already names a batch checked against that
                    // batch's stock; purchase challans, NATURETYPE 7 and PTYPE 10 are skipped. For
                    // example, quantity 6 against a batch holding 5 throws.
                    if(Main.Mode?.ToUpper() == "NEW" && !string.IsNullOrEmpty(item.BATCH) && Main.VoucherType != VoucherTypeEnum.Purchase_chalan && item.NATURETYPE != 7  && item.PTYPE != 10)
                    {
                        string stockQuantityChecking = $@"select stock  from {stockSumaryView} where MCODE=@MCODE and BATCH =@BATCH and WAREHOUSE=@WAREHOUSE  and DIVISION=@DIVISION and PhiscalID=@PhiscalID ";
                        var availableStock = SaveCon.ExecuteScalar<decimal>(stockQuantityChecking, new { item.MCODE,item.BATCH, warehouse , DIVISION = cnUser.userProfile.userDivision, cnUser.userProfile.PhiscalYearInfo.PhiscalID }, tran);
                        if (item.Quantity > availableStock)
                        {
                            throw new Exception("Item " + item.ITEMDESC + " Quantity exceed the available stock");
                        }
                    }
                    // Batchless lines, other than NATURETYPE 7 and PTYPE 9 or 10, take their batch
                    // from stock here.
                    if (string.IsNullOrEmpty(item.BATCH) && item.NATURETYPE != 7 && item.PTYPE != 10 && item.PTYPE != 9)
                    {
                        // Optional filters are added as text ending in "and ", so they slot in
                        // ahead of the WAREHOUSE condition, while their values still go in as
                        // parameters.
                        System.Text.StringBuilder multiplePriceConditionAndQuery = new System.Text.StringBuilder();

                        // With batch-wise prices on a branch transfer out, only batches whose sell
                        // rate before tax equals the line's are eligible.
                        if (item.HasMulitplePrice == 1 && Main.VoucherType == VoucherTypeEnum.BranchTransferOut && cnUser.systemsettings.EnableBatchWisePrice == 1)
                        {
                            multiplePriceConditionAndQuery.Append("SELLRATEBEFORETAX=@SELLRATEBEFORETAX and ");
                        }
                        // For a variant billed by a barcode other than its menu code, only stock
                        // under that barcode counts.
                        if (cnUser.systemsettings.GblBarcodeWiseBilling == 1 && item.HASVARIANT == 1 && item.BC != item.MENUCODE)
                        {
                            multiplePriceConditionAndQuery.Append($@" S.BC = @BC and ");
                        }
                        // Batches with positive in-quantity and stock are listed oldest stamp
                        // first, so the steps below use up older batches before newer ones.
                        string stockCheckingQuery = $@"select B.EXPDATE,B.MFGDATE,B.COSTPRICE,B.LANDINGCOST,B.ID, s.STOCK,s.BATCH,s.MCODE,B.SELLRATEBEFORETAX from {stockSumaryView} s
                                                        inner join BATCHPRICE_MASTER B on s.MCODE = B.MCODE and s.BATCH = b.BATCHCODE
                                                        where s.MCODE = @MCODE and {multiplePriceConditionAndQuery}
                                                        WAREHOUSE=@WAREHOUSE  and DIVISION=@DIVISION and PhiscalID=@PhiscalID
                                                        and s.INQTY > 0 and s.stock >0 order by s.STAMP asc";
                        //stock Query and xpdate is  not fetch form stocksumary
                        var splitBatchLookUp = SaveCon.Query<BatchWiseStockForSplit>(stockCheckingQuery, new { item.MCODE, item.BC, item.RATE, item.SELLRATEBEFORETAX, warehouse, DIVISION = cnUser.userProfile.userDivision, cnUser.userProfile.PhiscalYearInfo.PhiscalID }, tran).ToList();
                        // Stock that the voucher's other lines take from a batch is not there for
                        // this line, and a batch they use up is dropped.
                        splitBatchLookUp.ForEach(b => b.STOCK -= forStockProductList.Concat(splitProductList).Where(x => x != item && x.MCODE == b.MCODE && x.BATCH == b.BATCH).Sum(x => x.Quantity));
                        // For example, a batch holding 8 of which another line already takes 5 is
                        // left with 3 for this line, and one holding 5 with 5 taken is removed.
                        splitBatchLookUp.RemoveAll(b => b.STOCK <= 0);
                        // After the adjustment, the first remaining row is the oldest batch still
                        // holding stock of this item.
                        var completeProductInBatch = splitBatchLookUp.Where(x => x.MCODE == item.MCODE).FirstOrDefault();
                        if (completeProductInBatch == null)
                        {
                            throw new Exception("Item" + item.ITEMDESC + "Product is out of Stock");
                        }
                        if (completeProductInBatch.STOCK < 0)
                        {
                            throw new Exception("Negative Stock is Found");
                        }
                        // If the oldest batch covers the whole quantity, the line keeps its shape
                        // and takes that batch's code, dates and id. Purchase challans keep their
                        // own PRATE, and other vouchers take the batch's COSTPRICE. NATURETYPE 1
                        // lines are left without a batch here and are never split below.
                        if (item.Quantity <= completeProductInBatch.STOCK)
                        {
                            if (item.NATURETYPE != 1)
                            {
                                item.BATCH = completeProductInBatch.BATCH;
                                item.EXPDATE = completeProductInBatch.EXPDATE;
                                item.MFGDATE = completeProductInBatch.MFGDATE;
                                item.BATCHID = completeProductInBatch.ID;
                                item.PRATE = Main.VoucherType == VoucherTypeEnum.Purchase_chalan ? item.PRATE : completeProductInBatch.COSTPRICE;
                            }

                        }
                        else if (item.Quantity > completeProductInBatch.STOCK && item.NATURETYPE != 1) // when stock available not sufficient
                        {
                            // The line is recorded so that it can be removed once its split lines
                            // are added.
                            splitSources.Add(item);
                            decimal requiredQty = item.Quantity;
                            decimal sum = 0;
                            // complete ends up as the number of leading batches whose summed stock
                            // first reaches requiredQty. If every batch together falls short, the
                            // line exceeds the stock.
                            int complete = 0;
                            decimal quantityEntered = 0;
                            foreach (var subItem in splitBatchLookUp)
                            {
                                complete++;
                                sum = sum + subItem.STOCK;
                                if (sum >= requiredQty)
                                {
                                    break;
                                }
                            }
                            // For example, needing 10 from batches of 4, 3 and 5 gives sums 4, 7
                            // and 12, so complete is 3; needing 13 from them stops at 12 and
                            // throws.
                            if (sum < requiredQty)
                            {
                                throw new Exception("Item " + item.ITEMDESC + " Quantity exceed the available stock");
                            }
                            int completeProductInBatchCount = complete;
                            // Each of the first complete batches gets a new line copying the
                            // source line's codes, units, rates, voucher fields and guid. It also
                            // takes that batch's code, id, dates, and its LANDINGCOST as PRATE,
                            // whereas the single-batch case uses COSTPRICE.
                            for (int i = 0; i < completeProductInBatchCount; i++)
                            {
                                TrnProd trnpro = new TrnProd();
                                trnpro.BATCH = splitBatchLookUp[i].BATCH;
                                trnpro.BATCHID = splitBatchLookUp[i].ID;
                                // A flat discount (an amount with no rate) is shared equally, so
                                // 30 over three batches gives 10 each; when a rate is set, the
                                // amount is recomputed from that rate further down.
                                trnpro.INDDISCOUNT = item.INDDISCOUNTRATE == 0 && item.INDDISCOUNT > 0 ? item.INDDISCOUNT / completeProductInBatchCount : item.INDDISCOUNT;
                                trnpro.INDDISCOUNTRATE = item.INDDISCOUNTRATE;
                                trnpro.RATE = item.RATE;
                                trnpro.PRATE = splitBatchLookUp[i].LANDINGCOST;
                                trnpro.ALTRATE = item.ALTRATE;
                                trnpro.UNIT = item.UNIT;
                                trnpro.BASEUNIT = item.BASEUNIT;
                                trnpro.ALTUNIT = item.ALTUNIT;
                                trnpro.ITEMDESC = item.ITEMDESC;
                                trnpro.Mcat = item.Mcat;
                                trnpro.MFGDATE = splitBatchLookUp[i].MFGDATE;
                                trnpro.EXPDATE = splitBatchLookUp[i].EXPDATE;
                                trnpro.VCHRNO = item.VCHRNO;
                                trnpro.CHALANNO = item.CHALANNO;
                                trnpro.DIVISION = item.DIVISION;
                                trnpro.MCODE = item.MCODE;
                                trnpro.VoucherType = item.VoucherType;
                                trnpro.PhiscalID = item.PhiscalID;
                                trnpro.STAMP = item.STAMP;
                                //batch level warehouse
                                trnpro.WAREHOUSE = item.WAREHOUSE;
                                trnpro.guid = item.guid;
                                trnpro.COMPANYID = Main.COMPANYID;
                                trnpro.MRP = item.MRP;
                                trnpro.ALTCONFACTOR = item.ALTCONFACTOR;
                                trnpro.BC = item.BC;
                                trnpro.HASVARIANT = item.HASVARIANT;
                                // Each split takes what is still needed, capped at the batch's
                                // stock. Continuing 10 from 4, 3 and 5, the first two take 4 and
                                // 3, leaving 3, and the third takes 3 of its 5. Adding the full
                                // stock to quantityEntered matters only before the last batch,
                                // where the loop ends.
                                var enteredQuantity = requiredQty - quantityEntered;
                                if ((enteredQuantity - splitBatchLookUp[i].STOCK) < 0)
                                {
                                    trnpro.RealQty = enteredQuantity;
                                    trnpro.Quantity = enteredQuantity;
                                    trnpro.AltQty = enteredQuantity;
                                }
                                else
                                {
                                    trnpro.RealQty = splitBatchLookUp[i].STOCK;//available stock
                                    trnpro.Quantity = splitBatchLookUp[i].STOCK;
                                    trnpro.AltQty = splitBatchLookUp[i].STOCK;
                                }
                                quantityEntered += splitBatchLookUp[i].STOCK;
                                // Amounts for each split are recomputed from its own quantity.
                                // ECSRATE, ServiceTaxRate and VATRate are multiplied in as
                                // fractions, while INDDISCOUNTRATE is a percentage divided by 100.
                                trnpro.AMOUNT = (trnpro.RATE * trnpro.Quantity);
                                if (item.HASECSCHARGE == 1 && cnUser.systemsettings.ENABLE_ECS == 1)
                                {
                                    trnpro.ECSAMOUNT = trnpro.AMOUNT * cnUser.systemsettings.ECSRATE;
                                }
                                if(item.INDDISCOUNTRATE > 0 )
                                {
                                    // For example, AMOUNT 200 with ECSAMOUNT 0 and INDDISCOUNTRATE
                                    // 10 gives an INDDISCOUNT of 20.
                                    trnpro.INDDISCOUNT = (trnpro.AMOUNT + trnpro.ECSAMOUNT) * trnpro.INDDISCOUNTRATE / 100;
                                }

                                trnpro.DISCOUNT = trnpro.INDDISCOUNT;
                                //split Tax Calculation Added
                                if (item.SERVICETAX == 1 && cnUser.systemsettings.GblEnableServiceCharge == 1)
                                {
                                    // Service tax is charged on the amount after discount, without
                                    // the ECS amount.
                                    trnpro.SERVICETAX = (trnpro.AMOUNT - trnpro.DISCOUNT) * cnUser.systemsettings.ServiceTaxRate;
                                }
                                // VAT is figured on amount plus ECS less discount plus service
                                // tax, and is kept only for VAT items; other items put that base
                                // in NONTAXABLE with VAT 0. For example, a base of 180 at VATRate
                                // 0.1 gives a VAT item TAXABLE 180, VAT 18 and NETAMOUNT 198.
                                var VAT = (trnpro.AMOUNT + trnpro.ECSAMOUNT - trnpro.DISCOUNT + trnpro.SERVICETAX) * cnUser.systemsettings.VATRate;
                                if (item.ISVAT == 1)
                                {
                                    trnpro.TAXABLE = trnpro.AMOUNT + trnpro.ECSAMOUNT - trnpro.DISCOUNT + trnpro.SERVICETAX;
                                    trnpro.VAT = VAT;
                                }
                                else
                                {
                                    trnpro.TAXABLE = 0;
                                    trnpro.VAT = 0;
                                    trnpro.NONTAXABLE = trnpro.AMOUNT + trnpro.ECSAMOUNT - trnpro.DISCOUNT + trnpro.SERVICETAX;
                                }
                                // SERVICETAX is already included in TAXABLE or NONTAXABLE, so
                                // NETAMOUNT is the base plus VAT.
                                trnpro.NETAMOUNT = trnpro.TAXABLE + trnpro.NONTAXABLE + trnpro.VAT;
                                splitProductList.Add(trnpro);
                            }

                        }
                    }
                }
                string batch_Not_Found = string.Empty;
                if (splitProductList.Count > 0)
                {
                    // Split lines are grouped by code, rate, variant flag and barcode, so each
                    // distinct combination clears its source lines once.
                    var distinctProds = splitProductList.GroupBy(x => new { x.MCODE, x.RATE, x.HASVARIANT, x.BC}).Select(x => new TrnProd() { MCODE = x.Key.MCODE, HASVARIANT = x.Key.HASVARIANT, RATE = x.Key.RATE, BC = x.Key.BC } );
                    if (distinctProds.Count() > 0)
                    {
                        foreach (var item in distinctProds)
                        {
                            if (item.RowMode != "EDIT")
                            {
                                if (item.HASVARIANT == 1)
                                {
                                    // The original lines with the same MCODE and RATE (and BC for
                                    // variants) that were split are removed. Their split lines are
                                    // appended afterwards.
                                    forStockProductList.RemoveAll(x => x.MCODE == item.MCODE && x.RATE == item.RATE && x.BC == item.BC && splitSources.Contains(x));
                                }
                                else
                                {
                                    forStockProductList.RemoveAll(x => x.MCODE == item.MCODE && x.RATE == item.RATE && splitSources.Contains(x));
                                }
                            }
                        }
                    }
                    // The split lines go at the end of the list, after the lines that were kept,
                    // in the order they were created.
                    forStockProductList.AddRange(splitProductList);
                }

                // The result holds the kept lines, some given a batch in place, followed by any
                // split lines; with no split it holds the same lines as rawProductList.
                return forStockProductList;
            }

            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This builds a literal IN list with quotes doubled. For example, the codes A and O'K give
        /// "MCODE IN('A','O''K')". Its callers do not pass an empty list.
        /// </summary>
        public string prepareWhereCondition(ObservableCollection<TrnProd> prodList, string whereKey)
        {
            System.Text.StringBuilder where = new System.Text.StringBuilder();
            where.Append($"{whereKey} IN(");
            // Any whereKey other than exactly BATCH takes the MCODE, so "s.MCODE" also lists
            // codes, and a null value adds an empty quoted string.
            foreach (var item in prodList)
            {
                where.Append("'");
                where.Append((whereKey == "BATCH" ? item.BATCH : item.MCODE)?.Replace("'", "''"));
                where.Append("',");
            }
            where.Remove(where.Length - 1, 1);
            where.Append(")");
            return where.ToString();
        }

        /// <summary>
        /// Checks with one query that every line already naming a batch, other than NATURETYPE 7
        /// and PTYPE 10, fits within that batch's stock in the given view and warehouse. It throws
        /// on the first line that does not.
        /// </summary>
        public void checkBatchSeletedItemStock(ObservableCollection<TrnProd> prodList, string stocksumaryViewName,string warehouse, ConnectingUser cnUser, IDbConnection SaveCon, IDbTransaction tran)
        {
            ObservableCollection<TrnProd> batchWiseProdList = new ObservableCollection<TrnProd>(prodList.Where(x => !string.IsNullOrEmpty(x.BATCH) && x.NATURETYPE != 7 && x.PTYPE != 10));
            // With no batched line there is nothing to check, and the IN lists would be empty.
            if (batchWiseProdList.Count == 0) return;
            // The code and batch IN lists are independent, so rows may come back for pairs not on
            // the voucher; the loop below matches each line by its exact code and batch pair.
            string stockQuantityChecking = $@"select STOCK,MCODE,BATCH  from {stocksumaryViewName} where  {prepareWhereCondition(batchWiseProdList, "MCODE")} and {prepareWhereCondition(batchWiseProdList, "BATCH")} and WAREHOUSE=@WAREHOUSE  and DIVISION=@DIVISION and PhiscalID=@PhiscalID ";
            var availableStock = SaveCon.Query<BatchSelect>(stockQuantityChecking, new { warehouse , DIVISION = cnUser.userProfile.userDivision, cnUser.userProfile.PhiscalYearInfo.PhiscalID }, tran).ToList();
            foreach (var item in batchWiseProdList)
            {
                // A code and batch pair with no stock row has no stock.
                if (item.Quantity > (availableStock.Where(x => x.MCODE == item.MCODE && x.BATCH == item.BATCH).FirstOrDefault()?.STOCK ?? 0))
                {
                    throw new Exception("Item" + item.ITEMDESC + "Quantity exceed the available stock");
                }
            }
        }

        /// <summary>
        /// Reads in one query every batch with positive in-quantity and stock for the codes of all
        /// batchless lines, oldest stamp first. The rows carry barcode, SELLRATEBEFORETAX and
        /// LANDINGCOST, the fields getParticularItemWiseStock filters on.
        /// </summary>
        public List<BatchWiseStockForSplit> getProdListAllItemStockAtOnce(ObservableCollection<TrnProd> prodList, string stocksumaryViewName, string warehouse, ConnectingUser cnUser, IDbConnection SaveCon, IDbTransaction tran)
        {
            // Only lines without a batch are included: they are the ones that take a batch from
            // this stock.
            ObservableCollection<TrnProd> batchWiseProdList = new ObservableCollection<TrnProd>(prodList.Where(x => string.IsNullOrEmpty(x.BATCH) && x.NATURETYPE != 7  && x.PTYPE != 10));
            // With no such line there is no stock to read, and the IN list would be empty.
            if (batchWiseProdList.Count == 0) return new List<BatchWiseStockForSplit>();
            string stockCheckingQuery = $@"select B.EXPDATE,B.MFGDATE,B.COSTPRICE,B.LANDINGCOST,B.ID,S.BC, s.STOCK,s.BATCH,s.MCODE,B.SELLRATEBEFORETAX from {stocksumaryViewName} s
                                                        inner join BATCHPRICE_MASTER B on s.MCODE = B.MCODE and s.BATCH = b.BATCHCODE
                                                        where {prepareWhereCondition(batchWiseProdList, "s.MCODE")} and
                                                        WAREHOUSE=@WAREHOUSE  and DIVISION=@DIVISION and PhiscalID=@PhiscalID
                                                        and s.INQTY > 0 and s.stock >0 order by s.STAMP asc";
            //stock Query and xpdate is  not fetch form stocksumary
            return SaveCon.Query<BatchWiseStockForSplit>(stockCheckingQuery, new { warehouse , DIVISION = cnUser.userProfile.userDivision, cnUser.userProfile.PhiscalYearInfo.PhiscalID }, tran).ToList();
        }

        /// <summary>
        /// Narrows a batch stock list to the batches one line may use. Each filter builds a new
        /// list, so the caller's list is not changed, and when no filter applies the same list is
        /// returned.
        /// </summary>
        public List<BatchWiseStockForSplit> getParticularItemWiseStock(List<BatchWiseStockForSplit> batchWiseStockList, TrnProd prodObj, string warehouse, ConnectingUser cnUser)
        {
            if (prodObj.HasMulitplePrice == 1)
            {
                // For purchases and openings with batch-wise prices on and net amount edit off, a
                // batch matches when its SELLRATEBEFORETAX equals the line's RATE.
                if (Main.VoucherType == VoucherTypeEnum.Purchase || Main.VoucherType == VoucherTypeEnum.Opening)
                {
                    if (cnUser.systemsettings.ENABLE_NETAMOUNT_EDIT == 0 && cnUser.systemsettings.EnableBatchWisePrice == 1)
                    {
                        batchWiseStockList = batchWiseStockList.Where(x => x.SELLRATEBEFORETAX == prodObj.RATE).ToList();
                    }
                }
            }
            if (prodObj.HasMulitplePrice == 1)
            {
                // && binds tighter than ||, so the selfbilling test applies only to purchases;
                // branch transfers out and sales match on LANDINGCOST whatever the invoice type. A
                // self-billing purchase can pass both this filter and the one above.
                if (Main.VoucherType == VoucherTypeEnum.BranchTransferOut || Main.VoucherType == VoucherTypeEnum.Sales
                     || Main.VoucherType == VoucherTypeEnum.Purchase && Main.INVOICETYPE?.ToLower() == "selfbilling")
                {
                    batchWiseStockList = batchWiseStockList.Where(x => x.LANDINGCOST == prodObj.RATE).ToList();
                }
            }
            // barcode wise batch split
            if (cnUser.systemsettings.GblBarcodeWiseBilling == 1 && prodObj.HASVARIANT == 1 && prodObj.BC != prodObj.MENUCODE)
            {
                // Same barcode rule as in the split query: it applies only to variants whose
                // barcode differs from the menu code.
                batchWiseStockList = batchWiseStockList.Where(x => x.BC == prodObj.BC).ToList();
            }
            return batchWiseStockList;
        }

        /// <summary>
        /// Picks the warehouse that stock is read from, always replacing the warehouse passed in.
        /// The header warehouse, else the user's, is the base. Branch transfers out and debit notes
        /// use Main.BILLTO, and goods returns use the user's warehouse even when the header names
        /// one.
        /// </summary>
        public string getWarehouseForExpand(string warehouse,  ConnectingUser cnUser)
        {
            if (!string.IsNullOrEmpty(Main.MWAREHOUSE))
            {
                warehouse = Main.MWAREHOUSE;
            }
            else
            {
                warehouse = cnUser.userProfile.userWarehouse;
            }
            if (Main.VoucherType == VoucherTypeEnum.BranchTransferOut || Main.VoucherType == VoucherTypeEnum.DebitNote)
            {
                warehouse = Main.BILLTO;
            }
            if (Main.VoucherType == VoucherTypeEnum.GoodsReturn) // warehouse assigned based on user
            {
                warehouse = cnUser.userProfile.userWarehouse;
            }
            return warehouse;
        }

    }
}
