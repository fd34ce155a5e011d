/*
 * Checks that an entry date falls within a given fiscal year, returning true or false and giving a
 * reason through the ref Message. The first overload queries the database: it uses the phiscalyear
 * table when the user's settings enable multiple fiscal years, and the company row's FBDATE and
 * FEDATE otherwise. The second compares against an already loaded FiscalYear and makes no database
 * call. Neither throws, because exceptions become false with a generic message. Message is written
 * only on failure, so on success it keeps whatever the caller passed in.
 */
using BelneRa.Core;
using BelneRa.Models;
using System;
using System.Linq;
using Dapper;
using System.Data.SqlClient;

namespace BelneRa.BusinessModels
{
    public static class CheckFiscalYear
    {
       
        public static bool CheckValidFiscalYear(string PhiscalID, DateTime date, ref string Message,ConnectingUser conUser)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(conUser.userConnectionString))
                {
                    if (conUser.systemsettings.EnableMultiFiscalYear)
                    {
                        // Both sides are cast to date, so the time of day is ignored and the begin
                        // and end days themselves count as inside.
                        var query = string.Format(@"select * from phiscalyear where cast(@DATE as date) between cast(begindate as date) and cast(enddate as date) and phiscalid =@PhiscalID");
                        var result = connection.Query(query, new { PhiscalID = PhiscalID, DATE = date });
                        if (result.FirstOrDefault() == null)
                        {
                            Message = string.Format("Entry date '{0}' is not within the FiscalYear '{1}'", date, PhiscalID);
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        // Only @DATE is cast here; FBDATE and FEDATE are compared as stored.
                        var query = string.Format(@"select count(*) from company where cast(@DATE as date) between FBDATE AND FEDATE AND PHISCALID=@PhiscalID");
                        if (connection.ExecuteScalar<int>(query, new { PhiscalID = PhiscalID, DATE = date }) == 0)
                        {
                            Message = string.Format("Entry date '{0}' is not within the FiscalYear '{1}'", date, PhiscalID);
                            return false;
                        }
                        return true;
                    }
                }
            }
            catch
            {
                Message = string.Format("Entry date '{0}' is not within the FiscalYear '{1}'", date, PhiscalID);
                return false;
            }
        }

        public static bool CheckValidFiscalYear(FiscalYear curFiscalyear,string PhiscalID, DateTime date, ref string Message)
        {
            try
            {
                // This is an ordinal, case-sensitive string comparison, and a differing id fails
                // before any date is checked.
                if(PhiscalID != curFiscalyear.PhiscalID)
                {
                    Message = "FiscalId is not equalt to current fiscal id";
                    return false;
                }
                
                // These comparisons include the time of day. If EndDate holds midnight of the last
                // day, an entry at 10:00 that day is rejected as greater.
                if (date < curFiscalyear.BeginDate)
                {
                    Message = "Date is less than Fiscal year begin date";
                    return false;
                }

                if (date > curFiscalyear.EndDate)
                {
                    Message = "Date is greater than Fisal year end date";
                    return false;
                }
              
                return true;
            }
            catch
            {
                Message = string.Format("Entry date '{0}' is not within the FiscalYear '{1}'", date, PhiscalID);
                return false;
            }
        }
    }
}
