/*
 * A row of decimal quantities (invoice, inward, outward, editable and adjust) per MCODE, BC, BATCH
 * and WAREHOUSE. The values are stored as given, and nothing is computed between them.
 */
namespace BelneRa.Models.Models
{
    public class VoucherEdit
    {
        public string MCODE { get; set; }
        public string BC { get; set; }
        public string BATCH { get; set; }
        public string WAREHOUSE { get; set; }
        public decimal INVOICEQTY { get; set; }
        public decimal TOTALINWARDQTY { get; set; }
        public decimal TOTALOUTWARDSTOCK { get; set; }
        public decimal EDITABLEQTY { get; set; }
        public decimal ADJUSTQTY { get; set; }
    }
}
