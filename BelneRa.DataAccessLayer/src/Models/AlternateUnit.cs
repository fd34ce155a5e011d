namespace BelneRa.Models
{
    /// <summary>
    /// A MULTIALTUNIT row: an alternate unit of a product (the IAltUnit columns) with its
    /// barcode, its discontinued flag, and the rates and flags of the product-wise unit list.
    /// </summary>
    public class AlternateUnit : ItemAltUnit
    {
        public string BRCODE { get; set; }
        public int ISDISCONTINUE { get; set; }
        public string BASEUOM { get; set; }
        public decimal PRATE_A { get; set; }
        public decimal RATE_A { get; set; }
        public int ISDEFAULTPUNIT { get; set; }
        public int ISBASEUNIT { get; set; }
    }
}
