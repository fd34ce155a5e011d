/*
 * Saves and deletes LOCATION tree nodes, where each node's type follows from its parent: a
 * top-level node is a Location, under it a Rack, and under that a Shelf. saveLocation checks the
 * request, derives PARENT and TYPE for new nodes from the selected tree item, then hands off to
 * the inherited SaveInDatabase. Both delete methods remove by NAME. deleteSalesTerminal works in a
 * transaction with an activity log entry and needs exactly one row affected, while deleteLocation
 * runs a plain delete and accepts any positive count.
 */
using Dapper;
using BelneRa.Core;
using BelneRa.Models;
using System;
using System.Data.SqlClient;

namespace BelneRa.DataAccessLayer;

public class LocationDataAccess : BaseDataAccess
{
  
    public FunctionResponse saveLocation(RequstData<TLocation> saveObj, Location selectedTreeItem)
    {
        try
        {
            if (saveObj == null)
            {
                return new FunctionResponse { status = "error", result = "Object is null" };

            }

            TLocation dataObj = saveObj.data;
            if (dataObj == null)
            {
                return new FunctionResponse { status = "error", result = "Location object is null." };

            }

            // Only empty strings are rejected; a null ADDRESS or NAME passes this check.
            if (dataObj.ADDRESS == "" || dataObj.NAME == "")
            {
                return new FunctionResponse { status = "error", result = "Location Address or Location Name is Empty." };

            }

            // INSERTING NEW

            if (saveObj.mode == "add")
            {
                // New nodes hang under the selected node by name, and a null selectedTreeItem
                // throws here so the catch returns its message. For example, selecting a node
                // whose TYPE is "rack" in any case makes the new node a Shelf, while a selected
                // Shelf is refused.
                saveObj.data.PARENT = selectedTreeItem.NAME;
                if (selectedTreeItem.TYPE == null)
                    saveObj.data.TYPE = "Location";
                else if (selectedTreeItem.TYPE.ToUpper() == "LOCATION")
                    saveObj.data.TYPE = "Rack";
                else if (selectedTreeItem.TYPE.ToUpper() == "RACK")
                    saveObj.data.TYPE = "Shelf";
                else
                    return new FunctionResponse { status = "error", result = "Sorry you cannot add location in shelf." };
            }
            return SaveInDatabase<TLocation>(saveObj, "LOCATION", "NAME", "Location");
        }
        catch (Exception ex)
        {
            return new FunctionResponse { status = "error", result = ex.Message };

        }
    }


    public FunctionResponse<string> deleteSalesTerminal(RequstData<TLocation> saveObj)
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

            using (SqlConnection connection = new SqlConnection(ConnStr))
            {
                connection.Open();
                using (SqlTransaction tran = connection.BeginTransaction())
                {
                    // The log row is written before the delete so both share the transaction. When
                    // the delete does not hit exactly one row, Commit is skipped and disposing the
                    // transaction discards the log row too.
                    ActivityLog.SetUserActivityLog(saveObj.requestUser, tran, saveObj.requestSession, "Location", "Delete", "", saveObj.data.NAME);
                    int rowcount = connection.Execute(@"DELETE FROM LOCATION WHERE NAME = @NAME", saveObj.data, transaction: tran);
                    if (rowcount == 1)
                    {
                        tran.Commit();
                        return new FunctionResponse<string> { status = "ok", result = "ok" };

                    }
                    else
                    {
                        return new FunctionResponse<string> { status = "error", result = "Location could not be Deleted.", Message = "Location could not be Deleted." };

                    }

                }
            }
        }
        catch (Exception ex)
        {
            return new FunctionResponse<string> { status = "error", result = ex.GetBaseException().Message, Message = ex.GetBaseException().Message };

        }
    }

    public FunctionResponse deleteLocation(Location deleteobj)
    {

        using (SqlConnection connection = new SqlConnection(ConnStr))
        {
            string Sql = "delete from LOCATION WHERE NAME = @NAME";
            // No transaction, log entry or try/catch is used here, so database errors reach the
            // caller as exceptions.
            int rowcount = connection.Execute(Sql, new { deleteobj.NAME });
            if (rowcount > 0)
            {
                return new FunctionResponse { status = "ok", result = "ok" };

            }
            else
            {
                return new FunctionResponse { status = "error", result = "Location could not be Deleted." };

            }
        }
    }
}
