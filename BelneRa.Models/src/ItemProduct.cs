/*
 * A product row implementing IProduct as plain auto-properties, with no logic or change
 * notification.
 */
using System;

namespace BelneRa.Models
{
    public class ItemProduct : IProduct
    {
        public string BARCODE { get; set; }
        public decimal CRATE { get; set; }
        public string DESCA { get; set; }
        public string DESCB { get; set; }
        /// <summary>
        /// ISUNKNOWN and ISVAT are int flags, and nothing here limits them to 0 or 1.
        /// </summary>
        public int ISUNKNOWN { get; set; }
        public string MCODE { get; set; }
        public string MENUCODE { get; set; }
        public decimal PRATE { get; set; }
        public int PTYPE { get; set; }
        public decimal RATE { get; set; }

        public string BASEUNIT { get; set; }
        public int ISVAT { get; set; }
        public decimal MRP { get; set; }
        /// <summary>
        /// EDATE is not nullable, so a product never given one reads DateTime.MinValue.
        /// </summary>
        public DateTime EDATE { get; set; }
        public string PARENT { get; set; }
        public string MGROUP { get; set; }
        public string SUPCODE { get; set; }
    }
}
