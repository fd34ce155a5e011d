/*
 * Issues codes for master records as "company id-counter" from MASTER_TABLE_SEQUENCES, e.g.
 * company C1 with CURNO 7 gives "C1-7". GetMasterUniqueCode only reads the counter and
 * UpdateMasterSequence advances it, so callers must run the update after using a code, or the next
 * request returns the same code. Table names are upper-cased, so "item" and "ITEM" share one
 * counter.
 */
using Dapper;
using BelneRa.Models;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace BelneRa.Helper
{
    public static class GetUniqueCodeForMasterTables
    {
        public static string GetMasterUniqueCode(ConnectingUser conUser, string tablename)
        {


            using (IDbConnection cn = new SqlConnection(conUser.userConnectionString))
            {
                try
                {
                    var coId = cn.ExecuteScalar<string>("SELECT COMPANYID FROM COMPANY");
                    if (string.IsNullOrEmpty(coId))
                    {
                        throw new System.Exception("Company Id not found");
                    }

                    var code = cn.ExecuteScalar<string>("SELECT TOP (1) CONCAT(COMPANYID,'-',CURNO) CODE FROM MASTER_TABLE_SEQUENCES" +
                        " WHERE TABLENAME=@TableName AND COMPANYID=@CompanyId", new { TableName = tablename.ToUpper(), CompanyId = coId });

                    if (string.IsNullOrEmpty(code))
                    {
                        // The first use of a table seeds CURNO at 1, and the "C1-1" style code is
                        // built in C# without reading the row back.
                        cn.Execute("INSERT INTO MASTER_TABLE_SEQUENCES(TABLENAME,COMPANYID,CURNO) VALUES(@TableName,@CompanyId,1)", new { TableName = tablename.ToUpper(), CompanyId = coId });
                        return coId + "-" + 1;
                    }
                    else
                    {
                        return code;
                    }


                }
                catch (Exception ex)
                {
                    throw ex;

                }
            }
        }

        public static void UpdateMasterSequence(ConnectingUser conUser, string tablename)
        {
            using (IDbConnection cn = new SqlConnection(conUser.userConnectionString))
            {
                try
                {

                    // If no sequence row exists yet for this table, nothing is updated and the
                    // counter stays absent.
                    cn.Execute("UPDATE MASTER_TABLE_SEQUENCES SET CURNO=CURNO+1 WHERE TABLENAME=@TableName" +
                        " AND COMPANYID=(SELECT COMPANYID FROM COMPANY)", new { TableName = tablename.ToUpper() });


                }
                catch (Exception ex) { throw ex; }

            }

        }
    }
}
