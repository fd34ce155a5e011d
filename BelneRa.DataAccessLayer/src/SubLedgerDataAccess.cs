/*
 * Stores, renames, deletes and lists sub-ledger accounts in RMD_SUBLEDGER. Each write method opens
 * its own connection and transaction, and passes that transaction to the ActivityLog calls. The
 * log entries and the data change then commit or roll back together. A write either returns true
 * after the commit or rolls back and rethrows the exception, so callers never receive false. The
 * read method uses Dapper and no transaction.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Dapper;
using BelneRa.Core;
using BelneRa.Helper;
using BelneRa.Models;
using System;
using System.Linq;

namespace BelneRa.DataAccessLayer
{
    public class SubLedgerDataAccess
    {
        /// <summary>
        /// Derives the account id from SERIAL and inserts the row with TYPE fixed to 'A' and ACCODE
        /// equal to SERIAL. For example, SERIAL 7 gives ACID "SL7" and ACCODE 7.
        /// </summary>
        public bool SaveSubLedger(BelneRa.Models.subLedger subledgerObj)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    using (DataAccess da = new DataAccess())
                    {
                        conn.Open();
                        cmd.Connection = conn;
                        SqlTransaction trns = conn.BeginTransaction();
                        try
                        {
                            cmd.Transaction = trns;

                            // Assigned before logging and insert so both use the same id, and the
                            // caller's object carries the new ACID afterwards.
                            subledgerObj.ACID = "SL" + subledgerObj.SERIAL;

                            // The log entry records the stored "SL" + SERIAL id.
                            ActivityLog.SetUserActivityLog(GlobalClass.CurUser.UNAME, trns, Session.SessionId, "SUBLEDGER ",
                                "NEW", "", subledgerObj.ACID);

                            // ACCODE reuses the @SERIAL parameter instead of taking a separate
                            // value.
                            cmd.CommandText = @"INSERT INTO RMD_SUBLEDGER(SERIAL,ACID,ACNAME,TYPE,ACCODE) 
                                                        VALUES(@SERIAL,@ACID,@ACNAME,'A',@SERIAL)";

                            cmd.Parameters.AddWithValue("@SERIAL", subledgerObj.SERIAL);
                            cmd.Parameters.AddWithValue("@ACID", subledgerObj.ACID);
                            cmd.Parameters.AddWithValue("@ACNAME", GParse.GetStringOrDBNull(subledgerObj.ACNAME));

                            cmd.ExecuteNonQuery();

                            // Commits the activity-log entry and the insert together; any
                            // exception before this point leaves neither in the database.
                            trns.Commit();
                            return true;
                        }
                        catch (Exception)
                        {
                            trns.Rollback();
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the row whose ACID matches the given object; no other field of the object is
        /// used.
        /// </summary>
        public bool DeleteSubledger(BelneRa.Models.subLedger subledgerObj)
        {
            using (SqlConnection conn = new SqlConnection(GlobalClass.DataConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    conn.Open();
                    cmd.Connection = conn;
                    var trns = conn.BeginTransaction();
                    try
                    {
                        // Both log calls run before the DELETE, inside the same transaction, so a
                        // rollback discards them along with the delete.
                        ActivityLog.LogTransaction(GlobalClass.CurUser.UNAME, "RMD_SUBLEDGER",
                            ActivityLog.LogActionType.D, " ACID='" + subledgerObj.ACID + "'", trns);

                        ActivityLog.SetUserActivityLog(GlobalClass.CurUser.UNAME, trns, Session.SessionId, "SUBLEDGER ",
                            "DELETE", "", subledgerObj.ACID);

                        cmd.Transaction = trns;
                        cmd.Parameters.AddWithValue("@ACID", subledgerObj.ACID);
                        cmd.CommandText = "DELETE FROM RMD_SUBLEDGER WHERE ACID=@ACID";

                        cmd.ExecuteNonQuery();

                        // Returns true even when no row matched the ACID, because the affected-row
                        // count is not checked.
                        trns.Commit();
                        return true;
                    }
                    catch (Exception exception)
                    {
                        // Rolls back the log entries written above before the exception is passed
                        // on.
                        trns.Rollback();
                        throw exception;
                    }
                }
            }
        }

        /// <summary>
        /// Changes only ACNAME; ACID selects the row and cannot be changed here.
        /// </summary>
        public bool UpdateSubledger(BelneRa.Models.subLedger subledgerObj)
        {
            using (SqlConnection conn = new SqlConnection(GlobalClass.DataConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    using (DataAccess da = new DataAccess())
                    {
                        conn.Open();
                        cmd.Connection = conn;
                        SqlTransaction trns = conn.BeginTransaction();
                        try
                        {
                            cmd.Transaction = trns;

                            // Logged as an edit of the row matching this ACID before the UPDATE
                            // runs, within the same transaction.
                            ActivityLog.LogTransaction(GlobalClass.CurUser.UNAME, "RMD_SUBLEDGER",
                                ActivityLog.LogActionType.E, " ACID='" + subledgerObj.ACID + "'",
                                trns);

                            ActivityLog.SetUserActivityLog(GlobalClass.CurUser.UNAME, trns, Session.SessionId, "SUBLEDGER ",
                                "EDIT", "", subledgerObj.ACID);
                            cmd.CommandText = @"UPDATE RMD_SUBLEDGER SET ACNAME = @ACNAME WHERE ACID = @ACID";


                            cmd.Parameters.AddWithValue("@ACID", subledgerObj.ACID);
                            cmd.Parameters.AddWithValue("@ACNAME", GParse.GetStringOrDBNull(subledgerObj.ACNAME));
                            // An ACID that matches no row updates nothing and still leads to a
                            // true return.
                            cmd.ExecuteNonQuery();

                            trns.Commit();
                            return true;
                        }
                        catch (Exception)
                        {
                            trns.Rollback();
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns every sub-ledger row with SERIAL, ACID, ACNAME and ACCODE mapped by column name;
        /// TYPE is not selected.
        /// </summary>
        public List<subLedger> LoadSubledger()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(GlobalClass.DataConnectionString))
                {
                    var str = @"SELECT SERIAL,ACID,ACNAME, ACCODE from RMD_SUBLEDGER";

                    var result = (conn.Query<BelneRa.Models.subLedger>(str)).ToList();

                    return result ?? new List<subLedger>();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
