/*
 * Inserts, updates, deletes and validates RMD_WAREHOUSE rows with Dapper, working on the
 * TWarehouse in the public Warehouse field set through the constructor or directly. Writes are
 * keyed by WID and pair the statement with an activity log entry in one transaction, so both
 * commit or neither does. Errors in every method are caught and returned as an error
 * FunctionResponse holding the exception message. ValidateWarehouseForDeleteApi is a separate
 * pre-delete check; DeleteWarehouse deletes without it.
 */
using Dapper;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BelneRa.DataAccessLayer;

public class WarehouseDataAccess_Telvalix : BaseDataAccess
{
    public TWarehouse Warehouse;

    public WarehouseDataAccess_Telvalix(TWarehouse _Warehouse = null)
    {
        Warehouse = _Warehouse;
    }

    public FunctionResponse SaveWarehouse()
    {
        try
        {
            using (var connection = new SqlConnection(ConnStr))
            {
                connection.Open();

                using (var tran = connection.BeginTransaction())
                {
                    // All seven columns come from Warehouse by matching property names. ISDEFAULT
                    // is stored as given, and no other warehouse row is touched.
                    connection.Execute("INSERT INTO RMD_WAREHOUSE(WID, NAME, ADDRESS, DIVISION, PHONE, REMARKS, ISDEFAULT) VALUES (@WID, @NAME, @ADDRESS, @DIVISION, @PHONE, @REMARKS, @ISDEFAULT)", Warehouse, tran);
                    ActivityLog.SetUserActivityLog(TrnUser, tran, Session.SessionId, "Warehouse", "New", "", Warehouse.WID.ToString());
                    tran.Commit();

                    return new FunctionResponse {status = "ok" };
                }
            }
        }
        catch (Exception ex)
        {
            return new FunctionResponse { status = "error", result = ex.Message };
        }
    }

    public FunctionResponse GetExistingWarehouses(List<string> WarehouseList)
    {
        try
        {
            using (var connection = new SqlConnection(ConnStr))
            {
                // Dapper expands WarehouseList into separate parameters. The result lists only
                // WIDs already in the table, so entries missing from it are not yet stored.
                IEnumerable<string> GetList = connection.Query<string>("SELECT WID FROM RMD_WAREHOUSE WHERE WID IN @WarehouseList", new { WarehouseList });
                return new FunctionResponse { status = "ok", result = GetList };
            }
        }
        catch (Exception ex)
        {
            return new FunctionResponse { status = "error", result = ex.Message };
        }
    }

    public FunctionResponse UpdateWarehouse()
    {
        try
        {
            using (var connection = new SqlConnection(ConnStr))
            {
                connection.Open();
                using (var tran = connection.BeginTransaction())
                {
                    // Only NAME, ADDRESS and DIVISION are rewritten; PHONE, REMARKS and ISDEFAULT
                    // keep their stored values.
                    connection.Execute(@"UPDATE RMD_WAREHOUSE SET NAME = @NAME, ADDRESS = @ADDRESS, DIVISION = @DIVISION WHERE WID = @WID", Warehouse, tran);
                    ActivityLog.SetUserActivityLog(TrnUser, tran, Session.SessionId, "Warehouse", "Edit", "", Warehouse.WID.ToString());
                    tran.Commit();

                    return new FunctionResponse { status = "ok" };
                }
            }
        }
        catch (Exception ex)
        {
            return new FunctionResponse { status = "error", result = ex.Message };
        }
    }

    public FunctionResponse DeleteWarehouse()
    {
        try
        {
            using (var connection = new SqlConnection(ConnStr))
            {
                connection.Open();
                using (var tran = connection.BeginTransaction())
                {
                    // A WID with no row deletes nothing, but the log entry is still committed and
                    // ok is returned.
                    connection.Execute(@"DELETE FROM RMD_WAREHOUSE WHERE WID = @WID", Warehouse, tran);
                    ActivityLog.SetUserActivityLog(TrnUser, tran, Session.SessionId, "Warehouse", "Delete", "", Warehouse.WID.ToString());
                    tran.Commit();

                    return new FunctionResponse { status = "ok" };
                }
            }
        }
        catch (Exception ex)
        {
            return new FunctionResponse { status = "error", result = ex.Message };
        }
    }

    public FunctionResponse ValidateWarehouseForDeleteApi()
    {
        try
        {
            using (var connection = new SqlConnection(ConnStr))
            {
                // Transaction products reference the warehouse by NAME, not WID, so the check uses
                // the name held on the object. Any matching row blocks deletion.
                if (connection.ExecuteScalar<int>("SELECT COUNT(*) FROM RMD_TRNPROD WHERE WAREHOUSE = @WAREHOUSE", new { WAREHOUSE = Warehouse.NAME }) > 0)
                {
                    return new FunctionResponse { status = "error", result = $"Item {Warehouse.NAME}({Warehouse.WID}) has been linked to transactions. Thus cannot be deleted" };
                }
                return new FunctionResponse { status = "ok", result = "" };
            }
        }
        catch (Exception ex)
        {
            return new FunctionResponse { status = "error", result = ex.Message };
        }
    }
}
