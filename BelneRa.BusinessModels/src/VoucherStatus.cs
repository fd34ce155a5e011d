using BelneRa.Models;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Key of one voucher whose RMD_VSTATUS row is updated (as JSON or in a list).
    /// </summary>
    public class VoucherStatus
    {
        public VoucherTypeEnum VoucherType { get; set; }
        public string VCHRNO { get; set; }
        public string DIVISION { get; set; }
        public string PhiscalID { get; set; }
    }
}
