/*
 * A flat row type that holds stock as STOCK, STOCK_CASE and STOCK_EACH, alongside free-quantity,
 * rate and discount amounts. It only stores these values and derives nothing from them.
 */
using System;

namespace BelneRa.Models.Models
{
    public class FreeStockCalculation
    {
        public string MCODE { get; set; }
        public string PRODUCTNAME { get; set; }
        public string BATCH { get; set; }
        public double STOCK { get; set; }
        public double STOCK_CASE { get; set; }
        public double STOCK_EACH { get; set; }
        /// <summary>
        /// A string, not a number, so the ratio's text form is kept as given and nothing here
        /// parses it.
        /// </summary>
        public string FREEQTY_RATIO { get; set; }
        public double DIS_RATE { get; set; }
        public double DIS_AMT { get; set; }
        public double FREESTOCK { get; set; }
        public double FREEAMNT { get; set; }
        public double FREERATE { get; set; }
        public DateTime? EXPDATE { get; set; }
        public int UPC { get; set; }
        public string BATCHID { get; set; }
        public string UNIT { get; set; }
        public string ParentBatch { get; set; }
        public string SCHEMECODE { get; set; }
        public DateTime? MFGDATE { get; set; }
    }
}
