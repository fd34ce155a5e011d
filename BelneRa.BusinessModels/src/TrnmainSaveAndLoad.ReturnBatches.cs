/*
 * Builds the product lines of a return voucher from the bill it refers to. The method reads the
 * voucher header from Main, gets the reference bill's voucher type from the first two characters
 * of REFBILL, and picks the main, product and summary tables for that type. Full reversals and
 * full returns go to helper methods. Manual returns query the reference bill's product rows on the
 * caller's connection and transaction. In brewery mode each line is split into one line per batch,
 * with its own amounts and taxes; otherwise each line only takes its batch and warehouse from the
 * bill.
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

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// Returns the helpers' results for a reversal or a full return, a new list of per-batch
        /// lines in brewery manual mode, or rawProductList itself otherwise. Manual mode iterates
        /// Main.ProdList, not rawProductList. SaveCon and tran must be the open connection and
        /// transaction of the save, since every query runs on them.
        /// </summary>
        public ObservableCollection<TrnProd> AssignBatchINReturnMode(ObservableCollection<TrnProd> rawProductList, IDbConnection SaveCon, IDbTransaction tran, ConnectingUser cnUser)
        {
            try
            {
                string sql = "";

                string mainTable = "";
                string prodTable = "";
                string prodsumTable = "";
                // The check runs before any mode is chosen, so a voucher with no reference bill
                // fails even in a branch that never queries it.
                if (string.IsNullOrEmpty(Main.REFBILL))
                {
                    throw new Exception("Reference Bill can not be null");
                }
                // The first two characters are the reference bill's voucher prefix; a
                // one-character REFBILL makes Substring throw.
                var rfTypeCode = Main.REFBILL.Substring(0, 2);
                VoucherTypeEnum rfTypeName = GlobalClass.GetVoucherType(rfTypeCode);
                mainTable = TransactionTableResolver.GetPrimaryMain(rfTypeName, conUser);
                prodTable = TransactionTableResolver.GetPrimaryProd(rfTypeName, conUser);
                prodsumTable = TransactionTableResolver.GetPrimaryProdSummary(rfTypeName);

                // A revert is checked before DOFULLRETURN, which is checked before
                // DOMANUALSALESRETURN; with none of them set, the list is returned as given.
                if (Main.VoucherType == VoucherTypeEnum.SalesReturnRevert)
                {
                    return rawProductList = new ObservableCollection<TrnProd>(getRealProdForFullReverseCreditNote(rawProductList, SaveCon, tran, cnUser));
                }
                else if (Main.DOFULLRETURN == 1)
                {
                    return rawProductList = new ObservableCollection<TrnProd>(getRealProdForFullCreditNote(rawProductList, SaveCon, tran, cnUser));
                }
                else if (Main.DOMANUALSALESRETURN == 1)
                {
                    var macthwithReferenceBATCH = "";
                    // Outside brewery mode the query is narrowed to the line's own batch; in
                    // brewery mode every batch of the item on the bill comes back.
                    if (cnUser.systemsettings.IsWelleroBreweryDMS != 1)
                    {
                        macthwithReferenceBATCH = @"and p.BATCH = @BATCH";
                    }
                    // Brewery mode: the batch rows of every item, returned in place of the lines.
                    var splitProductList = new ObservableCollection<TrnProd>();
                    foreach (var item in Main.ProdList)
                    {
                        // Returns each product row of the reference bill for the item (and batch,
                        // when filtered), oldest STAMP first, with OUTQTY taken from that row's
                        // RealQty. The derived table ps adds sums of REALQTY_IN from CN vouchers
                        // whose REFBILL is this bill, but only its VCHRNO, MCODE and BATCH reach
                        // the outer select.
                        sql = $@"select pf.VCHRNO,pf.MCODE,pf.BATCH,pf.RealQty OUTQTY,pf.BATCHID from {prodTable}  pf inner join (
select P.MCODE,P.BATCH,P.VCHRNO, ISNULL(SUM(RealQty), 0) outQty, ISNULL(sum(REALQTY_IN_R), 0) inQty from {prodTable} p left join(
SELECT SUM(P.REALQTY_IN) REALQTY_IN_R, P.MCODE MCODE_R, P.BATCH BATCH_R, P.EXPDATE EXPDATE_R, P.MFGDATE MFGDATE_R FROM {prodTable} P JOIN {mainTable} M ON M.VCHRNO= P.VCHRNO AND M.COMPANYID= P.COMPANYID
                 WHERE M.VCHRNO LIKE 'CN%' AND ISNULL(M.REFBILL,'XXXX')= @REFBILL
                 GROUP BY P.MCODE,P.BATCH,P.EXPDATE,P.MFGDATE
              ) p1 ON P.MCODE = P1.MCODE_R and P.BATCH = p1.BATCH_R
              where p.VCHRNO = @REFBILL and P.MCODE = @MCODE {macthwithReferenceBATCH}
              group by P.MCODE,P.BATCH,P.VCHRNO
					   ) ps on   pf.VCHRNO = ps.VCHRNO and pf.MCODE = ps.MCODE and pf.BATCH = ps.BATCH                           
              order by pf.STAMP asc";

                        if (cnUser.systemsettings.IsWelleroBreweryDMS == 1)
                        {
                            var welleroRefBillProducts = SaveCon.Query<dynamic>(sql, new
                            {
                                REFBILL = Main.REFBILL,
                                MCODE = item.MCODE,
                                BATCH = item.BATCH,
                            }, tran)?.ToList();
                            // If the bill has no row for this item, nothing can be returned
                            // against it.
                            if (welleroRefBillProducts.Any() == false)
                            {
                                throw new Exception("Item " + item.ITEMDESC + " is out of stock");
                            }
                            //if validated stock is less that item.quantity,throw error
                            var itemQty = Math.Round(item.ALTERNATEQUANTIY * item.ALTCONFACTOR);
                            // Because the rows add up to at least itemQty, the allocation below
                            // always reaches itemQty.
                            if (welleroRefBillProducts.Sum(x => (decimal)x.OUTQTY) < itemQty)
                            {
                                throw new Exception("Not enough stock for item " + item.ITEMDESC);
                            }
                            var newMultiBatchProducts = new List<TrnProd>();
                            // The rows the loop below uses: up to the first whose running total
                            // reaches the quantity.
                            int usedRows = 0;
                            decimal coveredQty = decimal.Zero;
                            // Example: rows with OUTQTY 20, 15 and 10 against 30 give running
                            // totals of 20 and then 35, so usedRows is 2.
                            foreach (var row in welleroRefBillProducts)
                            {
                                usedRows++;
                                coveredQty += (decimal)row.OUTQTY;
                                if (coveredQty >= itemQty) break;
                            }
                            // create multiple batch trnProd
                            decimal assigedQty = decimal.Zero;
                            foreach (var (b, i) in welleroRefBillProducts.Select((b, i) => (b, i)))
                            {
                                // This stops at the same row as the counting loop, so for a
                                // quantity above zero the number of batch lines equals usedRows.
                                if (assigedQty >= itemQty) break;
                                var newProd = new TrnProd();
                                newProd.BATCH = b.BATCH;
                                newProd.BATCHID = b.BATCHID;
                                // A flat discount (rate 0, amount above 0) is split evenly over
                                // the batch rows used. Example: discount 30 over 3 rows gives 10
                                // per row.
                                newProd.INDDISCOUNT = item.INDDISCOUNTRATE == 0 && item.INDDISCOUNT > 0 ? item.INDDISCOUNT / usedRows : item.INDDISCOUNT;
                                newProd.INDDISCOUNTRATE = item.INDDISCOUNTRATE;
                                newProd.RATE = item.RATE;
                                newProd.PRATE = b.COSTPRICE ?? 0;
                                newProd.ALTRATE = item.ALTRATE;
                                newProd.UNIT = item.UNIT;
                                newProd.BASEUNIT = item.BASEUNIT;
                                newProd.ALTUNIT = item.ALTUNIT;
                                newProd.ITEMDESC = item.ITEMDESC;
                                newProd.Mcat = item.Mcat;
                                newProd.MFGDATE = b.MFGDATE;
                                newProd.EXPDATE = b.EXPDATE;
                                newProd.VCHRNO = item.VCHRNO;
                                newProd.CHALANNO = item.CHALANNO;
                                newProd.DIVISION = item.DIVISION;
                                newProd.MCODE = item.MCODE;
                                newProd.VoucherType = item.VoucherType;
                                newProd.PhiscalID = item.PhiscalID;
                                newProd.STAMP = item.STAMP;
                                newProd.WAREHOUSE = item.WAREHOUSE;
                                // Every batch line of one item carries the item's guid.
                                newProd.guid = item.guid;
                                newProd.COMPANYID = Main.COMPANYID;
                                newProd.MRP = item.MRP;
                                newProd.ALTCONFACTOR = item.ALTCONFACTOR;
                                newProd.BC = item.BC;
                                newProd.HASVARIANT = item.HASVARIANT;
                                var remainingQty = itemQty - assigedQty;
                                // Takes the smaller of what is still needed and what the row
                                // holds. Continuing the example: 20 comes from the first row, then
                                // 10 of the second row's 15.
                                decimal outstandingQty = remainingQty - b.OUTQTY < 0 ? remainingQty : b.OUTQTY;
                                newProd.REALQTY_IN = outstandingQty;
                                newProd.Quantity = outstandingQty;
                                // Converts back to alternate units; an ALTCONFACTOR of zero makes
                                // this division throw.
                                newProd.ALTQTY_IN = outstandingQty / item.ALTCONFACTOR;
                                assigedQty += outstandingQty;
                                newProd.AMOUNT = newProd.RATE * newProd.Quantity;
                                if (item.HASECSCHARGE == 1 && cnUser.systemsettings.ENABLE_ECS == 1)
                                {
                                    // ECS is charged only when both the item and the settings
                                    // enable it; otherwise ECSAMOUNT keeps its default.
                                    newProd.ECSAMOUNT = newProd.AMOUNT * cnUser.systemsettings.ECSRATE;
                                }
                                // A percentage discount is recomputed on this batch line's amount
                                // plus ECS and replaces the value set above. Example: amount 200,
                                // ECS 0 and rate 5 give 10.
                                if (item.INDDISCOUNTRATE > 0)
                                {
                                    newProd.INDDISCOUNT = (newProd.AMOUNT + newProd.ECSAMOUNT) * newProd.INDDISCOUNTRATE / 100;
                                }
                                newProd.DISCOUNT = newProd.INDDISCOUNT;
                                if (item.SERVICETAX == 1 && cnUser.systemsettings.GblEnableServiceCharge == 1)
                                {
                                    // Service tax is charged on amount less discount and leaves
                                    // ECS out.
                                    newProd.SERVICETAX = (newProd.AMOUNT - newProd.DISCOUNT)
                                        * cnUser.systemsettings.ServiceTaxRate;
                                }
                                // vatbase is computed for every line but used only when ISVAT is
                                // 1. Example: amount 100, ECS 0, discount 10, no service tax and
                                // VATRate 0.13 give TAXABLE 90, VAT 11.7 and NETAMOUNT 101.7.
                                var vatbase = (newProd.AMOUNT + newProd.ECSAMOUNT - newProd.DISCOUNT + newProd.SERVICETAX)
                                * cnUser.systemsettings.VATRate;
                                if (item.ISVAT == 1)
                                {
                                    newProd.TAXABLE = newProd.AMOUNT + newProd.ECSAMOUNT - newProd.DISCOUNT + newProd.SERVICETAX;
                                    newProd.VAT = vatbase;
                                    newProd.NONTAXABLE = 0;
                                }
                                else
                                {
                                    newProd.TAXABLE = 0;
                                    newProd.VAT = 0;
                                    newProd.NONTAXABLE = newProd.AMOUNT + newProd.ECSAMOUNT - newProd.DISCOUNT + newProd.SERVICETAX;
                                }
                                // Service charge is already inside TAXABLE or NONTAXABLE, so
                                // NETAMOUNT is the base plus VAT.
                                newProd.NETAMOUNT = newProd.TAXABLE + newProd.NONTAXABLE + newProd.VAT;
                                newMultiBatchProducts.Add(newProd);
                            }
                            // Adds this item's batch rows to those of the items before it.
                            newMultiBatchProducts.ForEach(splitProductList.Add);
                            // rawProductList ends up as the combined batch lines of all items so
                            // far; an empty ProdList leaves it as it was passed in.
                            rawProductList = splitProductList;
                        }
                        else
                        {
                            // Only the first row, the oldest by STAMP, is used.
                            var refBillProducts = SaveCon.Query<dynamic>(sql, new
                            {
                                REFBILL = Main.REFBILL,
                                MCODE = item.MCODE,
                                BATCH = item.BATCH,
                            }, tran).FirstOrDefault();

                            if (refBillProducts == null)
                            {
                                throw new Exception("Product is not Found in Bill");
                            }
                            // Changes the line in Main.ProdList in place.
                            item.BATCH = refBillProducts.BATCH;
                            // With ISDMS_ENABLESALESRETURNTYPE set to 1, every line goes to the
                            // voucher's MWAREHOUSE.
                            item.WAREHOUSE = cnUser.systemsettings.ISDMS_ENABLESALESRETURNTYPE == 1 ? Main.MWAREHOUSE : item.WAREHOUSE;
                        }
                    }
                    // In non-brewery manual mode the list comes back as passed in; the edits were
                    // made on the Main.ProdList items.
                    return rawProductList;
                }
                else
                {
                    return rawProductList;
                }
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace.
                throw;
            }
        }
    }
}
