/*
 * Holds five string fields for one entry, keyed to a voucher number and account id, with no logic.
 */
namespace BelneRa.BusinessModels
{
    public class TDSLIST
    {
        public string NATUREOFPAYMENT { get; set; }
        public string SECTION { get; set; }
        public string TDS { get; set; }
        public string VOUCHERNO { get; set; }
        public string ACID { get; set; }
    }
}
