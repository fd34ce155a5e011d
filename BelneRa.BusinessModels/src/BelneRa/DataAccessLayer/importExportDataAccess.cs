/*
 * Loads one voucher's header and its product lines from a table named by the caller, matching
 * VCHRNO with LIKE so wildcards in REFNO widen the match. Each call opens its own connection from
 * the inherited ConnStr.
 */
using Dapper;
using Dapper.Contrib.Extensions;
using BelneRa.BusinessModels;
using BelneRa.Models;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
namespace BelneRa.DataAccessLayer
{
    public class importExportDataAccess : BaseDataAccess
    {
        public TrnMainBaseModel ImportTrnMainFromTempTable(string tableName, string REFNO)
        {
            var query = "SELECT * FROM " + tableName + " WHERE VCHRNO LIKE @REFNO";
            using (SqlConnection connection = new SqlConnection(ConnStr))
            {
                // Returns null when no row matches, and only the first row when several do.
                return connection.Query<TrnMainBaseModel>(query, new { REFNO = REFNO }).FirstOrDefault();
            }
        }
        public IEnumerable<TrnProd> ImportTrnProdFromTempTable(string tableName, string REFNO)
        {
            var query = "SELECT * FROM " + tableName + " WHERE VCHRNO LIKE @REFNO";
            using (SqlConnection connection = new SqlConnection(ConnStr))
            {
                return connection.Query<TrnProd>(query, new { REFNO = REFNO });
            }
        }
    }
}
