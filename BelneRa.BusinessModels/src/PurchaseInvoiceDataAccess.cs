/*
 * Reads purchase data through Dapper and reshapes invoice lines by goods receipt. One query lists
 * a voucher's product lines, another labels a supplier's receipts that no purchase line names yet,
 * and the last splits summary invoice lines across the chosen receipts. Each call opens its own
 * connection, and the last two rethrow any error as a new exception whose message ends with the
 * method name.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BelneRa.BusinessModels
{
    public class PurchaseInvoiceDataAccess : BaseDataAccess
    {

        /// <summary>
        /// Returns one dynamic row per product line of the voucher and division, joined to its menu
        /// item; a missing discount or service-charge flag comes back as 0.
        /// </summary>
        public IList<object> getOrderrefList(string vno, string division)
        {
            using (SqlConnection sqlConnection = new SqlConnection(ConnStr))
            {
                sqlConnection.Open();

                Sql = "SELECT TP.MCODE,DESCA ITEMDESC,MI.MENUCODE, UNIT, Quantity, RATE, AMOUNT, ISNULL(DISCOUNT,0) DISCOUNT, TP.VAT, RealQty, REALRATE, REALQTY_IN, ALTQTY,  TP.ALTUNIT,  ALTQTY_IN, ALTRATE, MI.VAT ISVAT, ISNULL(MI.HASSERVICECHARGE,0) ISSERVICECHARGE    FROM RMD_TRNPROD TP\r\nJOIN MENUITEM MI ON TP.MCODE = MI.MCODE WHERE VCHRNO = @vno AND DIVISION = @division";
                return sqlConnection.Query<object>(this.Sql, new { vno, division }, null, true, new int?(), new CommandType?()).ToList<object>();
            }
        }

        /// <summary>
        /// Maps a display label to each receipt voucher of the supplier that starts with GR and
        /// that no purchase line names in INVOICENO. Each label part gets five spaces appended and
        /// is then cut to 25 characters, so GR1 becomes eight characters. Labels are the keys, so
        /// two receipts with the same label make ToDictionary throw, and the catch rewraps that.
        /// </summary>
        public Dictionary<string, string> GetSupplierWiseGrn(string Supplier)
        {
            try
            {
                using var connection = new SqlConnection(this.ConnStr);
                this.Sql = "SELECT I.VCHRNO,  LEFT(I.VCHRNO + '     ', 25) + '| ' + LEFT(I.CHALANNO + '     ', 25) + '| ' + I.BSDATE CHALANNO FROM GRNMAIN I LEFT JOIN PURPROD P ON I.VCHRNO = P.INVOICENO \r\nWHERE I.VCHRNO LIKE 'GR%' AND P.VCHRNO IS NULL AND I.TRNAC = @Supplier";
                return connection.Query<TTrnMain>(this.Sql, new { Supplier })
                    .ToDictionary(x => x.CHALANNO, x => x.VCHRNO);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message + "[GetSupplierWiseGrn]");

            }
        }

        /// <summary>
        /// Each split takes at most the quantity still unassigned and carries its receipt's voucher
        /// and warehouse. For example, an invoice quantity of 10 against receipt lines of 4 and 3
        /// gives splits of 4 and 3, and the 3 left over raises the second split to 6. Receipt lines
        /// of 6 and 8 give 6 and 4, and any later line for the item gets 0.
        /// </summary>
        public ObservableCollection<TrnProd> getGoodsReceivedWiseProdList(ObservableCollection<TrnProd> summaryProdList, string[] GrnVchrList)
        {
            var svList = new ObservableCollection<TrnProd>();
            try
            {
                var grnVchrNos = GrnVchrList.ToList();
                using (SqlConnection sqlConnection = new SqlConnection(ConnStr))
                {
                    Sql = "SELECT VCHRNO, MCODE, RATE, UNIT, REALQTY_IN, WAREHOUSE FROM GRNPROD WHERE VCHRNO IN @grnVchrNos";
                    // Dapper expands the array into an IN list and buffers the rows, so grnProds
                    // is enumerated again for each summary line without another query.
                    var grnProds = sqlConnection.Query<TrnProd>(Sql, new { grnVchrNos });
                    foreach (var v in summaryProdList)
                    {
                        decimal base_qty = v.REALQTY_IN;
                        if (grnProds.Any(x => x.MCODE == v.MCODE))
                        {
                            foreach (var g in grnProds.Where(x => x.MCODE == v.MCODE))
                            {
                                var newProd = new TrnProd();
                                GlobalClass.CopyPropertyValues(v, newProd);
                                // The copy would otherwise keep the whole summary line's inward
                                // quantities on every split.
                                newProd.REALQTY_IN = 0;
                                newProd.ALTQTY_IN = 0;
                                if (g.REALQTY_IN <= base_qty)
                                {
                                    newProd.RealQty = newProd.Quantity = g.REALQTY_IN;
                                    newProd.AltQty = g.REALQTY_IN / v.unitQty.ConversionFactor;
                                    newProd.WAREHOUSE = g.WAREHOUSE;
                                }
                                else
                                {
                                    newProd.RealQty = newProd.Quantity = base_qty;
                                    newProd.AltQty = base_qty / v.unitQty.ConversionFactor;
                                    newProd.WAREHOUSE = g.WAREHOUSE;
                                }
                                newProd.INVOICENO = g.VCHRNO;
                                base_qty -= newProd.RealQty;
                                svList.Add(newProd);
                            }
                            // Invoice quantity beyond all matching receipts is added to this
                            // item's last non-zero split. Last throws if every split has zero quantity.
                            if (base_qty > 0)
                            {
                                var newProd = svList.Last(x => x.MCODE == v.MCODE && x.RealQty > 0);
                                newProd.RealQty += base_qty;
                                newProd.Quantity += base_qty;
                                newProd.AltQty += base_qty / v.unitQty.ConversionFactor;
                            }
                        }
                        else
                        {
                            // When no receipt line has this item, both the summary line itself and
                            // a copy are added; the copy is set to the delivery warehouse and has
                            // the full inward quantity moved into RealQty.
                            var newProd = new TrnProd();
                            svList.Add(v);
                            GlobalClass.CopyPropertyValues(v, newProd);
                            newProd.REALQTY_IN = 0;
                            newProd.WAREHOUSE = GlobalClass.getDeliveryWarehouse();
                            newProd.RealQty = v.REALQTY_IN;
                            svList.Add(newProd);
                        }
                    }
                    return svList;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "[getGoodsReceivedWiseProdList]");
            }
        }
    }
}
