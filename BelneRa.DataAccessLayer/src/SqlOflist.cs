/*
 * Resolves the SQL text used to list vouchers for a prefix. The text comes first from a static
 * cache keyed by xprefix, or by prefix when xprefix is empty. On a cache miss the query is read
 * from FORMSETTING, test-run once, and cached. Any failure on that path falls back to a built-in
 * query chosen by prefix, which is cached under the same key. Once a key is cached, FORMSETTING is
 * not read again for it for the life of the process.
 */
using Dapper;
using BelneRa;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace BelneRa.DataAccessLayer
{
    public static  class SqlOflist
    {
       /// <summary>
       /// Cache from xprefix to SQL text, created on the first GetQuery call and shared by all
       /// callers; entries are only ever added.
       /// </summary>
       private static Dictionary<string,string> sqlList;

        /// <summary>
        ///   FormName=Name of the Form,FormType=SHOW =S, EDIT=E,ADD=A prefix=invioce prefix default all functionality will work for trnmain and trnitems from database,   xprefix=sqlUniqueString, 
        /// </summary>
        public static  string GetQuery(string FormName, string type, string prefix,string xprefix)
        {
            string str = "";
            if (sqlList == null)
            {
                sqlList = new Dictionary<string, string>();
            }
            try
            {
                if (sqlList !=null)
                {
                
                    // An empty or null xprefix falls back to prefix, as in ListOfVouchers, so the
                    // cache key and the FORMSETTING lookup both use prefix in that case.
                    if (string.IsNullOrEmpty(xprefix))
                    {
                        xprefix = prefix;
                    }
                    // A cache hit returns before any database work.
                    if (sqlList.TryGetValue(xprefix, out str))
                    {
                        return str;
                    }

                    using (IDbConnection connection = new SqlConnection(GlobalClass.DataConnectionString))
                    {
                        // SingleOrDefault throws when more than one FORMSETTING row has this
                        // xprefix, which also leads to the built-in fallback.
                        dynamic dt = connection.Query("select query from FORMSETTING WHERE xprefix= @xprefix", new { xprefix = xprefix }).SingleOrDefault();

                        if (dt != null)
                        {
                            str = (string)dt.query;
                            // Runs the stored query once as a check, with the values
                            // ListOfVouchers binds; Last throws on an empty result, so a query
                            // returning no rows is treated as unusable and the default is used
                            // instead.
                            dynamic dt2 = connection.Query(str, new { Prefix = xprefix, GlobalClass.CurFiscalYear.PhiscalID, GlobalClass.DIVISION }).Last();

                            if (dt2 == null)
                            {
                                throw new ArgumentException();
                            }
                        // Reached only when the stored query ran and returned at least one row.
                        sqlList.Add(xprefix, str);
                        }
                        else
                        {
                            // Sends a missing FORMSETTING row into the fallback below.
                            throw new ArgumentException("No data in sql");
                        }
                    }
                }

            }
            catch
            {
                // Every failure in the try, including a connection or SQL error, ends here, so a
                // stored query is silently replaced by a built-in one. "GR" reads GRNMAIN, while
                // JV, RV, PV, DN and any other prefix read RMD_TRNMAIN. For example, VNUM 'JV123'
                // gives VNO '123' by dropping two characters. Ordering converts that number to
                // decimal, so 123 sorts before 99 in the descending list.
                switch (prefix)
                {
                    case "JV":
                        // Rows match when the first two characters of VCHRNO equal the first two
                        // of @PREFIX, within the given fiscal year and division.
                        str = "SELECT RIGHT(VNUM,LEN(VNUM)-2) VNO, VCHRNO,DIVISION,PhiscalId,TRNDATE,TRNTIME,TRNUSER,TERMINAL,TRNAC,PARAC,BSDATE,POSTID,POSTUSER,POST,EDITUSER,EDATE FROM RMD_TRNMAIN WHERE LEFT(VCHRNO,2) =left(@PREFIX,2) and PhiscalID =@PhiscalID AND DIVISION = @DIVISION order by convert(decimal,right(VNUM ,len(vnum)-2)) desc";
                        break;
                    case "RV":
                        str = "SELECT RIGHT(VNUM,LEN(VNUM)-2) VNO, VCHRNO,DIVISION,PhiscalId,TRNDATE,TRNTIME,TRNUSER,TERMINAL,TRNAC,PARAC,BSDATE,POSTID,POSTUSER,POST,EDITUSER,EDATE FROM RMD_TRNMAIN WHERE LEFT(VCHRNO,2) =left(@PREFIX,2) and PhiscalID =@PhiscalID AND DIVISION = @DIVISION order by convert(decimal,right(VNUM ,len(vnum)-2)) desc";
                        break;
                    case "PV":
                        str = "SELECT RIGHT(VNUM,LEN(VNUM)-2) VNO, VCHRNO,DIVISION,PhiscalId,TRNDATE,TRNTIME,TRNUSER,TERMINAL,TRNAC,PARAC,BSDATE,POSTID,POSTUSER,POST,EDITUSER,EDATE FROM RMD_TRNMAIN WHERE LEFT(VCHRNO,2) =left(@PREFIX,2) and PhiscalID =@PhiscalID AND DIVISION = @DIVISION order by convert(decimal,right(VNUM ,len(vnum)-2)) desc";
                        break;
                    case "DN":
                        str = "SELECT RIGHT(VNUM,LEN(VNUM)-2) VNO, VCHRNO,DIVISION,PhiscalId,TRNDATE,TRNTIME,TRNUSER,TERMINAL,TRNAC,PARAC,BSDATE,POSTID,POSTUSER,POST,EDITUSER,EDATE FROM RMD_TRNMAIN WHERE LEFT(VCHRNO,2) =left(@PREFIX,2) and PhiscalID =@PhiscalID AND DIVISION = @DIVISION order by convert(decimal,right(VNUM ,len(vnum)-2)) desc";
                        break;
                    case "GR":
                        str = "SELECT RIGHT(VNUM,LEN(VNUM)-2) VNO, VCHRNO,DIVISION,PhiscalId,TRNDATE,TRNTIME,TOTAMNT,TRNMODE,TRNUSER,TERMINAL,TRNAC,PARAC,BSDATE,POSTID,POSTUSER,POST,EDITUSER,EDATE FROM GRNMAIN WHERE LEFT(VCHRNO,2) =left(@PREFIX,2) and PhiscalID =@PhiscalID AND DIVISION = @DIVISION order by convert(decimal,right(VNUM ,len(vnum)-2)) desc ";
                        break;
                    default:
                        // Same as the RMD_TRNMAIN cases above, but it also returns TOTAMNT and
                        // TRNMODE.
                        str = "SELECT RIGHT(VNUM,LEN(VNUM)-2) VNO, VCHRNO,DIVISION,PhiscalId,TRNDATE,TRNTIME,TOTAMNT,TRNMODE,TRNUSER,TERMINAL,TRNAC,PARAC,BSDATE,POSTID,POSTUSER,POST,EDITUSER,EDATE FROM RMD_TRNMAIN WHERE LEFT(VCHRNO,2) =left(@PREFIX,2) and PhiscalID = @PhiscalID AND DIVISION = @DIVISION order by convert(decimal,right(VNUM ,len(vnum)-2)) desc ";
                        break;
                }

                if (str != "")
                {
                    // The fallback is cached too, so later calls for this key skip FORMSETTING
                    // even if a valid row is added to it afterwards.
                    sqlList.Add(xprefix, str);
                }

            }
            return str;
        }
    }
}
