/*
 * Unit tests (xUnit) for the BelneRa billing code: line and bill discounts, promotional schemes,
 * bill totals, price slabs, voucher tables, ledger postings, validation, held sales, save helpers
 * and day-end reading. The small builders Settings, User, Line and Bill produce fresh inputs for
 * each test, so tests share no objects, with one exception: TransactionValidator.VatableVouchers
 * is static, and CalculatedSale sets it before the checks read it. Each test builds its input,
 * calls one or two library methods and asserts worked numbers on the result. The held-sale test
 * writes a real file under the user's application-data folder and deletes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BelneRa.BusinessModels;
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using BelneRa.Models.Models;
using Xunit;

namespace BelneRa.Tests
{
    public partial class BusinessModelsTests
    {
        // Bills are built here as a caller builds them: settings and user on a ConnectingUser,
        // lines with their menu item and an (empty) manual discount.
        private static SystemSettings Settings() => new SystemSettings
        {
            SalesAc = "SALES",
            Vat_Sales = "VAT-SALES",
            RoundOffAc = "ROUNDOFF",
            PurchaseAc = "PURCHASE",
            Vat_Purchase = "VAT-PURCHASE",
            VATRate = 0.13m,
            ServiceTaxRate = 0.1m,
        };

        /// <summary>
        /// A null settings argument gets a fresh Settings(). Each right string becomes a userRight
        /// with value "1". The warehouse matches the one Line sets, and the fiscal year is fixed at
        /// "80/81".
        /// </summary>
        private static ConnectingUser User(SystemSettings settings = null, params string[] rights) => new ConnectingUser
        {
            systemsettings = settings ?? Settings(),
            userProfile = new UserProfile
            {
                CompanyInfo = new Company(),
                PhiscalYearInfo = new FiscalYear { PhiscalID = "80/81" },
                userWarehouse = "Main Warehouse",
                userRights = rights.Select(r => new userRight { right = r, value = "1" }).ToList(),
            },
        };

        /// <summary>
        /// AMOUNT is preset to qty × rate. GSTRATE is 13 even when isVat is 0, so only ISVAT
        /// decides whether a line is taxed. DISMODE "DISCOUNTABLE" lets a bill discount reach the
        /// line. The empty IndividualDiscount means no manual discount until a test sets one.
        /// </summary>
        private static TrnProd Line(string mcode, decimal qty, decimal rate, byte isVat = 1, byte serviceCharge = 0) => new TrnProd
        {
            MCODE = mcode,
            ITEMDESC = "Item " + mcode,
            Quantity = qty,
            RealQty = qty,
            RATE = rate,
            ALTRATE = rate,
            ALTCONFACTOR = 1,
            UNIT = "PCS",
            ALTUNIT = "PCS",
            WAREHOUSE = "Main Warehouse",
            ISVAT = isVat,
            ISSERVICECHARGE = serviceCharge,
            GSTRATE = 13,
            AMOUNT = qty * rate,
            Product = new Product { MCODE = mcode, DISMODE = "DISCOUNTABLE" },
            IndividualDiscount = new Discount(),
        };

        /// <summary>
        /// Lines are added in argument order. Many assertions index ProdList or compare sequences,
        /// so that order matters.
        /// </summary>
        private static TrnMainBaseModel Bill(VoucherTypeEnum type, params TrnProd[] lines)
        {
            // Mode "NEW" is set because some paths act differently by mode; the held-sale test
            // shows an "EDIT" voucher getting no lines back.
            var bill = new TrnMainBaseModel { VoucherType = type, Mode = "NEW", TRNDATE = DateTime.Today };
            foreach (var line in lines) bill.ProdList.Add(line);
            return bill;
        }

        // ---- discounts ----

        [Fact]
        public void Line_discount_by_rate_and_by_amount()
        {
            // Rate discount: 5% of 3 × 200 = 600 gives 30. The amount discount of 20 stays 20 as
            // entered.
            var byRate = Line("A", 3, 200);
            byRate.IndividualDiscount.DiscountRate = 5;
            var byAmount = Line("B", 2, 100);
            byAmount.IndividualDiscount.DiscountAmount = 20;
            var bill = Bill(VoucherTypeEnum.Sales, byRate, byAmount);

            new DiscountCalculator().CalculateBillDiscount(bill);

            Assert.Equal(30m, byRate.INDDISCOUNT);
            Assert.Equal(20m, byAmount.INDDISCOUNT);
            // A manual discount is expected to be named in the line's applied-schemes text.
            Assert.Contains("Manual", byRate.SCHEMESAPPLIED);
        }

        [Fact]
        public void Bill_discount_amount_is_spread_over_the_lines_and_vat_taken_after_it()
        {
            // Line A is 1500 with no VAT; line B is 500 and taxed. A bill discount of 100 is split
            // by amount: 100 × 1500/2000 = 75 and 100 × 500/2000 = 25. VAT is then taken on 475 at
            // 13%, giving 61.75.
            var bill = Bill(VoucherTypeEnum.Sales, Line("A", 3, 500, isVat: 0), Line("B", 1, 500));
            bill.BillDiscount = new Discount { DiscountAmount = 100 };

            // The first constructor argument is null and a discount calculator is passed in;
            // reCalculate needs only the bill and the user.
            new SalesCalculation(null, new DiscountCalculator()).reCalculate(bill, User());

            Assert.Equal(75m, bill.ProdList[0].INDDISCOUNT);
            Assert.Equal(25m, bill.ProdList[1].INDDISCOUNT);
            Assert.Equal((1425m, 0m, 1425m), (bill.ProdList[0].NONTAXABLE, bill.ProdList[0].VAT, bill.ProdList[0].NETAMOUNT));
            Assert.Equal((475m, 61.75m, 536.75m), (bill.ProdList[1].TAXABLE, bill.ProdList[1].VAT, bill.ProdList[1].NETAMOUNT));
            Assert.Equal((475m, 1425m, 61.75m), (bill.TAXABLE, bill.NONTAXABLE, bill.VATAMNT));
            Assert.Equal(100m, bill.DCAMNT);
            // The net is 1425 + 536.75 = 1961.75. This path is expected to leave it unrounded,
            // unlike ReCalculateBillNew further down.
            Assert.Equal(1961.75m, bill.NETAMNT);

            // A non-discount line takes none of the amount, so the other lines share all of it.
            var fixedPrice = Line("F", 1, 1000);
            // A line marked NONDISCOUNTED is left out of the share-out, so the other 1000 line
            // takes all 100.
            fixedPrice.Product.DISMODE = "NONDISCOUNTED";
            bill = Bill(VoucherTypeEnum.Sales, Line("A", 1, 1000), fixedPrice);
            bill.BillDiscount = new Discount { DiscountAmount = 100 };
            new DiscountCalculator().CalculateBillDiscount(bill);
            Assert.Equal((100m, 0m), (bill.ProdList[0].INDDISCOUNT, fixedPrice.INDDISCOUNT));
        }

        [Fact]
        public void Member_discount_is_applied_on_recalculation()
        {
            // 2 × 500 = 1000 with no VAT. A member whose MemberScheme is "scheme_a" gets the
            // product's SCHEME_A rate of 10% as loyalty: 100, leaving a net of 900.
            var line = Line("A", 2, 500, isVat: 0);
            line.Product.SCHEME_A = 10;
            var bill = Bill(VoucherTypeEnum.Sales, line);
            bill.Member = new Customer { MemberName = "Sita", MemberNo = "M1", MemberScheme = "scheme_a" };

            new SalesCalculation(null, new DiscountCalculator()).reCalculate(bill, User());

            Assert.Equal(100m, line.LOYALTY);
            Assert.Equal(100m, bill.TOTALLOYALTY);
            Assert.Equal(900m, bill.NETAMNT);
        }

        // ---- schemes ----

        // Scheme rows as SP_GETSCHEMEDISCOUNT and the detail tables would give them.
        private class SchemeRows : SchemeAndDiscountDataAccess
        {
            /// <summary>
            /// The rows stand in for the scheme tables. Both lookups are overridden, so the
            /// calculators read these objects instead of the base data access.
            /// </summary>
            private readonly SchemeDiscount[] rows;
            public SchemeRows(params SchemeDiscount[] rows) { this.rows = rows; }
            /// <summary>
            /// A scheme is returned for an item code only when one of its detail rows lists that
            /// code.
            /// </summary>
            public override List<SchemeDiscount> getSchemes(string mcode) => rows.Where(x => x.schemeDetail.Any(d => d.Mcode == mcode)).ToList();
            public override List<SchemeDetail> getSchemDetails(SchemeDiscount schm) => schm.schemeDetail;
        }

        /// <summary>
        /// Every scheme gets id 1 and is named after its type. Each item code becomes a detail row
        /// with DisQty 1 and the given DisRate.
        /// </summary>
        private static SchemeDiscount Scheme(string type, decimal disRate, params string[] mcodes) => new SchemeDiscount
        {
            schemeId = 1, schemeType = type, SchemeName = type,
            schemeDetail = mcodes.Select(m => new SchemeDetail { Mcode = m, DisQty = 1, DisRate = disRate }).ToList(),
        };

        [Fact]
        public void Any_items_scheme_gives_one_set_per_min_quantity()
        {
            // AnyItems with MinQty 5 over 2 + 4 + 3 = 9 units makes one full set of 5. The 4 units
            // left over are not enough for a second set.
            var any = Scheme("AnyItems", 0, "A", "B", "C");
            any.MinQty = 5;
            any.SchemeDisAmount = 50;

            var lines = new SchemeCalculator(new SchemeRows(any)).CalculateScheme(new List<TrnProd> { Line("A", 2, 10), Line("B", 4, 10), Line("C", 3, 10) });

            // Lines that carry promotion must hold exactly 5 units, so lines may be split. The
            // set's 50 is shared among them, and the bill still holds 9 units in total.
            Assert.Equal(5m, lines.Where(x => x.PROMOTION > 0).Sum(x => x.Quantity));
            Assert.Equal(50m, lines.Sum(x => x.PROMOTION));
            Assert.Equal(9m, lines.Sum(x => x.Quantity));
        }

        [Fact]
        public void Combo_scheme_keeps_each_members_own_individual_discount_on_its_split_lines()
        {
            // Line A is 3 × 100 with a manual discount of 30, which is 10 per unit.
            var a = Line("A", 3, 100);
            a.INDDISCOUNT = 30;
            a.IndividualDiscount.DiscountAmount = 30;

            // A Combo of A and B at 10%: one unit of A pairs with the single B, so A is split into
            // a paired unit and 2 unpaired units.
            var lines = new SchemeCalculator(new SchemeRows(Scheme("Combo", 10, "A", "B"))).CalculateScheme(new List<TrnProd> { a, Line("B", 1, 100) });

            var split = lines.Where(x => x.MCODE == "A").ToList();
            // The paired unit gets 10% of (100 − 10) = 9. The unpaired part gets no promotion.
            Assert.Equal(new[] { 9m, 0m }, split.Select(x => x.PROMOTION));
            // The manual discount of 30 follows the quantities, 1:2, giving 10 and 20. This shows
            // on both INDDISCOUNT and the split lines' own Discount objects.
            Assert.Equal(new[] { 10m, 20m }, split.Select(x => x.INDDISCOUNT));
            Assert.Equal(new[] { 10m, 20m }, split.Select(x => x.IndividualDiscount.DiscountAmount));
            // The input line's own Discount object must still read 30, so the split lines are
            // expected to hold their own discounts rather than shared ones.
            Assert.Equal(30m, a.IndividualDiscount.DiscountAmount);
        }

        [Fact]
        public void Member_scheme_in_mode_3_gives_loyalty_after_the_line_discount()
        {
            var settings = Settings();
            // Membership mode 3 is set together with a member whose MemberScheme is "1".
            settings.GblMemberShipMode = 3;
            var line = Line("A", 2, 500, isVat: 0);
            line.IndividualDiscount.DiscountRate = 10;
            var bill = Bill(VoucherTypeEnum.Sales, line);
            bill.Member = new Customer { MemberName = "Sita", MemberNo = "M1", MemberScheme = "1" };

            // Under this setup the test expects the 10% Discount scheme to be paid as loyalty
            // rather than promotion.
            new SalesCalculation(null, new DiscountCalculator(new SchemeRows(Scheme("Discount", 10, "A")))).reCalculate(bill, User(settings));

            var member = Assert.Single(bill.ProdList);
            // Manual discount is 10% of 1000 = 100. Loyalty is 10% of the remaining 900 = 90,
            // promotion is 0, and the net is 1000 − 100 − 90 = 810.
            Assert.Equal((100m, 0m, 90m), (member.INDDISCOUNT, member.PROMOTION, member.LOYALTY));
            Assert.Equal(90m, bill.TOTALLOYALTY);
            Assert.Equal(810m, bill.NETAMNT);
        }

        [Fact]
        public void Scheme_line_split_over_barcodes_shares_out_its_amount_and_discounts()
        {
            var settings = Settings();
            // Compulsory barcodes mean the scheme must keep lines of the same item apart by
            // barcode.
            settings.EnableCompulsoryBarcode = 1;
            var first = Line("A", 2, 100);
            var second = Line("A", 3, 100);
            (first.BC, first.INDDISCOUNT, second.BC, second.INDDISCOUNT) = ("b1", 20, "b2", 30);
            var bill = Bill(VoucherTypeEnum.Sales, first, second);

            // Only the scheme pass runs, not a full recalculation.
            new DiscountCalculator(new SchemeRows(Scheme("Discount", 10, "A"))).CalculateSchemeDiscountForAll(bill, User(settings));

            Assert.Equal(new[] { "b1", "b2" }, bill.ProdList.Select(x => x.BC));
            Assert.Equal(new[] { 200m, 300m }, bill.ProdList.Select(x => x.AMOUNT));
            // Promotion is taken after each line's own discount: (200 − 20) × 10% = 18 and (300 −
            // 30) × 10% = 27.
            Assert.Equal(new[] { 18m, 27m }, bill.ProdList.Select(x => x.PROMOTION));
            Assert.Equal(new[] { 20m, 30m }, bill.ProdList.Select(x => x.INDDISCOUNT));
            Assert.Equal(new[] { 20m, 30m }, bill.ProdList.Select(x => x.IndividualDiscount.DiscountAmount));

            // A bill line used up by one scheme line gives no empty line to the next one.
            var bulk = Scheme("Bulk", 10, "A");
            // With DisQty 3, the scheme line covers more than one bill line: the 1-unit and 2-unit
            // lines fill it exactly.
            bulk.schemeDetail[0].DisQty = 3;
            var lines = new[] { Line("A", 1, 100), Line("A", 2, 100), Line("A", 2, 100) };
            (lines[0].BC, lines[1].BC, lines[2].BC) = ("b1", "b2", "b3");
            bill = Bill(VoucherTypeEnum.Sales, lines);
            new DiscountCalculator(new SchemeRows(bulk)).CalculateSchemeDiscountForAll(bill, User(settings));
            // Quantities stay 1, 2, 2: no zero-quantity line is left behind by the line that was
            // used up.
            Assert.Equal(new[] { 1m, 2m, 2m }, bill.ProdList.Select(x => x.Quantity));
        }

        // ---- bill totals ----

        [Fact]
        public void Bill_totals_for_taxable_non_taxable_and_service_charged_lines()
        {
            var bill = Bill(VoucherTypeEnum.Sales,
                Line("T", 1, 100), Line("N", 1, 50, isVat: 0), Line("S", 1, 100, serviceCharge: 1));

            // ReCalculateBillNew also works out the service charge and rounds the net; reCalculate
            // above did neither.
            new SalesCalculation(null, new DiscountCalculator()).ReCalculateBillNew(bill, User());

            var service = bill.ProdList[2];
            Assert.Equal(10m, service.SERVICETAX);
            // S is 100 plus a 10% service charge of 10. VAT is taken on 110, giving 14.30, so the
            // net is 124.30.
            Assert.Equal(124.30m, service.NETAMOUNT);
            Assert.Equal(210m, bill.TAXABLE);
            Assert.Equal(50m, bill.NONTAXABLE);
            // Taxable is 100 from T plus 110 from S, which is 210. VAT at 13% of 210 is 27.30, and
            // N's 50 stays non-taxable.
            Assert.Equal(27.30m, bill.VATAMNT);
            Assert.Equal(10m, bill.ServiceCharge);
            Assert.Equal(287.30m, bill.NETWITHOUTROUNDOFF);
            Assert.Equal(287m, bill.NETAMNT);
            // 210 + 50 + 27.30 = 287.30 is rounded to 287, so the round-off is −0.30.
            Assert.Equal(-0.30m, bill.ROUNDOFF);

            // A flat discount is shared by the lines' new amounts, even of lines after the first.
            var changed = Line("B", 1, 100);
            // AMOUNT still holds the stale 100 from Line, but Quantity is now 2. Recalculation
            // must use the new amount of 200.
            changed.Quantity = 2;
            bill = Bill(VoucherTypeEnum.Sales, Line("A", 1, 100), changed);
            bill.TOTALFLATDISCOUNT = 30;
            new SalesCalculation(null, new DiscountCalculator()).ReCalculateBillNew(bill, User());
            // A flat discount of 30 split 100:200 gives 10 and 20. Had the stale AMOUNT been used,
            // the split would be 15 and 15.
            Assert.Equal(new[] { 10m, 20m }, bill.ProdList.Select(x => x.FLATDISCOUNT));
        }

        // ---- price slabs ----

        [Fact]
        public void Price_slab_from_mrp_gst_and_margins()
        {
            var margins = new List<ProductMargin>
            {
                new ProductMargin { PartyType = "retailer", MarginPercent = 0.25 },
                new ProductMargin { PartyType = "distributor", MarginPercent = 0.10 },
                new ProductMargin { PartyType = "superdistributor", MarginPercent = 0.05 },
                new ProductMargin { PartyType = "primarydiscount", MarginPercent = 0.02 },
            };

            // MRP 118 at 18% GST gives 100. The arguments "distributor" and "superdistributor" are
            // passed as shown.
            Rates rates = new PriceCalculator().CalculateRate_Static("M1", 118, 0.18, "distributor", margins, "superdistributor");

            Assert.Equal(100, rates.RetailSellingRate, 6);
            // The retail price 100 less the retailer's 25% margin, taken as a divisor (100 /
            // 1.25), gives 80.
            Assert.Equal(80, rates.DistributorSellingRate, 6);
            Assert.Equal(80 / 1.1, rates.SuperDistributorSellingRate, 6);
            // 80 / 1.1 ≈ 72.727 after the distributor's margin, then / 1.05 ≈ 69.264 as the
            // landing rate.
            Assert.Equal(80 / 1.1 / 1.05, rates.SuperDistributorLandingRate, 6);
            // The primary discount is 2% of the landing rate, rounded to 5 places, ≈ 1.38528.
            Assert.Equal(Math.Round(0.02 * 80 / 1.1 / 1.05, 5), rates.primaryDiscountAmount, 6);
        }

        [Fact]
        public void Price_formula_is_evaluated_through_the_rate_rows()
        {
            var data = new PriceCalculationDataAccess();
            // Only formula rows for open-rate pricing from distributor to retailer are kept.
            var formula = data.RefreshFormulaList()
                .Where(x => x.FromParty == "distributor" && x.ToParty == "retailer" && x.RateType == "open").ToList();

            // The margins of item 1008 feed the formula. The result is a list of rows addressed by
            // ColNo or ColType.
            var rows = new PriceCalculator().CalculateRate(118, 0.18, "open", data.GetMarginsOld("1008", ""), formula);

            // 1008: retailer 0.125, distributor 0.0472, superdistributor 0.04, primary 0.02, secondary 0.03.
            double distributor = 100 / 1.125;
            // 100 / 1.125 ≈ 88.889, then / 1.0472 / 1.04 ≈ 81.617 as the landing rate.
            double landing = distributor / 1.0472 / 1.04;
            // 88.889 − 0.02 × 81.617 − 0.03 × 88.889 ≈ 84.590 as the final price.
            double final = distributor - landing * 0.02 - distributor * 0.03;
            // Column 3 holds the price net of GST, 118 / 1.18 = 100.
            Assert.Equal(100, rows.Single(x => x.ColNo == 3).Value, 6);
            Assert.Equal(final, rows.Single(x => x.ColType == "finalprice").Value, 6);

            // Non-open super-distributor to distributor: the super-distributor price comes off the distributor price.
            var nonOpen = data.RefreshFormulaList().Where(x => x.FromParty == "superdistributor" && x.RateType == "nonopen").ToList();
            rows = new PriceCalculator().CalculateRate(118, 0.18, "nonopen", data.GetMarginsOld("M265", ""), nonOpen);
            // For item M265 on non-open rates, column 7 is expected to be 100 / 1.2 / 1.05 ≈
            // 79.365.
            Assert.Equal(100 / 1.2 / 1.05, rows.Single(x => x.ColNo == 7).Value, 6);

            // The formula type a party gets names rows of the table.
            var (formulaType, rateType) = data.GetPriceFormulaType("retailer");
            // Only consistency is checked here: the formula type and rate type returned must match
            // at least one formula row.
            Assert.Contains(data.RefreshFormulaList(), x => x.PriceFormulaType == formulaType && x.RateType == rateType);
        }

        // ---- table resolver ----

        [Theory]
        [InlineData(VoucherTypeEnum.Sales, "TRNMAIN", "TRNPROD", "TRNTRAN")]
        [InlineData(VoucherTypeEnum.Purchase, "PURMAIN", "PURPROD", "PURTRAN")]
        [InlineData(VoucherTypeEnum.Journal, "SUMMAIN", "SUMPROD", "SUMTRAN")]
        [InlineData(VoucherTypeEnum.StockTransfer, "INVMAIN", "INVPROD", "INVTRAN")]
        public void Voucher_type_gives_its_save_and_load_tables(VoucherTypeEnum type, string main, string prod, string tran)
        {
            // The saver is built from the bill alone, since resolving table names needs no user.
            var saver = new TrnmainSaveAndLoad(Bill(type));

            TransactionTableResolver.GetTablesForSave(saver, out var saveMain, out var saveProd, out var saveTran);

            // Each voucher family keeps its own header, line and posting tables. The save resolver
            // and the primary-table getters must agree on them.
            Assert.Equal((main, prod, tran), (saveMain, saveProd, saveTran));
            Assert.Equal(main, TransactionTableResolver.GetPrimaryMain(type, null));
            Assert.Equal(prod, TransactionTableResolver.GetPrimaryProd(type, null));
            Assert.Equal(tran, TransactionTableResolver.GetPrimaryTran(type, null));
        }

        // ---- postings ----

        [Fact]
        public void Cash_sale_postings_balance_and_hit_cash_sales_and_vat()
        {
            var bill = Bill(VoucherTypeEnum.SalesInvoice);
            bill.TRNMODE = "CASH";
            bill.TRNAC = "CASH";
            // Total 1000 less discount 100 gives 900. Adding VAT 117.3 and round-off −0.3 gives a
            // net of 1017.
            bill.TOTAMNT = 1000; bill.DCAMNT = 100; bill.VATAMNT = 117.3m; bill.ROUNDOFF = -0.3m; bill.NETAMNT = 1017;

            bill.PrepareTranList(Settings());

            var rows = bill.TrntranList;
            // Every posting pairs a debit with a credit, so the two sums must be equal.
            Assert.Equal(rows.Sum(x => x.DRAMNT), rows.Sum(x => x.CRAMNT));
            Assert.Equal(1017m, rows.Where(x => x.A_ACID == "CASH").Sum(x => x.DRAMNT));
            Assert.Equal(900m, rows.Where(x => x.A_ACID == "SALES").Sum(x => x.CRAMNT));
            Assert.Equal(117.3m, rows.Where(x => x.A_ACID == "VAT-SALES").Sum(x => x.CRAMNT));
            // A negative round-off is expected as a negative credit, not moved to the debit side.
            Assert.Equal(-0.3m, rows.Where(x => x.A_ACID == "ROUNDOFF").Sum(x => x.CRAMNT));
        }

        [Fact]
        public void Credit_purchase_postings_balance_and_credit_the_supplier()
        {
            var bill = Bill(VoucherTypeEnum.PurchaseInvoice);
            bill.TRNMODE = "CREDIT";
            bill.TRNAC = "SUPPLIER";
            // 1000 taxable + 500 non-taxable = 1500, plus VAT 130, gives 1630.
            bill.TOTAMNT = 1500; bill.TAXABLE = 1000; bill.NONTAXABLE = 500; bill.VATAMNT = 130; bill.NETAMNT = 1630;

            bill.PrepareTranList(Settings());

            var rows = bill.TrntranList;
            Assert.Equal(rows.Sum(x => x.DRAMNT), rows.Sum(x => x.CRAMNT));
            // On a credit purchase the supplier, as TRNAC, is credited the full net of 1630.
            Assert.Equal(1630m, rows.Where(x => x.A_ACID == "SUPPLIER").Sum(x => x.CRAMNT));
            Assert.Equal(1500m, rows.Where(x => x.A_ACID == "PURCHASE").Sum(x => x.DRAMNT));
            Assert.Equal(130m, rows.Where(x => x.A_ACID == "VAT-PURCHASE").Sum(x => x.DRAMNT));
        }

        [Fact]
        public void Sale_in_mixed_tender_mode_without_tenders_still_gets_postings()
        {
            var settings = Settings();
            // Mixed-tender mode is on, but no tenders are given. The postings must fall back to
            // TRNAC as the cash account.
            settings.GblEnableMixedTenderMode = 1;
            var bill = Bill(VoucherTypeEnum.SalesInvoice);
            bill.TRNMODE = "CASH";
            bill.TRNAC = "CASH";
            bill.TOTAMNT = 500; bill.NETAMNT = 500;

            bill.PrepareTranList(settings);

            Assert.Equal(500m, bill.TrntranList.Where(x => x.A_ACID == "CASH").Sum(x => x.DRAMNT));
        }

        [Fact]
        public void Mixed_tender_sale_with_change_posts_the_bill_not_the_tendered_cash()
        {
            var settings = Settings();
            settings.GblEnableMixedTenderMode = 1;
            var bill = Bill(VoucherTypeEnum.SalesInvoice);
            bill.TRNMODE = "CASH";
            bill.TOTAMNT = 900; bill.NETAMNT = 900;
            // Tenders add up to 1000 against a bill of 900, so 100 is change.
            bill.TenderList = new ObservableCollection<TBillTender>
            {
                new TBillTender { TRNMODE = "CASH", ACCOUNT = "CASH", AMOUNT = 600 },
                new TBillTender { TRNMODE = "CARD", ACCOUNT = "CARD", AMOUNT = 400 },
            };

            bill.PrepareTranList(settings);

            Assert.Equal(900m, bill.TrntranList.Where(x => x.A_ACID == "SALES").Sum(x => x.CRAMNT));
            // The bill amount is shared by tender: 900 × 600/1000 = 540 to cash. Card would take
            // the remaining 360.
            Assert.Equal(540m, bill.TrntranList.Where(x => x.A_ACID == "CASH").Sum(x => x.DRAMNT));
        }

        [Fact]
        public void Purchase_return_with_a_separate_discount_account_debits_the_supplier_the_net()
        {
            var settings = Settings();
            // A separate discount account is enabled for purchases, so the discount gets its own
            // posting.
            settings.GblSaveSeperateDiscountAccountInPurchase = 1;
            settings.PurchaseReturnAc = "PURCHASE-RETURN";
            settings.DiscountAc = "DISCOUNT";
            var bill = Bill(VoucherTypeEnum.PurchaseReturnInvoice);
            bill.TRNMODE = "CREDIT";
            bill.TRNAC = "SUPPLIER";
            bill.TOTAMNT = 1000; bill.DCAMNT = 100; bill.VATAMNT = 117; bill.NETAMNT = 1017;

            bill.PrepareTranList(settings);

            var rows = bill.TrntranList;
            Assert.Equal(rows.Sum(x => x.DRAMNT), rows.Sum(x => x.CRAMNT));
            // Supplier net debit is 1000 − 100 + 117 = 1017. The discount account takes the 100 on
            // the debit side, and the postings balance.
            Assert.Equal(1017m, rows.Where(x => x.A_ACID == "SUPPLIER").Sum(x => x.DRAMNT - x.CRAMNT));
            Assert.Equal(100m, rows.Where(x => x.A_ACID == "DISCOUNT").Sum(x => x.DRAMNT));
        }

        [Fact]
        public void Splitting_a_line_into_batches_keeps_its_individual_discount()
        {
            var line = Line("A", 10, 10);
            line.INDDISCOUNT = 30;
            line.BASEUNIT = "PCS";
            // The batches cover 4 + 3 = 7 of the 10 units.
            line.BatchWiseEditList = new List<VoucherEdit>
            {
                new VoucherEdit { BATCH = "B1", INVOICEQTY = 4 },
                new VoucherEdit { BATCH = "B2", INVOICEQTY = 3 },
            };
            var bill = Bill(VoucherTypeEnum.Sales, line);

            // The split is expected to leave 3 lines, the third holding the 3 units no batch
            // covers. Units and the 30 discount are conserved across them.
            bill.CombineEditedBatchListWithProd(Settings());

            Assert.Equal(3, bill.ProdList.Count);
            Assert.Equal(10m, bill.ProdList.Sum(x => x.Quantity));
            Assert.Equal(30m, bill.ProdList.Sum(x => x.INDDISCOUNT));
        }

        // ---- checks ----

        private static TrnMainBaseModel CalculatedSale()
        {
            // This static setting is shared by every test that reads the validator. It is set
            // here, before each bill is built, so the Sales voucher counts as VAT-able.
            TransactionValidator.VatableVouchers = new[] { VoucherTypeEnum.Sales };
            var bill = Bill(VoucherTypeEnum.Sales, Line("T", 2, 100), Line("S", 1, 100, serviceCharge: 1));
            // The bill is returned by ReCalculateBillNew itself, so its totals come from the
            // calculator that ValidateTrnProd checks against.
            return new SalesCalculation(null, new DiscountCalculator()).ReCalculateBillNew(bill, User());
        }

        [Fact]
        public void Validator_passes_a_correctly_calculated_sale()
        {
            var bill = CalculatedSale();
            string message = "";

            // The message is passed to Assert.True, so a failure shows the validator's own reason.
            Assert.True(new TransactionValidator(bill, User()).ValidateTrnProd(bill, bill.VoucherType, ref message), message);
        }

        [Fact]
        public void Validator_rejects_a_line_whose_totals_do_not_add_up()
        {
            var bill = CalculatedSale();
            // One unit of difference in a single line's net is enough to fail the check.
            bill.ProdList[0].NETAMOUNT += 1;
            string message = "";

            Assert.False(new TransactionValidator(bill, User()).ValidateTrnProd(bill, bill.VoucherType, ref message));
            Assert.Contains("Net Amount is Invalid", message);
        }

        [Fact]
        public void Validator_rejects_a_zero_rate_unless_the_user_may_enter_one()
        {
            var bill = CalculatedSale();
            // The rate is cleared in both the base and the alternate unit.
            bill.ProdList[0].RATE = 0;
            bill.ProdList[0].ALTRATE = 0;
            string message = "";

            Assert.False(new TransactionValidator(bill, User()).ValidateTrnProd(bill, bill.VoucherType, ref message));
            Assert.Contains("Rate is invalid", message);
            // The message is reset because it is passed by ref and still holds the first failure's
            // text.
            message = "";
            // With the ALLOWZERORATEINPI right, the same zero-rate bill passes.
            var allowed = User(null, "ALLOWZERORATEINPI");
            Assert.True(new TransactionValidator(bill, allowed).ValidateTrnProd(bill, bill.VoucherType, ref message), message);
        }

        [Fact]
        public void Validator_rejects_an_unbalanced_journal()
        {
            var rows = new List<TrnTran>
            {
                new TrnTran { A_ACID = "RENT", DRAMNT = 500 },
                new TrnTran { A_ACID = "BANK", CRAMNT = 400 },
            };
            string message = "";

            // 500 debit against 400 credit must fail with this exact message.
            Assert.False(new TransactionValidator().ValidateTrnTran(rows, VoucherTypeEnum.JournalVoucher, ref message));
            Assert.Equal("Debit Amount does not match with Credit Amount", message);
        }

        [Fact]
        public void Journal_debit_row_with_matching_sub_ledger_passes()
        {
            var debit = new TrnTran { A_ACID = "DEBTORS", DRAMNT = 500 };
            // The sub-ledger rows, 300 + 200, add up to their parent's debit of 500.
            debit.SubledgerTranList.Add(new TSubLedgerTran { A_ACID = "C1", DRAMNT = 300 });
            debit.SubledgerTranList.Add(new TSubLedgerTran { A_ACID = "C2", DRAMNT = 200 });
            var rows = new List<TrnTran> { debit, new TrnTran { A_ACID = "SALES", CRAMNT = 500 } };
            string message = "";

            // The journal balances at 500 each way and the sub-ledger matches, so the check
            // passes.
            Assert.True(new TransactionValidator().ValidateTrnTran(rows, VoucherTypeEnum.JournalVoucher, ref message), message);
        }

        [Fact]
        public void A_single_detail_and_summary_mismatch_fails()
        {
            var bill = Bill(VoucherTypeEnum.Sales, Line("A", 5, 10), Line("B", 2, 10));
            // All lines share batch B1, so the item-by-item comparison is between identical
            // batches.
            foreach (var line in bill.ProdList) line.BATCH = "B1";
            // In the detail list B has 3 units against 2 on the bill. That one mismatch must fail
            // the whole check.
            bill.ProdListWithDetailInfo = new ObservableCollection<TrnProd> { Line("A", 5, 10), Line("B", 3, 10) };
            string message = "";

            Assert.False(new TransactionValidator().ValidateFinalTrnProd(bill, ref message));
        }

        [Fact]
        public void Detail_check_passes_over_a_free_quantity_group_and_still_compares_the_others()
        {
            var bill = Bill(VoucherTypeEnum.Sales, Line("A", 1, 10), Line("B", 2, 10));
            var free = Line("A", 1, 10);
            // A's detail line is a free-quantity line. The check passes over that group but still
            // compares B.
            free.FREEQTY = 1;
            bill.ProdListWithDetailInfo = new ObservableCollection<TrnProd> { free, Line("B", 3, 10) };
            string message = "";

            Assert.False(new TransactionValidator().ValidateProdExpandValues(bill, ref message));
            // The message is expected to name the item code and its detail quantity.
            Assert.Contains("(B) Sum Qty : 3", message);
        }

        [Fact]
        public void Selected_batch_stock_is_checked_per_batch_of_an_item()
        {
            // Each batch is checked against its own stock of 4. B1 with 3 units is fine; B2 with 5
            // units is not.
            var bill = Bill(VoucherTypeEnum.Sales, Line("A", 3, 10), Line("A", 5, 10));
            (bill.ProdList[0].BATCH, bill.ProdList[0].ROUTQTY, bill.ProdList[0].STOCK) = ("B1", 3, 4);
            (bill.ProdList[1].BATCH, bill.ProdList[1].ROUTQTY, bill.ProdList[1].STOCK) = ("B2", 5, 4);
            string message = "";

            Assert.False(new TransactionValidator().validateSelectedBatchWiseStock(bill, ref message, User()));
            // The item name comes from ITEMDESC, which Line prefixes with "Item ", hence "Item
            // Item A".
            Assert.Equal("Item Item A quantity 5 exceed the stock 4", message);
        }

        [Fact]
        public void Warehouse_mirror_lines_are_kept_for_sales_chalan_and_dispatch_return()
        {
            var chalan = Bill(VoucherTypeEnum.SalesChalan, Line("A", 4, 10));
            // A sales chalan with a reference bill and a main warehouse gets a mirror line.
            chalan.REFBILL = "PP-1";
            chalan.MWAREHOUSE = "Main Warehouse";
            var dispatchReturn = Bill(VoucherTypeEnum.DispatchReturn, Line("A", 0, 10));
            dispatchReturn.ProdList[0].REALQTY_IN = 4;
            string message = "";
            var validator = new TransactionValidator();

            // One message is shared by both calls. It is passed as the failure text in case either
            // one fails.
            Assert.True(validator.FillWarehouse(chalan, User(), ref message), message);
            Assert.True(validator.FillWarehouse(dispatchReturn, User(), ref message), message);

            Assert.Equal(new[] { 4m, 0m }, chalan.ProdList.Select(x => x.RealQty));
            // The chalan keeps its original line (4 out) and gets a mirror line (4 in).
            Assert.Equal(new[] { 0m, 4m }, chalan.ProdList.Select(x => x.REALQTY_IN));
            Assert.Equal(new[] { 0m, 4m }, dispatchReturn.ProdList.Select(x => x.RealQty));
            // The dispatch return's 4 units coming in are mirrored as 4 going out of "DN
            // Warehouse".
            Assert.Equal("DN Warehouse", dispatchReturn.ProdList[1].WAREHOUSE);
        }

        // ---- held sale ----

        [Fact]
        public void Held_sale_is_saved_into_a_folder_it_creates_and_comes_back_only_into_a_new_voucher()
        {
            // A random prefix names the held file, so the test does not overwrite a held sale
            // already on disk.
            string prefix = "T" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The paths are built with backslashes, the Windows separator.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\VELLENO\\POS";
            string file = folder + "\\" + prefix + ".bks";
            // The test records whether the folder existed, so the cleanup deletes it only if the
            // test created it.
            bool folderExisted = Directory.Exists(folder);
            try
            {
                var held = Bill(VoucherTypeEnum.Sales, Line("A", 2, 50), Line("B", 1, 20));
                held.VoucherPrefix = prefix;
                DumpData.SaveDumpData(held);
                Assert.True(Directory.Exists(folder));

                var fresh = Bill(VoucherTypeEnum.Sales);
                fresh.VoucherPrefix = prefix;
                // A new voucher with the same prefix gets the held lines back.
                DumpData.LoadProdFromDump(fresh);
                var edited = Bill(VoucherTypeEnum.Sales);
                edited.VoucherPrefix = prefix;
                edited.Mode = "EDIT";
                // The same held file must give nothing to a voucher in EDIT mode.
                DumpData.LoadProdFromDump(edited);

                Assert.Equal(new[] { "A", "B" }, fresh.ProdList.Select(x => x.MCODE));
                Assert.Equal(2m, fresh.ProdList[0].Quantity);
                Assert.Empty(edited.ProdList);
            }
            finally
            {
                File.Delete(file);
                // The folder is removed recursively, and only when this run created it.
                if (!folderExisted && Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        // TrnmainSaveAndLoad, part 1, and GeneralBusinessMethods: what they compute before any
        // database call.

        [Fact]
        public void AssignSummaryGuidtoProdList_gives_each_line_the_guid_of_its_items_summary()
        {
            var lines = new ObservableCollection<TrnProd>
            {
                new TrnProd { MCODE = "M1", guid = "old" },
                new TrnProd { MCODE = "M1" },
                new TrnProd { MCODE = "M2", guid = "keep" },
            };
            var summary = new ObservableCollection<TrnProd>
            {
                new TrnProd { MCODE = "M1", guid = "g1" },
                new TrnProd { MCODE = "M1", guid = "g1-last" },
                new TrnProd { MCODE = "M3", guid = "g3" },
            };

            // The second collection holds summary rows. Each line takes a guid from the summary
            // rows of its item code.
            var result = new TrnmainSaveAndLoad().AssignSummaryGuidtoProdList(lines, summary);

            Assert.Same(lines, result);
            // When an item has two summary rows, the last one's guid wins. M2 has no summary row
            // and keeps "keep". The same collection is returned.
            Assert.Equal(new[] { "g1-last", "g1-last", "keep" }, new[] { lines[0].guid, lines[1].guid, lines[2].guid });
        }

        [Fact]
        public void AssignSummaryGuidtoProdList_leaves_lines_alone_without_a_summary()
        {
            var lines = new ObservableCollection<TrnProd> { new TrnProd { MCODE = "M1", guid = "g" } };
            var saver = new TrnmainSaveAndLoad();

            Assert.Equal("g", saver.AssignSummaryGuidtoProdList(lines, null)[0].guid);
            // Both a null and an empty summary must leave guids unchanged.
            Assert.Equal("g", saver.AssignSummaryGuidtoProdList(lines, new ObservableCollection<TrnProd>())[0].guid);
        }

        [Fact]
        public void CHeckMenuRight_for_sales_grants_only_a_right_listed_under_the_sales_menu()
        {
            var saver = new TrnmainSaveAndLoad(new TrnMainBaseModel { VoucherType = VoucherTypeEnum.Sales });
            // The rights arrive as the profile's JSON: entries of a menu and its list of rights.
            var user = new ConnectingUser { userProfile = new UserProfile { menuRights = Newtonsoft.Json.JsonConvert.DeserializeObject(
                "[{menu:'Purchase',right:['Delete']},{menu:'Sales',right:['Add','Edit']}]") } };

            // For a Sales voucher, only the rights under menu 'Sales' count. 'Delete' is listed
            // only under Purchase, so it is refused.
            Assert.True(saver.CHeckMenuRight(user, "Edit"));
            Assert.False(saver.CHeckMenuRight(user, "Delete"));
        }

        [Fact]
        public void SaveTrantranToDatabase_refuses_an_unbalanced_ledger_before_touching_the_database()
        {
            var main = new TrnMainBaseModel
            {
                VoucherType = VoucherTypeEnum.Journal,
                TrntranList = new ObservableCollection<TrnTran>
                {
                    new TrnTran { A_ACID = "A1", B_ACID = "A2", DRAMNT = 100 },
                    new TrnTran { A_ACID = "A2", B_ACID = "A1", CRAMNT = 99.99m },
                },
            };
            var user = new ConnectingUser { systemsettings = new SystemSettings() };
            var saver = new TrnmainSaveAndLoad(main, user);

            // The connection and transaction are null. The balance check, 100 against 99.99, must
            // throw before either is used.
            var ex = Assert.Throws<Exception>(() => saver.SaveTrantranToDatabase(null, null, "ACCTRAN", user));
            Assert.Equal("Debit Amount and Credit Amount do not match", ex.Message);
        }

        [Theory]
        [InlineData("SI", "Sales")]
        [InlineData("XY", "XY")]
        public void GetVname_maps_a_prefix_to_its_sequence_name(string prefix, string vname)
        {
            // A known prefix maps to its sequence name; an unknown one is returned as given.
            Assert.Equal(vname, new GeneralBusinessMethods().getVname(prefix));
        }

        [Fact]
        public void BillCalcu_rebuilds_line_amounts_and_bill_totals_with_round_off()
        {
            var bill = new TrnMainBaseModel();
            // Amount is rebuilt as Quantity × ALTRATE = 2 × 50 = 100. Net is taxable 90 + VAT 11.7
            // = 101.7.
            bill.ProdList.Add(new TrnProd { Quantity = 2, ALTRATE = 50, TAXABLE = 90, VAT = 11.7m, DISCOUNT = 10, INDDISCOUNT = 10 });
            bill.ProdList.Add(new TrnProd { Quantity = 1, ALTRATE = 20.5m, NONTAXABLE = 20.5m });

            // BillCalcu is called with a null second argument.
            new GeneralBusinessMethods().BillCalcu(bill, null);

            Assert.Equal(100m, bill.ProdList[0].AMOUNT);
            Assert.Equal(101.7m, bill.ProdList[0].NETAMOUNT);
            Assert.Equal(120.5m, bill.TOTAMNT);
            // Both discount fields are 10, yet the bill discount is expected to be 10, not 20.
            Assert.Equal(10m, bill.DCAMNT);
            Assert.Equal(90m, bill.TAXABLE);
            Assert.Equal(20.5m, bill.NONTAXABLE);
            Assert.Equal(11.7m, bill.VATAMNT);
            Assert.Equal(122.2m, bill.NETWITHOUTROUNDOFF);
            Assert.Equal(122m, bill.NETAMNT);
            // 90 + 20.5 + 11.7 = 122.2 is rounded to 122, so the round-off is −0.2.
            Assert.Equal(-0.2m, bill.ROUNDOFF);
        }

        // TrnmainSaveAndLoad, part 2: loyalty messages and the batch-split helpers that run
        // without a database.

        [Theory]
        [InlineData(VoucherTypeEnum.BillingVoucher, "POINTS", "POINTSGAINED")]
        [InlineData(VoucherTypeEnum.SalesReturnVoucher, "POINTS", "POINTSDEDUCTION")]
        [InlineData(VoucherTypeEnum.SalesVoucher, "", "")]
        [InlineData(VoucherTypeEnum.Purchase, "", "")]
        public void PointMessage_type_and_header_follow_the_voucher_type(VoucherTypeEnum type, string expectedType, string expectedHeader)
        {
            var saver = new TrnmainSaveAndLoad();
            // Billing earns points, a sales return takes them back, and any other voucher type
            // gets empty text.
            Assert.Equal(expectedType, saver.PointMessageType(type));
            Assert.Equal(expectedHeader, saver.PointMessageHeader(type));
        }

        [Fact]
        public void PrepareWhereCondition_lists_the_values_of_the_key_it_is_given()
        {
            var lines = new ObservableCollection<TrnProd>
            {
                new TrnProd { MCODE = "M1", BATCH = "B1" },
                new TrnProd { MCODE = "O'K", BATCH = "B2" },
            };
            var saver = new TrnmainSaveAndLoad();
            // Values are quoted, and an embedded quote is doubled, so O'K becomes 'O''K'.
            Assert.Equal("MCODE IN('M1','O''K')", saver.prepareWhereCondition(lines, "MCODE"));
            Assert.Equal("BATCH IN('B1','B2')", saver.prepareWhereCondition(lines, "BATCH"));
        }

        [Fact]
        public void Batch_stock_check_and_read_send_nothing_when_no_line_needs_them()
        {
            // No connection or transaction is given, so any statement these methods tried to send
            // would fail.
            var saver = new TrnmainSaveAndLoad(new TrnMainBaseModel { VoucherType = VoucherTypeEnum.Sales });
            var batchless = new ObservableCollection<TrnProd> { new TrnProd { MCODE = "M1" } };
            var batched = new ObservableCollection<TrnProd> { new TrnProd { MCODE = "M1", BATCH = "B1" } };

            // No connection is given, so a statement sent would throw.
            saver.checkBatchSeletedItemStock(batchless, "STOCKSUMMARY", "Main Warehouse", User(), null, null);
            // These inputs must produce no query. The check returns quietly and the read gives an
            // empty list.
            Assert.Empty(saver.getProdListAllItemStockAtOnce(batched, "STOCKSUMMARY", "Main Warehouse", User(), null, null));
        }

        [Fact]
        public void Batch_split_stock_of_a_multi_price_sale_is_narrowed_to_the_landing_cost()
        {
            var saver = new TrnmainSaveAndLoad(new TrnMainBaseModel { VoucherType = VoucherTypeEnum.Sales });
            var user = new ConnectingUser { systemsettings = new SystemSettings() };
            var stock = new List<BatchWiseStockForSplit>
            {
                new BatchWiseStockForSplit { MCODE = "M1", BATCH = "B1", LANDINGCOST = 90, STOCK = 5 },
                new BatchWiseStockForSplit { MCODE = "M1", BATCH = "B2", LANDINGCOST = 100, STOCK = 7 },
            };
            // For a multi-price line, only batches whose landing cost equals the line rate (100)
            // are offered. Here that is B2.
            var line = new TrnProd { MCODE = "M1", RATE = 100, HasMulitplePrice = 1 };

            var batches = saver.getParticularItemWiseStock(stock, line, "Main Warehouse", user);

            Assert.Equal("B2", Assert.Single(batches).BATCH);
        }

        [Fact]
        public void Batch_split_stock_of_a_variant_is_narrowed_to_its_barcode_in_barcode_billing()
        {
            var saver = new TrnmainSaveAndLoad(new TrnMainBaseModel { VoucherType = VoucherTypeEnum.Sales });
            // With barcode billing on, a variant line only gets the batches carrying its own
            // barcode.
            var user = new ConnectingUser { systemsettings = new SystemSettings { GblBarcodeWiseBilling = 1 } };
            var stock = new List<BatchWiseStockForSplit>
            {
                new BatchWiseStockForSplit { MCODE = "M1", BATCH = "B1", BC = "RED" },
                new BatchWiseStockForSplit { MCODE = "M1", BATCH = "B2", BC = "BLUE" },
            };
            var line = new TrnProd { MCODE = "M1", BC = "BLUE", MENUCODE = "SHIRT", HASVARIANT = 1 };

            var batches = saver.getParticularItemWiseStock(stock, line, "Main Warehouse", user);

            Assert.Equal("B2", Assert.Single(batches).BATCH);
        }

        [Fact]
        public void MergeProdList_restamps_only_the_added_lines_and_keeps_them_last()
        {
            var main = new TrnMainBaseModel { VCHRNO = "SI1", DIVISION = "D1", PhiscalID = "80/81", MWAREHOUSE = "W1", COMPANYID = "C1" };
            var saver = new TrnmainSaveAndLoad(main);
            var kept = new TrnProd { MCODE = "A", VCHRNO = "OLD", WAREHOUSE = "W0" };
            var added = new TrnProd { MCODE = "B", VCHRNO = "REF", WAREHOUSE = "W9" };

            // The kept lines come first, then the added ones; the result is a List.
            var merged = saver.mergeProdList(new ObservableCollection<TrnProd> { kept }, new List<TrnProd> { added });

            Assert.Equal(new[] { "A", "B" }, merged.ConvertAll(x => x.MCODE));
            // Kept lines are not re-stamped.
            Assert.Equal(("OLD", "W0"), (kept.VCHRNO, kept.WAREHOUSE));
            // Added lines take the voucher number, division, fiscal year, company and main
            // warehouse of the saver's bill.
            Assert.Equal(("SI1", "D1", "80/81", "W1", "C1"), (added.VCHRNO, added.DIVISION, added.PhiscalID, added.WAREHOUSE, added.COMPANYID));
        }

        // Day end (DayEndDataAccess): the rules that run without a database.

        [Fact]
        public void Vouchers_read_whole_take_the_voucher_code_column_as_VoucherAbbName()
        {
            // The savers write the voucher's code into the column VoucherType.
            var rows = new System.Data.DataTable();
            rows.Columns.Add("VCHRNO");
            rows.Columns.Add("VoucherType");
            // The voucher code "SI" sits in the VoucherType column, the column the savers write it
            // to.
            rows.Rows.Add("SI1-001-80/81", "SI");

            // Each Parse reads the reader to the end, so a second reader is made for TrnProd.
            var main = Dapper.SqlMapper.Parse<TrnMainBaseModel>(rows.CreateDataReader()).Single();
            var line = Dapper.SqlMapper.Parse<TrnProd>(rows.CreateDataReader()).Single();

            // The header model must map the VoucherType column onto VoucherAbbName. The line model
            // is only checked for its number.
            Assert.Equal(("SI1-001-80/81", "SI"), (main.VCHRNO, main.VoucherAbbName));
            Assert.Equal("SI1-001-80/81", line.VCHRNO);
        }

        [Fact]
        public void DayEnd_report_of_no_day_is_null()
        {
            // With no report data, getDayEndReportData is expected to return null rather than
            // throw.
            Assert.Null(new DayEndDataAccess(new DateTime(2024, 1, 1)).getDayEndReportData(null));
        }
    }
}
