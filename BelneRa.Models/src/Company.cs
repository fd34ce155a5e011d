/*
 * A company and branch profile held as plain auto-properties. Company does not derive from
 * BaseModel and raises no change notification. It holds no logic, so every value is exactly what
 * was last assigned.
 */
using System;

namespace BelneRa.Models
{
    public class Company
    {
        public string INITIAL { get; set; }
        public string NAME { get; set; }
        public string ADDRESS { get; set; }
        public string TELA { get; set; }
        public string VAT { get; set; }
        public string TELB { get; set; }
        public string EMAIL { get; set; }
        public string WEBSITE { get; set; }
        public string FAX { get; set; }
        /// <summary>
        /// ISBRANCH is an int, not a bool, and nothing here limits it to 0 or 1.
        /// </summary>
        public int ISBRANCH { get; set; }
        /// <summary>
        /// FBDATE and FEDATE exist twice, as DateTime values and as the _BS strings; nothing here
        /// converts between them or keeps them equal.
        /// </summary>
        public DateTime FBDATE { get; set; }
        public DateTime FEDATE { get; set; }
        public string FBDATE_BS { get; set; }
        public string FEDATE_BS { get; set; }
        public string PhiscalID { get; set; }
        public string ID { get; set; }
        public string ACID { get; set; }

        public string BRANCHID { get; set; }
        public string PARENTID { get; set; }

        public string COMPANYID { get; set; }
        public string ORG_TYPE { get; set; }
        public string STATE { get; set; }
        public string ADDRESS2 { get; set; }
        public string POSTALCODE { get; set; }
        public string PLACE { get; set; }
        public string GSTNO { get; set; }
        public string CUSTOMERCODE { get; set; }

        public string MERCHANTLEGALNAME { get; set; }
        public string PINCODE { get; set; }
        public string CITY { get; set; }
        public string GSTTYPE { get; set; }
        public string CIN { get; set; }
        public string DISTRICT { get; set; }
        public string AccountNo { get; set; }
        public string AcountHolder { get; set; }
        public string BankBranch { get; set; }
        public string BankName { get; set; }
        public string IFSCCode { get; set; }
        public string Declaration { get; set; }
        public string STATENAME { get; set; }
        public string companyType { get; set; }
        public string COMID { get; set; }
        public string TYPE { get; set; }
        public string BRANCHNAME { get; set; }

        public string ZSMCode { get; set; }
        public string ZSMName { get; set; }
        public string AHCode { get; set; }
        public string AHName { get; set; }
        public string SoCode { get; set; }
        public string SoName { get; set; }
        public string MerchandiserCode { get; set; }
        public string MerchandiserName { get; set; }
        public string SO { get; set; }
        /// <summary>
        /// REPORTPORT and TRANSACTIONPORT are strings, so a reader that needs a numeric port must
        /// parse them.
        /// </summary>
        public string REPORTPORT { get; set; }
        public string TRANSACTIONPORT { get; set; }
        /// <summary>
        /// This DayCloseDate is separate from the static DayStart.DayCloseDate; setting one does
        /// not change the other.
        /// </summary>
        public DateTime DayCloseDate { get; set; }
    }
}
