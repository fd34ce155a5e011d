using System;

namespace BelneRa.Models
{
    /// <summary>
    /// A BARCODE row: one barcode (BCODE) of a product (MCODE) with its batch, supplier and
    /// expiry.
    /// </summary>
    public class TBarcode : BaseModel
    {
        public string BCODE { get; set; }
        public string MCODE { get; set; }
        public string UNIT { get; set; }
        public string ISSUENO { get; set; }
        public DateTime? EDATE { get; set; }
        public string SUPCODE { get; set; }
        public DateTime? EXPIRY { get; set; }
        public string DIV { get; set; }
        public string FYEAR { get; set; }
        public decimal SRATE { get; set; }
        public string INVNO { get; set; }
        public string BATCHNO { get; set; }
        public string REMARKS { get; set; }
        public double STAMP { get; set; }
    }
}
