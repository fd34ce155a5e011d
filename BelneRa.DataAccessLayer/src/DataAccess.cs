/*
 * Runs ad-hoc queries and keeps named counters in tblMasterSequences. GetMasterSequence reads a
 * counter's current value, creating the row at 1 if absent; SetMasterSequence then moves it on by
 * one. Both work on a SqlCommand the caller supplies, so they run on its connection and any
 * transaction it carries. Each removes the parameter it adds.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Dapper;
using BelneRa.Models;
using BelneRa.Core;

namespace BelneRa.DataAccessLayer
{
    public class DataAccess : IDisposable
    {
        /// <summary>
        /// Runs the command text as given on a new connection from ConnectionDbInfo. Rows are
        /// buffered before the connection closes, and any exception is rethrown to the caller.
        /// </summary>
        public static IEnumerable<T> GetListFromCommand<T>(string Command)
        {
            try
            {
                using (var con = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {

                    con.Open();

                    return con.Query<T>(Command);
                }

            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        public string GetMasterSequence(string VNAME, SqlCommand cmd, string Prefix = "")
        {
            // The MATCHED branch sets CurNo to itself, so OUTPUT returns the stored value
            // unchanged; the other branch creates the row with 1. Example: CurNo 5 with Prefix
            // "INV" gives "INV5", and SetMasterSequence then stores 6.
            cmd.CommandText = @"Merge into tblMasterSequences as T
                        using (select @MasterSeqVname VNAME,1 CurNo) as S
                        on (T.Vname = S.Vname)
                        when matched  then
                        update  set curno = t.Curno
                        when not matched by target then
                        insert (Vname,curno) values (s.vname,s.curno) 
                        output  cast(inserted.CurNo  as int );";
            var vnameParam = cmd.Parameters.AddWithValue("@MasterSeqVname", VNAME ?? "");
            var vno = (int)cmd.ExecuteScalar();
            // A value of 1 adds a row only if none exists yet for the VNAME, so SetMasterSequence
            // updates a single row.
            if (vno == 1)
            {
                cmd.CommandText = "IF NOT EXISTS (SELECT 1 FROM tblMasterSequences WHERE VNAME=@MasterSeqVname) INSERT INTO tblMasterSequences(VNAME,CURNO) VALUES (@MasterSeqVname,1)";
                cmd.ExecuteNonQuery();
                // Removing the parameter lets a later call on the same cmd add @MasterSeqVname
                // again without a clash.
                cmd.Parameters.Remove(vnameParam);
                return Prefix + "1";
            }
            else
            {
                cmd.Parameters.Remove(vnameParam);
                return Prefix + vno.ToString();
            }
        }

        /// <summary>
        /// Meant to follow GetMasterSequence for the same VNAME; with no matching row the UPDATE
        /// changes nothing.
        /// </summary>
        public void SetMasterSequence(string VNAME, SqlCommand cmd)
        {
            cmd.CommandText = "UPDATE tblMasterSequences SET CURNO = CURNO + 1 WHERE VNAME=@MasterSeqVname ";
            var vnameParam = cmd.Parameters.AddWithValue("@MasterSeqVname", VNAME ?? "");
            cmd.ExecuteNonQuery();
            cmd.Parameters.Remove(vnameParam);
        }

        public void Dispose()
        {

        }
    }

}
