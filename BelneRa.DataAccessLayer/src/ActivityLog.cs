using System;
using System.Data;
using System.Linq;
using Dapper;
using Newtonsoft.Json;

namespace BelneRa.DataAccessLayer
{
    /// <summary>
    /// The audit trail. Each entry is written on the caller's transaction, so it commits or rolls
    /// back together with the change it records.
    /// </summary>
    public static class ActivityLog
    {
        public enum LogActionType { D, E, Update }

        /// <summary>
        /// Records that user did activity (New, Edit, Delete ...) on form in session; vnum is the
        /// key of the row or voucher concerned.
        /// </summary>
        public static void SetUserActivityLog(string user, IDbTransaction tran, long session, string form, string activity, string note, string vnum, string extra = "")
        {
            tran.Connection.Execute(@"INSERT INTO tblUserActivityLog (TRNUSER, SESSIONID, FORMNAME, ACTIVITY, NOTE, VCHRNO, EXTRA, TRNDATE)
                                      VALUES (@user, @session, @form, @activity, @note, @vnum, @extra, GETDATE())",
                new { user, session, form, activity, note, vnum, extra }, tran);
        }

        /// <summary>
        /// Keeps a copy (as JSON) of the rows of table that whereClause matches, taken before they
        /// are edited (E, Update) or deleted (D).
        /// </summary>
        public static void LogTransaction(string user, string table, LogActionType action, string whereClause, IDbTransaction tran)
        {
            var rows = tran.Connection.Query("SELECT * FROM " + table + " WHERE " + whereClause, null, tran).ToList();
            tran.Connection.Execute(@"INSERT INTO tblTransactionLog (TRNUSER, TABLENAME, ACTION, WHERECLAUSE, DATA, TRNDATE)
                                      VALUES (@user, @table, @action, @whereClause, @data, GETDATE())",
                new { user, table, action = action.ToString(), whereClause, data = JsonConvert.SerializeObject(rows) }, tran);
        }
    }
}
