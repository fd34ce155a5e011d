/*
 * Holds one row of four decimal ITC_ figures, a SNO counter and several text fields, with no
 * methods; unset decimals and SNO all start at 0.
 */
namespace BelneRa.BusinessModels
{
    public class RMD_JOURNAL_ITCR
    {
        public string VCHRNO { get; set; }
        public string DIVISION { get; set; }
        public string PhiscalID { get; set; }
        public string DECSRIPTION { get; set; }
        public string MODE { get; set; }
        public decimal ITC_INTEGRATED { get; set; }
        public decimal ITC_CENTRAL { get; set; }
        public decimal ITC_STATE { get; set; }
        public decimal ITC_CESS { get; set; }
        /// <summary>
        /// Nothing in this class assigns SNO or checks that it is unique.
        /// </summary>
        public int SNO { get; set; }
        public string COMPANYID { get; set; }
    }
   
}
