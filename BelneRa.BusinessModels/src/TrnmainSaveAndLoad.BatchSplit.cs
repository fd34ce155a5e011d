/*
 * Turns a voucher's product lines into lines tied to stock batches, and spreads a line over
 * several batches when its first batch cannot cover the quantity. There are two entry points.
 * splitStockAndAssignBatchV2 groups the lines, loads stock for every item in one call, and builds
 * a new list out of clones of the raw lines. splitStockAndAssignBatch queries stock line by line
 * with Dapper inside the caller's transaction, then either writes batch fields onto the line or
 * replaces it with new per-batch lines whose amounts are recomputed. Both read Main (mode, voucher
 * type, warehouse) and cnUser settings, and both throw Exception when stock is missing, negative
 * or short.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Models;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// Builds and returns a new list; the lines added are Clone results of raw lines. The order
        /// of steps is: an optional check of the user's selected batches, then grouping, one bulk
        /// stock load, and the per-group expansion. ExpandProdDetails, AssignBatchInfo and
        /// AssignBatchQty hold the same kind of per-item steps.
        /// </summary>
        public List<TrnProd> splitStockAndAssignBatchV2(ObservableCollection<TrnProd> rawProductList,
            IDbConnection SaveCon, IDbTransaction tran, ConnectingUser cnUser)
        {
            try
            {
                var _stockTableName = "STOCKSUMMARY";
                // The stock table name is chosen only by the ISUSEDFORDMS setting and is passed on
                // to the stock helpers.
                if (cnUser.systemsettings.ISUSEDFORDMS == 1) _stockTableName = "STOCKSUMMARYFORWEBPOS";


                string _stockWarehouse = "";
                // The warehouse for the stock lookups is resolved from Main.MWAREHOUSE by
                // getWarehouseForExpand.
                _stockWarehouse = getWarehouseForExpand(Main.MWAREHOUSE, cnUser);


                // checkBatchSeletedItemStock runs on the raw lines before any splitting, and only
                // when Main.Mode is NEW in any letter case; in other modes this step is skipped.
                if (Main.Mode?.ToUpper() == "NEW")
                    checkBatchSeletedItemStock(rawProductList, _stockTableName, _stockWarehouse, cnUser, SaveCon, tran);

                // A List snapshot of the raw lines; this method only reads it, and every new line
                // goes to finalProdList.
                List<TrnProd> productList = new List<TrnProd>(rawProductList);
                List<TrnProd> finalProdList = new List<TrnProd>();

                // Grouped by code, barcode, rate and batch with summed quantity. The group rows
                // also carry NATURETYPE, PTYPE, PRATE and ITEMDESC from the first line of each
                // group.
                var productsWithBatches = productList.GroupBy(x => new { x.MCODE, x.BC, x.RATE, x.BATCH })
                    .Select(x => new TrnProd { MCODE = x.Key.MCODE, BC = x.Key.BC, RATE = x.Key.RATE, BATCH = x.Key.BATCH, NATURETYPE = x.First().NATURETYPE, PTYPE = x.First().PTYPE, PRATE = x.First().PRATE, ITEMDESC = x.First().ITEMDESC, Quantity = x.Sum(y => y.Quantity) }).ToList();

                // Same grouping without barcode. Items handled in the loop above are skipped
                // here, so the same code does not add lines to the final list twice.
                var productWithoutBatches = productList.GroupBy(x => new { x.MCODE, x.RATE })
                    .Select(x => new TrnProd { MCODE = x.Key.MCODE, RATE = x.Key.RATE, Quantity = x.Sum(y => y.Quantity) }).ToList();

                // Stock rows for all raw items are fetched once. Each group below filters them by
                // MCODE, so no query is made per line.
                var prodStockResult = getProdListAllItemStockAtOnce(rawProductList, _stockTableName, _stockWarehouse, cnUser, SaveCon, tran);

                foreach (TrnProd item in productsWithBatches)
                {
                    // A group that already has a batch is passed through. The clone is the first
                    // raw line with that code and batch, so it keeps that line's own quantity and
                    // values, not the group's summed quantity.
                    if (!string.IsNullOrEmpty(item.BATCH))
                    {
                        var userSpeclis = (TrnProd)productList.FirstOrDefault(x => x.MCODE == item.MCODE && x.BATCH == item.BATCH)
                            .Clone();

                        finalProdList.Add(userSpeclis);
                    }

                    // Batch-less lines are expanded only when NATURETYPE is not 7 and PTYPE is not
                    // 9 or 10. Any other batch-less group adds no line to the final list.
                    if (string.IsNullOrEmpty(item.BATCH) && item.NATURETYPE != 7 && item.PTYPE != 10 && item.PTYPE != 9)
                    {
                        // getParticularItemWiseStock receives only the stock rows of this code,
                        // together with the grouped item and the warehouse.
                        var itemWiseStock = getParticularItemWiseStock(prodStockResult
                                .Where(x => x.MCODE == item.MCODE).ToList()
                            , item, _stockWarehouse, cnUser);

                        // Only the first row returned for the code is compared with the group's
                        // quantity.
                        BatchWiseStockForSplit sumOfStock = itemWiseStock.Where(x => x.MCODE == item.MCODE)
                            .FirstOrDefault();

                        // No stock row for the code stops the whole expansion with an exception.
                        if (sumOfStock == null)
                            throw new Exception("Item" + item.ITEMDESC + "Product is out of Stock");
                        if (sumOfStock.STOCK < 0)
                            throw new Exception("Negative Stock is Found");
                        // If the first row covers the summed quantity, one clone carries that
                        // row's batch and the full group quantity. NATURETYPE 1 groups add nothing
                        // in either branch.
                        if (item.Quantity <= sumOfStock.STOCK)
                        {
                            if (item.NATURETYPE != 1)
                            {
                                // The clone comes from the first raw line with this code, barcode
                                // and rate and no batch, and takes the group's summed quantity.
                                var clonedProd = (TrnProd)productList.FirstOrDefault(x => x.MCODE == item.MCODE && x.BC == item.BC && x.RATE == item.RATE && string.IsNullOrEmpty(x.BATCH))
                                    .Clone();
                                AssignBatchInfo(clonedProd, sumOfStock);
                                AssignBatchQty(clonedProd, item.Quantity);
                                // Sales returns keep the group's PRATE, taken from its first raw
                                // line; other voucher types take the batch cost price.
                                clonedProd.PRATE = Main.VoucherType == VoucherTypeEnum.SalseReturn
                                    ? item.PRATE
                                    : sumOfStock.COSTPRICE;
                                finalProdList.Add(clonedProd);
                            }
                        }
                        else if (item.Quantity > sumOfStock.STOCK && item.NATURETYPE != 1)
                        {
                            // Batches are taken in the order getParticularItemWiseStock returns
                            // them. Example: a quantity of 10 over batches of 4, 3 and 6 gives
                            // lines of 4, 3 and 3, because the third line takes min(6, 10 - 7).
                            foreach (BatchWiseStockForSplit eachBatch in itemWiseStock)
                            {
                                // The running total is recomputed from finalProdList on each pass,
                                // so it also counts lines already added for this code by earlier
                                // groups.
                                decimal currentqty = finalProdList.Where(x => x.MCODE == item.MCODE)
                                    .Sum(x => x.Quantity);

                                // Once the code's total reaches the quantity, the remaining
                                // batches add nothing.
                                if (item.Quantity > currentqty)
                                {
                                    // The clone comes from the first raw line with this code,
                                    // whatever its barcode, rate or batch.
                                    var clonedProd = (TrnProd)productList.FirstOrDefault(x => x.MCODE == item.MCODE)
                                        .Clone();
                                    AssignBatchInfo(clonedProd, eachBatch);
                                    clonedProd.PRATE = Main.VoucherType == VoucherTypeEnum.SalseReturn
                                        ? item.PRATE
                                        : eachBatch.COSTPRICE;
                                    // Each split line gets the batch details of the batch being
                                    // iterated, and takes its stock up to the quantity still
                                    // needed.
                                    AssignBatchQty(clonedProd, Math.Min(eachBatch.STOCK, item.Quantity - currentqty));
                                    finalProdList.Add(clonedProd);
                                }
                            }
                            // After all batches are used, a total still below the quantity means
                            // the stock is short, and an exception is thrown.
                            if (finalProdList.Where(x => x.MCODE == item.MCODE).Sum(x => x.Quantity) < item.Quantity)
                                throw new Exception("Item" + item.ITEMDESC + "Quantity exceed the available stock");
                        }
                    }
                }

                foreach (TrnProd item in productWithoutBatches)
                {
                    if (productsWithBatches.Any(x => x.MCODE == item.MCODE && x.RATE == item.RATE))
                        continue;
                    if (!string.IsNullOrEmpty(item.BATCH))
                    {
                        var userSpeclis = (TrnProd)productList.FirstOrDefault(x => x.MCODE == item.MCODE && x.BATCH == item.BATCH)
                            .Clone();

                        finalProdList.Add(userSpeclis);
                    }

                    if (string.IsNullOrEmpty(item.BATCH) && item.NATURETYPE != 7 && item.PTYPE != 10 && item.PTYPE != 9)
                    {
                        var itemWiseStock = getParticularItemWiseStock(prodStockResult
                            .Where(x => x.MCODE == item.MCODE).ToList(), item, _stockWarehouse, cnUser);

                        BatchWiseStockForSplit sumOfStock = itemWiseStock.Where(x => x.MCODE == item.MCODE)
                            .FirstOrDefault();

                        if (sumOfStock == null)
                            throw new Exception("Item" + item.ITEMDESC + "Product is out of Stock");
                        if (sumOfStock.STOCK < 0)
                            throw new Exception("Negative Stock is Found");
                        if (item.Quantity <= sumOfStock.STOCK)
                        {
                            if (item.NATURETYPE != 1)
                            {
                                var clonedProd = (TrnProd)productList.FirstOrDefault(x => x.MCODE == item.MCODE)
                                    .Clone();
                                AssignBatchInfo(clonedProd, sumOfStock);
                                clonedProd.PRATE = Main.VoucherType == VoucherTypeEnum.SalseReturn
                                    ? item.PRATE
                                    : sumOfStock.COSTPRICE;
                                finalProdList.Add(clonedProd);
                            }
                        }
                        else if (item.Quantity > sumOfStock.STOCK && item.NATURETYPE != 1)
                        {
                            foreach (BatchWiseStockForSplit eachBatch in itemWiseStock)
                            {
                                decimal currentqty = finalProdList.Where(x => x.MCODE == item.MCODE)
                                    .Sum(x => x.Quantity);

                                if (item.Quantity <= currentqty)
                                {
                                    var clonedProd = (TrnProd)productList.FirstOrDefault(x => x.MCODE == item.MCODE)
                                        .Clone();
                                    AssignBatchInfo(clonedProd, sumOfStock);
                                    clonedProd.PRATE = Main.VoucherType == VoucherTypeEnum.SalseReturn
                                        ? item.PRATE
                                        : sumOfStock.COSTPRICE;
                                    AssignBatchQty(clonedProd, eachBatch.STOCK);
                                    SplitAmountFigures(clonedProd, eachBatch.STOCK / item.Quantity);
                                    finalProdList.Add(clonedProd);
                                }
                            }
                        }
                    }
                }

                return finalProdList;
            }
            catch (Exception)
            {
                // throw; rethrows the same exception with its stack trace unchanged, so callers
                // get the messages raised above.
                throw;
            }
        }

        /// <summary>
        /// Scales the discount, loyalty, promotion, amount, tax and net fields by Factor; for
        /// example, a Factor of 0.25 turns an AMOUNT of 200 into 50. Quantities and ECSAMOUNT are
        /// left as they are.
        /// </summary>
        private void SplitAmountFigures(TrnProd p, decimal Factor)
        {
            p.DISCOUNT = p.DISCOUNT * Factor;
            p.FLATDISCOUNT = p.FLATDISCOUNT * Factor;
            p.INDDISCOUNT = p.INDDISCOUNT * Factor;
            p.LOYALTY = p.LOYALTY * Factor;
            p.PROMOTION = p.PROMOTION * Factor;
            p.AMOUNT = p.AMOUNT * Factor;
            p.NETAMOUNT = p.NETAMOUNT * Factor;
            p.NONTAXABLE = p.NONTAXABLE * Factor;
            p.TAXABLE = p.TAXABLE * Factor;
            p.SERVICETAX = p.SERVICETAX * Factor;
            p.VAT = p.VAT * Factor;
        }


        /// <summary>
        /// Runs the batch expansion for a single item and appends to the caller's finalProdList.
        /// The caller supplies the raw lines, the stock rows and the warehouse. In the branch where
        /// the first row covers the quantity, AssignBatchQty is not called, so the clone keeps its
        /// source line's quantity.
        /// </summary>
        public void ExpandProdDetails(List<TrnProd> finalProdList, TrnProd item, List<TrnProd> productList,
            List<BatchWiseStockForSplit> prodStockResult, ConnectingUser cnUser, string warehouse)
        {
            // An item that already has a batch is passed through as a clone of the first raw line
            // with the same code and batch.
            if (!string.IsNullOrEmpty(item.BATCH))
            {
                var userSpeclis = (TrnProd)productList.FirstOrDefault(x => x.MCODE == item.MCODE && x.BATCH == item.BATCH)
                    .Clone();

                finalProdList.Add(userSpeclis);
            }

            // Only batch-less items whose NATURETYPE is not 7 and whose PTYPE is not 9 or 10 are
            // expanded.
            if (string.IsNullOrEmpty(item.BATCH) && item.NATURETYPE != 7 && item.PTYPE != 10 && item.PTYPE != 9)
            {
                var itemWiseStock = getParticularItemWiseStock(prodStockResult
                        .Where(x => x.MCODE == item.MCODE).ToList()
                    , item, warehouse, cnUser);

                // The first stock row for the code decides whether one line is enough.
                BatchWiseStockForSplit sumOfStock = itemWiseStock.Where(x => x.MCODE == item.MCODE)
                    .FirstOrDefault();

                if (sumOfStock == null)
                    throw new Exception("Item" + item.ITEMDESC + "Product is out of Stock");
                if (sumOfStock.STOCK < 0)
                    throw new Exception("Negative Stock is Found");
                if (item.Quantity <= sumOfStock.STOCK)
                {
                    if (item.NATURETYPE != 1)
                    {
                        // The clone comes from the first raw line with this code, whatever its
                        // barcode or rate.
                        var clonedProd = (TrnProd)productList.FirstOrDefault(x => x.MCODE == item.MCODE)
                            .Clone();
                        AssignBatchInfo(clonedProd, sumOfStock);
                        clonedProd.PRATE = Main.VoucherType == VoucherTypeEnum.SalseReturn
                            ? item.PRATE
                            : sumOfStock.COSTPRICE;
                        finalProdList.Add(clonedProd);
                    }
                }
                else if (item.Quantity > sumOfStock.STOCK && item.NATURETYPE != 1)
                {
                    // Batches are filled in the order returned. Each line takes the smaller of the
                    // batch stock and the quantity still missing for the code in finalProdList.
                    foreach (BatchWiseStockForSplit eachBatch in itemWiseStock)
                    {
                        decimal currentqty = finalProdList.Where(x => x.MCODE == item.MCODE)
                            .Sum(x => x.Quantity);

                        if (item.Quantity > currentqty)
                        {
                            var clonedProd = (TrnProd)productList.FirstOrDefault(x => x.MCODE == item.MCODE)
                                .Clone();

                            AssignBatchInfo(clonedProd, eachBatch);
                            clonedProd.PRATE = Main.VoucherType == VoucherTypeEnum.SalseReturn
                                ? item.PRATE
                                : eachBatch.COSTPRICE;
                            AssignBatchQty(clonedProd, Math.Min(eachBatch.STOCK, item.Quantity - currentqty));
                            finalProdList.Add(clonedProd);
                        }
                    }
                    // After the batches are used, a shortfall for the code throws.
                    if (finalProdList.Where(x => x.MCODE == item.MCODE).Sum(x => x.Quantity) < item.Quantity)
                        throw new Exception("Item" + item.ITEMDESC + "Quantity exceed the available stock");
                }
            }
        }


        /// <summary>
        /// Copies the batch code, the two dates and the stock row's ID (as BATCHID) onto the line;
        /// quantities and prices are left unchanged.
        /// </summary>
        public void AssignBatchInfo(TrnProd p, BatchWiseStockForSplit batchInfo)
        {
            p.BATCH = batchInfo.BATCH;
            p.EXPDATE = batchInfo.EXPDATE;
            p.MFGDATE = batchInfo.MFGDATE;
            p.BATCHID = batchInfo.ID;
        }

        /// <summary>
        /// Sets the real, main and alternate quantities to the same value, with no conversion
        /// through ALTCONFACTOR.
        /// </summary>
        public void AssignBatchQty(TrnProd p, decimal Qty)
        {
            p.RealQty = Qty;
            p.Quantity = Qty;
            p.AltQty = Qty;
        }

        /// <summary>
        /// Works line by line and changes lines in place. The list copy shares its TrnProd objects
        /// with rawProductList, so batch fields written on a line are also seen through the
        /// caller's collection. Lines that need several batches are replaced by new lines, which
        /// are appended at the end of the returned list.
        /// </summary>
        public List<TrnProd> splitStockAndAssignBatch(ObservableCollection<TrnProd> rawProductList,
            IDbConnection SaveCon, IDbTransaction tran, ConnectingUser cnUser)
        {
            try
            {
                var _stockTableName = "STOCKSUMMARY";
                if (cnUser.systemsettings.ISUSEDFORDMS == 1) _stockTableName = "STOCKSUMMARYFORWEBPOS";

                string _stockWarehouse = "";
                // Default warehouse: Main.MWAREHOUSE when it is set, otherwise the user's
                // warehouse. Purchase and opening stock use BILLTO instead, and stock transfer
                // uses the user's warehouse.
                if (!string.IsNullOrEmpty(Main.MWAREHOUSE))
                    _stockWarehouse = Main.MWAREHOUSE;
                else
                    _stockWarehouse = cnUser.userProfile.userWarehouse;

                if (Main.VoucherType == VoucherTypeEnum.Purchase || Main.VoucherType == VoucherTypeEnum.OpeningStock)
                    _stockWarehouse = Main.BILLTO;
                if (Main.VoucherType == VoucherTypeEnum.StockTransfer)
                    _stockWarehouse = cnUser.userProfile.userWarehouse;

                List<TrnProd> productList = new List<TrnProd>(rawProductList);
                List<TrnProd> finalProdList = new List<TrnProd>();
                // Holds the raw lines that were split. Only these are removed from the result near
                // the end, so lines that were only checked or assigned stay.
                List<TrnProd> splitSources = new List<TrnProd>();

                foreach (TrnProd item in productList)
                {
                    // In NEW or EDIT mode, some voucher types pick the warehouse per line. The
                    // value is not reset between lines, but each branch below assigns it on every
                    // line it applies to.
                    if (Main.Mode?.ToUpper() == "NEW" || Main.Mode?.ToUpper() == "EDIT")
                    {
                        if (Main.VoucherType == VoucherTypeEnum.OtherSalesChallan)
                        {
                            // Lines with free quantity take stock from a fixed free-goods
                            // warehouse name; other lines use the header or user warehouse.
                            if (item.FREEQTY > 0)
                                _stockWarehouse = "DN FreeWarehouse";
                            else if (!string.IsNullOrEmpty(Main.MWAREHOUSE))
                                _stockWarehouse = Main.MWAREHOUSE;
                            else
                                _stockWarehouse = cnUser.userProfile.userWarehouse;
                        }

                        if (Main.VoucherType == VoucherTypeEnum.StockTransfer ||
                            Main.VoucherType == VoucherTypeEnum.SalseChallan)
                        {
                            if (item.FREEQTY > 0)
                                _stockWarehouse = "Free Warehouse";
                            else if (Main.VoucherType == VoucherTypeEnum.StockTransfer)
                                _stockWarehouse = "Main Warehouse";
                            else if (Main.VoucherType == VoucherTypeEnum.SalseChallan &&
                                     Main.INVOICETYPE == "INVBASEPERFORMA")
                                _stockWarehouse = "Proforma Warehouse";
                            else
                                _stockWarehouse = cnUser.userProfile.userWarehouse;
                        }
                    }

                    // && binds tighter than ||, so the check runs when either DMS flag is 0 and
                    // the line has a batch, or when either DMS flag is 1. Sales returns and lines
                    // with NATURETYPE 7 or PTYPE 10 are never checked.
                    if ((cnUser.systemsettings.IsCalnevioDMS == 0 || cnUser.systemsettings.IsNordeTorDMS == 0) &&
                            !string.IsNullOrEmpty(item.BATCH) ||
                        (cnUser.systemsettings.IsCalnevioDMS == 1 || cnUser.systemsettings.IsNordeTorDMS == 1))
                        if (Main.VoucherType != VoucherTypeEnum.SalseReturn && item.NATURETYPE != 7 && item.PTYPE != 10)
                        {
                            string query = string.Empty;
                            string batchContn = string.Empty;
                            // The batch filter is added to the DMS query only when the line
                            // carries a batch; without one, the stock of all batches of the code
                            // is summed.
                            if (!string.IsNullOrEmpty(item.BATCH)) batchContn = "and BATCH =@BATCH";
                            // The DMS query sums stock by code, warehouse, division and fiscal ID.
                            // The other query also needs the exact BATCH and BATCHID of the line.
                            if (cnUser.systemsettings.IsCalnevioDMS == 1 ||
                                cnUser.systemsettings.IsNordeTorDMS == 1)
                                query =
                                    "select SUM(STOCK)STOCK  from " + _stockTableName +
                                    " where MCODE=@MCODE and WAREHOUSE=@WAREHOUSE  and DIVISION=@DIVISION and PhiscalID=@PhiscalID " +
                                    batchContn;
                            else
                                query =
                                    "select SUM(STOCK)STOCK  from " + _stockTableName +
                                    " where MCODE=@MCODE and BATCH =@BATCH and WAREHOUSE=@WAREHOUSE  and DIVISION=@DIVISION and PhiscalID=@PhiscalID and BATCHID=@BATCHID";


                            // Runs on the caller's connection and transaction, so it sees
                            // uncommitted rows of the same save.
                            decimal itemStock = SaveCon.ExecuteScalar<decimal>(query, new
                            {
                                MCODE = item.MCODE,
                                BATCH = item.BATCH,
                                WAREHOUSE = _stockWarehouse,
                                DIVISION = cnUser.userProfile.userDivision,
                                PhiscalID = cnUser.userProfile.PhiscalYearInfo.PhiscalID,
                                BATCHID = item.BATCHID
                            }, tran);
                            // The line's quantity must not exceed the summed stock, or the save
                            // stops with an exception.
                            if (item.Quantity > itemStock)
                                throw new Exception("Item" + item.ITEMDESC + "Quantity exceed the available stock");
                        }

                    // Batch assignment and splitting happen only under either DMS flag; otherwise
                    // the lines keep the batches they came with.
                    if (cnUser.systemsettings.IsCalnevioDMS == 1 || cnUser.systemsettings.IsNordeTorDMS == 1)
                        if (item.NATURETYPE != 7 && item.PTYPE != 10 && item.PTYPE != 9)
                        {
                            // Each condition ends in "and " so that it can sit just before the
                            // WAREHOUSE condition of the query below; when it is empty, the WHERE
                            // goes straight from MCODE to WAREHOUSE.
                            StringBuilder rateContn = new StringBuilder();
                            if (item.HasMulitplePrice == 1)
                            {
                                if (Main.VoucherType == VoucherTypeEnum.SalseChallan ||
                                    Main.VoucherType == VoucherTypeEnum.Sales)
                                    if (cnUser.systemsettings.ENABLE_NETAMOUNT_EDIT == 0)
                                    {
                                        if (cnUser.systemsettings.EnableBatchWisePrice == 1)
                                            rateContn.Append(" b.SELLRATEBEFORETAX =@RATE and ");
                                        if (cnUser.systemsettings.IsCalnevioDMS == 1 ||
                                            cnUser.systemsettings.IsNordeTorDMS == 1)
                                            rateContn.Append(" b.SELLRATEBEFORETAX =@RATE and ");
                                    }
                            }

                            // && binds tighter than ||, so the self-billing test applies only to
                            // sales challans. For these vouchers, batches are matched on landing
                            // cost rounded to two places.
                            if (item.HasMulitplePrice == 1)
                                if (Main.VoucherType == VoucherTypeEnum.PurchaseReturn ||
                                    Main.VoucherType == VoucherTypeEnum.Purchase ||
                                    Main.VoucherType == VoucherTypeEnum.SalseChallan &&
                                    Main.INVOICETYPE?.ToLower() == "selfbilling")
                                    rateContn.Append(" round(LANDINGCOST,2,1)  = round(@RATE,2,1)  and ");

                            // The barcode filter is added only for variant items whose barcode
                            // differs from MENUCODE.
                            if (cnUser.systemsettings.GblBarcodeWiseBilling == 1 && item.HASVARIANT == 1 &&
                                item.BC != item.MENUCODE) rateContn.Append(" S.BC = @BC and ");

                            // Joins stock to batch prices on code and batch, keeps rows with
                            // positive in-quantity and stock, and orders them oldest STAMP first,
                            // so batches are used first in, first out.
                            var query = $@"select B.EXPDATE,B.MFGDATE,B.COSTPRICE,B.LANDINGCOST,B.ID, s.STOCK,s.BATCH,s.MCODE,B.SELLRATEBEFORETAX from {_stockTableName} s
                                                        inner join BATCHPRICE_MASTER B on s.MCODE = B.MCODE and s.BATCH = b.BATCHCODE
                                                        where s.MCODE = @MCODE and {rateContn}
                                                        WAREHOUSE=@WAREHOUSE  and DIVISION=@DIVISION and PhiscalID = @PhiscalID
                                                        and s.INQTY > 0 and s.stock >0 order by s.STAMP asc";

                            List<BatchWiseStockForSplit> prodStockResult = SaveCon.Query<BatchWiseStockForSplit>(query,
                                new
                                {
                                    MCODE = item.MCODE,
                                    BC = item.BC,
                                    RATE = item.RATE,
                                    SELLRATEBEFORETAX = item.SELLRATEBEFORETAX,
                                    WAREHOUSE = _stockWarehouse,
                                    DIVISION = cnUser.userProfile.userDivision,
                                    PhiscalID = cnUser.userProfile.PhiscalYearInfo.PhiscalID
                                }, tran, buffered: true).ToList();
                            // Stock that the voucher's other lines take from a batch is not there
                            // for this line, and a batch they use up is dropped.
                            prodStockResult.ForEach(b => b.STOCK -= productList.Concat(finalProdList).Where(x => x != item && x.MCODE == b.MCODE && x.BATCH == b.BATCH).Sum(x => x.Quantity));
                            // Example: a batch stock of 10 with 4 held by another line of the
                            // voucher leaves 6 for this line; if 10 are held, the row is removed.
                            prodStockResult.RemoveAll(b => b.STOCK <= 0);

                            // The oldest remaining batch decides whether the line can stay whole.
                            BatchWiseStockForSplit sumOfStock = prodStockResult.Where(x => x.MCODE == item.MCODE)
                                .FirstOrDefault();

                            if (sumOfStock == null)
                                throw new Exception("Item" + item.ITEMDESC + "Product is out of Stock");
                            if (sumOfStock.STOCK < 0)
                                throw new Exception("Negative Stock is Found");
                            // If the oldest batch covers the line, the line itself gets that
                            // batch's code, dates, ID and cost price, and no new line is made.
                            if (item.Quantity <= sumOfStock.STOCK)
                            {
                                if (item.NATURETYPE != 1)
                                {
                                    item.BATCH = sumOfStock.BATCH;
                                    item.EXPDATE = sumOfStock.EXPDATE;
                                    item.MFGDATE = sumOfStock.MFGDATE;
                                    item.BATCHID = sumOfStock.ID;
                                    item.PRATE = Main.VoucherType == VoucherTypeEnum.SalseReturn
                                        ? item.PRATE
                                        : sumOfStock.COSTPRICE;
                                }
                            }
                            else if (item.Quantity > sumOfStock.STOCK && item.NATURETYPE != 1)
                            {
                                // From here on, the line is replaced by per-batch lines.
                                splitSources.Add(item);
                                decimal qtydiff = item.Quantity;
                                decimal stkUpdateVal = decimal.Zero;
                                int currIndex = 0;
                                decimal sumstockremainingDistrib = decimal.Zero;

                                // Counts how many of the oldest batches are needed. Example: a
                                // quantity of 10 over stocks of 4, 3 and 6 gives running sums of
                                // 4, 7 and 13, so currIndex is 3.
                                foreach (BatchWiseStockForSplit eachBatchItem in prodStockResult)
                                {
                                    currIndex++;
                                    stkUpdateVal = stkUpdateVal + eachBatchItem.STOCK;
                                    if (stkUpdateVal >= qtydiff) break;
                                }
                                // If all batches together fall short, the line cannot be split and
                                // the save stops.
                                if (stkUpdateVal < qtydiff)
                                    throw new Exception("Item" + item.ITEMDESC + "Quantity exceed the available stock");

                                // Each new line copies identity, unit, price and voucher fields
                                // from the source line; fields not set here stay as a new TrnProd
                                // has them.
                                for (int ind = 0; ind < currIndex; ind++)
                                {
                                    TrnProd p = new TrnProd();
                                    p.BATCH = prodStockResult[ind].BATCH;
                                    p.BATCHID = prodStockResult[ind].ID;
                                    // A flat item discount with no rate is shared equally, so 30
                                    // over 3 split lines gives 10 each. When a rate is present, it
                                    // is recomputed from the amount further down.
                                    p.INDDISCOUNT = item.INDDISCOUNTRATE == decimal.Zero && item.INDDISCOUNT > 0
                                        ? item.INDDISCOUNT / currIndex
                                        : item.INDDISCOUNT;
                                    p.INDDISCOUNTRATE = item.INDDISCOUNTRATE;
                                    p.RATE = item.RATE;
                                    // Split lines take the batch's landing cost as PRATE, while
                                    // the single-batch branch uses COSTPRICE.
                                    p.PRATE = prodStockResult[ind].LANDINGCOST;
                                    p.ALTRATE = item.ALTRATE;
                                    p.UNIT = item.UNIT;
                                    p.BASEUNIT = item.BASEUNIT;
                                    p.ALTUNIT = item.ALTUNIT;
                                    p.ITEMDESC = item.ITEMDESC;
                                    p.Mcat = item.Mcat;
                                    // The manufacture and expiry dates come from the batch row,
                                    // like BATCH and BATCHID.
                                    p.MFGDATE = prodStockResult[ind].MFGDATE;
                                    p.EXPDATE = prodStockResult[ind].EXPDATE;
                                    p.VCHRNO = item.VCHRNO;
                                    p.CHALANNO = item.CHALANNO;
                                    p.DIVISION = item.DIVISION;
                                    p.MCODE = item.MCODE;
                                    p.VoucherType = item.VoucherType;
                                    p.PhiscalID = item.PhiscalID;
                                    p.STAMP = item.STAMP;
                                    p.WAREHOUSE = item.WAREHOUSE;
                                    p.guid = item.guid;
                                    p.COMPANYID = Main.COMPANYID;
                                    p.MRP = item.MRP;
                                    p.ALTCONFACTOR = item.ALTCONFACTOR;
                                    p.BC = item.BC;
                                    p.HASVARIANT = item.HASVARIANT;
                                    // The quantity still to allocate is the line quantity minus
                                    // the stock of earlier batches. With 10 over stocks of 4, 3
                                    // and 6: 10 gives 4, 6 gives 3, and 3 is below 6, so the last
                                    // line gets 3.
                                    decimal sumstockallocated = qtydiff - sumstockremainingDistrib;
                                    if (sumstockallocated - prodStockResult[ind].STOCK < decimal.Zero)
                                    {
                                        p.RealQty = sumstockallocated;
                                        p.Quantity = sumstockallocated;
                                        p.AltQty = sumstockallocated;
                                    }
                                    else
                                    {
                                        p.RealQty = prodStockResult[ind].STOCK;
                                        p.Quantity = prodStockResult[ind].STOCK;
                                        p.AltQty = prodStockResult[ind].STOCK;
                                    }

                                    sumstockremainingDistrib = sumstockremainingDistrib + prodStockResult[ind].STOCK;

                                    // The amount is recomputed as rate times split quantity.
                                    // ECSRATE is used as a multiplier, not as a percentage.
                                    p.AMOUNT = p.RATE * p.Quantity;
                                    if (item.HASECSCHARGE == 1 && cnUser.systemsettings.ENABLE_ECS == 1)
                                        p.ECSAMOUNT = p.AMOUNT * cnUser.systemsettings.ECSRATE;

                                    // INDDISCOUNTRATE is a percentage, divided by 100, applied to
                                    // the amount plus ECS.
                                    if (item.INDDISCOUNTRATE > decimal.Zero)
                                        p.INDDISCOUNT = (p.AMOUNT + p.ECSAMOUNT) * p.INDDISCOUNTRATE / 100;
                                    // Only the item discount is carried; flat, loyalty and
                                    // promotion amounts of the source line are not copied to split
                                    // lines.
                                    p.DISCOUNT = p.INDDISCOUNT;

                                    // Service tax is charged on the amount less the discount,
                                    // without ECS, and only when both the line and the setting
                                    // enable it.
                                    if (item.SERVICETAX == 1 && cnUser.systemsettings.GblEnableServiceCharge == 1)
                                        p.SERVICETAX = (p.AMOUNT - p.DISCOUNT) * cnUser.systemsettings.ServiceTaxRate;


                                    // The VAT base includes ECS and service tax; VATRate is used
                                    // as a multiplier.
                                    decimal vatval = (p.AMOUNT + p.ECSAMOUNT - p.DISCOUNT + p.SERVICETAX) *
                                                     cnUser.systemsettings.VATRate;
                                    // ISVAT decides whether the base goes to TAXABLE with VAT, or
                                    // to NONTAXABLE with no VAT.
                                    if (item.ISVAT == 1)
                                    {
                                        p.TAXABLE = p.AMOUNT + p.ECSAMOUNT - p.DISCOUNT + p.SERVICETAX;
                                        p.VAT = vatval;
                                    }
                                    else
                                    {
                                        p.TAXABLE = decimal.Zero;
                                        p.VAT = decimal.Zero;
                                        p.NONTAXABLE = p.AMOUNT + p.ECSAMOUNT - p.DISCOUNT + p.SERVICETAX;
                                    }

                                    // Service tax is already inside TAXABLE or NONTAXABLE. Because
                                    // exactly one of those two is set, the net amount is the base
                                    // plus VAT.
                                    p.NETAMOUNT = p.TAXABLE + p.NONTAXABLE + p.VAT;
                                    finalProdList.Add(p);
                                }
                            }
                        }
                }
                
                // finalProdList holds only split lines here, because single-batch lines were
                // changed in place, so this block runs only when some line was split.
                if (finalProdList.Count > 0)
                {
                    // Keys of the lines that were split or checked. The raw lines with the same
                    // keys that were split are removed below so that the split lines replace them
                    // and are not counted twice.
                    var clonedProducts = finalProdList
                        .GroupBy(x => new { x.MCODE, x.RATE, x.HASVARIANT, x.BC })
                        .Select(x => new TrnProd
                        {
                            MCODE = x.Key.MCODE,
                            HASVARIANT = x.Key.HASVARIANT,
                            RATE = x.Key.RATE,
                            BC = x.Key.BC
                        });
                    //raw product list should not have other products which were split which exists in the list after this loop
                    if (clonedProducts.Count() > 0)
                    {
                        // Variant groups also match on barcode. Only lines recorded in
                        // splitSources are removed, so other raw lines with the same code and rate
                        // stay.
                        foreach (TrnProd item in clonedProducts)
                        {
                            if (item.HASVARIANT == 1)
                                productList.RemoveAll(x => x.MCODE == item.MCODE && x.RATE == item.RATE && x.BC == item.BC && splitSources.Contains(x));
                            else
                                productList.RemoveAll(x => x.MCODE == item.MCODE && x.RATE == item.RATE && splitSources.Contains(x));
                        }
                    }

                    // The split lines go after the remaining raw lines, so the returned order
                    // differs from the input.
                    productList.AddRange(finalProdList);
                }

                return productList;
            }
            catch (Exception ex)
            {
                // Rethrows with the stack trace unchanged; the caught variable is not used.
                throw;
            }
        }
    }
}
