using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using System.Data.SqlClient;

namespace BelneRa.DataAccessLayer
{
    public class PartialSettlementDataAccess : BaseDataAccess
    {
        /// <summary>
        /// Returns one more than the highest ID, or "1" when the table is empty. The number is
        /// taken again when the settlement is saved.
        /// </summary>
        public string getMaxID()
        {
            using(SqlConnection con = new SqlConnection(ConnStr))
            {
                return con.ExecuteScalar("SELECT ISNULL(max(ID),0)+1 FROM PARTIALSETTLEMENT").ToString();

            }

        }
        /// <summary>
        /// Every listed column is bound by name from the PartialSettlement properties. ps.ID is
        /// set to the next free ID under a lock held until the insert commits, so two terminals
        /// that got the same getMaxID do not store one ID twice.
        /// </summary>
        public void savePartialSettlement(PartialSettlement ps)
        {
            using(SqlConnection con = new SqlConnection(ConnStr))
            {
                con.Open();
                using var tran = con.BeginTransaction();
                ps.ID = con.ExecuteScalar("SELECT ISNULL(max(ID),0)+1 FROM PARTIALSETTLEMENT WITH (UPDLOCK, HOLDLOCK)", null, tran).ToString();
                string sql = @"INSERT INTO PARTIALSETTLEMENT (ID,TRNDATE,AMOUNT,TERMINAL,TRNUSER,TRNTIME,CUSER,POST,DENOSTRING,SHIFTID,PhiscalID,division,STAMP,DBUSER,HOSTID) values(@ID,@TRNDATE,@AMOUNT,@TERMINAL,@TRNUSER,@TRNTIME,@CUSER,@POST,@DENOSTRING,@SHIFTID,@PhiscalID,@division,@STAMP,@DBUSER,@HOSTID)";
                con.Execute(sql, ps, tran);
                tran.Commit();
            }
        }
    }


}
