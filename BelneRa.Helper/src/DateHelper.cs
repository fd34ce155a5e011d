/*
 * Replaces a DateTime with the database server's current time, read with GetDate() over a new
 * connection from the user's connection string; the incoming value is discarded.
 */
using Dapper;
using BelneRa.Models;
using Microsoft.Data.SqlClient;
using System;
using System.Data;
using System.Reflection.Metadata;

namespace BelneRa.Helper
{
    public static class DateHelper
    {
        public static DateTime SetServerDateTime(this DateTime date,ConnectingUser conUser) 
        {
      
            using (IDbConnection cn = new SqlConnection(conUser.userConnectionString))
            {
                
                try
                {
                    string sql = "select GetDate() as Date";
                    DateTime us = cn.QueryFirst<DateTime>(sql);
                    date = us;

                }
                catch (Exception )
                {

                    // Any failure, such as an unreachable server, falls back to this machine's
                    // local clock instead of throwing.
                    date = DateTime.Now;
                }




            }
            return date;

        }
    }
}
