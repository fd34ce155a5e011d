/*
 * Recomputes a sales bill's discounts, service charge, VAT, totals and round-off, and checks a
 * user's menu rights. reCalculate hands discount, member discount, service tax and VAT to the
 * DiscountCalculator, then sums item fields into the bill header. When system settings enable it,
 * reCalculate also applies its own half-up round-off. ReCalculateBillNew does all the line
 * arithmetic itself, spreads the bill's flat discount across items, sums into the header and
 * rounds the net with Math.Round. Both methods change the passed bill in place; getMenuRight reads
 * the user's rights at runtime through dynamic.
 */
using BelneRa.BusinessModels;
using System;
using System.Linq;
using BelneRa.Models;

namespace BelneRa.BusinessModels
{
    public class SalesCalculation
    {
        /// <summary>
        /// Only reCalculate uses this calculator. The first constructor sets it and the second
        /// leaves it null, so reCalculate needs an instance built with the first constructor.
        /// </summary>
        private DiscountCalculator BillCalculator;

        private TrnMainBaseModel trnMain;

        private UpdateModule _updateModule { get; }

        public SalesCalculation(UpdateModule updateModule, DiscountCalculator billCalculator)
        {
            _updateModule = updateModule;
            BillCalculator = billCalculator;
        }

        public SalesCalculation(TrnMainBaseModel trnMain)
        {
            this.trnMain = trnMain;
        }

        /// <summary>
        /// Every path returns null; the method's work is the changes it makes to VmBill. The
        /// discount mode is chosen in order: "beverage" if its rate or amount is nonzero, else
        /// "food" on the same test, else null. A set beverage discount therefore wins over a set
        /// food discount.
        /// </summary>
        public SchemeDetail reCalculate(TrnMainBaseModel VmBill, ConnectingUser conUser)
        {
            SchemeDetail result = null;
         
            if (VmBill.BeverageDiscount != null)
            {
                if (VmBill.BeverageDiscount.DiscountRate != 0 || VmBill.BeverageDiscount.DiscountAmount != 0)
                {
                    BillCalculator.CalculateBillDiscount(VmBill, "beverage", null);
                }
                else if (VmBill.FoodDiscount != null)
                {
                    if (VmBill.FoodDiscount.DiscountRate != 0 || VmBill.FoodDiscount.DiscountAmount != 0)
                    {
                        BillCalculator.CalculateBillDiscount(VmBill, "food", null);
                    }
                    else
                    {
                        BillCalculator.CalculateBillDiscount(VmBill, null, null);
                    }
                }
                else
                {
                    BillCalculator.CalculateBillDiscount(VmBill, null, null);
                }
            }
            else if (VmBill.FoodDiscount != null)
            {
                if (VmBill.FoodDiscount.DiscountRate != 0 || VmBill.FoodDiscount.DiscountAmount != 0)
                {
                    BillCalculator.CalculateBillDiscount(VmBill, "food", null);
                }
                else
                {
                    BillCalculator.CalculateBillDiscount(VmBill, null, null);
                }
            }
            else
            {
                BillCalculator.CalculateBillDiscount(VmBill, null, null);
            }

            // Flat discount is zeroed at bill and item level before member discount and taxes run,
            // so its part of the DCAMNT sum below is zero unless a later calculator call sets it
            // again.
            VmBill.TOTALFLATDISCOUNT = 0;
            VmBill.ProdList.ToList().ForEach((TrnProd x) =>
            {
                x.FLATDISCOUNT = 0m;
            });


            // Member discount runs only when a member is attached and both its name and its number
            // are non-empty.
            if (VmBill.Member != null && !string.IsNullOrEmpty(VmBill.Member.MemberName) && !string.IsNullOrEmpty(VmBill.Member.MemberNo))
            {
                BillCalculator.CalculateMemberDiscount(VmBill, conUser);
            }

            // The calculator sets per-item service tax and VAT. The header sums below read the
            // values it leaves on each item.
            BillCalculator.CalculateAllServiceTax(VmBill.ProdList.ToList(), VmBill.IsTable, VmBill.IsComplimentary);
            BillCalculator.CalculateAllVAT(VmBill.ProdList.ToList());

            VmBill.TOTAMNT = VmBill.ProdList.Sum((TrnProd x) => x.AMOUNT);
            VmBill.TAXABLE = VmBill.ProdList.Sum((TrnProd x) => x.TAXABLE);
            VmBill.NONTAXABLE = VmBill.ProdList.Sum((TrnProd x) => x.NONTAXABLE);
            VmBill.VATAMNT = VmBill.ProdList.Sum((TrnProd x) => x.VAT);
            VmBill.DCAMNT = VmBill.ProdList.Sum((TrnProd x) => x.INDDISCOUNT + x.PROMOTION + x.LOYALTY + x.FLATDISCOUNT);
            // ServiceCharge and STAX receive the same total.
            VmBill.ServiceCharge = VmBill.ProdList.Sum((TrnProd x) => x.SERVICETAX);
            VmBill.STAX = VmBill.ProdList.Sum((TrnProd x) => x.SERVICETAX);

            if (conUser.systemsettings.EnableRoundoff == 1)
            {
                var gtot = VmBill.TOTAMNT - VmBill.DCAMNT + VmBill.ServiceCharge + VmBill.VATAMNT;

                // Example: a gross of 100.60 has fraction 0.60, so round-off is 0.40 and the net
                // becomes 101.00. A gross of 100.30 gives -0.30 and a net of 100.00. Truncate
                // works toward zero, so a negative gross always has a fraction below 0.5 and takes
                // the second branch.
                if (gtot - Math.Truncate(gtot) >= 0.5M)
                {
                    VmBill.ROUNDOFF = 1 - (gtot - Math.Truncate(gtot));
                }
                else
                {
                    VmBill.ROUNDOFF = -1 * (gtot - Math.Truncate(gtot));
                }
            }
            else
            {
                VmBill.ROUNDOFF = 0;
            }

            // Net is the same gross as above plus round-off, which makes it a whole number
            // whenever round-off is enabled.
            VmBill.NETAMNT = VmBill.TOTAMNT - VmBill.DCAMNT + VmBill.ServiceCharge + VmBill.VATAMNT + VmBill.ROUNDOFF;
            VmBill.TOTALLOYALTY = VmBill.ProdList.Sum((TrnProd x) => x.LOYALTY);
            VmBill.TOTALPROMOTION  = VmBill.ProdList.Sum((TrnProd x) => x.PROMOTION);
            VmBill.TOTALFLATDISCOUNT = VmBill.ProdList.Sum((TrnProd x) => x.FLATDISCOUNT);
            VmBill.TOTALINDDISCOUNT  = VmBill.ProdList.Sum((TrnProd x) => x.INDDISCOUNT);

            return result;
        }

        /// <summary>
        /// Returns true only if some menu entry whose name equals menu lists right among its
        /// rights. An empty menu returns false at once. A missing profile, null rights or no match
        /// also gives false.
        /// </summary>
        public bool getMenuRight(string menu, string right, ConnectingUser connectingUser)
        {
            if (menu == "")
            {
                return false;
            }

            var userProfile = connectingUser.userProfile;
           
            bool flag = false;
            if (userProfile != null)
            {
                // Rights are bound at runtime, so an entry without a menu or right member throws a
                // binder exception instead of failing to compile.
                dynamic menuRights = connectingUser.userProfile.menuRights;
                if (menuRights != null)
                {
                    foreach (var menuRight in menuRights)
                    {
                        if (menuRight.menu == menu)
                        {
                            if (menuRight.right != null)
                            {
                                foreach (var rightName in menuRight.right)
                                {
                                    // The loops do not stop on a match, but once set the flag
                                    // stays true.
                                    if (rightName == right)
                                    {
                                        flag = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return flag;
        }



        /// <summary>
        /// Recomputes every line from quantity, rate and its discount fields, then sums the lines
        /// into the header. TOTALFLATDISCOUNT is read as input and is not recalculated here.
        /// Returns the same TM it received.
        /// </summary>
        public TrnMainBaseModel ReCalculateBillNew(TrnMainBaseModel TM, ConnectingUser conUser)
        {
            try
            {
                foreach (var tModel in TM.ProdList)
                {
                    tModel.AMOUNT = tModel.Quantity * tModel.RATE;

                    if (tModel.SELECTEDITEM != null)
                    {
                        tModel.WEIGHT = tModel.Quantity * tModel.CONFACTOR * Convert.ToDecimal(tModel.SELECTEDITEM.GWEIGHT);
                    }

                    // With no rate, INDDISCOUNT keeps whatever amount the line already held, so a
                    // fixed discount survives.
                    if (tModel.INDDISCOUNTRATE > 0)
                    {
                        tModel.INDDISCOUNT = tModel.AMOUNT * Convert.ToDecimal(tModel.INDDISCOUNTRATE) / 100;
                    }

                    // Spreads TOTALFLATDISCOUNT across items in proportion to each item's amount
                    // after its other discounts. Example: flat 10, approot 200, an item netting 50
                    // gets 50 × 10 / 200 = 2.5. When approot is zero, the item gets no flat
                    // discount. Lines after this one are not recomputed yet, so each line's
                    // amount and rate discount are taken as they are about to be.
                    decimal approot = TM.ProdList.Sum(x => x.Quantity * x.RATE - (x.INDDISCOUNTRATE > 0 ? x.Quantity * x.RATE * Convert.ToDecimal(x.INDDISCOUNTRATE) / 100 : x.INDDISCOUNT) - x.PROMOTION - x.LOYALTY - x.PrimaryDiscount - x.SecondaryDiscount - x.LiquiditionDiscount);
                    tModel.FLATDISCOUNT = approot == 0 ? 0 : (tModel.AMOUNT - tModel.INDDISCOUNT - tModel.PROMOTION - tModel.LOYALTY - tModel.PrimaryDiscount - tModel.SecondaryDiscount - tModel.LiquiditionDiscount) * (TM.TOTALFLATDISCOUNT / approot);
                    tModel.DISCOUNT = tModel.INDDISCOUNT + tModel.PROMOTION + tModel.LOYALTY + tModel.PrimaryDiscount + tModel.SecondaryDiscount + tModel.LiquiditionDiscount + tModel.FLATDISCOUNT;
                    // Lines without service charge keep their previous SERVICETAX, which still
                    // enters the taxable base and the net below.
                    if (tModel.ISSERVICECHARGE == 1)
                    {
                        // ServiceTaxRate is used as a multiplier, not divided by 100 as GSTRATE
                        // is: a rate of 0.1 on a line netting 180 gives 18.
                        tModel.SERVICETAX = (tModel.AMOUNT - tModel.DISCOUNT) * conUser.systemsettings.ServiceTaxRate;
                    }

                    if (tModel.ISVAT == 1)
                    {
                        tModel.TAXABLE = tModel.AMOUNT - tModel.DISCOUNT + tModel.SERVICETAX;
                        // Example: amount 200, discount 20 and service tax 18 give a taxable base
                        // of 198; a GSTRATE of 13 gives VAT of 25.74.
                        tModel.VAT = tModel.TAXABLE * tModel.GSTRATE / 100M;
                        tModel.NONTAXABLE = 0M;
                        tModel.NCRATE = tModel.RATE * tModel.EXRATE;
                    }
                    else
                    {
                        tModel.TAXABLE = 0M;
                        tModel.VAT = 0M;
                        tModel.NONTAXABLE = tModel.AMOUNT - tModel.DISCOUNT + tModel.SERVICETAX;
                        tModel.NCRATE = tModel.RATE * tModel.EXRATE;
                    }

                    // Line net is the taxable or non-taxable base (which already holds the
                    // service charge) plus VAT.
                    tModel.NETAMOUNT = tModel.TAXABLE + tModel.NONTAXABLE + tModel.VAT;
                }

                TM.TOTAMNT = TM.ProdList.Sum(x => x.AMOUNT);
                TM.TOTALINDDISCOUNT = TM.ProdList.Sum(x => x.INDDISCOUNT);
                TM.TOTALLOYALTY = TM.ProdList.Sum(x => x.LOYALTY);
                TM.TOTALPROMOTION = TM.ProdList.Sum(x => x.PROMOTION);
                // DCAMNT and TOTALDISCOUNT are the same sum. Each includes the flat, primary,
                // secondary and liquidation discounts.
                TM.DCAMNT = TM.ProdList.Sum(x => x.DISCOUNT);
                TM.ServiceCharge = TM.ProdList.Sum(x => x.SERVICETAX);
                TM.TAXABLE = TM.ProdList.Sum(x => x.TAXABLE);
                TM.NONTAXABLE = TM.ProdList.Sum(x => x.NONTAXABLE);
                TM.VATAMNT = TM.ProdList.Sum(x => x.VAT);
                TM.NETWITHOUTROUNDOFF = TM.ProdList.Sum(x => x.NETAMOUNT);
                TM.TOTALDISCOUNT = TM.ProdList.Sum(x => x.DISCOUNT);
                // Math.Round on a decimal rounds halves to even, so 100.5 becomes 100 and 101.5
                // becomes 102, unlike reCalculate's half-up rule. ROUNDOFF is the signed
                // difference.
                TM.NETAMNT = Math.Round(TM.NETWITHOUTROUNDOFF);
                TM.ROUNDOFF = TM.NETAMNT - TM.NETWITHOUTROUNDOFF;
                return TM;
            }
            catch (Exception)
            {
                // A bare throw passes the exception on with its original stack trace, so the try
                // block adds no handling.
                throw;
            }
        }
    }
}
