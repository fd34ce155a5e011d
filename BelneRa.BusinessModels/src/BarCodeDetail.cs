/*
 * Holds a BARCODE with its MCODE, COLOR and SIZE, plus vehicle engine, chassis and
 * purchase-voucher text, all as settable strings.
 */
namespace BelneRa.BusinessModels
{
    public class BarCodeDetail
    {
        public string BARCODE { get; set; }
        public string MCODE { get; set; }
        public string COLOR { get; set; }
        public string SIZE { get; set; }
        public string VEHICLEENGINENO { get; set; }
        public string VEHICLECHASISNO { get; set; }
        public string VEHICLEPURCHASEVOUCHER { get; set; }
    }
}
