/*
 * Fetches discount schemes and their per-item details for the BelneRa business layer from SQL
 * Server through Dapper, and also holds fixed in-memory sample data. Every database method opens
 * and disposes its own connection from ConnectionDbInfo.ConnectionString, so no connection state
 * is shared between calls. getSchemes returns the schemes for an item code, and getSchemDetails
 * then resolves each scheme's detail rows according to its type string. getTotalScheme and
 * getMemberPoints are standalone lookups for bill-level discounts and member grade values.
 */
using Dapper;
using BelneRa.Core;
using BelneRa.DataAccessLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace BelneRa.BusinessModels
{
    public class SchemeAndDiscountDataAccess
    {
        /// <summary>
        /// Dapper returns an empty list, not null, when the stored procedure yields no rows. The
        /// method is virtual, so a subclass can replace the database lookup.
        /// </summary>
        public virtual List<SchemeDiscount> getSchemes(string mcode)
        {

            using (var conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            { return conn.Query<SchemeDiscount>("SP_GETSCHEMEDISCOUNT", new { @mcode = mcode }, commandType: CommandType.StoredProcedure).ToList(); }
        }
        /// <summary>
        /// FirstOrDefault returns null when the procedure yields no row, so callers must check for
        /// null before reading the result.
        /// </summary>
        public SchemeDetail getTotalScheme(decimal totAmount)
        {

            using (var conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            { return conn.Query<SchemeDetail>("SP_GETTOTALDISCOUNT", new { @totamount = totAmount }, commandType: CommandType.StoredProcedure).FirstOrDefault(); }
        }

        /// <summary>
        /// Builds fixed scheme lists for the codes "m001", "m002" and "m003", and any other code
        /// yields an empty list. getSchemDetails compares type strings with case-sensitive
        /// equality, so types written here such as "combo" or "isAny" take its final branch and get
        /// one detail built from the scheme's own fields.
        /// </summary>
        private List<SchemeDiscount> getDummySchemes(String mcode)
        {
            List<SchemeDiscount> schemeList = new List<SchemeDiscount>();
            SchemeDiscount schm;
            if (mcode == "m001")
            {
                schm = new SchemeDiscount();
                schm.schemeId = 1; schm.schemeType = "discount";
                schm.schemeDetail = getSchemDetails(schm);
                schemeList.Add(schm);
                schm = new SchemeDiscount();
                schm.schemeId = 4; schm.schemeType = "isAny";
                // Traced example: this scheme has rate 0 and amount 30, so getSchemDetails returns
                // a single detail with DisQty 1, DisRate 0 and DisAmount 30.
                schm.MinQty = 2;
                schm.SchemeDisRate = 0; schm.SchemeDisAmount = 30;
                schm.schemeDetail = getSchemDetails(schm);
                schemeList.Add(schm);
            }
            if (mcode == "m002")
            {
                schm = new SchemeDiscount();
                schm.schemeId = 2; schm.schemeType = "combo";
                schm.schemeDetail = getSchemDetails(schm);
                schemeList.Add(schm);
                schm = new SchemeDiscount();
                schm.schemeId = 3; schm.schemeType = "bulk";
                schm.schemeDetail = getSchemDetails(schm);
                schemeList.Add(schm);
                schm = new SchemeDiscount();
                schm.schemeId = 4; schm.schemeType = "isAny";
                schm.MinQty = 2;
                schm.SchemeDisRate = 20;
                schm.schemeDetail = getSchemDetails(schm);
                schemeList.Add(schm);
            }
            if (mcode == "m003")
            {
                schm = new SchemeDiscount();
                schm.schemeId = 2; schm.schemeType = "combo";
                schm.schemeDetail = getSchemDetails(schm);
                schemeList.Add(schm);
                schm = new SchemeDiscount();
                schm.schemeId = 1; schm.schemeType = "discount";
                schm.schemeDetail = getSchemDetails(schm);
                schemeList.Add(schm);
                schm = new SchemeDiscount();
                schm.schemeId = 4; schm.schemeType = "isAny";
                schm.MinQty = 2;
                schm.SchemeDisRate = 20;
                schm.schemeDetail = getSchemDetails(schm);
                schemeList.Add(schm);
            }
            return schemeList;

        }
        /// <summary>
        /// Chooses the detail source by an exact, case-sensitive match on schemeType. The four
        /// known types each query a table filtered by disid, with Quantity aliased to DisQty so
        /// Dapper can map it.
        /// </summary>
        public virtual List<SchemeDetail> getSchemDetails(SchemeDiscount schm)
        {
            List<SchemeDetail> schemedetails;
            using (var conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {

                List<SchemeDetail> schemlist = new List<SchemeDetail>();
                if (schm.schemeType == "Combo")
                {
                    schemedetails = conn.Query<SchemeDetail>(
                              @"SELECT DisId as schemeId,Mcode,Quantity DisQty, DisRate,DisAmount from Discount_Combolist A where disid = @disid",
                              new { disid = schm.schemeId }
                              )
                              .ToList();
                }
                else if (schm.schemeType == "AnyItems")
                {
                    schemedetails = conn.Query<SchemeDetail>(
                              @"SELECT DisId as schemeId,Mcode,Quantity DisQty, DisRate, DisAmount from DISCOUNT_IFANYITEMSLIST A where disid =  @disid",
                                    new { disid = schm.schemeId }
                            )
                              .ToList();
                }
                else if (schm.schemeType == "Bulk")
                {
                    // "Bulk" reads the same table as "AnyItems" but orders rows by quantity
                    // descending, so the largest quantity tier comes first.
                    schemedetails = conn.Query<SchemeDetail>(
                              @"SELECT DisId as schemeId,Mcode,Quantity DisQty, DisRate, DisAmount from DISCOUNT_IFANYITEMSLIST A where disid =  @disid order by quantity desc",
                                    new { disid = schm.schemeId }
                            )
                                 .ToList();
                }
                else if (schm.schemeType == "Mcode")
                {
                    // Rows of this type have no quantity column, so DisQty is fixed at 0 in the
                    // select.
                    schemedetails = conn.Query<SchemeDetail>(
                              @"SELECT DisId as schemeId,Mcode,0 DisQty, DisRate, DisAmount from DISCOUNT_SchemeDiscount A where disid =  @disid",
                                    new { disid = schm.schemeId }
                            )
                              .ToList();
                }
                else
                {
                    // Any other type, including null, gets one synthesized detail copied from the
                    // scheme's own rate, amount and Mcode, with quantity 1. No query is sent to
                    // the database in this branch.
                    SchemeDetail schmdtl = new SchemeDetail();
                    schmdtl.schemeId = schm.schemeId;
                    schmdtl.DisQty = 1;
                    schmdtl.DisRate = schm.SchemeDisRate;
                    schmdtl.DisAmount = schm.SchemeDisAmount;
                    schmdtl.Mcode = schm.Mcode;
                    schemlist.Add(schmdtl);
                    schemedetails = schemlist;
                }
            }
            return schemedetails;
        }
        /// <summary>
        /// Returns a pair in which index 0 is the grade value and index 1 is the grade point. Only
        /// the first matching row is used.
        /// </summary>
        public decimal[] getMemberPoints(String schemeid)
        {
            using (var conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                // If no row matches, the method returns this default of {0, 0}.
                decimal[] values = new decimal[2];
                // ISNULL turns null columns into 0, so the decimal assignments below never receive
                // a database null.
                string qry = "SELECT ISNULL(GRADEVALUE,0) GRADEVALUE,ISNULL(GRADEPOINT,0) GRADEPOINT FROM MEMGRADE WHERE SCHEMEID = @schemeid";
                dynamic data = conn.Query(qry, new { schemeid = schemeid }).FirstOrDefault();
                if (data != null)
                {
                    decimal grdVal = data.GRADEVALUE;
                    decimal grdPoint = data.GRADEPOINT;
                    values = new decimal[] { grdVal, grdPoint };
                }
                return values;
            }

        }
        /// <summary>
        /// Returns fixed details for scheme ids 1 to 4, and any other id yields an empty list. For
        /// example, id 4 produces three rows for "m003", "m002" and "m001", each with DisQty 2 and
        /// DisRate 15.
        /// </summary>
        private List<SchemeDetail> getDummySchemeDetails(SchemeDiscount schm)
        {
            List<SchemeDetail> schmedtl = new List<SchemeDetail>();
            if (schm.schemeId == 1)
            {
                schmedtl.Add(new SchemeDetail { schemeId = schm.schemeId, Mcode = "m001", DisQty = 1, DisRate = 10 });
            }
            if (schm.schemeId == 2)
            {
                schmedtl.Add(new SchemeDetail { schemeId = schm.schemeId, Mcode = "m002", DisQty = 1, DisRate = 15 });
                schmedtl.Add(new SchemeDetail { schemeId = schm.schemeId, Mcode = "m003", DisQty = 1, DisRate = 15 });
            }
            if (schm.schemeId == 3)
            {
                schmedtl.Add(new SchemeDetail { schemeId = schm.schemeId, Mcode = "m003", DisQty = 2, DisRate = 15 });
            }
            if (schm.schemeId == 4)
            {
                schmedtl.Add(new SchemeDetail { schemeId = schm.schemeId, Mcode = "m003", DisQty = 2, DisRate = 15 });
                schmedtl.Add(new SchemeDetail { schemeId = schm.schemeId, Mcode = "m002", DisQty = 2, DisRate = 15 });
                schmedtl.Add(new SchemeDetail { schemeId = schm.schemeId, Mcode = "m001", DisQty = 2, DisRate = 15 });
            }

            return schmedtl;
        }
    }
}
