/*
 * Reads and adds voucher series rows in the RMD_SEQUENCES table with Dapper, opening a new SQL
 * Server connection from ConnectionDbInfo.ConnectionString on each call. GetSeriesList turns a
 * voucher type into its default prefix and lists the series under it. SaveSeries adds a series row
 * unless its VNAME already exists. The methods share no state, though both read values from
 * GlobalClass.
 */
using BelneRa.Core;
using BelneRa.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BelneRa.BusinessModels;
using Dapper;
using System.Data;
using System.Data.SqlClient;

namespace BelneRa.DataAccessLayer
{
    public class ReadVoucherSeries
    {
        public ObservableCollection<VoucherSeries> GetSeriesList(VoucherTypeEnum vchrType)
        {
            var prefix = GlobalClass.GetVoucherDefaultPrefix(vchrType);
            var seriesList = new ObservableCollection<VoucherSeries>();
            using (IDbConnection connection = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                // Only rows with a two-character VNAME that differs from VOUCHERTYPE count as
                // series, so the row named after the prefix itself is left out. The aliases match
                // VoucherSeries property names for Dapper's mapping.
                var selectquery = @"SELECT VNAME as Prefix,VOUCHERTYPE AS VoucherMainPrefix,VOUCHERNAME,PHISCALID FROM RMD_SEQUENCES
                             WHERE LEN(VNAME) =2 AND VOUCHERTYPE <> VNAME AND VOUCHERTYPE=@VOUCHERTYPE ;";
                var data = connection.Query<VoucherSeries>(selectquery, new { VOUCHERTYPE = prefix }).ToList();
                if (data != null)
                {
                    seriesList = new ObservableCollection<VoucherSeries>(data);
                }
            }
            // With no matching rows this is an empty collection, not null.
            return seriesList;
        }
        public bool SaveSeries(string series, string seriesName, string defaultSeries, string defaultVoucherName, string phiscalId = "")
        {
            try
            {
                // An empty phiscalId falls back to the current fiscal year's id.
                if (phiscalId == "")
                {
                    phiscalId = GlobalClass.CurFiscalYear.PhiscalID;
                }
                using (SqlConnection connection = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    // The merge matches on VNAME alone. A new VNAME is inserted with AUTO, START
                    // and CURNO at 1. An existing one is left untouched whatever its type or
                    // fiscal id, and the method still returns true.
                    var insertquery = @"merge RMD_SEQUENCES AS TARGET
                    USING (SELECT @VNAME AS VNAME,@VOUCHERNAME VOUCHERNAME,@VOUCHERTYPE VOUCHERTYPE,@PHISCALID PHISCALID,@DIVISION DIVISION) AS SOURCE
                    ON SOURCE.VNAME=TARGET.VNAME
                    WHEN NOT MATCHED BY TARGET THEN
                    INSERT (VNAME,AUTO,START,CURNO,DIVISION,VOUCHERTYPE,VOUCHERNAME,PHISCALID)
                    VALUES ( SOURCE.VNAME,1,1,1,SOURCE.DIVISION,SOURCE.VOUCHERTYPE,SOURCE.VOUCHERNAME,SOURCE.PHISCALID);";
                    connection.Execute(insertquery, new { VNAME = series, VOUCHERNAME = seriesName, VOUCHERTYPE = defaultSeries, PHISCALID = phiscalId, DIVISION = GlobalClass.DIVISION });
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is passed to the error handler and becomes false instead of
                // propagating.
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("SaveSeries", ex.Message, ex));
                return false;
            }

        }

    }
}
