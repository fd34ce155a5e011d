/*
 * Works out discounts, member loyalty, scheme results, service charge and VAT for a bill's product
 * lines (TrnProd) by writing into each line's own fields. Bill discounts either apply one rate to
 * a group of lines or fall back to each line's individual discount, and both paths use the larger
 * of the requested rate and the product's menu rate. Applied scheme names are stored on each line
 * in SCHEMESAPPLIED as a JSON dictionary keyed by scheme type, and GetSchemNames does the merging.
 * Member and scheme work is handed to a SchemeCalculator built around SchemeData, and its results
 * can replace Tmain.ProdList. CalculateVAT reads the discount and service-charge fields, so its
 * figures are current only when it runs after those steps.
 */
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelneRa.BusinessModels
{
    public class DiscountCalculator
    {
        /// <summary>
        /// Passed to every SchemeCalculator this class builds. The constructor allows it to be
        /// null.
        /// </summary>
        private readonly SchemeAndDiscountDataAccess SchemeData;

        public DiscountCalculator(SchemeAndDiscountDataAccess schemeData = null)
        {
            SchemeData = schemeData;
        }

        /// <summary>
        /// Sets INDDISCOUNT to RATE × qty × the larger of the line's own rate and the product's
        /// menu rate. For example, RATE 200, qty 3, an individual rate of 10% and a menu rate of 5%
        /// give 0.10, so INDDISCOUNT is 60 and the scheme is "Manual".
        /// </summary>
        public void CalculateIndividualDiscount(TrnProd Tpod)
        {
            // A RealQty of zero means the line has no separate real quantity, so Quantity is used
            // instead.
            var qty = (Tpod.RealQty == 0) ? Tpod.Quantity : Tpod.RealQty;
            decimal IndDisRate, MenuDisRate;
            // A fixed amount with no rate becomes a rate on the line's AMOUNT, so 30 off an AMOUNT
            // of 600 gives 0.05. When both are set, the rate wins.
            if (Tpod.IndividualDiscount.DiscountAmount > 0 && Tpod.IndividualDiscount.DiscountRate == 0)
            {
                var amt = Tpod.AMOUNT;
                IndDisRate = Tpod.IndividualDiscount.DiscountAmount / amt;
            }
            else
            {
                // Rates are kept as percentages, so 10 becomes 0.10.
                IndDisRate = Tpod.IndividualDiscount.DiscountRate / 100;
            }

            if (Tpod.Product.DISAMOUNT > 0 && Tpod.Product.DISRATE == 0)
            {
                // qty cancels out, so this is DISAMOUNT / RATE, a per-unit amount against the unit
                // rate. For example, 20 off a RATE of 400 gives 0.05.
                MenuDisRate =   Tpod.Product.DISAMOUNT * qty/(Tpod.RATE * qty );
            }
            else
            {
                MenuDisRate = Tpod.Product.DISRATE / 100;
            }
            // On a tie the product's scheme name is kept. "Manual" appears only when the
            // individual rate is strictly larger.
            var schemeName = (IndDisRate <= MenuDisRate) ? Tpod.Product.SchemeName : "Manual";
            var resultDisc = IndDisRate <= MenuDisRate ? MenuDisRate : IndDisRate;
            // Lines that take no discount get zero and return before SCHEMESAPPLIED is touched.
            if (Tpod.Product.DISMODE == "NONDISCOUNTED" || Tpod.Product.DISMODE == "NONDISCOUNT")
            {
                Tpod.INDDISCOUNT = (0);
                return;
            }

            Tpod.INDDISCOUNT = (Tpod.RATE * qty * resultDisc);
            // Records the winning scheme under the key "individual" and keeps any other keys
            // already on the line.
            Tpod.SCHEMESAPPLIED = GetSchemNames(Tpod,schemeName,"individual");

        }

        /// <summary>
        /// Returns the line's scheme JSON with schemetype set to schemename, without assigning it;
        /// the caller stores the result. An entry of the same type is overwritten and other entries
        /// are kept. For example, {"individual":"Manual"} with ("SCHEME_A","loyal") becomes
        /// {"individual":"Manual","loyal":"SCHEME_A"}. An empty name returns the current value
        /// unchanged.
        /// </summary>
        public static string GetSchemNames(TrnProd Tpod, string schemename,string schemetype)
        {
            if (string.IsNullOrEmpty(schemename))
                return Tpod.SCHEMESAPPLIED;
            var schemenames =new System.Collections.Generic.Dictionary<string, string>() ;
            // A non-empty SCHEMESAPPLIED has to be a JSON object of strings, which is the shape
            // this method writes; Json.NET throws on text it cannot read.
            if (!string.IsNullOrEmpty(Tpod.SCHEMESAPPLIED))
                schemenames=Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(Tpod.SCHEMESAPPLIED);
            schemenames[schemetype] = schemename;
            return Newtonsoft.Json.JsonConvert.SerializeObject(schemenames);
        }

        /// <summary>
        /// Picks the discount and lines by BillType, ignoring case: "beverage" uses
        /// BeverageDiscount on ISBARITEM 1 lines, "food" uses FoodDiscount on ISBARITEM 0 lines,
        /// and anything else uses BillDiscount on every line. The list holds the bill's own line
        /// objects, so changes land on Tmain.
        /// </summary>
        public void CalculateBillDiscount(TrnMainBaseModel Tmain,string BillType = null,ConnectingUser conUser=null)
        {
            // Turns null into an empty string so the ToLower calls below can run.
            if(string.IsNullOrEmpty(BillType))
                BillType = "";
            Discount BDiscount;
            List<TrnProd> TpodList;
            if (BillType.ToLower() == "beverage")
            {
                BDiscount = Tmain.BeverageDiscount;
                TpodList = Tmain.ProdList.Where(x => x.Product.ISBARITEM == 1).ToList();
            }
            else if (BillType.ToLower() == "food")
            {
                BDiscount = Tmain.FoodDiscount;
                TpodList = Tmain.ProdList.Where(x => x.Product.ISBARITEM == 0).ToList();
            }
            else
            {
                BDiscount = Tmain.BillDiscount;
                TpodList = Tmain.ProdList.ToList();
            }
            decimal resultDisc = default(decimal);
            if (BDiscount.DiscountAmount > 0 && BDiscount.DiscountRate == 0)
            {
                // A fixed bill amount is spread as one rate over the lines that take a discount,
                // e.g. 100 off a 2000 total gives 0.05. A zero total divides by zero.
                var totSum = TpodList.Where(x => x.Product.DISMODE != "NONDISCOUNTED" && x.Product.DISMODE != "NONDISCOUNT").Sum(y => y.AMOUNT);
                resultDisc = BDiscount.DiscountAmount / totSum;
            }
            else
            {
                // Otherwise the percentage rate is used, and zero when no rate is set.
                resultDisc = BDiscount.DiscountRate / 100;
            }
            // A positive bill rate replaces each line's individual discount. A zero or negative
            // rate instead recomputes every line from its own IndividualDiscount.
            if (resultDisc > 0)
            {
                foreach (TrnProd item in TpodList)
                {
                    var qty = (item.RealQty == 0) ? item.Quantity : item.RealQty;
                    decimal prodDisc;
                    if (item.Product.DISAMOUNT > 0 && item.Product.DISRATE == 0)
                    {
                        // Same per-unit menu rate as in CalculateIndividualDiscount.
                        prodDisc = item.Product.DISAMOUNT* qty/ (item.RATE * qty);
                    }
                    else
                    {
                        prodDisc = item.Product.DISRATE / 100;
                    }

                    // Takes the larger of the bill and menu rates, so a bill rate of 0.05 against
                    // a menu rate of 0.08 gives 0.08. The line's IndividualDiscount is not
                    // consulted on this path.
                    var itemDisc = (resultDisc <= prodDisc) ? prodDisc : resultDisc;
                    // DISCOUNT is cleared because the bill discount is stored in INDDISCOUNT here.
                    item.DISCOUNT = 0;
                    if (item.Product.DISMODE == "NONDISCOUNTED" || item.Product.DISMODE == "NONDISCOUNT")
                    {
                        item.INDDISCOUNT =(0);
                        continue;
                    }
                    item.INDDISCOUNT = (item.RATE * qty * itemDisc);
                    // Records "Manual" under "individual" whichever rate won.
                    item.SCHEMESAPPLIED = GetSchemNames(item, "Manual", "individual");
                }
            }
            else
            {
                foreach (TrnProd item in TpodList)
                {
                    CalculateIndividualDiscount(item);
                }
            }
        }


        /// <summary>
        /// Writes the bill discount into DISCOUNT, line by line, by discount type. A rate is used
        /// when set; otherwise a fixed amount is turned into one shared rate capped by what the
        /// lines allow.
        /// </summary>
        internal void CalculateBillDiscount_old(ref List<TrnProd> TpodList, Discount BDiscount)
        {
            if (BDiscount.DiscountRate > 0)
            {
                foreach (TrnProd item in TpodList)
                {
                    // Takes the smaller of the bill rate and the product rate, so a bill rate of
                    // 10 with a product rate of 5 gives 5. Voucher ignores this and uses the bill
                    // rate.
                    var disrate = (BDiscount.DiscountRate <= item.Product.DISRATE) ? BDiscount.DiscountRate : item.Product.DISRATE;
                    item.DISCOUNT = 0;
                    // Only "DISCOUNTABLE" products count here. The type checks are separate ifs:
                    // All needs PROMOTION ≤ 0, and Offer and Voucher take PROMOTION off the base
                    // first.
                    if ((item.Product.DISMODE == "DISCOUNTABLE"))
                    {
                        if ((BDiscount.DiscountType == Discount.DisType.All) & item.PROMOTION <= 0)
                        {
                            item.DISCOUNT = (item.AMOUNT * disrate * Convert.ToDecimal(0.01));
                        }
                        if ((BDiscount.DiscountType == Discount.DisType.Amount))
                        {
                            item.DISCOUNT =(item.AMOUNT * disrate * Convert.ToDecimal(0.01));
                        }
                        if ((BDiscount.DiscountType == Discount.DisType.Offer))
                        {
                            item.DISCOUNT = ((item.AMOUNT - item.PROMOTION) * disrate * Convert.ToDecimal(0.01));
                        }
                        if ((BDiscount.DiscountType == Discount.DisType.Voucher))
                        {
                            item.DISCOUNT = Convert.ToDecimal((Convert.ToDecimal(item.AMOUNT) - item.PROMOTION) * BDiscount.DiscountRate * Convert.ToDecimal(0.01));
                        }
                    }
                    // Voucher also reaches products marked as taking no discount.
                    if ((item.Product.DISMODE == "NONDISCOUNTED") || (item.Product.DISMODE == "NONDISCOUNT"))
                    {
                        if ((BDiscount.DiscountType == Discount.DisType.Voucher))
                        {
                            item.DISCOUNT = Convert.ToDecimal((Convert.ToDecimal(item.AMOUNT) - item.PROMOTION) * BDiscount.DiscountRate * Convert.ToDecimal(0.01));
                        }
                    }
                }
            }
            else if (BDiscount.DiscountAmount > 0)
            {
                // The first pass builds the most discount the lines allow (discount) and the sum
                // of every line's AMOUNT (total), non-discountable lines included.
                decimal discount = default(decimal);
                discount = 0;
                decimal total = default(decimal);
                total = 0;
                foreach (TrnProd item in TpodList)
                {
                    total += item.AMOUNT;
                    if ((item.Product.DISMODE == "DISCOUNTABLE"))
                    {
                        if ((BDiscount.DiscountType == Discount.DisType.All) & item.PROMOTION == 0)
                        {
                            discount += Convert.ToDecimal(item.AMOUNT) * Convert.ToDecimal(item.Product.DISRATE) * Convert.ToDecimal(0.01);
                        }
                        if ((BDiscount.DiscountType == Discount.DisType.Amount))
                        {
                            discount += Convert.ToDecimal(item.AMOUNT) * Convert.ToDecimal(item.Product.DISRATE) * Convert.ToDecimal(0.01);
                        }
                        if ((BDiscount.DiscountType == Discount.DisType.Offer))
                        {
                            discount += Convert.ToDecimal(item.AMOUNT) * Convert.ToDecimal(item.Product.DISRATE) * Convert.ToDecimal(0.01) - item.PROMOTION;
                        }
                        if ((BDiscount.DiscountType == Discount.DisType.Voucher))
                        {
                            discount += Convert.ToDecimal(item.AMOUNT) - item.PROMOTION;
                        }
                    }
                    if ((item.Product.DISMODE == "NONDISCOUNTED") || (item.Product.DISMODE == "NONDISCOUNT"))
                    {
                        if ((BDiscount.DiscountType == Discount.DisType.Voucher))
                        {
                            discount += Convert.ToDecimal(item.AMOUNT) - item.PROMOTION;
                        }
                    }
                }
                {
                    decimal resultDisc = default(decimal);
                    var tm = BDiscount.DiscountAmount;
                    // Spreads the smaller of the bill amount and the allowed discount over total.
                    // With an allowance of 150 and a total of 2000, a bill amount of 100 gives
                    // 0.05 and a bill amount of 300 gives 0.075. An allowance of zero leaves every
                    // line at zero.
                    if (discount != 0)
                    {
                        if (tm > discount)
                        {
                            resultDisc = discount / total;
                        }
                        else
                        {
                            resultDisc = tm / total;
                        }
                    }
                    else
                    {
                        resultDisc = 0;
                    }
                    // The second pass applies the one rate to the same bases and type rules as the
                    // first pass.
                    foreach (TrnProd item in TpodList)
                    {
                        item.DISCOUNT = 0;
                        if ((item.Product.DISMODE == "DISCOUNTABLE"))
                        {
                            if ((BDiscount.DiscountType == Discount.DisType.All) & item.PROMOTION <= 0)
                            {
                                item.DISCOUNT = (item.AMOUNT * resultDisc);
                            }
                            if ((BDiscount.DiscountType == Discount.DisType.Amount))
                            {
                                item.DISCOUNT =Convert.ToDecimal(Convert.ToDecimal(item.AMOUNT) * resultDisc);
                            }
                            if ((BDiscount.DiscountType == Discount.DisType.Offer))
                            {
                                item.DISCOUNT = Convert.ToDecimal((Convert.ToDecimal(item.AMOUNT) - item.PROMOTION) * resultDisc);
                            }
                            if ((BDiscount.DiscountType == Discount.DisType.Voucher))
                            {
                                item.DISCOUNT = Convert.ToDecimal((Convert.ToDecimal(item.AMOUNT) - item.PROMOTION) * resultDisc);
                            }
                        }
                        if ((item.Product.DISMODE == "NONDISCOUNTED") || (item.Product.DISMODE == "NONDISCOUNT"))
                        {
                            if ((BDiscount.DiscountType == Discount.DisType.Voucher))
                            {
                                item.DISCOUNT = Convert.ToDecimal((Convert.ToDecimal(item.AMOUNT) - item.PROMOTION) * resultDisc);
                            }
                        }
                    }
                }
            }
        }

        //******** memeber dis
        public void CalculateIndividualMemberDiscount(TrnProd Tpod, string memberschemeName)
        {
            // Sets LOYALTY from the product's SCHEME_A to SCHEME_D percentage, chosen by
            // memberschemeName without regard to case. A null product, an unknown name (including
            // "") or a zero rate returns and leaves LOYALTY as it was.
            decimal MenuDisRate;
            var menuItem = Tpod.Product;
            if (menuItem == null) return;
            switch (memberschemeName.ToUpper())
            {
                case "SCHEME_A":
                    MenuDisRate = menuItem.SCHEME_A;
                    break;
                case "SCHEME_B":
                    MenuDisRate = menuItem.SCHEME_B;
                    break;
                case "SCHEME_C":
                    MenuDisRate = menuItem.SCHEME_C;
                    break;
                case "SCHEME_D":
                    MenuDisRate = menuItem.SCHEME_D;
                    break;
                default:
                    return;
            }
            if (MenuDisRate == 0)
                return;
            var resultDisc = MenuDisRate / 100;

            if (menuItem.DISMODE == "NONDISCOUNTED" || menuItem.DISMODE == "NONDISCOUNT")
            {
                Tpod.LOYALTY = (0);
                return;
            }
            // The base is taken after the individual discount and promotion, so those must be set
            // first. AMOUNT 1000, INDDISCOUNT 100, PROMOTION 0 and SCHEME_B 5 give 45.
            Tpod.LOYALTY = ((Tpod.AMOUNT- Tpod.INDDISCOUNT- Tpod.PROMOTION) * resultDisc);
            // Stored under the key "loyal" beside any "individual" entry.
            Tpod.SCHEMESAPPLIED = GetSchemNames(Tpod, memberschemeName.ToUpper(), "loyal");

        }

        /// <summary>
        /// conUser has to be supplied, and its GblMemberShipMode chooses the work: 2 adds member
        /// points on the net total, 3 lets SchemeCalculator rebuild the lines for the member
        /// scheme, and 0 sets per-line loyalty. Any other value does nothing.
        /// </summary>
        public void CalculateMemberDiscount(TrnMainBaseModel Tmain, ConnectingUser conUser = null)
        {
            var memberschemeName = "";
            SchemeCalculator schemeCalculator = new SchemeCalculator(SchemeData);
            // A scheme name is taken only when the member has both a name and a number. Otherwise
            // it stays "", and mode 0 then changes nothing.
            if (!string.IsNullOrEmpty(Tmain.Member.MemberName) && !string.IsNullOrEmpty(Tmain.Member.MemberNo))
            {
                memberschemeName = Tmain.Member.MemberScheme;
            }

            // This net total is computed in every mode but used only by mode 2.
            var total = Tmain.ProdList.Sum(x => x.AMOUNT - x.INDDISCOUNT - x.PROMOTION - x.LOYALTY-x.FLATDISCOUNT);
            if (conUser.systemsettings.GblMemberShipMode == 2)
            {
                schemeCalculator.CalculateMemberPoints(total, Tmain.Member);
            }
            else if (conUser.systemsettings.GblMemberShipMode == 3)
            {
                var Tpods = Tmain.ProdList.ToList();
                // Mode 3 reads MemberScheme directly as an integer, and int.Parse throws on text
                // that is not a number.
                int MemberScheme = int.Parse(Tmain.Member.MemberScheme);
                var TpodsNew = schemeCalculator.CalculateMemberScheme(Tpods.ToList(), MemberScheme);
                // An empty result keeps the current lines.
                if (TpodsNew.Count > 0)
                {
                    Tmain.ProdList = new System.Collections.ObjectModel.ObservableCollection<TrnProd>(TpodsNew);
                }
            }
            else if (conUser.systemsettings.GblMemberShipMode == 0)
            {
                foreach (var item in Tmain.ProdList)
                {
                    CalculateIndividualMemberDiscount(item, memberschemeName);
                }
            }
        }
        // END//===************ member dis
        public void CalculateSchemeDiscountForAll(TrnMainBaseModel Tmain,ConnectingUser conUser=null)
        {
            // Runs SchemeCalculator.CalculateScheme on a copy of the line list. An empty result
            // leaves ProdList unchanged, and conUser has to be supplied.
            SchemeCalculator schemeCalculator = new SchemeCalculator(SchemeData);
            var Tpods = schemeCalculator.CalculateScheme(Tmain.ProdList.ToList());
            // With compulsory barcodes, each scheme line takes its barcode and alternate unit from
            // bill lines of the same MCODE, smallest quantity first. For example, a scheme line of
            // 5 against bill lines of 2 and 4 splits off a piece of 2 carrying 2/5 of the amount;
            // the remaining 3 then fits the line of 4, which drops to 1.
            if (conUser.systemsettings.EnableCompulsoryBarcode == 1)
            {
                if (Tpods.Count > 0)
                {
                    var tpodList = new List<TrnProd>();
                    var tpodSrc = new List<TrnProd>(Tmain.ProdList.ToList());
                    foreach (var prod in Tpods)
                    {
                        // ToList takes a snapshot, so removing p from tpodSrc below does not
                        // disturb this loop.
                        foreach (var p in tpodSrc.Where(x => x.MCODE == prod.MCODE && x.Quantity > 0).OrderBy(x => x.Quantity)
                            .ToList())
                        {
                            // A bill line large enough to cover the scheme line gives it its
                            // barcode and has that quantity taken off, so the next scheme line of
                            // the same MCODE uses what is left; a line used up is skipped.
                            if (p.Quantity >= prod.Quantity)
                            {
                                prod.BC = p.BC;
                                prod.ALTUNIT = p.ALTUNIT;
                                prod.AltQty = p.AltQty;
                                tpodList.Add(prod);
                                // p is one of the bill's own line objects, so its reduced quantity
                                // is the one the next scheme line sees.
                                p.Quantity = p.Quantity - prod.Quantity;
                                p.RealQty = p.RealQty - prod.RealQty;
                                break;
                            }
                            if (p.Quantity < prod.Quantity)
                            {
                                // The piece starts as a Clone of prod and is then given p's
                                // quantity and codes.
                                var pro = prod.Clone() as TrnProd;
                                // The piece takes its share of the amount and discounts; the rest stays on prod.
                                var share = p.Quantity / prod.Quantity;
                                pro.AMOUNT = prod.AMOUNT * share;
                                pro.PROMOTION = prod.PROMOTION * share;
                                pro.INDDISCOUNT = prod.INDDISCOUNT * share;
                                // The discount becomes a plain amount, so a later
                                // CalculateIndividualDiscount reads it as a fixed amount against
                                // the piece's AMOUNT.
                                pro.IndividualDiscount = new Discount { DiscountAmount = pro.INDDISCOUNT };
                                pro.BC = p.BC;
                                pro.AltQty = p.AltQty;
                                pro.ALTUNIT = p.ALTUNIT;
                                pro.Quantity = p.Quantity;
                                pro.RealQty = p.RealQty;
                                tpodList.Add(pro);
                                // This bill line is used up entirely by the piece, so it is
                                // dropped from the search.
                                tpodSrc.Remove(p);
                                prod.Quantity = prod.Quantity - p.Quantity;
                                prod.RealQty = prod.RealQty - p.RealQty;
                                prod.AMOUNT -= pro.AMOUNT;
                                prod.PROMOTION -= pro.PROMOTION;
                                prod.INDDISCOUNT -= pro.INDDISCOUNT;
                                // Keeps the fixed-amount discount on prod in step with its reduced
                                // INDDISCOUNT.
                                prod.IndividualDiscount.DiscountAmount = prod.INDDISCOUNT;
                            }
                        }
                    }

                    // The new list holds only the scheme lines and pieces that were matched above
                    // to a bill line.
                    Tmain.ProdList = new System.Collections.ObjectModel.ObservableCollection<TrnProd>(tpodList);
                }
            }
            else
            {
                if (Tpods.Count > 0)
                {
                    Tmain.ProdList = new System.Collections.ObjectModel.ObservableCollection<TrnProd>(Tpods);
                }
  
            }
        }

        /// <summary>
        /// Hands the line list to a SchemeCalculator that shares this instance's SchemeData.
        /// </summary>
        public SchemeDetail CalculateTotalScheme(List<TrnProd> TpodList)
        {
            SchemeCalculator schemeCalculator = new SchemeCalculator(SchemeData);
            return schemeCalculator.CalculateTotalScheme(TpodList);
        }

        /// <summary>
        /// Each path leaves SERVICETAX at 0; the branches only decide whether to return early.
        /// </summary>
        public void CalculateServiceTax(TrnProd Tpod, bool IsTablebill,bool IsComplimentary = false,ConnectingUser conUser=null)
        {
            if (IsComplimentary)
            {
                Tpod.SERVICETAX = 0;
                return;
            }
            if (Tpod.TAKEAWAY == 1)
            {
                // With no conUser, the null-conditional comparison is false and control falls
                // through to the final assignment.
                if (conUser?.systemsettings.EnableSChargeInTakeAway == 0)
                {
                    Tpod.SERVICETAX = 0;
                    return;
                }
            }
            Tpod.SERVICETAX = 0;
        }

        /// <summary>
        /// conUser is not passed on, so each line's takeaway check sees null.
        /// </summary>
        public void CalculateAllServiceTax(List<TrnProd> TpodList, bool IsTableBill, bool IsComplimentary = false)
        {
            foreach (TrnProd item in TpodList)
            {
                CalculateServiceTax(item, IsTableBill, IsComplimentary);
            }
        }

        /// <summary>
        /// The line rule of ReCalculateBillNew: the base is the amount after the discounts
        /// reCalculate counts in DCAMNT, plus service charge; VAT comes from GSTRATE.
        /// </summary>
        public void CalculateVAT(TrnProd Tpod)
        {
            // Example: AMOUNT 1000, INDDISCOUNT 100 and the other terms 0, with ISVAT 1 and
            // GSTRATE 13, give TAXABLE 900, VAT 117 and NETAMOUNT 1017. Any ISVAT other than 1
            // puts the whole net amount in NONTAXABLE with no VAT.
            var net = Tpod.AMOUNT - Tpod.INDDISCOUNT - Tpod.PROMOTION - Tpod.LOYALTY - Tpod.FLATDISCOUNT + Tpod.SERVICETAX;
            Tpod.TAXABLE = Tpod.ISVAT == 1 ? net : 0M;
            Tpod.NONTAXABLE = Tpod.ISVAT == 1 ? 0M : net;
            Tpod.VAT = Tpod.TAXABLE * Tpod.GSTRATE / 100M;
            Tpod.NETAMOUNT = Tpod.TAXABLE + Tpod.NONTAXABLE + Tpod.VAT;
        }

        /// <summary>
        /// Updates each line in place and builds no bill totals.
        /// </summary>
        public void CalculateAllVAT(List<TrnProd> TpodList)
        {
            foreach (TrnProd item in TpodList)
            {
                CalculateVAT(item);
            }
        }
    }
}
