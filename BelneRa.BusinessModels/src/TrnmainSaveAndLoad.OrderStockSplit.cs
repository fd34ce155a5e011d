/*
 * Splits each ordered product line into per-batch lines drawn from one warehouse's positive stock,
 * using the earliest-expiring batches first. For every product it reads summed stock per batch
 * joined to batch prices, spreads the ordered quantity across those batches, and rewrites that
 * product's shortfall record in a remaining-stock table. All reads and writes share one
 * transaction, which commits only after every product has been handled. A numbered shortfall
 * message comes back through the out parameter and is empty when every product was fully covered.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;


namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// ALTERNATEQUANTIY of each input line is the quantity to allocate. The returned list holds
        /// only allocated batch lines, so a product with no usable stock adds nothing to it and
        /// appears only in the message.
        /// </summary>
        public List<TrnProd> GetQuantitySplitStockWise(List<TrnProd> prodList, string warehouse, out string outOfStockMessage)
        {
            try
            {
                List<TrnProd> trnProds = new List<TrnProd>();
                outOfStockMessage = "";
                StringBuilder sb= new StringBuilder("Ordered stock not available in some items: ");
                bool blNoStock= false;
                // Numbers shortfall entries in the message, starting at 1 and rising once per
                // product that is short.
                int noStockSn=1;
                using (IDbConnection connection = new SqlConnection(ConnStr))
                {
                    connection.Open();
                    using (IDbTransaction transaction = connection.BeginTransaction())
                    {
                        foreach (TrnProd prod in prodList)
                        {
                            // Stock is summed per batch within the warehouse, and only batches
                            // with positive stock and a price row whose MRP is above zero are
                            // kept. Ordering by EXPDATE ascending makes the allocation loop below
                            // consume the soonest-expiring batches first.
                            var remainingStockDetail = connection.Query(@"
                        SELECT B.ID AS BATCHID, A.BATCH, A.STOCK, B.SELLRATEBEFORETAX, B.MRP, B.EXPDATE, B.MFGDATE, A.WAREHOUSE
                        FROM (
                            SELECT MCODE, ISNULL(SUM(STOCK), 0) AS STOCK, WAREHOUSE, BATCH, BATCHID, PHISCALID
                            FROM stocksummary
                            WHERE MCODE = @MCODE AND warehouse = @warehouse
                            GROUP BY MCODE, WAREHOUSE, BATCH, BATCHID, PHISCALID
                        ) A
                        LEFT JOIN BATCHPRICE_MASTER B
                        ON B.MCODE = A.MCODE AND B.BATCHCODE = A.BATCH AND B.ID = A.BATCHID AND A.PHISCALID = @phiscalid
                        WHERE A.MCODE = @MCODE AND A.STOCK > 0 AND B.MRP > 0
                        ORDER BY B.EXPDATE ASC",
                        new { MCODE = prod.MCODE, warehouse = warehouse, phiscalid = prod.PhiscalID },
                            transaction, true).ToList();

                            if(remainingStockDetail.Count == 0)
                            {
                                //No single batch of the item available in the warehouse
                                //Record for remaining stock statement.

                                connection.Execute(@"DELETE FROM RMD_ORDERPROD_REMSTOCKDETAILS WHERE VCHRNO = @VCHRNO AND MCODE = @MCODE",
                                    new { VCHRNO = prod.VCHRNO, MCODE = prod.MCODE },
                                    transaction);

                                // Deleting before inserting leaves one shortfall row per voucher
                                // and item, so running the split again for the same order replaces
                                // the record instead of adding another. Here the whole ordered
                                // quantity is stored as remaining.
                                connection.Execute(@"
                            INSERT INTO RMD_ORDERPROD_REMSTOCKDETAILS
                            (VCHRNO, DIVISION, PHISCALID, COMPANYID, MCODE, BATCH, REMAINING_ORDER_STOCK, STAMP)
                            VALUES (@VCHRNO, @DIVISION, @PHISCALID, @COMPANYID, @MCODE, @BATCH, @REMAINING_ORDER_STOCK, GETDATE())",
                                new
                                {
                                    VCHRNO = prod.VCHRNO,
                                    DIVISION = prod.DIVISION,
                                    PHISCALID = prod.PhiscalID,
                                    COMPANYID = prod.COMPANYID,
                                    MCODE = prod.MCODE,
                                    BATCH = prod.BATCH,
                                    REMAINING_ORDER_STOCK = prod.ALTERNATEQUANTIY,
                                }, transaction);

                                blNoStock = true;
                                sb.Append($"{noStockSn}) {prod.ALTERNATEQUANTIY} stock currently unavailable for {prod.ITEMDESC}, ");
                                noStockSn++;

                                // Skips the allocation loop, which would find no batches anyway.
                                continue;
                            }
                            decimal orderedQty = prod.ALTERNATEQUANTIY;
                            foreach (var stock in remainingStockDetail)
                            {
                                // Each batch gives at most what is still needed. For example, an
                                // order of 10 against batches holding 4 and 8 yields lines of 4
                                // and 6, after which orderedQty is 0 and the loop breaks.
                                decimal remainingStock = Math.Min(orderedQty, stock.STOCK);
                                // ALTERNATEQUANTIY holds the allocated part, while AltQty and
                                // STOCK both carry the batch's full stock. Rate and discount
                                // fields come from the order line, and ALTRATE, MRP and dates come
                                // from the batch.
                                TrnProd trnProduct = new TrnProd
                                {
                                    BATCH = stock.BATCH,
                                    ALTERNATEQUANTIY = remainingStock,
                                    MCODE = prod.MCODE,
                                    ITEMDESC = prod.ITEMDESC,
                                    RATE = prod.RATE,
                                    ALTRATE = stock.SELLRATEBEFORETAX,
                                    AltQty = stock.STOCK,
                                    PrimaryDiscount = prod.PrimaryDiscount,
                                    PrimaryDiscountRate = prod.PrimaryDiscountRate,
                                    MENUCODE = prod.MENUCODE,
                                    MRP = stock.MRP,
                                    ALTUNIT = prod.ALTUNIT,
                                    UNIT = prod.UNIT,
                                    VAT = prod.VAT,
                                    EXPDATE = stock.EXPDATE,
                                    WAREHOUSE = stock.WAREHOUSE,
                                    UPC = prod.UPC,
                                    BATCHID = stock.BATCHID,
                                    STOCK = stock.STOCK,
                                    MFGDATE = stock.MFGDATE,
                                };

                                trnProds.Add(trnProduct);
                                orderedQty -= remainingStock;
                                if (orderedQty <= 0) break;
                            }
                            // A positive remainder means the batches ran out first. For example,
                            // an order of 10 against batches of 3 and 2 records 5 as remaining.
                            if (orderedQty > 0)
                            {
                                //Part of the ordered quantity could not be covered by the available stock.
                                //Record for remaining stock statement.

                                connection.Execute(@"DELETE FROM RMD_ORDERPROD_REMSTOCKDETAILS WHERE VCHRNO = @VCHRNO AND MCODE = @MCODE",
                                    new { VCHRNO = prod.VCHRNO, MCODE = prod.MCODE },
                                    transaction);

                                connection.Execute(@"
                                INSERT INTO RMD_ORDERPROD_REMSTOCKDETAILS
                                (VCHRNO, DIVISION, PHISCALID, COMPANYID, MCODE, BATCH, REMAINING_ORDER_STOCK, STAMP)
                                VALUES (@VCHRNO, @DIVISION, @PHISCALID, @COMPANYID, @MCODE, @BATCH, @REMAINING_ORDER_STOCK, GETDATE())",
                                new
                                {
                                    VCHRNO = prod.VCHRNO,
                                    DIVISION = prod.DIVISION,
                                    PHISCALID = prod.PhiscalID,
                                    COMPANYID = prod.COMPANYID,
                                    MCODE = prod.MCODE,
                                    BATCH = prod.BATCH,
                                    REMAINING_ORDER_STOCK = orderedQty,
                                }, transaction);

                                blNoStock = true;
                                sb.Append($"{noStockSn}) {orderedQty} stock currently unavailable for {prod.ITEMDESC}, ");
                                noStockSn++;
                            }
                            else
                            {
                                // A fully covered product clears any shortfall row left by an
                                // earlier run for this voucher and item.
                                connection.Execute(@"DELETE FROM RMD_ORDERPROD_REMSTOCKDETAILS WHERE VCHRNO = @VCHRNO AND MCODE = @MCODE",
                                    new { VCHRNO = prod.VCHRNO, MCODE = prod.MCODE },
                                    transaction);
                            }

                        }
                        // Until this commit, none of the deletes or inserts are kept. An exception
                        // earlier disposes the transaction uncommitted, which rolls back every
                        // product's changes together.
                        transaction.Commit();
                        // Without any shortfall the prefix text is dropped, so the caller gets an
                        // empty message.
                        if(!blNoStock) { sb.Clear(); }
                        // Removes the trailing ", " left by the last appended entry.
                        outOfStockMessage = sb.ToString().TrimEnd(',', ' ');
                        return trnProds;
                    }
                }

            }
            catch (Exception)
            {
                // The out argument refers to the caller's variable, so a caller that catches the
                // rethrown exception sees this text. The bare throw keeps the original stack
                // trace.
                outOfStockMessage = "An error occurred while processing the request.";
                throw;
            }
        }
    }
}
