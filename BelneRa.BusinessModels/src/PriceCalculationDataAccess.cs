/*
 * Supplies pricing inputs for a product: a fixed table of column formulas that build a price chain
 * between trading parties, and the margin and discount rates for a product code.
 * RefreshFormulaList builds the formula table in memory, and GetPriceFormulaList keeps it in a
 * per-instance field so later calls return the same list. Margins come either from a hard-coded
 * list in GetMarginsOld or from the ProductMargin database table through Dapper in GetMargins.
 * Both margin methods filter by product code alone. GetPriceFormulaType hands back a fixed pair of
 * the string keys the formula rows are tagged with, whatever party type is passed in.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Holds no database state of its own. The only field is the formula cache, and each database
    /// call builds and disposes its own connection from the caller's ConnectingUser, so one
    /// instance can serve different users' connection strings.
    /// </summary>
    public class PriceCalculationDataAccess
    {
        /// <summary>
        /// Cache for the formula table, filled on the first GetPriceFormulaList call. It is an
        /// instance field, not static, so every PriceCalculationDataAccess object builds and keeps
        /// its own copy of the list.
        /// </summary>
        private List<PriceRate> _calcRates;
        /// <summary>
        /// Returns the cached formula list, building it on first use. The same List object is
        /// handed to every caller of this instance, so any rows a caller adds, removes or edits are
        /// seen by all later callers until the instance is discarded.
        /// </summary>
        public List<PriceRate> GetPriceFormulaList()
        {
            // A null field means nothing has been built yet for this instance. That is the case on
            // the first call after construction.
            if (_calcRates == null || _calcRates.Count < 0)
            {
                // Storing the result before returning makes the second and later calls take the
                // else branch and skip rebuilding the sixty-row table.
                _calcRates = RefreshFormulaList();
                // Returns the just-stored reference, so the first caller gets the same object
                // later callers will get.
                return _calcRates;
            }
            else
                return _calcRates;
        }

        /// <summary>
        /// Builds a brand-new formula list on every call and does not assign it to _calcRates.
        /// Calling this directly gives a fresh, independent copy, while GetPriceFormulaList keeps
        /// returning whatever list it cached earlier.
        /// </summary>
        public List<PriceRate> RefreshFormulaList()
        {
            return new List<PriceRate>()
            {
                //for retailer
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", FormulaString = "MRP", ColType="margin", Constant="x", ColNo=1,ColName="MRP" },
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", ColNo=2,ColType="margin",ColName="GST", Constant="x",FormulaString="1,+,GST"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", ColNo=3,ColType="sellingprice",ColName="retailer",FormulaString="1,/,2"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", ColNo=4,ColType="margin",ColName="retailer", Constant="x",FormulaString="1,+,retailer"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", ColNo=5,ColType="sellingprice",ColName="distributor",FormulaString="3,/,4"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", ColNo=6,ColType="margin",ColName="distributor", Constant="x",FormulaString="1,+,distributor"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", ColNo=7,ColType="sellingprice",ColName="superdistributor",FormulaString="5,/,6"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", ColNo=8,ColType="margin",ColName="superdistributor", Constant="x",FormulaString="1,+,superdistributor"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", ColNo=9,ColType="landingprice",ColName="SuperDistributorLandingPrice",FormulaString="7,/,8"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", ColNo=10,ColType="margin",ColName="primarydiscount", Constant="x",FormulaString="primarydiscount"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", ColNo=11,ColType="discount",ColName="primary",FormulaString="9,*,10" },
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", ColNo=12,ColType="value",ColName="superdistributor",FormulaString="7,-,11"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", ColNo=13,ColType="margin",ColName="secondarydiscount", Constant="x",FormulaString="secondarydiscount"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", ColNo=14,ColType="discount",ColName="secondary",FormulaString="7,*,13"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="open", ColNo=15,ColType="finalprice",ColName="distributor",FormulaString="12,-,14"},

                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", FormulaString = "MRP", ColType="margin", Constant="x", ColNo=1,ColName="MRP" },
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", ColNo=2,ColType="margin",ColName="GST", Constant="x",FormulaString="1,+,GST"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", ColNo=3,ColType="sellingprice",ColName="retailer",FormulaString="1,/,2"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", ColNo=4,ColType="margin",ColName="retailer", Constant="x",FormulaString="1,+,retailer"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", ColNo=5,ColType="sellingprice",ColName="distributor",FormulaString="3,/,4"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", ColNo=6,ColType="margin",ColName="distributor", Constant="x",FormulaString="1,+,distributor"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", ColNo=7,ColType="sellingprice",ColName="superdistributor",FormulaString="5,/,6"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", ColNo=8,ColType="margin",ColName="superdistributor", Constant="x",FormulaString="1,+,superdistributor"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", ColNo=9,ColType="landingprice",ColName="SuperDistributorLandingPrice",FormulaString="7,/,8"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", ColNo=10,ColType="margin",ColName="primarydiscount", Constant="x",FormulaString="primarydiscount"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", ColNo=11,ColType="discount",ColName="primary",FormulaString="9,*,10" },
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", ColNo=12,ColType="value",ColName="superdistributor",FormulaString="5,-,11"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", ColNo=13,ColType="margin",ColName="secondarydiscount", Constant="x",FormulaString="secondarydiscount"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", ColNo=14,ColType="discount",ColName="secondary",FormulaString="5,*,13"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="open", ColNo=15,ColType="finalprice",ColName="distributor",FormulaString="12,-,14"},

                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", FormulaString = "MRP", ColType="margin", Constant="x", ColNo=1,ColName="MRP" },
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", ColNo=2,ColType="margin",ColName="GST", Constant="x",FormulaString="1,+,GST"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", ColNo=3,ColType="sellingprice",ColName="retailer",FormulaString="1,/,2"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", ColNo=4,ColType="margin",ColName="retailer", Constant="x",FormulaString="1,+,retailer"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", ColNo=5,ColType="sellingprice",ColName="distributor",FormulaString="3,/,4"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", ColNo=6,ColType="margin",ColName="distributor", Constant="x",FormulaString="1,+,distributor"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", ColNo=7,ColType="sellingprice",ColName="superdistributor",FormulaString="5,/,6"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", ColNo=8,ColType="margin",ColName="superdistributor", Constant="x",FormulaString="1,+,superdistributor"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", ColNo=9,ColType="landingprice",ColName="SuperDistributor",FormulaString="7,/,8"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", ColNo=10,ColType="margin",ColName="primarydiscount", Constant="x",FormulaString="primarydiscount"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", ColNo=11,ColType="discount",ColName="primary",FormulaString="9,*,10" },
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", ColNo=12,ColType="value",ColName="superdistributor",FormulaString="5,-,11"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", ColNo=13,ColType="margin",ColName="secondarydiscount", Constant="x",FormulaString="secondarydiscount"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", ColNo=14,ColType="discount",ColName="secondary",FormulaString="5,*,13"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="distributor", ToParty="retailer", RateType="nonopen", ColNo=15,ColType="finalprice",ColName="distributor",FormulaString="12,-,14"},

                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", FormulaString = "MRP", ColType="margin", Constant="x", ColNo=1,ColName="MRP" },
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", ColNo=2,ColType="margin",ColName="GST", Constant="x",FormulaString="1,+,GST"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", ColNo=3,ColType="sellingprice",ColName="retailer",FormulaString="1,/,2"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", ColNo=4,ColType="margin",ColName="retailer", Constant="x",FormulaString="1,+,retailer"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", ColNo=5,ColType="sellingprice",ColName="distributor",FormulaString="3,/,4"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", ColNo=6,ColType="margin",ColName="distributor", Constant="x",FormulaString="1,+,distributor"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", ColNo=7,ColType="sellingprice",ColName="superdistributor",FormulaString="5,/,6"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", ColNo=8,ColType="margin",ColName="superdistributor", Constant="x",FormulaString="1,+,superdistributor"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", ColNo=9,ColType="landingprice",ColName="SuperDistributorLandingPrice",FormulaString="7,/,8"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", ColNo=10,ColType="margin",ColName="primarydiscount", Constant="x",FormulaString="primarydiscount"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", ColNo=11,ColType="discount",ColName="primary",FormulaString="9,*,10" },
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", ColNo=12,ColType="value",ColName="superdistributor",FormulaString="9,-,11"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", ColNo=13,ColType="margin",ColName="secondarydiscount", Constant="x",FormulaString="secondarydiscount"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", ColNo=14,ColType="discount",ColName="secondary",FormulaString="5,*,13"},
                new PriceRate(){ PriceFormulaType="retailer", FromParty="superdistributor", ToParty="distributor", RateType="nonopen", ColNo=15,ColType="finalprice",ColName="distributor",FormulaString="12,-,14"},
            };

        }

        /// <summary>
        /// Does not read partyType, so every call returns ("retailer", "open") whatever party is
        /// passed. The second item matches the RateType of the two open blocks only. The table's
        /// nonopen blocks, which pair with the nonopen margins of M262 to M265, are never selected
        /// through this method.
        /// </summary>
        public (string, string) GetPriceFormulaType(string partyType)
        {
            // Any code that matches this result against PriceFormulaType in the formula table
            // compares the exact string, so it is spelled as the table's rows are.
            return ("retailer", "open");
        }

        /// <summary>
        /// Filters an in-memory margin list by product code and ignores batchcode. For example,
        /// "M265" yields its six nonopen rows, with retailer 0.20, distributor 0.05,
        /// superdistributor 0.04, acak 0.20, primarydiscount 0.02 and secondarydiscount 0.03. The
        /// match uses C# string equality, which is exact and case-sensitive, so "m265" or an
        /// unknown code returns an empty list rather than null. A null mcode also returns an empty
        /// list, since no row has a null Mcode.
        /// </summary>
        public List<ProductMargin> GetMarginsOld(string mcode, string batchcode)
        {
            // The list is rebuilt on every call, and the query keeps source order, so results
            // appear in the order written. Codes 1008, M259, M260 and M261 share one open set of
            // rates: retailer 0.125, distributor 0.0472, superdistributor 0.04, acak 0.1781,
            // primarydiscount 0.02 and secondarydiscount 0.03. M262 to M265 share one nonopen set.
            // ToList copies the filtered rows into a new list, so the caller may change that list
            // without affecting later calls.
            return (from x in (new List<ProductMargin>()
            {
                new ProductMargin() {  Mcode="1008", PartyType="retailer", MarginType="open", MarginPercent=0.125, ProductMarginType="retailer" },
                new ProductMargin() {  Mcode="1008", PartyType="distributor", MarginType="open", MarginPercent=0.0472, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="1008", PartyType="superdistributor", MarginType="open", MarginPercent=0.04, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="1008", PartyType="acak", MarginType="open", MarginPercent=0.1781, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="1008", PartyType="primarydiscount", MarginType="open", MarginPercent=0.02, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="1008", PartyType="secondarydiscount", MarginType="open", MarginPercent=0.03, ProductMarginType="retailer"  },

                new ProductMargin() {  Mcode="M259", PartyType="retailer", MarginType="open",  MarginPercent=0.125, ProductMarginType="retailer" },
                new ProductMargin() {  Mcode="M259", PartyType="distributor", MarginType="open",  MarginPercent=0.0472, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M259", PartyType="superdistributor", MarginType="open",  MarginPercent=0.04 , ProductMarginType="retailer" },
                new ProductMargin() {  Mcode="M259", PartyType="acak", MarginType="open",  MarginPercent=0.1781, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M259", PartyType="primarydiscount", MarginType="open",  MarginPercent=0.02, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M259", PartyType="secondarydiscount", MarginType="open",  MarginPercent=0.03, ProductMarginType="retailer"  },

                new ProductMargin() {  Mcode="M260", PartyType="retailer", MarginType="open",  MarginPercent=0.125, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M260", PartyType="distributor", MarginType="open",  MarginPercent=0.0472, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M260", PartyType="superdistributor", MarginType="open",  MarginPercent=0.04, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M260", PartyType="acak", MarginType="open",  MarginPercent=0.1781, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M260", PartyType="primarydiscount", MarginType="open",  MarginPercent=0.02, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M260", PartyType="secondarydiscount", MarginType="open",  MarginPercent=0.03, ProductMarginType="retailer"  },

                new ProductMargin() {  Mcode="M261", PartyType="retailer", MarginType="open", MarginPercent=0.125, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M261", PartyType="distributor", MarginType="open", MarginPercent=0.0472, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M261", PartyType="superdistributor", MarginType="open", MarginPercent=0.04, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M261", PartyType="acak", MarginType="open", MarginPercent=0.1781, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M261", PartyType="primarydiscount", MarginType="open", MarginPercent=0.02, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M261", PartyType="secondarydiscount", MarginType="open",  MarginPercent=0.03, ProductMarginType="retailer"  },

                new ProductMargin() {  Mcode="M265", PartyType="retailer", MarginType="nonopen",  MarginPercent=0.20 , ProductMarginType="retailer" },
                new ProductMargin() {  Mcode="M265", PartyType="distributor", MarginType="nonopen",  MarginPercent=0.05, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M265", PartyType="superdistributor", MarginType="nonopen",  MarginPercent=0.04 , ProductMarginType="retailer" },
                new ProductMargin() {  Mcode="M265", PartyType="acak", MarginType="nonopen",  MarginPercent=0.20, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M265", PartyType="primarydiscount", MarginType="nonopen",  MarginPercent=0.02, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M265", PartyType="secondarydiscount", MarginType="nonopen",  MarginPercent=0.03, ProductMarginType="retailer"  },

                new ProductMargin() {  Mcode="M262", PartyType="retailer", MarginType="nonopen",  MarginPercent=0.20, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M262", PartyType="distributor", MarginType="nonopen",  MarginPercent=0.05 , ProductMarginType="retailer" },
                new ProductMargin() {  Mcode="M262", PartyType="superdistributor", MarginType="nonopen",  MarginPercent=0.04 , ProductMarginType="retailer" },
                new ProductMargin() {  Mcode="M262", PartyType="acak", MarginType="nonopen",  MarginPercent=0.20 , ProductMarginType="retailer" },
                new ProductMargin() {  Mcode="M262", PartyType="primarydiscount", MarginType="nonopen",  MarginPercent=0.02 , ProductMarginType="retailer" },
                new ProductMargin() {  Mcode="M262", PartyType="secondarydiscount", MarginType="nonopen",  MarginPercent=0.03, ProductMarginType="retailer"  },

                new ProductMargin() {  Mcode="M263", PartyType="retailer", MarginType="nonopen",  MarginPercent=0.20, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M263", PartyType="distributor", MarginType="nonopen",  MarginPercent=0.05, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M263", PartyType="superdistributor", MarginType="nonopen",  MarginPercent=0.04, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M263", PartyType="acak", MarginType="nonopen",  MarginPercent=0.20 , ProductMarginType="retailer" },
                new ProductMargin() {  Mcode="M263", PartyType="primarydiscount", MarginType="nonopen",  MarginPercent=0.02, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M263", PartyType="secondarydiscount", MarginType="nonopen",  MarginPercent=0.03 , ProductMarginType="retailer" },

                new ProductMargin() {  Mcode="M264", PartyType="retailer", MarginType="nonopen",  MarginPercent=0.20 , ProductMarginType="retailer" },
                new ProductMargin() {  Mcode="M264", PartyType="distributor", MarginType="nonopen",  MarginPercent=0.05, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M264", PartyType="superdistributor", MarginType="nonopen",  MarginPercent=0.04 , ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M264", PartyType="acak", MarginType="nonopen",  MarginPercent=0.20  , ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M264", PartyType="primarydiscount", MarginType="nonopen",  MarginPercent=0.02, ProductMarginType="retailer"  },
                new ProductMargin() {  Mcode="M264", PartyType="secondarydiscount", MarginType="nonopen",  MarginPercent=0.03, ProductMarginType="retailer"  },
            })
                    where x.Mcode == mcode
                    select x).ToList();
        }

        /// <summary>
        /// Reads margins from the ProductMargin table for one product code and ignores batchcode.
        /// Dapper maps each result column onto the ProductMargin property of the same name, and
        /// SELECT * means the returned columns follow whatever the table holds. No matching rows
        /// give an empty list. A null conuser throws NullReferenceException when its connection
        /// string is read, before any connection is made.
        /// </summary>
        public List<ProductMargin> GetMargins(string mcode, string batchcode, ConnectingUser conuser)
        {
            // The using block disposes the connection as soon as the query returns. Dapper opens a
            // closed connection itself and, by default, buffers all rows into a list before that
            // point, so the result is complete once the connection is gone. The product code is
            // sent as the @mcode parameter from the anonymous object, not spliced into the SQL
            // text. The outer new List copies Dapper's result into a plain List for the caller.
            using (SqlConnection sqlConnection = new SqlConnection(conuser.userConnectionString))
                return new List<ProductMargin>(sqlConnection.Query<ProductMargin>("SELECT * FROM ProductMargin WHERE MCODE=@mcode", new { mcode }));
        }
    }
}
