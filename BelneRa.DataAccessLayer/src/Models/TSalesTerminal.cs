using Newtonsoft.Json;

namespace BelneRa.Models
{
    /// <summary>
    /// A SALESTERMINAL row. ACCOUNT is the terminal's own ledger account; the cached terminal list
    /// reads it joined from RMD_ACLIST as ACID, which fills the same value and is not a column of
    /// SALESTERMINAL, so it is left out when the row is saved.
    /// </summary>
    public class TSalesTerminal : BaseModel
    {
        public string INITIAL { get; set; }
        public string NAME { get; set; }
        public string REMARKS { get; set; }
        public string WAREHOUSE { get; set; }
        public string ACCOUNT { get; set; }
        [JsonIgnore]
        public string ACID { get { return ACCOUNT; } set { ACCOUNT = value; } }
        public int CURNO { get; set; }
        public int SRCURNO { get; set; }
        public int VCURNO { get; set; }
        public int VRCURNO { get; set; }
        public string RATES { get; set; }
        public string CATEGORY { get; set; }
        public int LOCK { get; set; }
        public int SHOWINCRATE { get; set; }
        public string SALESAC { get; set; }
        public string SRETURNAC { get; set; }
        public string VATAC { get; set; }
        public string DISCOUNTAC { get; set; }
        public string CashAC { get; set; }
        public decimal CDLIMIT { get; set; }
        public int COUNTER_BL { get; set; }
        public string COUNTERCASHAC { get; set; }
        public string BILLID { get; set; }
        public string CHEQUEAC { get; set; }
        public string REBATEAC { get; set; }
        public string ROUNDOFFAC { get; set; }
        public string DISAC { get; set; }
        public string GIFTVOUCHERAC { get; set; }
        public string DIVISION { get; set; }
        public int IsInactive { get; set; }
        public string HOSTNAME { get; set; }
        public string MAC { get; set; }
    }
}
