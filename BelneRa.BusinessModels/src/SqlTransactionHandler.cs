using System.Data;
using System.Data.SqlClient;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Opens a connection on a connection string and begins a transaction on it. The caller owns
    /// both and disposes them.
    /// </summary>
    public class SqlTransactionHandler
    {
        private readonly string connStr;

        public IDbConnection SQLConnection { get; private set; }
        public IDbTransaction SQLTransaction { get; private set; }

        public SqlTransactionHandler(string connStr)
        {
            this.connStr = connStr;
        }

        public void InitTransaction()
        {
            SQLConnection = new SqlConnection(connStr);
            SQLConnection.Open();
            SQLTransaction = SQLConnection.BeginTransaction();
        }
    }
}
