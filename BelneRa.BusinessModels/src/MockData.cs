/*
 * Reads pricing data from SQL Server through Dapper: price-formula rows, product margins, scheme
 * discounts, an item's MRP and a party's type. It also holds two helpers that need no database:
 * one maps an organisation and party type to a scheme channel, the other turns dynamic values into
 * doubles. GetScheme calls SP_GetProduct_Scheme_ForCalculation for the given party, and when that
 * returns no row it retries through getSupplierScheme with plant codes. GetScheme's result is
 * three "nonopen"/"retailer" ProductMargin rows (primary, secondary and liquidation discount),
 * zeroed when nothing is found. ConString must be set in the calling flow, for instance by
 * GetPartyType, before the methods that rely on it run.
 */
using System.Data;
using System.Data.SqlClient;
using Dapper;
using Newtonsoft.Json;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Static data-access helpers for prices, margins and schemes. Most methods connect with
    /// ConString, kept per calling flow; GetScheme, getMRPofItem and getSupplierScheme use the
    /// connection string they are given instead.
    /// </summary>
    public static class MockData
    {
        #region Connection String

        // Each caller's flow keeps its own value, so concurrent users do not overwrite each other's.
        private static readonly AsyncLocal<string> conString = new AsyncLocal<string>();
        /// <summary>
        /// A value assigned inside an async method is not seen by its caller once the await
        /// returns. GetPartyType is synchronous, so its assignment stays visible to the code that
        /// called it.
        /// </summary>
        public static string ConString { get => conString.Value; set => conString.Value = value; }
        #endregion


        /// <summary>
        /// Returns every PriceTemplate row matching all four columns, or an empty list when none
        /// match. PriceFormulaType defaults to "retailer".
        /// </summary>
        public static List<PriceRate> GetPriceFormula(string rateType, string fromParty, string toParty,
             string PriceFormulaType = "retailer")
        {
            using SqlConnection sqlConnection = new SqlConnection(ConString);
            #region addingcode
            // The comparison ignores case, so ak, ck and akck parties share the retailer template
            // rows. For example, toParty "AKCK" queries ToParty = 'retailer'. A null toParty
            // throws here, before any query runs.
            if (toParty.ToLower() == "ak" || toParty.ToLower() == "ck" || toParty.ToLower() == "akck")
            {
                toParty = "retailer";
            }
            #endregion
            string query = @"select * From PriceTemplate where FromParty=@fromParty and 
                ToParty =@toParty and PriceFormulaType=@PriceFormulaType and RateType=@rateType";
            // The four values go in as SQL parameters, not as text joined into the query.
            List<PriceRate> retList = sqlConnection.Query<PriceRate>(query, new { fromParty, toParty, PriceFormulaType, rateType }).ToList();
            return retList;
        }

        /// <summary>
        /// Returns the rows of SP_GetProductMargin for one product code, margin type and product
        /// margin type, copied into a new list.
        /// </summary>
        public static List<ProductMargin> GetMargins(string mcode, string batchcode, string marginType, string productMarginType)
        {
            List<ProductMargin> marginList = new List<ProductMargin>();
            using (SqlConnection con = new SqlConnection(ConString))
            {
                var rawData = con.Query<ProductMargin>("SP_GetProductMargin", new { mcode, marginType, productMarginType },
                                commandType: CommandType.StoredProcedure);
                if (rawData != null)
                {
                    marginList.AddRange(rawData);
                }
            }
            return marginList;
        }

        /// <summary>
        /// Connects with constr rather than ConString, and reads only the first row the procedure
        /// returns.
        /// </summary>
        public static List<ProductMargin> GetScheme(string mcode, string partyid, 
            string area,
            string constr,
            DateTime? MFGDATE = null, string schemechannel = "noscheme")
        {
            List<ProductMargin> marginList = new List<ProductMargin>();
            using (SqlConnection con = new SqlConnection(constr))
            {
                dynamic rawData = con.Query("SP_GetProduct_Scheme_ForCalculation", new
                {
                    mcode,
                    partyid,
                    area,
                    MFGDATE,
                    schemechannel
                }, commandType: CommandType.StoredProcedure).FirstOrDefault();
                // A null here means the procedure returned no row for this party. The same
                // procedure is then tried once per plant code.
                if (rawData == null)
                {
                    rawData = getSupplierScheme(mcode, partyid, area, constr, MFGDATE, schemechannel);
                }
                if (rawData != null)
                {
                    // ConvertToDouble maps a null or unconvertible column to 0. For example, a
                    // primarydiscount of 12.5 gives MarginPercent 12.5, and a missing value gives
                    // 0.
                    var primarymargin = ConvertToDouble(rawData.primarydiscount);
                    var secondarymargin = ConvertToDouble(rawData.secondarydiscount);
                    var liquidationmargin = ConvertToDouble(rawData.liquidationdiscount);
                    marginList.Add(new ProductMargin()
                    {
                        Mcode = mcode,
                        PartyType = "primarydiscount",
                        MarginType = "nonopen",
                        MarginPercent = (double)primarymargin,
                        ProductMarginType = "retailer"
                    });
                    marginList.Add(new ProductMargin()
                    {
                        Mcode = mcode,
                        PartyType = "secondarydiscount",
                        MarginType = "nonopen",
                        MarginPercent = (double)secondarymargin,
                        ProductMarginType = "retailer"
                    });
                    marginList.Add(new ProductMargin()
                    {
                        Mcode = mcode,
                        PartyType = "liquidationdiscount",
                        MarginType = "nonopen",
                        MarginPercent = (double)liquidationmargin,
                        ProductMarginType = "retailer"
                    });
                }
                else
                {
                    // With no scheme row, or when getSupplierScheme failed, the same three rows
                    // are still produced, each at 0%. Callers can therefore count on a primary, a
                    // secondary and a liquidation entry.
                    marginList.Add(new ProductMargin()
                    {
                        Mcode = mcode,
                        PartyType = "primarydiscount",
                        MarginType = "nonopen",
                        MarginPercent = 0,
                        ProductMarginType = "retailer"
                    });
                    marginList.Add(new ProductMargin()
                    {
                        Mcode = mcode,
                        PartyType = "secondarydiscount",
                        MarginType = "nonopen",
                        MarginPercent = 0,
                        ProductMarginType = "retailer"
                    });
                    marginList.Add(new ProductMargin()
                    {
                        Mcode = mcode,
                        PartyType = "liquidationdiscount",
                        MarginType = "nonopen",
                        MarginPercent = 0,
                        ProductMarginType = "retailer"
                    });
                }
            }
            return marginList;
        }
        /// <summary>
        /// Passes mcodes unchanged as the procedure's single mcode parameter, so one call can cover
        /// several products.
        /// </summary>
        public static List<ProductMargin> GetMarginList(string mcodes, string batchcode, string marginType, string productMarginType)
        {
            List<ProductMargin> marginList = new List<ProductMargin>();
            using (SqlConnection con = new SqlConnection(ConString))
            {
                var rawData = con.Query<ProductMargin>("GetProductMarginList",
                 new
                 {
                     mcode = mcodes,
                     marginType = marginType,
                     productMarginType = productMarginType
                 },
                 commandType: CommandType.StoredProcedure);
                if (rawData != null)
                {
                    marginList.AddRange(rawData);
                }
            }
            return marginList;
        }
        /// <summary>
        /// Returns three rows per product row that GetProduct_SchemeList yields, taking Mcode from
        /// each row's mcode column. Unlike GetScheme, it does not retry with plant codes when
        /// nothing is found.
        /// </summary>
        public static List<ProductMargin> GetSchemeList(string mcodes, string partyType, string area)
        {
            List<ProductMargin> marginList = new List<ProductMargin>();
            using SqlConnection con = new SqlConnection(ConString);
            var rawData = con.Query("GetProduct_SchemeList", new
            {
                mcode = mcodes,
                partyType,
                area
            }, commandType: CommandType.StoredProcedure);
            if (rawData != null)
            {
                foreach (var p in rawData)
                {
                    if (p != null)
                    {
                        // ConvertToDouble turns a null or unconvertible column into 0, as in
                        // GetScheme.
                        var primarymargin = ConvertToDouble(p.primarydiscount);
                        var secondarymargin = ConvertToDouble(p.secondarydiscount);
                        var liquidationmargin = ConvertToDouble(p.liquidationdiscount);

                        marginList.Add(new ProductMargin()
                        {
                            Mcode = p.mcode,
                            PartyType = "primarydiscount",
                            MarginType = "nonopen",
                            MarginPercent = (double)primarymargin,
                            ProductMarginType = "retailer"
                        });
                        marginList.Add(new ProductMargin()
                        {
                            Mcode = p.mcode,
                            PartyType = "secondarydiscount",
                            MarginType = "nonopen",
                            MarginPercent = (double)secondarymargin,
                            ProductMarginType = "retailer"
                        });
                        marginList.Add(new ProductMargin()
                        {
                            Mcode = p.mcode,
                            PartyType = "liquidationdiscount",
                            MarginType = "nonopen",
                            MarginPercent = (double)liquidationmargin,
                            ProductMarginType = "retailer"
                        });
                    }
                    else
                    {
                        marginList.Add(new ProductMargin()
                        {
                            Mcode = p.mcode,
                            PartyType = "primarydiscount",
                            MarginType = "nonopen",
                            MarginPercent = 0,
                            ProductMarginType = "retailer"
                        });
                        marginList.Add(new ProductMargin()
                        {
                            Mcode = p.mcode,
                            PartyType = "secondarydiscount",
                            MarginType = "nonopen",
                            MarginPercent = 0,
                            ProductMarginType = "retailer"
                        });
                        marginList.Add(new ProductMargin()
                        {
                            Mcode = p.mcode,
                            PartyType = "liquidationdiscount",
                            MarginType = "nonopen",
                            MarginPercent = 0,
                            ProductMarginType = "retailer"
                        });
                    }
                }

            }
            return marginList;
        }

        /// <summary>
        /// Uses constring rather than ConString. It takes the newest MRP from PRODUCTPRICE_MASTER
        /// by STAMP and falls back to MENUITEM.
        /// </summary>
        public static decimal getMRPofItem(string MCODE, string constring)
        {
            decimal price = 0;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(constring))
                {
                    price = sqlConnection.ExecuteScalar<decimal>("SELECT TOP 1 MRP FROM PRODUCTPRICE_MASTER WHERE MCODE=@MCODE  ORDER BY STAMP DESC ", new { MCODE });
                    // Dapper gives 0 for no row or a NULL MRP, so both cases reach the fallback.
                    // For example, no price-master row and a MENUITEM MRP of 150 returns 150.
                    if (price == 0M)
                    {
                        price = sqlConnection.ExecuteScalar<decimal>("SELECT TOP 1 MRP FROM MENUITEM WHERE MCODE=@MCODE", new { MCODE });
                    }
                }
                return price;
            }            
            catch
            {
                // price can only be 0 when an exception reaches here, because the fallback runs
                // only when price is 0. A failure therefore looks the same as no price found.
                return price;
            }
        }

        /// <summary>
        /// Returns the GEO column of the rmd_aclist row whose ACID equals party, or null when no
        /// row matches.
        /// </summary>
        public static string GetPartyType(string party, BelneRa.Models.ConnectingUser conUser)
        {
            // This assigns ConString for the calling flow, so its later calls that use ConString,
            // such as GetPriceFormula and GetMargins, connect with this user's connection string.
            ConString = conUser.userConnectionString;
            using (SqlConnection sqlConnection = new SqlConnection(ConString))
            {                
                return sqlConnection.ExecuteScalar<string>("select GEO partyType from rmd_aclist where ACID = @party", new { party });
            }
        }
        /// <summary>
        /// Tries the scheme procedure with each plant code in turn, keeping GetScheme's product,
        /// area, date and channel. It returns the first row found, or null.
        /// </summary>
        static object getSupplierScheme(string mcode, string partyid, string area, string constr,
            DateTime? MFGDATE, string partytype)
        {
            try
            {
                dynamic rawData = null;
                using SqlConnection con = new SqlConnection(constr);
                // Lists ERP plant codes of rmd_aclist accounts whose acid starts with 'pa', whose
                // type is 'A' and PType is 'V', and whose code is not empty.
                var plantcodes = new List<string>(con.Query<string>("select erpplantcode from rmd_aclist where acid like 'pa%' and type='A' and PType='V' and isnull(ERPPLANTCODE,'')!=''"));
                foreach (var plantcode in plantcodes)
                {
                    // The plant code replaces the party id. partytype carries the scheme channel
                    // that GetScheme received.
                    rawData = con.Query("SP_GetProduct_Scheme_ForCalculation", new
                    {
                        mcode,
                        partyid = plantcode,
                        area,
                        MFGDATE,
                        schemechannel = partytype
                    }, commandType: CommandType.StoredProcedure).FirstOrDefault();
                    if (rawData != null)
                    {
                        return rawData;
                    }

                }
                // Reached when no plant code is listed or none yields a scheme row. GetScheme then
                // builds zero margins.
                return null;
            }
            catch (Exception ex)
            {
                // Any database error also yields null, so GetScheme falls back to zero margins
                // instead of failing.
                return null;
            }
        }

        /// <summary>
        /// Maps an organisation type and a party type to a scheme channel, ignoring case. A null or
        /// empty input is treated as "".
        /// </summary>
        public static string getSchemeChannel(string orgType, string partyType)
        {
            #region addingCondition
            if (string.IsNullOrEmpty(orgType))
            {
                orgType = "";
            }
            if (string.IsNullOrEmpty(partyType))
            {
                partyType = "";
            }
            // A superdistributor gives "DB" for a distributor party and "akck" for ak, ck or gak.
            // Any other party falls through to "NOSCHEME".
            if (orgType.ToLower() == "superdistributor")
            {
                if (partyType.ToLower() == "distributor")
                {
                    return "DB";
                }
                else if (partyType.ToLower() == "ak" || partyType.ToLower() == "ck" || partyType.ToLower() == "gak")
                {
                    return "akck";
                }
            }
            else if (orgType.ToLower() == "distributor")
            {
                if (partyType.ToLower() == "retailer")
                {
                    return "DB";
                }
            }
            else if (orgType.ToLower() == "retailer")
            {
                // A retailer organisation gives "DB" for any party type, even an empty one.
                return "DB";
            }
            else if (orgType.ToLower() == "akck")
            {
                // An akck organisation gives "gak" only for a gak party. For example, ("AKCK",
                // "GAK") returns "gak", while ("akck", "ak") returns "NOSCHEME".
                if (partyType.ToLower() == "gak")
                {
                    return "gak";
                }
            }
            else if (orgType.ToLower() == "pms")
            {
                // pms with ak, ck or gak gives "DB".
                if (partyType.ToLower() == "ak" || partyType.ToLower() == "ck" || partyType.ToLower() == "gak")
                {
                    return "DB";
                }
            }
            #endregion
            // Every pair not matched above ends here, including unknown organisation types, so the
            // result is never null or empty.
            return "NOSCHEME";
        }
        public static double ConvertToDouble(dynamic value)
        {
            try
            {
                // A null value gives 0 without calling Convert.
                return value == null
                           ? 0
                           : Convert.ToDouble(value);
            }
            catch (Exception ex)
            {
                // Values that cannot be converted, such as a non-numeric string, give 0 instead of
                // an exception.
                return 0;
            }

        }
    }
}
