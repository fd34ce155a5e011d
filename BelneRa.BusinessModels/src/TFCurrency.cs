namespace BelneRa.BusinessModels
{
    /// <summary>
    /// One FCurrency row: the foreign currency of a voucher and its exchange rate.
    /// </summary>
    public class TFCurrency
    {
        public string VCHRNO { get; set; }
        public string DIVISION { get; set; }
        public string PhiscalID { get; set; }
        public string FCurrency { get; set; }
        public decimal FCurrencyRate { get; set; }
    }
}
