using System;
using System.Data.SqlClient;
using BelneRa.DataAccessLayer;

namespace BelneRa.Core
{
    /// <summary>
    /// The process-wide database connection that the data-access classes share. The library's
    /// caller sets ConnectionString (and TERMINAL, the sales terminal this process runs as) before
    /// the first database job; a ConnectingUser passed to a call carries its own connection string.
    /// </summary>
    public static class ConnectionDbInfo
    {
        public static string ConnectionString { get; set; }

        public static string TERMINAL { get; set; }

        /// <summary>
        /// Opens a connection with ConnectionString. Returns "" when it opens, else the error text;
        /// with no connection string set it fails at once.
        /// </summary>
        public static string CheckConnection()
        {
            try
            {
                using (var conn = new SqlConnection(ConnectionString))
                {
                    conn.Open();
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.GetBaseException().Message;
            }
        }

        /// <summary>
        /// The project's XOR text encryption (GlobalClass.Encrypt) with the given key. The key is
        /// used as given; flag selects no other mode.
        /// </summary>
        public static string Encrypt(string text, string key, bool flag)
        {
            return GlobalClass.Encrypt(text, key);
        }
    }
}
