/*
 * Two plain data classes with no change notifications or logic: a product line with batch, date,
 * price and quantity fields, and a request object carrying an item code, barcode and warehouse
 * filters.
 */
namespace BelneRa.Models
{
    public class ProdProduct
    {
        public string MCODE { get; set; }
        public string VCHRNO { get; set; }
        public string BATCH { get; set; }
        public string MFGDATE { get; set; }
        public string ITEMDESC { get; set; }
        public string EXPDATE { get; set; }
        /// <summary>
        /// MRP, CONFACTOR, TAXABLE and WEIGHT are strings while the quantities and NETAMOUNT are
        /// decimals, so any arithmetic on the string fields needs parsing first.
        /// </summary>
        public string MRP { get; set; }
        public string CONFACTOR { get; set; }
        public string TAXABLE { get; set; }
        public decimal RealQty { get; set; }
        public string WEIGHT { get; set; }
        public decimal NETAMOUNT { get; set; }
        public decimal ALTERNATEQUANTIY { get; set; }
        public decimal BASEQUANTITY { get; set; }
        public decimal ActualQty { get; set; }
        public decimal RemainingQty { get; set; }
        public decimal RemainingStock { get; set; }
        public string BILLUNITS { get; set; }
    }
    public class McodeRequest
    {
        public string mcode { get; set; }
        /// <summary>
        /// A byte rather than a bool; this class defines nothing about which values it accepts.
        /// </summary>
        public byte onlynonexpireditem { get; set; }
        /// <summary>
        /// Both an array of warehouses and a single warehouse string are carried, and nothing here
        /// ties one to the other.
        /// </summary>
        public string[] warehouses { get; set; }
        public string barcode { get; set; }
        public string voucherprefix { get; set; }
        public string warehouse { get; set; }
    }
}
