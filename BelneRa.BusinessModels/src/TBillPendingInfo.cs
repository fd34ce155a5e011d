namespace BelneRa.BusinessModels
{
    /// <summary>
    /// One RMD_BillPendingInfo row: an amount a voucher leaves pending on an account.
    /// </summary>
    public class TBillPendingInfo
    {
        public string VCHRNO { get; set; }
        public string DIVISION { get; set; }
        public string PHISCALID { get; set; }
        public string ACID { get; set; }
        public decimal DRAMNT { get; set; }
        public decimal CRAMNT { get; set; }
        public double STAMP { get; set; }
        public string guid { get; set; }
    }
}
