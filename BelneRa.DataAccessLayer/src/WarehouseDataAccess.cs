/*
 * Saves and deletes warehouse records, reporting each outcome as a FunctionResponse with status
 * "ok" or "error" instead of throwing. Saving goes through the inherited SaveInDatabase; deleting
 * runs in its own transaction alongside an activity log call.
 */
using BelneRa.Core;
using BelneRa.Models;
using System;
using System.Data.SqlClient;
using Dapper;
namespace BelneRa.DataAccessLayer
{
    public class WarehouseDataAccess: BaseDataAccess
    {
        public FunctionResponse saveWarehouse(RequstData<TWarehouse> saveObj)
        {
            try
            {
                if(saveObj == null)
                {
                    return new FunctionResponse { status = "error", result = "Object is null" };
                }
                TWarehouse warehouse = saveObj.data;
                if(warehouse == null)
                {
                    return new FunctionResponse { status = "error", result = "Warehouse object is null." };
                }
                if (warehouse.ADDRESS == "" || warehouse.NAME == "")
                {
                    return new FunctionResponse { status = "error", result = "Warehouse Address or Warehouse Name is Empty." };
                }
                
                // Passes RMD_WAREHOUSE as the table, NAME as the column and "Warehouse" as the
                // label; the helper's response is returned unchanged.
                return SaveInDatabase<TWarehouse>(saveObj, "RMD_WAREHOUSE", "NAME", "Warehouse", null);
            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }


        public FunctionResponse<string> deleteSalesTerminal(RequstData<TWarehouse> saveObj)
        {
            try
            {
                if (saveObj == null)
                {
                    return new FunctionResponse<string> { status = "error", result = "Object is null" };
                }
                if (saveObj.data == null)
                {
                    return new FunctionResponse<string> { status = "error", result = "Data doesnot match" };
                }

                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    conn.Open();
                    using(SqlTransaction tran = conn.BeginTransaction())
                    {
                        // The log call gets the same transaction and runs before the delete, ahead
                        // of any commit.
                        ActivityLog.SetUserActivityLog(saveObj.requestUser, tran, saveObj.requestSession, "Warehouse", "Delete", "", saveObj.data.NAME, "");
                        // Dapper binds @NAME from the data object's NAME property; commit happens
                        // only when exactly one row is removed, so zero or several matches leave
                        // the transaction uncommitted and disposing it rolls it back.
                        if (conn.Execute("DELETE FROM RMD_WAREHOUSE WHERE NAME = @NAME", saveObj.data, tran) == 1)
                        {
                            tran.Commit();
                            return new FunctionResponse<string> { status = "ok", result = "ok" };
                        }

                        return new FunctionResponse<string> { status = "error", result = "Warehouse could not be Deleted.", Message = "Warehouse could not be Deleted." };
                    }
                }
            }
            catch (Exception ex)
            {
                // GetBaseException gives the innermost exception, so the returned message is the
                // root cause rather than a wrapper's.
                var baseException = ex.GetBaseException();
                return new FunctionResponse<string> { status = "error", result = baseException.Message, Message = baseException.Message };
            }
        }
    }
}
