/*
 * Saves, updates, deletes and validates division rows through Dapper over SQL Server. Each method
 * works on the TDivision held in the public Division field, which the constructor or a caller must
 * set before any call. Save, update and delete each open a connection and a transaction, run one
 * statement and write an activity log entry in that same transaction, so the row change and its
 * log entry commit together or not at all. Every method catches exceptions and returns an error
 * FunctionResponse carrying the message instead of throwing. ValidateDivisionForDeleteApi is a
 * separate read; DeleteDivision does not check links itself.
 */
using Dapper;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BelneRa.DataAccessLayer;

public class DivisionDataAccess_Telvalix : BaseDataAccess
{
    public TDivision Division;

    public DivisionDataAccess_Telvalix(TDivision _Division = null)
    {
        Division = _Division;
    }

    public FunctionResponse SaveDivision()
    {
        try
        {
            using (var connection = new SqlConnection(ConnStr))
            {
                connection.Open();

                using (var tran = connection.BeginTransaction())
                {
                    // Picks a random three-digit hex code and retries until no division row has
                    // it. Next(4095) yields 0 to 4094, so 255 becomes "FF" and is padded to "0FF".
                    // The chosen code overwrites whatever INITIAL the caller set.
                    Random rnd;
                    do
                    {
                        rnd = new Random();
                        Division.INITIAL = rnd.Next(4095).ToString("X").PadLeft(3, '0');
                    } while (connection.ExecuteScalar<int>("SELECT COUNT(*) FROM DIVISION WHERE INITIAL = @INITIAL", Division, tran) > 0);

                    connection.Execute(@"INSERT INTO DIVISION(INITIAL, NAME, COMADD, TYPE, MAIN, ID, ACID) VALUES (@INITIAL, @NAME, @COMADD, @TYPE, @MAIN, @ID, @ACID)", Division, tran);
                    // If logging throws, Commit is never reached, and disposing the transaction
                    // rolls back the insert.
                    ActivityLog.SetUserActivityLog(TrnUser, tran, Session.SessionId, "Division", "New", "", Division.INITIAL);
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

    public FunctionResponse GetExistingDivisions(List<string> DivisionList)
    {
        try
        {
            using (var connection = new SqlConnection(ConnStr))
            {
                // Dapper expands the list into one parameter per item. The result holds only the
                // IDs already stored; for example, [A, B] with only B in the table gives [B].
                IEnumerable<string> GetList = connection.Query<string>("SELECT ID FROM DIVISION WHERE ID IN @DivisionList", new { DivisionList });
                return new FunctionResponse { status = "ok", result = GetList };
            }
        }
        catch (Exception ex)
        {
            return new FunctionResponse { status = "error", result = ex.Message };
        }
    }

    public FunctionResponse UpdateDivision()
    {
        try
        {
            using (var connection = new SqlConnection(ConnStr))
            {
                connection.Open();
                using (var tran = connection.BeginTransaction())
                {
                    // Matches on ID and leaves INITIAL and ACID unchanged; the log entry uses the
                    // INITIAL already on the object.
                    connection.Execute(@"UPDATE DIVISION SET NAME = @NAME, COMADD = @COMADD, TYPE = @TYPE, MAIN = @MAIN WHERE ID = @ID", Division, tran);
                    ActivityLog.SetUserActivityLog(TrnUser, tran, Session.SessionId, "Division", "Edit", "", Division.INITIAL);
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

    public FunctionResponse DeleteDivision()
    {
        try
        {
            using (var connection = new SqlConnection(ConnStr))
            {
                connection.Open();
                using (var tran = connection.BeginTransaction())
                {
                    // A missing ID deletes nothing, but the log entry is still written and
                    // committed and the result is ok.
                    connection.Execute(@"DELETE FROM DIVISION WHERE ID = @ID", Division, tran);
                    ActivityLog.SetUserActivityLog(TrnUser, tran, Session.SessionId, "Division", "Delete", "", Division.INITIAL);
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

    public FunctionResponse ValidateDivisionForDeleteApi()
    {
        try
        {
            using (var connection = new SqlConnection(ConnStr))
            {
                // Transactions store the division's INITIAL, so the subquery first maps ID to
                // INITIAL. Any count above zero blocks deletion.
                if (connection.ExecuteScalar<int>("SELECT COUNT(*) FROM RMD_TRNMAIN WHERE DIVISION = (SELECT INITIAL FROM DIVISION WHERE ID = @ID)", Division) > 0)
                {
                    return new FunctionResponse { status = "error", result = $"Item {Division.NAME}({Division.INITIAL}) has been linked to transactions. Thus cannot be deleted" };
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
