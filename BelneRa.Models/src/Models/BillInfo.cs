/*
 * Groups four string properties, VCHRNO, DIVISION, PHISCALID and VoucherType, with no behaviour.
 */
namespace BelneRa.Models.Models
{
    public class BillInfo
    {
        public string VCHRNO { get; set; }
        public string DIVISION { get; set; }
        public string PHISCALID { get; set; }
        public string VoucherType { get; set; }
    }
}
