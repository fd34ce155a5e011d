/*
 * Carries one row of rate and amount figures, with string fields such as VCHRNO, DIVISION and
 * PhiscalID beside them, as a mutable property bag with no logic.
 */
namespace BelneRa.BusinessModels
{
    public class RMD_JOURNAL_GST
    {
        public string VCHRNO { get; set; }
        public string DIVISION { get; set; }
        public string PhiscalID { get; set; }
        /// <summary>
        /// Every decimal here defaults to 0 when a row is built without setting it, so an unset
        /// value and a real zero look the same.
        /// </summary>
        public decimal GSTRATE { get; set; }
        public decimal TAXABLE { get; set; }
        public decimal NONTAXABLE { get; set; }
        public decimal GST { get; set; }
        public decimal TOTGST { get; set; }
        public decimal NETAMNT { get; set; }
        public string PARAC { get; set; }
        public string TRNTYPE { get; set; }
        public string ITC_ELIGIBILITY { get; set; }
        public string REFTRNAC { get; set; }
        public string COMPANYID { get; set; }
        /// <summary>
        /// GSTMODE is a short, so it holds only values from -32768 to 32767.
        /// </summary>
        public short GSTMODE { get; set; }
    }
   
}
