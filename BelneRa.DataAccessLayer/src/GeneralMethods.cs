/*
 * Static date helpers that read the datemiti table, which pairs an AD date with its miti string.
 * They also read the last transaction date of a voucher series from RMD_SEQUENCES. Each helper
 * opens its own connection from ConnectionDbInfo.
 */
using Dapper;
using BelneRa.Core;
using BelneRa.Models;
using System;
using System.Data.SqlClient;

namespace BelneRa.DataAccessLayer;

public class GeneralMethods
{
    public static string GetBSDate(DateTime Adate)
    {
        try
        {
            // Only the date part is matched, so any time of day is dropped. On error the failure
            // goes to the shared error handler and an empty string is returned instead of
            // throwing.
            using (SqlConnection connection = new SqlConnection(ConnectionDbInfo.ConnectionString))
                return connection.ExecuteScalar<string>("select miti from datemiti where ad = @ad", new { ad = Adate.Date });
        }
        catch (Exception ex)
        {
            VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GeneralMethods.GetBSDate", ex.GetBaseException().Message, ex), null);
            return "";
        }
    }

    public static DateTime? GetAdDate(string BS)
    {
        try
        {
            using (SqlConnection connection = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                connection.Open();
                return connection.ExecuteScalar<DateTime>("select AD from datemiti where Miti = @Miti", new { Miti = BS });
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Falls back to today when the series has no row for this voucher name, division and fiscal
    /// id, or no date in it, so callers always get a date.
    /// </summary>
    public static DateTime GetLastEntryDate(string prefix, string division, string phiscalid)
    {
        using (SqlConnection connection = new SqlConnection(ConnectionDbInfo.ConnectionString))
        {
            string query = @"SELECT LastTransactionDate from RMD_SEQUENCES WHERE VNAME = @vname AND DIVISION = @division AND PHISCALID = @phiscalid";
            // The prefix is first mapped to a voucher name by GlobalClass.getVname, then matched
            // together with division and fiscal id.
            object date = connection.ExecuteScalar(query, new { vname = GlobalClass.getVname(prefix), division, phiscalid });

            if (date == null || date == DBNull.Value)
            {
                return DateTime.Today;
            }
            return (DateTime)date;
        }
    }

}
