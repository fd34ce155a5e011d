/*
 * Reads account and tax/charge configuration rows and writes back rate and account changes, using
 * Dapper over the ConnStr connection from the base class. Configuration rows are split into two
 * disjoint sets by whether TYPEFLAG is 'V'.
 */
using Dapper;
using BelneRa.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;

namespace BelneRa.DataAccessLayer
{
    public class TaxAndChargeSettingDataAccess : BaseDataAccess
    {
        /// <summary>
        /// Returns accounts of TYPE 'A' whose ACID does not start with "PA", ordered by name. Any
        /// exception yields null instead of an empty sequence, so callers must check for null.
        /// </summary>
        public IEnumerable<TAcList> getAccountOtherThanParty()
        {
            try
            {
                using (SqlConnection cn = new SqlConnection(ConnStr))
                {
                    return cn.Query<TAcList>("select * from RMD_ACLIST where ACID not like 'PA%' and TYPE='A' ORDER BY ACNAME");
                }
            }
            catch { return null; }

        }

        public IEnumerable<TaxChargesSetting> getAccountsConfigType_V()
        {
            using (SqlConnection cn = new SqlConnection(ConnStr))
            {
                return cn.Query<TaxChargesSetting>(@"SELECT MI.ID,MI.PARTICULARS,MI.Caption,MI.RATE,MI.TRNAC,MI.TYPEFLAG,MI.DEFAULT_TRNAC,B.ACNAME,B.ACID FROM RMD_TAXCHARGES_CONFIG AS MI LEFT JOIN RMD_ACLIST AS B ON MI.TRNAC=B.ACID WHERE TYPEFLAG LIKE 'V'");
            }
        }

        /// <summary>
        /// NULL TYPEFLAG is treated as an empty string, so those rows fall into this set and are
        /// returned with '' rather than null.
        /// </summary>
        public IEnumerable<TaxChargesSetting> getAccountsConfigType_NotV()
        {
            using (SqlConnection cn = new SqlConnection(ConnStr))
            {
                return cn.Query<TaxChargesSetting>(@"SELECT MI.ID,MI.PARTICULARS,MI.Caption,MI.RATE,MI.TRNAC,ISNULL(MI.TYPEFLAG,'') TYPEFLAG,MI.DEFAULT_TRNAC,B.ACNAME,B.ACID FROM RMD_TAXCHARGES_CONFIG AS MI LEFT JOIN RMD_ACLIST AS B ON MI.TRNAC=B.ACID WHERE ISNULL(TYPEFLAG,'') NOT LIKE 'V'");
            }
        }

        public void updateRMD_TAXCHARGES_CONFIG(ObservableCollection<TaxChargesSetting> tcs)
        {
            using (SqlConnection cn = new SqlConnection(ConnStr))
            {
                cn.Open();
                // Dapper runs the UPDATE once per item in the collection, keyed by ID. No
                // transaction is used, so items updated before a failure stay updated.
                cn.Execute("UPDATE RMD_TAXCHARGES_CONFIG SET RATE=@RATE,TRNAC=@TRNAC WHERE ID=@ID", tcs);
            }
        }
    }
}
