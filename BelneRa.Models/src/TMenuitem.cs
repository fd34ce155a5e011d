/*
 * Holds one MENUITEM row as plain auto-properties with no change notification. The product checks
 * read the same columns: TYPE "G" marks a group, PARENT must name the MCODE of a group, and DESCA,
 * MENUCODE and a non-empty BARCODE must each belong to no other item.
 */
namespace BelneRa.Models
{
    /// <summary>
    /// A MENUITEM row: a product or product group.
    /// </summary>
    public class TMenuitem : BaseModel
    {
        public string MCODE { get; set; }
        public string MENUCODE { get; set; }
        public string DESCA { get; set; }
        public string PARENT { get; set; }
        public string TYPE { get; set; }
        public int LEVELS { get; set; }
        public string MCAT { get; set; }
        public string MGROUP { get; set; }
        public string BARCODE { get; set; }
        public string BASEUNIT { get; set; }
        public int PTYPE { get; set; }
        public decimal PRATE_A { get; set; }
        public decimal RATE_A { get; set; }
        public decimal RATE_B { get; set; }
        public decimal RATE_C { get; set; }
        /// <summary>
        /// VAT is a byte, while the rate, discount and scheme columns are decimal.
        /// </summary>
        public byte VAT { get; set; }
        public int ISBARITEM { get; set; }
        public string DISMODE { get; set; }
        public decimal DISRATE { get; set; }
        public decimal DISAMOUNT { get; set; }
        public decimal SCHEME_A { get; set; }
        public decimal SCHEME_B { get; set; }
        public decimal SCHEME_C { get; set; }
        public decimal SCHEME_D { get; set; }
        public decimal SCHEME_E { get; set; }
        public string SAC { get; set; }
        public string SRAC { get; set; }
    }
}
