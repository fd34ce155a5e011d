/*
 * Stores, lists and deletes footfall entries in the footfall table. A failed save rolls back and
 * returns status "error" instead of throwing. Reads and deletes open their own connection and do
 * not catch exceptions. A delete matches on TotalFootfalls, Remarks and LoginUser rather than on a
 * key.
 */
using Dapper;
using BelneRa.Core;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace BelneRa.DataAccessLayer
{
    public class FootfallDataAccess 
    {
      

        public FunctionResponse SaveFootFall(FootfallEntryModel saveobj)
        {
            using (var con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                con.Open();
                var transaction = con.BeginTransaction();

                try
                {
                    string sql = @"insert into footfall(Date,TotalFootfalls,Remarks,LoginUser)
                                              VALUES (@Date,@TotalFootfalls,@Remarks,@LoginUser)";
                    // Dapper binds Date, TotalFootfalls, Remarks and LoginUser from the model's
                    // properties of the same names.
                    con.Execute(sql, saveobj, transaction: transaction);


                    transaction.Commit();
                    return new FunctionResponse { status = "ok" };
                }
                catch (Exception)
                {

                    transaction.Rollback();
                    // The exception details are dropped; callers see only status "error".
                    return new FunctionResponse { status = "error" };
                }
            }
        }

        public IEnumerable<FootfallEntryModel> GetAllFootfallList()
        {
            using (var con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                // ToList reads every row before the connection is disposed.
                return con.Query<FootfallEntryModel>("select * from footfall").ToList();
            }
        }

        public bool DeleteFootfall(FootfallEntryModel deleteobj)
        {
            using (var con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                
                // ISNULL turns stored NULLs into empty strings, so a model with a null Remarks or
                // LoginUser (sent as "") matches them. Date is not compared, so every row sharing
                // these three values is deleted.
                var query = "delete from footfall where TotalFootfalls = @TotalFootfalls and ISNULL(Remarks, '') = @Remarks and ISNULL(LoginUser, '') = @LoginUser";
                con.Execute(query, new
                {
                    TotalFootfalls = deleteobj.TotalFootfalls.ToString(),
                    Remarks = deleteobj.Remarks ?? "",
                    LoginUser = deleteobj.LoginUser ?? ""
                });

                // Returns true whatever the number of deleted rows, including zero.
                return true;

            }
        }
    }
}
