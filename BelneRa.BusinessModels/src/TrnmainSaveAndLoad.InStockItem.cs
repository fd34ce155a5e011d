/*
 * Splits an item's requested quantity across that item's stock batches. It adds one batch line per
 * batch used to the caller's result list. Any quantity the batches cannot cover goes to
 * HandleOutOfStockItem, which receives the same connection, transaction and ref message, flag and
 * counter state.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Transactions;
using BelneRa.BusinessModels;
using BelneRa.Core;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Net.Http.Json;
using System.Data.SqlClient;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        
        #region Private Methods
        private void HandleInStockItem(IDbConnection conn, IDbTransaction tran, IEnumerable<dynamic> stockSummary, TrnProd item, List<TrnProd> result, ref StringBuilder message, ref bool showMessage, ref int sn)
        {

            // The amount still to allocate; it shrinks by each batch line's quantity.
            decimal qty = item.ALTERNATEQUANTIY;

            // Only this item's batches are used; rows with BATCH "N/A" never get a line of their own.
            var consums = stockSummary.Where(x => x.BATCH != "N/A" && x.MCODE == item.MCODE);
            foreach (var cosm in consums)
            {
                // Takes the smaller of the remaining need and the batch stock: with 10 needed and
                // a batch holding 4, the line gets 4 and 6 remain.
                decimal PresentStockInBatch = Math.Min(qty, cosm.STOCK);

                // ALTERNATEQUANTIY holds the allocated part, while AltQty and STOCK both keep the
                // batch's full stock.
                TrnProd batchItem = new()
                {
                    BATCH = cosm.BATCH,
                    ALTERNATEQUANTIY = PresentStockInBatch,
                    MCODE = item.MCODE,
                    ITEMDESC = item.ITEMDESC,
                    RATE = item.RATE,
                    ALTRATE = cosm.SELLRATEBEFORETAX,
                    AltQty = cosm.STOCK,
                    PrimaryDiscount = item.PrimaryDiscount,
                    PrimaryDiscountRate = item.PrimaryDiscountRate,
                    MENUCODE = item.MENUCODE,
                    MRP = cosm.MRP,
                    ALTUNIT = item.ALTUNIT,
                    UNIT = item.UNIT,
                    VAT = item.VAT,
                    EXPDATE = cosm.EXPDATE,
                    WAREHOUSE = cosm.WAREHOUSE,
                    UPC = item.UPC,
                    BATCHID = cosm.BATCHID,
                    STOCK = cosm.STOCK,
                    MFGDATE = cosm.MFGDATE,
                    
                };

                result.Add(batchItem);
                qty -= PresentStockInBatch;

                // Stops once the need is met, so later batches add no lines.
                if (qty <= 0) break;
            }

            
            // Leftover after every matching batch, for example 6 with no batches left, is passed
            // on as the quantity argument.
            if(qty > 0)
            {
                HandleOutOfStockItem(conn, tran, item, ref message, ref showMessage, ref sn, qty);
            }
        } // End of HandleInStockItem
        #endregion
    } // End of TrnmainSaveAndLoad Class
} // End of namespace
