/*
 * Works out product sale prices along a distribution chain, and reads purchase rates. There are
 * two ways to do it. GetSalesRate, GetSalesRate2 and GetSalesRateList load a formula template
 * through MockData and pass it to CalculateRate, which fills its placeholders with margins using
 * ReplaceConstant. GetSalesRate_static instead gathers margins and scheme discounts, then divides
 * MRP down the chain in CalculateRate_Static. GetPurchaseRate and GetSalesRate_Calnevio query
 * price tables directly. Every MockData call follows an assignment to the static
 * MockData.ConString, so that value is shared state.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;

namespace BelneRa.BusinessModels
{
    public class PriceCalculator
    {
        private string PartyType;

        /// <summary>
        /// Builds the formula-driven price rows for one product batch. With these assignments,
        /// companytype always ends up "superdistributor", partyType "distributor" and refParty
        /// "retailer", whatever the user's ORG_TYPE is.
        /// </summary>
        public List<PriceRate> GetSalesRate(string mcode, string batchcode, double MRP, double GST, double SRate, double Prate, string Party, string rateType, ConnectingUser CU)
        {
            var companytype = CU.userProfile.CompanyInfo.ORG_TYPE;
            companytype = "superdistributor";
            if (companytype == "retailer" || companytype == "ak" || companytype == "ck" || companytype == "pms" || companytype == "gak")
            {
                companytype = "superdistributor";
            }
            string partyType = "retailer";
            if (companytype == "superdistributor")
            {
                partyType = "distributor";
            }
            string refParty = "retailer";
            if (partyType == "PMS")
            {
                refParty = "PMS";
            }
            Dictionary<string, double> @const = new Dictionary<string, double>();
            @const.Add("MRP", MRP);
            @const.Add("GST", 1 + GST);
            // MockData.ConString is static and is assigned before the lookups below, none of which
            // is given a connection string argument.
            MockData.ConString = CU.userConnectionString;


            List<ProductMargin> Margins = MockData.GetMargins(mcode, batchcode, refParty, rateType);
            // The template depends on the rate type and the company/party pair. CalculateRate
            // fills it in place and returns that same list.
            List<PriceRate> calcRates = MockData.GetPriceFormula(rateType, companytype, partyType, PriceFormulaType: "retailer");

            return CalculateRate(MRP, GST, rateType, Margins, calcRates);            
        }

        /// <summary>
        /// Fills a formula template in place and returns the same list. MRP and GST are injected
        /// first as pseudo-margins whose PartyType matches the template's "MRP" and "GST" column
        /// names. Product and batch margins follow. After that, any row whose Constant is still
        /// null or empty gets a PriceFormula built from its FormulaString.
        /// </summary>
        public List<PriceRate> CalculateRate(double MRP, double GST, string rateType, List<ProductMargin> productMargins, List<PriceRate> calcRates)
        {
            // A ProductMargin is used as a carrier here, so ReplaceConstant can fill the row named
            // "MRP" through the same matching rule as a real margin.
            ReplaceConstant(calcRates, new ProductMargin { PartyType = "MRP", MarginPercent = MRP });
            ReplaceConstant(calcRates, new ProductMargin { PartyType = "GST", MarginPercent = GST });
            foreach (var k in productMargins) //These margins are for product  and batch level amounts
            {
                ReplaceConstant(calcRates, k);
            }
            foreach (var row in calcRates)
            {
                // Only rows never given a constant get a formula. A row still holding "x" because
                // no margin matched keeps that text and gets no formula.
                if (string.IsNullOrEmpty(row.Constant))
                {
                    // FormulaString has the form "left,operator,right", where left and right are
                    // column numbers. For example, "3,*,5" links row ColNo 3 and row ColNo 5 with
                    // "*". Fewer than three parts leaves Formula unset.
                    var components = row.FormulaString.Split(',');
                    if (components.Length > 2)
                    {
                        // A number that fails to parse becomes 0. Find returns null when no row
                        // has that ColNo, so c1 or c2 may be null.
                        int.TryParse(components[0], out int col1);
                        int.TryParse(components[2], out int col2);
                        PriceRate c1 = calcRates.Find(x => x.ColNo == col1);
                        PriceRate c2 = calcRates.Find(x => x.ColNo == col2);
                        string Operator = components[1];
                        row.Formula = new PriceFormula { c1 = c1, c2 = c2, Operator = Operator };
                    }
                }
            }
            return calcRates;
        }

        /// <summary>
        /// Fills the placeholder rows (Constant "x", ColType "margin") whose ColName equals the
        /// margin's PartyType. A filled row no longer holds "x", so it is never matched again. This
        /// is why each product in GetSalesRateList needs a fresh copy of the template.
        /// </summary>
        public void ReplaceConstant(List<PriceRate> calcRates, ProductMargin k)
        {
            foreach (var row in calcRates)
            {
                if (row.Constant == "x" && row.ColName == k.PartyType && row.ColType == "margin")
                {
                    row.Constant = k.MarginPercent.ToString();
                    // When FormulaString is just the party name, the raw percent stays and the
                    // loop goes on to the next matching row. Otherwise the first row that matches
                    // is combined with the number in the formula, and the method returns.
                    if (row.FormulaString != k.PartyType)
                    {
                        var components = row.FormulaString.Split(',');
                        if (components.Length > 2)
                        {
                            // Here components[0] is a literal number, not a column number. For
                            // example, "2,*,x" with MarginPercent 0.1 gives 2 * 0.1 = 0.2. Text
                            // that does not parse counts as 0.
                            double.TryParse(components[0], out double number);
                            double rate = k.MarginPercent;
                            double Result;
                            switch (components[1])
                            {
                                case "*":
                                    Result = number * rate;
                                    break;

                                case "+":
                                    Result = number + rate;
                                    break;

                                case "-":
                                    Result = number - rate;
                                    break;

                                case "/":
                                    Result = number / rate;
                                    break;

                                // Any operator other than * + - / gives a constant of 0.
                                default:
                                    Result = 0;
                                    break;
                            }
                            row.Constant = Result.ToString();
                        }
                        else
                        {
                            row.Constant = k.MarginPercent.ToString();
                        }
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Batch version of the formula path. Margins for every product code in mcodes are fetched
        /// in one call. Each product is then priced separately and reduced to a Rates summary. Only
        /// a "retailer" ORG_TYPE is remapped here. partyType is "distributor" only for
        /// superdistributor companies, and "retailer" otherwise.
        /// </summary>
        public List<Rates> GetSalesRateList(string mcodes, string batchcode, double MRP, double GST, double SRate, double Prate, string Party, string rateType, ConnectingUser CU)
        {
            var companytype = CU.userProfile.CompanyInfo.ORG_TYPE;
            if (companytype == "retailer")
            {
                companytype = "superdistributor";
            }
            string partyType = "retailer";
            if (companytype == "superdistributor")
            {
                partyType = "distributor";
            }
            string channel = "all";
            string refParty = "retailer";
            if (partyType == "PMS")
            {
                refParty = "PMS";
            }
            Dictionary<string, double> @const = new Dictionary<string, double>();
            @const.Add("MRP", MRP);
            @const.Add("GST", 1 + GST);
            MockData.ConString = CU.userConnectionString;

            List<ProductMargin> Margins = MockData.GetMarginList(mcodes, batchcode, refParty, rateType);
            // Scheme rows for the "all" channel are appended to each product's margins. A null
            // result means no schemes.
            List<ProductMargin> scheme = MockData.GetSchemeList(mcodes, partyType, channel);
            List<ProductMargin> currentScheme = new List<ProductMargin>();
            // This yields the distinct product codes in the order they first appear among the
            // margins. A product with no margin rows is not priced at all.
            var groupResult = Margins.GroupBy(x => x.Mcode).Select(x => x.FirstOrDefault()).Select(x => x.Mcode);
            List<ProductMargin> productMargin = new List<ProductMargin>();
            List<ProductMargin> batchMargin = new List<ProductMargin>();

            List<PriceRate> calcRates = MockData.GetPriceFormula(rateType, companytype, partyType, PriceFormulaType: "retailer");
            List<Rates> listRates = new List<Rates>();
            foreach (var mcode in groupResult)
            {
                // A new list is built for each product, so adding that product's scheme rows does
                // not change Margins.
                productMargin = Margins.Where((ProductMargin x) => x.Mcode == mcode).ToList();
                if (scheme != null)
                {
                    currentScheme = scheme.Where((ProductMargin x) => x.Mcode == mcode).ToList();
                    productMargin.AddRange(currentScheme);
                }
                // Each product gets its own copy of the formula template, because CalculateRate
                // fills the list in place and filled placeholder rows are not refilled.
                List<PriceRate> priceRates = CalculateRate(MRP, GST, rateType, productMargin, JsonConvert.DeserializeObject<List<PriceRate>>(JsonConvert.SerializeObject(calcRates)));
                Rates rate = new Rates();
                rate.mcode = mcode;
                // Each field takes the Value of the first row with the matching ColType/ColName. A
                // missing row gives 0.0, so an incomplete template shows up as zeros rather than
                // as an error.
                PriceRate? priceRate = priceRates.Find(x => x.ColName == "MRP");
                rate.MRP = ((priceRate == null) ? 0.0 : priceRate.Value);
                PriceRate? priceRate2 = priceRates.Find(x => x.ColType == "sellingprice" && x.ColName == "retailer");
                rate.RetailSellingRate = ((priceRate2 == null) ? 0.0 : priceRate2.Value);
                PriceRate? priceRate3 = priceRates.Find(x => x.ColType == "sellingprice" && x.ColName == "distributor");
                rate.DistributorSellingRate = ((priceRate3 == null) ? 0.0 : priceRate3.Value);
                PriceRate? priceRate4 = priceRates.Find(x => x.ColType == "sellingprice" && x.ColName == "superdistributor");
                rate.SuperDistributorSellingRate = ((priceRate4 == null) ? 0.0 : priceRate4.Value);
                PriceRate? priceRate5 = priceRates.Find(x => x.ColType == "landingprice" && x.ColName == "SuperDistributorLandingPrice");
                rate.SuperDistributorLandingRate = ((priceRate5 == null) ? 0.0 : priceRate5.Value);
                PriceRate? priceRate6 = priceRates.Find(x => x.ColType == "discount" && x.ColName == "primary");
                rate.PrimaryDiscount = ((priceRate6 == null) ? 0.0 : priceRate6.Value);
                PriceRate? priceRate7 = priceRates.Find(x => x.ColType == "discount" && x.ColName == "secondary");
                rate.SecondaryDiscount = ((priceRate7 == null) ? 0.0 : priceRate7.Value);
                PriceRate? priceRate8 = priceRates.Find(x => x.ColType == "discount" && x.ColName == "liquidation");
                rate.LiquidationDiscount = ((priceRate8 == null) ? 0.0 : priceRate8.Value);
                listRates.Add(rate);
            }
            return listRates;
        }
        /// <summary>
        /// Variant of GetSalesRate with no user context. companytype is fixed to
        /// "superdistributor", which makes partyType "distributor" and refParty "retailer". Margins
        /// are looked up with an empty batch code. Scheme rows fetched with the "noscheme" argument
        /// and no date are appended before the template is filled.
        /// </summary>
        public List<PriceRate> GetSalesRate2(string mcode, double MRP, double GST, string rateType, string connnectionString)
        {
            var companytype = "superdistributor";
            if (companytype == "retailer" || companytype == "ak" || companytype == "ck" || companytype == "pms")
            {
                companytype = "superdistributor";
            }
            string partyType = "retailer";
            if (companytype == "superdistributor")
            {
                partyType = "distributor";
            }
            string channel = "all";
            string refParty = "retailer";
            if (partyType == "PMS")
            {
                refParty = "PMS";
            }
            Dictionary<string, double> @const = new Dictionary<string, double>();
            @const.Add("MRP", MRP);
            @const.Add("GST", 1 + GST);
            MockData.ConString = connnectionString;
            List<ProductMargin> Margins = MockData.GetMargins(mcode, "", refParty, rateType);
            List<ProductMargin> scheme = MockData.GetScheme(mcode, partyType, channel, connnectionString, null, "noscheme");
            if (scheme != null)
            {
                Margins.AddRange(scheme);
            }
            List<PriceRate> calcRates = MockData.GetPriceFormula(rateType, companytype, partyType, PriceFormulaType: "retailer");
            return CalculateRate(MRP, GST, rateType, Margins, calcRates);
        }


        /// <summary>
        /// Computes a fixed-chain Rates slab for one product. The party's type decides which margin
        /// set (retailer, PMS or SS) is loaded. Scheme discounts are added only when both Party and
        /// its resolved type are non-empty. The arithmetic is done by CalculateRate_Static.
        /// </summary>
        public Rates GetSalesRate_static(string mcode, string batchcode, double MRP, double GST, double SRate, double Prate, string Party, string rateType, ConnectingUser CU, DateTime? MFGDATE = null, DateTime? EXPDATE = null)
        {
            var orgtype = CU.userProfile.CompanyInfo.ORG_TYPE;
            string PartyType = MockData.GetPartyType(Party, CU);

            // A GST of 0 means "not supplied". The rate is then read from MENUITEM in the master
            // database, where it is stored as a percent: 12 becomes 0.12. An unknown mcode gives
            // the default 0.
            if (GST == 0)
            {
                using (var conn = new SqlConnection(CU.MasterDBConnectionString))
                {
                    string qry = @"SELECT GST FROM MENUITEM WHERE MCODE=@mcode";
                    GST = conn.ExecuteScalar<double>(qry, new { mcode = mcode }) / 100;
                }
            }
            string refParty = "retailer";
            if (string.IsNullOrEmpty(PartyType))
            {
                PartyType = "";
            }
            // PMS takes priority: either the party or the organisation being PMS selects PMS
            // margins. Otherwise either side being a superstockist or substockist selects "SS".
            // The comparisons ignore case.
            if (PartyType.ToUpper() == "PMS" || orgtype.ToUpper() == "PMS")
            {
                refParty = "PMS";
            }
            else if (PartyType.ToLower() == "superstockist" || orgtype.ToLower() == "substockist" || PartyType.ToLower() == "substockist" || orgtype.ToLower() == "superstockist")
            {
                refParty = "SS";
            }
            Dictionary<string, double> calcMrgins = new Dictionary<string, double>();
            calcMrgins.Add("MRP", MRP);
            calcMrgins.Add("GST", 1 + GST);
            MockData.ConString = CU.userConnectionString;

            List<ProductMargin> Margins = MockData.GetMargins(mcode, batchcode, refParty, rateType);
            string groupchannels = MockData.getSchemeChannel(CU.userProfile.CompanyInfo.ORG_TYPE, PartyType);
            // Scheme rows are appended after product margins. CalculateRate_Static uses Find,
            // which keeps the first row per PartyType, so for the same PartyType a product margin
            // takes precedence over a scheme row.
            if (!string.IsNullOrEmpty(PartyType) && !string.IsNullOrEmpty(Party))
            {
                List<ProductMargin> scheme = MockData.GetScheme(mcode, CU.userProfile.CompanyInfo.COMPANYID, CU.userProfile.CompanyInfo.STATE, CU.userConnectionString, MFGDATE, groupchannels);
                if (scheme != null)
                {
                    Margins.AddRange(scheme); //Adding Scheme discounts
                }
            }
            return CalculateRate_Static(mcode, MRP, GST, PartyType, Margins, orgtype);
        }

        /// <summary>
        /// Derives every level's price by dividing by 1 plus that level's margin, working down from
        /// the price without tax. Margins are fractions here (0.25 means 25%). For example, MRP 112
        /// and GST 0.12 give a selling price of 100. A retailer margin of 0.25 gives a distributor
        /// rate of 80. A distributor margin of 0.1 gives 72.727. A superdistributor margin of 0.05
        /// gives 69.264. A missing margin counts as 0, so that level equals the one above.
        /// </summary>
        public Rates CalculateRate_Static(string mcode, double MRP, double GST, string PartyType, List<ProductMargin> Margins, string companytype)
        {
            if (PartyType == null) PartyType = "";
            Rates rateslab = new Rates();
            rateslab.mcode = mcode;
            rateslab.MRP = MRP;
            var sellingPrice = MRP / (1 + GST);
            rateslab.RetailSellingRate = sellingPrice;
            double retailDiscount = 0;
            var akckDiscount = 0.0;
            var AKCKLevel = Margins.Find(x => x.PartyType == "akck");
            if (AKCKLevel != null)
            {
                akckDiscount = AKCKLevel.MarginPercent;
            }
            // The akck landing rate branches off the retail selling price, not off the distributor
            // rate.
            var akckLandingPrice = sellingPrice / (1 + akckDiscount);
            rateslab.akckLandingRate = akckLandingPrice;
            var retailLevel = Margins.Find(x => x.PartyType == "retailer");
            if (retailLevel != null)
            {
                retailDiscount = retailLevel.MarginPercent;
            }
            var distributorRate = sellingPrice / (1 + retailDiscount);
            rateslab.DistributorSellingRate = distributorRate;
            var superDistroLevel = Margins.Find(x => x.PartyType == "distributor");
            double superDistributorDiscount = 0;
            if (superDistroLevel != null)
            {
                superDistributorDiscount = superDistroLevel.MarginPercent;
            }
            var superDistributorRate = distributorRate / (1 + superDistributorDiscount);
            rateslab.SuperDistributorSellingRate = superDistributorRate;
            var superStockistLevel = Margins.Find(x => x.PartyType == "superdistributor");
            double superStockistDiscount = 0;
            if (superStockistLevel != null)
            {
                superStockistDiscount = superStockistLevel.MarginPercent;
            }
            var superStockistRate = superDistributorRate / (1 + superStockistDiscount);
            rateslab.SuperDistributorLandingRate = superStockistRate;

            // PMS landing uses a fixed 2% below the superdistributor landing rate. It does not
            // depend on Margins: 69.264 / 1.02 gives 67.906.
            double pmsDiscount = 0.02;
            rateslab.pmsLandingRate = superStockistRate / (1 + pmsDiscount);

            var substockLevel = Margins.Find(x => x.PartyType == "substockist");
            double substockDiscount = 0;
            if (substockLevel != null)
            {
                substockDiscount = substockLevel.MarginPercent;
            }
            // The stockist chain branches off the distributor selling rate. The substockist margin
            // applies first, then the superstockist margin.
            var substocklandingprice = distributorRate / (1 + substockDiscount);
            rateslab.subStockistlandingPrice = substocklandingprice;

            var superStare = Margins.Find(x => x.PartyType == "superstockist");
            double superStockistDisc = 0;
            if (superStare != null)
            {
                superStockistDisc = superStare.MarginPercent;
            }
            var superstocklandingprice = substocklandingprice / (1 + superStockistDisc);
            rateslab.superStockistLandingPrice = superstocklandingprice;

            // For stockist parties or companies, SuperDistributorLandingRate is replaced. The
            // superdistributor margin is applied a further time below the superstockist landing
            // price. This must happen before primaryDiscountAmount is computed, because that
            // amount is based on this rate.
            if (PartyType.ToLower() == "superstockist" || companytype.ToLower() == "substockist" || PartyType.ToLower() == "substockist" || companytype.ToLower() == "superstockist")
            {
                double ssDisc = 0;
                if (superStockistLevel != null) ssDisc = superStockistLevel.MarginPercent;
                var ssLandingprice = superstocklandingprice / (1 + ssDisc);
                rateslab.SuperDistributorLandingRate = ssLandingprice;

            }

            var primDiscount = Margins.Find(x => x.PartyType == "primarydiscount");
            double PrimaryDisc = 0;
            if (primDiscount != null)
            {
                PrimaryDisc = primDiscount.MarginPercent;
            }
            rateslab.PrimaryDiscount = PrimaryDisc;
            var secondaryDiscount = Margins.Find(x => x.PartyType == "secondarydiscount");
            double secondaryDisc = 0;
            if (secondaryDiscount != null)
            {
                secondaryDisc = secondaryDiscount.MarginPercent;
            }
            rateslab.SecondaryDiscount = secondaryDisc;
            var liquidationDiscount = Margins.Find(x => x.PartyType == "liquidationdiscount");
            double liquidationDisc = 0;
            if (liquidationDiscount != null)
            {
                liquidationDisc = liquidationDiscount.MarginPercent;
            }
            rateslab.LiquidationDiscount = liquidationDisc;

            // Discount amounts are rounded to 5 decimal places. A primary discount of 0.02 on a
            // landing rate of 69.264 gives 1.38528.
            rateslab.primaryDiscountAmount = Math.Round(rateslab.PrimaryDiscount * rateslab.SuperDistributorLandingRate, 5);

            double inBetweenRate = 0;

            // Secondary and liquidation discounts apply to the akck landing rate for ak, ck and
            // gak parties or companies. In every other case they apply to the distributor selling
            // rate.
            if (PartyType.ToLower() == "ak" || PartyType.ToLower() == "ck" || PartyType.ToLower() == "gak" || companytype.ToLower() == "ak" || companytype.ToLower() == "ck" || companytype.ToLower() == "gak")
            {
                inBetweenRate = rateslab.akckLandingRate;
            }
            else
            {
                inBetweenRate = rateslab.DistributorSellingRate;
            }
            rateslab.secondaryDiscountAmount = Math.Round(rateslab.SecondaryDiscount * inBetweenRate, 5);
            rateslab.liquidationDiscountAmount = Math.Round(rateslab.LiquidationDiscount * inBetweenRate, 5);

            return rateslab;
        }

        /// <summary>
        /// Lists price rows for the batches of a product that currently have positive stock, oldest
        /// stamp first. The aliases BATCH and RATE let Dapper map the columns onto BatchWisePrice
        /// by name. A batch with several positive STOCKSUMMARY rows appears once per row.
        /// </summary>
        public List<BatchWisePrice> GetPurchaseRate(string connectionString, string mcode)
        {

            using (var conn = new SqlConnection(connectionString))
            {
                string qry = $@"select DCRATE,DCAMOUNT,BATCHCODE BATCH,NETRATE,landingcost RATE from BATCHPRICE_MASTER bm 
                                            inner join(select MCODE, BATCH from STOCKSUMMARY s  where s.MCODE=@mcode  and stock > 0) pp
                                            on pp.MCODE = bm.MCODE and bm.BATCHCODE = pp.BATCH
                                            order by bm.stamp asc";
                var result = conn.Query<BatchWisePrice>(qry, new { mcode = mcode }).ToList();
                return result;
            }
        }

        /// <summary>
        /// Reads stored prices, not computed ones. It returns flat PriceRate rows whose Constant
        /// holds the price as text. The query is chosen in this order. If a batchcode is given and
        /// its PRICEID is found, that price is used. Otherwise an importerPirceId, if given, is
        /// used for the product. If neither applies, the current approved price (no TODATE) is
        /// used. With no batchcode, any row for the product is taken. The IsNordeTorDMS setting
        /// overrides all of these.
        /// </summary>
        public List<PriceRate> GetSalesRate_Calnevio(string mcode, ConnectingUser CU, string batchcode = null, string importerPirceId = null)
        {
            var companytype = CU.userProfile.CompanyInfo.ORG_TYPE;
            if (companytype == "retailer" || companytype == "ak" || companytype == "ck" || companytype == "pms")
            {
                companytype = "superdistributor";
            }

            List<PriceRate> priceRates = new List<PriceRate>();
            using (var conn = new SqlConnection(CU.userConnectionString))
            {
                string qry;
                string PRICEID = string.Empty;
                // ExecuteScalar gives null when the batch has no BATCHPRICE_MASTER row, which
                // moves the lookup on to the importer or current-price query.
                if (batchcode != null)
                {
                    string qry1 = $@"SELECT PRICEID fROM BATCHPRICE_MASTER WHERE MCODE=@mcode AND BATCHCODE=@batchcode";
                    PRICEID = conn.ExecuteScalar<string>(qry1, new { mcode = mcode, batchcode = batchcode });
                    if (PRICEID != null)
                    {
                        qry = $@"select
                                    PRICEID,
                                    IMPLANDINGCOST,
                                    IMPSELLINGPRICE,
                                    DISTSELLINGPRICE,
                                    RETSELLINGPRICE,
                                    MRP,
                                    DirectDealerSellingPrice
                                    from PRICEFORMULA_MASTER where PRICEID=@priceId ";
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(importerPirceId))
                        {
                            qry = $@"select
                                    PRICEID,
                                    IMPLANDINGCOST,
                                    IMPSELLINGPRICE,
                                    DISTSELLINGPRICE,
                                    RETSELLINGPRICE,
                                    MRP,
                                    DirectDealerSellingPrice
                                    from PRICEFORMULA_MASTER where MCODE =@mcode and  PRICEID=@importerPirceId";
                        }
                        else
                        {
                            qry = $@"select
                                    PRICEID,
                                    IMPLANDINGCOST,
                                    IMPSELLINGPRICE,
                                    DISTSELLINGPRICE,
                                    RETSELLINGPRICE,
                                    MRP,
                                    DirectDealerSellingPrice
                                    from PRICEFORMULA_MASTER where mcode=@mcode and TODATE is null and isApproved=1 ";
                        }
                    }
                }
                else
                {
                    qry = $@"select
                                    PRICEID,
                                    IMPLANDINGCOST,
                                    IMPSELLINGPRICE,
                                    DISTSELLINGPRICE,
                                    RETSELLINGPRICE,
                                    MRP,
                                    DirectDealerSellingPrice
                                    from PRICEFORMULA_MASTER where mcode=@mcode";
                }
                // With IsNordeTorDMS set to 1, the choice above is discarded. The current approved
                // price is read with the WITHVAT columns from detailprice, joined by a left join
                // so that a missing detail row leaves those columns null.
                if (CU.systemsettings.IsNordeTorDMS == 1)
                {
                    qry = $@"select 
pm.PRICEID,
IMPLANDINGCOST,
IMPSELLINGPRICE,
DISTSELLINGPRICE,
RETSELLINGPRICE,
MRP,
DirectDealerSellingPrice,
IMPSELLINGPRICEWITHVAT,
DirectDealerSellingPriceWITHVAT,
DISTSELLINGPRICEWITHVAT,
MRPWITHVAT
from PRICEFORMULA_MASTER pm 
left join detailprice dp 
on dp.PRICEID=pm.PRICEID 
where pm.mcode=@mcode and pm.TODATE is null and isApproved=1";
                }

                // One parameter object carries every value any query variant refers to. Only the
                // first row is used, and no variant orders its rows, so when several rows match,
                // which one is returned is not fixed.
                var result = conn.Query(qry, new { mcode = mcode, batchcode = batchcode, importerPirceId = importerPirceId, priceId = PRICEID }).FirstOrDefault();
                if (result != null)
                {
                    // A NULL column leaves Constant null, because the null-conditional skips
                    // ToString.
                    priceRates.Add(new PriceRate { ColType = "sellingprice", ColName = "retailer", Constant = result.RETSELLINGPRICE?.ToString() });
                    priceRates.Add(new PriceRate { ColType = "sellingprice", ColName = "distributor", Constant = result.DISTSELLINGPRICE?.ToString() });
                    priceRates.Add(new PriceRate { ColType = "sellingprice", ColName = "superdistributor", Constant = result.IMPSELLINGPRICE?.ToString() });
                    priceRates.Add(new PriceRate { ColType = "sellingprice", ColName = "directDealer", Constant = result.DirectDealerSellingPrice?.ToString() });
                    priceRates.Add(new PriceRate { ColType = "value", ColName = "superdistributorlandingprice", Constant = result.IMPLANDINGCOST?.ToString() });
                    // The "MRP" row holds the retailer selling price unless IsNordeTorDMS is 1, in
                    // which case it holds the MRP column.
                    priceRates.Add(new PriceRate { ColType = "margin", ColName = "MRP", Constant = CU.systemsettings.IsNordeTorDMS != 1 ? result.RETSELLINGPRICE?.ToString() : result.MRP?.ToString() });
                    // This row carries the price id in ColName and has no Constant, so callers
                    // must pick it out by ColType "priceid".
                    priceRates.Add(new PriceRate { ColType = "priceid", ColName = result.PRICEID?.ToString() });
                   if(CU.systemsettings.IsNordeTorDMS == 1)
                    {
                        priceRates.Add(new PriceRate { ColType = "sellingprice", ColName = "MRPWITHVAT", Constant = result.MRPWITHVAT?.ToString() });
                        priceRates.Add(new PriceRate { ColType = "sellingprice", ColName = "DISTSELLINGPRICEWITHVAT", Constant = result.DISTSELLINGPRICEWITHVAT?.ToString() });
                        priceRates.Add(new PriceRate { ColType = "sellingprice", ColName = "IMPSELLINGPRICEWITHVAT", Constant = result.IMPSELLINGPRICEWITHVAT?.ToString() });
                        priceRates.Add(new PriceRate { ColType = "sellingprice", ColName = "DirectDealerSellingPriceWITHVAT", Constant = result.DirectDealerSellingPriceWITHVAT?.ToString() });

                    }



                }

            }
            // An empty list means no price row matched.
            return priceRates;
        }
    }

}
