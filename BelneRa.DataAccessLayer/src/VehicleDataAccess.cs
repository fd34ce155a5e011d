/*
 * Reads vehicles that are neither sold nor delivered from the barcode tables with Dapper, either
 * as a list for one mcode or as a single row for an mcode and barcode pair. Each call opens its
 * own connection and closes it on return.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using BelneRa.Models;
using BelneRa.Core;

namespace BelneRa.DataAccessLayer
{
    public class VehicleDataAccess
    {

        public List<Vehicle> GetVehicleList(string mcode)
        {
            using (var db = new System.Data.SqlClient.SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                // A row counts as available when ISSOLD is 0 or null and DELIVERY_VOUCHER is null
                // or empty; the aliases match Vehicle's property names so Dapper can map them, and
                // barcode fills EngineNumber too.
                string query = @"select barcode,barcode as EngineNumber,vehiclechasisno ChasisNumber,vehicleregistrationno RegistrationNumber,
                    vehiclemodel Model, Color, vehicleremarks Remarks
                    from barcode_detail b inner join barcode a on  a.BCODE=b.BARCODE  where isnull(ISSOLD,0) = 0 AND ISNULL(B.DELIVERY_VOUCHER,'')=''  and  a.mcode = @mcode";

                var vehicleList = db.Query<Vehicle>(query, new { mcode = mcode }).ToList();
                return vehicleList;
            }
        }
        public Vehicle GetVehicle(string bcode, string mcode)
        {
            using (var db = new System.Data.SqlClient.SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                string query = @"select barcode, barcode as EngineNumber, vehiclechasisno ChasisNumber, vehicleregistrationno RegistrationNumber,
                    vehiclemodel Model, Color, vehicleremarks Remarks
                    from barcode_detail  b inner join barcode a on a.BCODE=b.BARCODE and a.MCODE=b.MCODE  where isnull(ISSOLD, 0) = 0 AND ISNULL(B.DELIVERY_VOUCHER,'')='' and a.mcode = @mcode and barcode = @bcode";

                // Returns null when no row matches; with several matches only the first is kept.
                var vehicle = db.Query<Vehicle>(query, new { mcode = mcode, bcode = bcode }).FirstOrDefault();
                return vehicle;
            }
        }
    }
}
