using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using System.Data.SqlClient;

namespace BelneRa.DataAccessLayer
{
    public class PartialSettlementDataAccess : BaseDataAccess
    {
        /// <summary>
        /// Returns one more than the highest ID, or "1" when the table is empty; two callers
        /// reading before either saves get the same number.
        /// </summary>
        public string getMaxID()
        {
            using(SqlConnection con = new SqlConnection(ConnStr))
            {
                return con.ExecuteScalar("SELECT ISNULL(max(ID),0)+1 FROM PARTIALSETTLEMENT").ToString();

            }

        }
        /// <summary>
        /// Runs without a transaction; every listed column is bound by name from the
        /// PartialSettlement properties.
        /// </summary>
        public void savePartialSettlement(PartialSettlement ps)
        {
            using(SqlConnection con = new SqlConnection(ConnStr))
            {
                con.Open();
                string sql = @"INSERT INTO PARTIALSETTLEMENT (ID,TRNDATE,AMOUNT,TERMINAL,TRNUSER,TRNTIME,CUSER,POST,DENOSTRING,SHIFTID,PhiscalID,division,STAMP,DBUSER,HOSTID) values(@ID,@TRNDATE,@AMOUNT,@TERMINAL,@TRNUSER,@TRNTIME,@CUSER,@POST,@DENOSTRING,@SHIFTID,@PhiscalID,@division,@STAMP,@DBUSER,@HOSTID)";
                con.Execute(sql, ps);
            }
        }
    }


}
