/*
 * Inserts, updates, deletes and validates InventoryType rows with Dapper, acting on the
 * TInventoryType in the public IType field, which must be set before a call. Each write runs its
 * statement and an activity log entry in one transaction keyed by the type's numeric Id, so the
 * change and its log entry commit together. All methods catch exceptions and report them as an
 * error FunctionResponse with the message. The delete check looks for the Id in transaction
 * product rows; DeleteInventoryType runs no such check itself.
 */
using Dapper;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BelneRa.DataAccessLayer;

public class InventoryDataAccess_Telvalix : BaseDataAccess
{
    public TInventoryType IType;

    public InventoryDataAccess_Telvalix(TInventoryType _IType = null)
    {
        IType = _IType;
    }

    public FunctionResponse SaveInventoryType()
    {
        try
        {
            using (var connection = new SqlConnection(ConnStr))
            {
                connection.Open();

                using (var tran = connection.BeginTransaction())
                {
                    connection.Execute("INSERT INTO InventoryType(Id, [Description], STAMP) VALUES (@Id, @Description, @STAMP)", IType, tran);
                    // The log key is the Id as text, so Id 7 logs "7". Any failure before Commit
                    // leaves the transaction uncommitted, and disposing it undoes the insert.
                    ActivityLog.SetUserActivityLog(TrnUser, tran, Session.SessionId, "InventoryType", "New", "", IType.Id.ToString());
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

    public FunctionResponse GetExistingInvnetoryTypes(List<int> TypeList)
    {
        try
        {
            // Builds a comma-separated list for the IN clause; for example, [3, 7, 9] gives "3, 7,
            // 9". An empty list makes TypeList[0] throw, and the catch returns that as an error.
            string TypesToCheck = TypeList[0].ToString();
            for (int i = 1; i < TypeList.Count; i++)
                TypesToCheck += ", " + TypeList[i].ToString();

            using (var connection = new SqlConnection(ConnStr))
            {
                // Returns only those Ids already present in the table, read back as strings.
                IEnumerable<string> GetList = connection.Query<string>("SELECT Id FROM InventoryType WHERE Id IN (" + TypesToCheck + ")");
                return new FunctionResponse { status = "ok", result = GetList };
            }
        }
        catch (Exception ex)
        {
            return new FunctionResponse { status = "error", result = ex.Message };
        }
    }

    public FunctionResponse UpdateInventoryType()
    {
        try
        {
            using (var connection = new SqlConnection(ConnStr))
            {
                connection.Open();
                using (var tran = connection.BeginTransaction())
                {
                    // Only Description and STAMP change. The row is found by Id, so the Id itself
                    // cannot be edited here.
                    connection.Execute(@"UPDATE InventoryType SET [Description] = @Description, STAMP = @STAMP WHERE Id = @Id", IType, tran);
                    ActivityLog.SetUserActivityLog(TrnUser, tran, Session.SessionId, "InventoryType", "Edit", "", IType.Id.ToString());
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

    public FunctionResponse DeleteInventoryType()
    {
        try
        {
            using (var connection = new SqlConnection(ConnStr))
            {
                connection.Open();
                using (var tran = connection.BeginTransaction())
                {
                    connection.Execute(@"DELETE FROM InventoryType WHERE Id = @Id", IType, tran);
                    ActivityLog.SetUserActivityLog(TrnUser, tran, Session.SessionId, "InventoryType", "Delete", "", IType.Id.ToString());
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

    public FunctionResponse ValidateInventoryTypeForDeleteApi()
    {
        try
        {
            using (var connection = new SqlConnection(ConnStr))
            {
                // Matches the Id against the Inv_Type column of transaction products. Any match
                // blocks deletion with a message naming the description and Id.
                if (connection.ExecuteScalar<int>("SELECT COUNT(*) FROM RMD_TRNPROD WHERE Inv_Type = @Inv_Type", new { Inv_Type = IType.Id }) > 0)
                {
                    return new FunctionResponse { status = "error", result = $"Item {IType.Description}({IType.Id}) has been linked to transactions. Thus cannot be deleted" };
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
