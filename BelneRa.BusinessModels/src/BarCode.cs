/*
 * Holds a barcode with its MCODE and COMPANYID as settable strings.
 */
namespace BelneRa.BusinessModels
{
    public class BarCode
    {
        public string BCODE { get; set; }
        public string MCODE { get; set; }
        public string COMPANYID { get; set; }
    }
}
