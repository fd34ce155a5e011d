/*
 * Reads denomination master rows into Denomination objects and stores counted denominations.
 * LoadDenominationList subscribes to each loaded item's PropertyChanged and re-raises it through
 * DenoPropertyChangeHandler, so one listener on this object hears edits to any loaded item.
 * SaveDenomination writes every item of a list into tblDenomination inside one transaction. Each
 * method opens and disposes its own connection.
 */
using Dapper;
using BelneRa.Core;
using BelneRa.Helper;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;

namespace BelneRa.DataAccessLayer
{
    public class DenominationDataAccess
    {
        /// <summary>
        /// Raised with the original sender for every PropertyChanged of an item created by
        /// LoadDenominationList, so the sender tells the listener which denomination changed.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs> DenoPropertyChangeHandler;
        public List<Denomination> LoadDenominationList()
        {
            var ItemList = new List<Denomination>();
            using (var con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                using (var SelectCmd = con.CreateCommand())
                {
                    try
                    {
                        con.Open();
                        // Sorting by DENO_ID keeps the returned list in master-table order; only
                        // DENO_NAME and BASEVALUE are copied into each item.
                        SelectCmd.CommandText = "SELECT * from tblDenoMaster ORDER BY DENO_ID";
                        using (var sdr = SelectCmd.ExecuteReader())
                        {
                            while (sdr.Read())
                            {
                                var modularTerminal = new Denomination();

                                modularTerminal.DENO_NAME = sdr["DENO_NAME"].ToString();
                                modularTerminal.BASEVALUE = GParse.ToDouble(sdr["BASEVALUE"]);
                                // The item now holds a delegate to this instance, which keeps the
                                // access object alive as long as any loaded item is alive.
                                modularTerminal.PropertyChanged += Denomination_PropertyChanged;

                                ItemList.Add(modularTerminal);
                            }
                            sdr.Close();
                            // Returns an empty list when tblDenoMaster has no rows.
                            return ItemList;
                        }
                    }
                    catch (Exception)
                    {
                        // The bare throw keeps the original stack trace, and the using blocks
                        // still dispose the reader, command and connection.
                        throw;
                    }

                    
                }

            }
        }

        private void Denomination_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DenoPropertyChangeHandler?.Invoke(sender, e);
        }

        public bool SaveDenomination(Denomination Deno, List<Denomination> DenoList)
        {
            using (var con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                con.Open();
                // All inserts share this transaction, so either every row of the list is stored or
                // none is.
                var transaction = con.BeginTransaction();
                try
                {

                    Deno.TRNDATE = DateTime.Now;
                    string str = @"INSERT INTO tblDenomination(USERID, TRNDATE, TERMINALID,SESSIONID,DENO_NAME,QTY,BASEVALUE,AMOUNT)
                                                VALUES(@USER_Id,@TRANSDATE,@TERMINAL_Id,@SESSION_Id,@DENO_NAME,@QTY,@BASEVALUE,@AMOUNT)";
                    // Runs one INSERT per list item. An empty DenoList inserts nothing, commits
                    // and still returns true.
                    foreach (var x in DenoList)
                    {
                        var dp = new DynamicParameters();
                        // The user, terminal and session values are fixed here rather than taken
                        // from the items.
                        dp.Add("@USER_Id", "Admin");
                       
                        // DateTime.Today carries a midnight time, so TRNDATE in the table holds
                        // only the date.
                        dp.Add("@TRANSDATE", DateTime.Today);
                        dp.Add("@TERMINAL_Id", 1);
                        dp.Add("@SESSION_Id", 1);
                        dp.Add("@DENO_NAME", x.DENO_NAME);
                        dp.Add("@QTY", x.QTY);
                        dp.Add("@BASEVALUE", x.BASEVALUE);
                        dp.Add("@AMOUNT", x.AMOUNT);
                        con.Execute(str, dp, transaction: transaction);

                    }
                    transaction.Commit();
                    return true;
                }
                catch (Exception)
                {
                    // A failing insert undoes the rows already inserted by this call before the
                    // exception reaches the caller.
                    transaction.Rollback();
                    throw;
                }



            }
        }
    }
}
