using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BelneRa.BusinessModels;
using BelneRa.Core;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;

namespace BelneRa.Example
{
    /// <summary>
    /// The library's example. It builds a small sales bill and runs on it the jobs that need no
    /// database: discounts and totals, a price slab, the voucher's tables, its ledger postings, its
    /// checks and its receipt text. Given a SQL Server connection string as the first argument, it
    /// also sets the caller state the database jobs read and loads the company settings.
    /// </summary>
    internal class Program
    {
        private const string Division = "MMX";
        private const string FiscalYearId = "82/83";
        private const string Warehouse = "Main Store";

        static void Main(string[] args)
        {
            // The connection string and the terminal must be set before anything touches
            // GlobalClass: its static constructor copies them into GlobalClass.DataConnectionString
            // and GlobalClass.Terminal once, on first use.
            if (args.Length > 0)
            {
                ConnectionDbInfo.ConnectionString = args[0];
                ConnectionDbInfo.TERMINAL = "T01";
            }

            ConnectingUser conUser = DemoUser();
            TrnMainBaseModel bill = DemoBill(conUser);

            // 1. Discounts and totals: each line takes the larger of its manual and menu discount,
            // then every line and the bill totals are recomputed.
            new DiscountCalculator().CalculateBillDiscount(bill);
            new SalesCalculation(bill).ReCalculateBillNew(bill, conUser);
            Console.WriteLine("== Bill " + bill.VCHRNO + " (" + bill.VoucherName + ")");
            foreach (TrnProd line in bill.ProdList)
            {
                Console.WriteLine($"  {line.MCODE} {line.ITEMDESC,-12} {line.Quantity} x {line.RATE:0.00} = {line.AMOUNT:0.00}  discount {line.DISCOUNT:0.00}  taxable {line.TAXABLE:0.00}  non-taxable {line.NONTAXABLE:0.00}  VAT {line.VAT:0.00}  net {line.NETAMOUNT:0.00}  {line.SCHEMESAPPLIED}");
            }
            Console.WriteLine($"  total {bill.TOTAMNT:0.00}  discount {bill.DCAMNT:0.00}  taxable {bill.TAXABLE:0.00}  non-taxable {bill.NONTAXABLE:0.00}  VAT {bill.VATAMNT:0.00}  round-off {bill.ROUNDOFF:0.00}  net {bill.NETAMNT:0.00}");

            // The customer pays cash; the tender carries the bill amount and the change given.
            decimal cashGiven = 1000;
            bill.TenderList = new ObservableCollection<TBillTender>
            {
                new TBillTender { TRNMODE = "Cash", ACCOUNT = conUser.systemsettings.CASHINHAND_AC, AMOUNT = bill.NETAMNT, CHANGE = cashGiven - bill.NETAMNT }
            };

            // 2. A price from the slab rule: MRP less VAT, then each party's margin down the chain.
            List<ProductMargin> margins = new List<ProductMargin>
            {
                new ProductMargin { Mcode = "M001", PartyType = "retailer", MarginPercent = 0.25 },
                new ProductMargin { Mcode = "M001", PartyType = "distributor", MarginPercent = 0.10 },
                new ProductMargin { Mcode = "M001", PartyType = "superdistributor", MarginPercent = 0.05 }
            };
            Rates rates = new PriceCalculator().CalculateRate_Static("M001", 282.50, 0.13, "retailer", margins, "retailer");
            Console.WriteLine("== Price slab of M001 at MRP 282.50, VAT 13%");
            Console.WriteLine($"  retail {rates.RetailSellingRate:0.00}  distributor {rates.DistributorSellingRate:0.00}  super distributor {rates.SuperDistributorSellingRate:0.00}  landing {rates.SuperDistributorLandingRate:0.00}  PMS landing {rates.pmsLandingRate:0.00}");

            // 3. The tables the voucher is stored in, and what its save writes.
            TrnmainSaveAndLoad saveMain = new TrnmainSaveAndLoad(bill, conUser);
            TransactionTableResolver.GetTablesForSave(saveMain, out string tableMain, out string tableProd, out string tableTran);
            Console.WriteLine("== Tables");
            Console.WriteLine($"  {tableMain}, {tableProd}, {tableTran} (save lines {saveMain.DoSaveProd}, save postings {saveMain.DoSaveTran}); summary {TransactionTableResolver.GetPrimaryProdSummary(bill.VoucherType)}");

            // 4. Ledger postings: each posting is a debit row and a credit row of the same amount.
            bill.PrepareTranList(conUser.systemsettings);
            Console.WriteLine("== Postings");
            foreach (TrnTran tran in bill.TrntranList)
            {
                Console.WriteLine($"  {tran.A_ACID,-14} Dr {tran.DRAMNT,8:0.00}  Cr {tran.CRAMNT,8:0.00}  (against {tran.B_ACID})");
            }
            Console.WriteLine($"  debits {bill.TrntranList.Sum(x => x.DRAMNT):0.00}  credits {bill.TrntranList.Sum(x => x.CRAMNT):0.00}");

            // 5. Checks: header, lines and postings, in the order ValidateTransaction runs them.
            // Its first step, the fiscal-year check, reads the database, so it is not run here.
            TransactionValidator.VatableVouchers = new[] { VoucherTypeEnum.Sales, VoucherTypeEnum.TaxInvoice };
            TransactionValidator validator = new TransactionValidator(bill, conUser);
            string message = string.Empty;
            bool valid = validator.ValidateTrnMain(bill, bill.VoucherType, ref message)
                && validator.ValidateTrnProd(bill, bill.VoucherType, ref message)
                && validator.ValidateTrnTran(bill.TrntranList, bill.VoucherType, ref message);
            Console.WriteLine("== Checks");
            Console.WriteLine("  " + (valid ? "ok" : "error: " + message));

            // 6. Receipt text.
            Console.WriteLine("== Receipt");
            Console.WriteLine(Receipt(bill, cashGiven));

            if (args.Length == 0)
            {
                Console.WriteLine("SQL Server jobs need a connection string as the first argument:");
                Console.WriteLine("  dotnet run --project example/BelneRa.Example -- \"Server=...;Database=...;User Id=...;Password=...\"");
                return;
            }
            RunDatabaseJobs(conUser);
        }

        /// <summary>
        /// The signed-in user as the calculators and checks take it: settings with the ledger
        /// accounts, the fiscal year and the user's rights.
        /// </summary>
        private static ConnectingUser DemoUser()
        {
            return new ConnectingUser
            {
                user = "ADMIN",
                userConnectionString = ConnectionDbInfo.ConnectionString,
                userProfile = new UserProfile
                {
                    username = "ADMIN",
                    PhiscalYearInfo = new FiscalYear { PhiscalID = FiscalYearId },
                    userDivision = Division,
                    userWarehouse = Warehouse
                },
                systemsettings = new SystemSettings
                {
                    COMPANYNAME = GlobalClass.company.NAME,
                    SalesAc = "AG-SALES",
                    Vat_Sales = "AG-VAT-SALES",
                    RoundOffAc = "AG-ROUNDOFF",
                    CASHINHAND_AC = "AG-CASH",
                    GblEnableMixedTenderMode = 1,
                    VATRate = 0.13m
                }
            };
        }

        /// <summary>
        /// A cash sales bill of three lines: coffee with a 10% menu discount, rice that carries no
        /// VAT, and notebooks at the full rate.
        /// </summary>
        private static TrnMainBaseModel DemoBill(ConnectingUser conUser)
        {
            TrnMainBaseModel bill = new TrnMainBaseModel(VoucherTypeEnum.Sales, "", Division);
            (string vno, string vchrno, string pbill) = GlobalClass.CreateVchrno(bill.VoucherPrefix + "1", Division, FiscalYearId);
            // Number, division and fiscal year are set before the lines, which copy them when added.
            bill.VCHRNO = vchrno;
            bill.CHALANNO = pbill;
            bill.PhiscalID = FiscalYearId;
            bill.Mode = "NEW";
            bill.TRNMODE = "Cash";
            bill.TRNUSER = conUser.user;
            bill.TRNAC = conUser.systemsettings.CASHINHAND_AC;
            bill.MWAREHOUSE = Warehouse;
            bill.ProdList.Add(Line("M001", "Coffee 500g", 2, 250.00m, 13, 10, "Weekly offer"));
            bill.ProdList.Add(Line("M002", "Rice 5kg", 1, 120.00m, 0, 0, null));
            bill.ProdList.Add(Line("M003", "Notebook", 3, 50.00m, 13, 0, null));
            bill.EXRATE = 1;
            return bill;
        }

        private static TrnProd Line(string mcode, string name, decimal qty, decimal rate, decimal vatRate, decimal menuDiscountRate, string scheme)
        {
            return new TrnProd
            {
                Product = new Product { MCODE = mcode, DESCA = name, DISMODE = "DISCOUNTABLE", DISRATE = menuDiscountRate, SchemeName = scheme },
                IndividualDiscount = new Discount(),
                ITEMDESC = name,
                Quantity = qty,
                RATE = rate,
                ALTRATE = rate,
                UNIT = "Pcs",
                ALTUNIT = "Pcs",
                BASEUNIT = "Pcs",
                CONFACTOR = 1,
                ALTCONFACTOR = 1,
                ISVAT = (byte)(vatRate > 0 ? 1 : 0),
                GSTRATE = vatRate,
                EXRATE = 1,
                WAREHOUSE = Warehouse
            };
        }

        /// <summary>
        /// Lays the bill out as 40-column receipt text: company, bill number, item table, totals.
        /// </summary>
        private static string Receipt(TrnMainBaseModel bill, decimal cashGiven)
        {
            TextPrinting print = new TextPrinting();
            print.header.titles.Add(new SingleText(GlobalClass.company.NAME, print.paperwidth, 1));
            print.header.titles.Add(new SingleText(GlobalClass.company.ADDRESS, print.paperwidth, 1));
            print.header.titles.Add(new SingleText("SALES INVOICE", print.paperwidth, 1));
            print.header.multiTextLines.Add(new MultiText { leftText = "Bill: " + bill.CHALANNO, rightText = bill.TRNDATE.ToString("yyyy-MM-dd") });
            print.table.headercolumns.Add(new SingleText("Item", 16, 0, false, "ITEMDESC"));
            print.table.headercolumns.Add(new SingleText("Qty", 6, 2, false, "Quantity"));
            print.table.headercolumns.Add(new SingleText("Rate", 9, 2, false, "RATE"));
            print.table.headercolumns.Add(new SingleText("Amount", 9, 2, false, "AMOUNT"));
            print.table.gridData = bill.ProdList;
            AddTotal(print.footer, "Total", bill.TOTAMNT, 1);
            AddTotal(print.footer, "Discount", bill.DCAMNT, 0);
            AddTotal(print.footer, "Taxable", bill.TAXABLE, 0);
            AddTotal(print.footer, "Non-taxable", bill.NONTAXABLE, 0);
            AddTotal(print.footer, "VAT 13%", bill.VATAMNT, 0);
            AddTotal(print.footer, "Round-off", bill.ROUNDOFF, 1);
            AddTotal(print.footer, "Net amount", bill.NETAMNT, 0);
            AddTotal(print.footer, "Cash", cashGiven, 0);
            AddTotal(print.footer, "Change", cashGiven - bill.NETAMNT, 0);
            print.footer.multiTextLines.Add(new MultiText { centerText = "Thank you" });
            return print.generatePrintText();
        }

        private static void AddTotal(Footer footer, string label, decimal amount, int underLine)
        {
            TextRow row = new TextRow { underLine = underLine };
            row.cols.Add(new SingleText(label, 31, 2));
            row.cols.Add(new SingleText(amount.ToString("0.00"), 9, 2));
            footer.multiColumnLines.Add(row);
        }

        /// <summary>
        /// What a caller sets before the database jobs, then one such job: loading the company
        /// settings and ledger accounts from SETTING.
        /// </summary>
        private static void RunDatabaseJobs(ConnectingUser conUser)
        {
            Console.WriteLine("== SQL Server");
            try
            {
                GlobalClass.CurUser = new UserProfiles { UNAME = conUser.user };
                TDivision division = StaticCollection.DivisionList?.FirstOrDefault();
                if (division != null)
                {
                    GlobalClass.SetCurrentDivision(division);
                }
                Console.WriteLine($"  user {GlobalClass.CurUser.UNAME}  division {GlobalClass.DIVISION}  fiscal year {GlobalClass.CurFiscalYear?.PhiscalID}");

                SystemSettings settings = new GeneralBusinessMethods().getSettingFromDB(ConnectionDbInfo.ConnectionString);
                if (settings == null)
                {
                    Console.WriteLine("  SETTING is empty");
                    return;
                }
                conUser.systemsettings = settings;
                Console.WriteLine($"  settings of {settings.COMPANYNAME}: sales account {settings.SalesAc}, VAT account {settings.Vat_Sales}, cash account {settings.CASHINHAND_AC}, VAT rate {settings.VATRate}");
            }
            catch (Exception ex)
            {
                Console.WriteLine("  " + ex.GetBaseException().Message);
            }
        }
    }
}
