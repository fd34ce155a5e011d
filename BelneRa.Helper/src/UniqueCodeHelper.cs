/*
 * Does the same master-code work as GetUniqueCodeForMasterTables, but every statement runs on the
 * caller's transaction and its connection, so reading, seeding and advancing the counter commit or
 * roll back together with the record that uses the code. GetMasterUniqueCode only reads, so
 * UpdateMasterSequence must follow on the same transaction before another code is taken.
 */
using Dapper;
using BelneRa.Models;
using System;
using System.Data;

namespace BelneRa.Helper
{
    public class UniqueCodeHelper
    {
        public string GetMasterUniqueCode(IDbTransaction tran,string tablename)
        {
             
            
                    // Passing transaction: tran is required, since SqlClient rejects commands on a
                    // connection with a pending transaction unless they enlist in it.
                    var coId = tran.Connection.ExecuteScalar<string>("SELECT COMPANYID FROM COMPANY",transaction:tran);
                    if (string.IsNullOrEmpty(coId))
                    {
                        throw new System.Exception("Company Id not found");
                    }

                    var code = tran.Connection.ExecuteScalar<string>("SELECT TOP (1) CONCAT(COMPANYID,'-',CURNO) CODE FROM MASTER_TABLE_SEQUENCES" +
                        " WHERE TABLENAME=@TableName AND COMPANYID=@CompanyId", new { TableName = tablename.ToUpper(), CompanyId = coId }, transaction: tran);

                    if (string.IsNullOrEmpty(code))
                    {
                        tran.Connection.Execute("INSERT INTO MASTER_TABLE_SEQUENCES(TABLENAME,COMPANYID,CURNO) VALUES(@TableName,@CompanyId,1)", new { TableName = tablename.ToUpper(), CompanyId = coId }, transaction:tran);
                        return coId + "-" + 1;
                    }
                    else
                    {
                        return code;
                    }


               


            
        }

        public void UpdateMasterSequence(IDbTransaction tran,string tablename)
        {
            
                    // The company is found by subquery here instead of being read first, and a
                    // missing sequence row means nothing is updated.
                    tran.Connection.Execute("UPDATE MASTER_TABLE_SEQUENCES SET CURNO=CURNO+1 WHERE TABLENAME=@TableName" +
                        " AND COMPANYID=(SELECT COMPANYID FROM COMPANY)", new { TableName = tablename.ToUpper() }, transaction:tran);

        }
    }
}
