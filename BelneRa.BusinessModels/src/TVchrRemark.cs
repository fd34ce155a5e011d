namespace BelneRa.BusinessModels
{
    /// <summary>
    /// One VoucherRemark row: the remark, scheme and gift-voucher note saved with a voucher.
    /// </summary>
    public class TVchrRemark
    {
        public string Vchrno { get; set; }
        public string Division { get; set; }
        public string Phiscalid { get; set; }
        public string RemType { get; set; }
        public string Remark { get; set; }
        public string Identification { get; set; }
        public string Scheme { get; set; }
        public decimal BillAmount { get; set; }
        public string GiftVoucherName { get; set; }
        public string GiftRemark { get; set; }
    }
}
