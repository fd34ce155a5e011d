namespace BelneRa.Models
{
    /// <summary>
    /// An RMD_BILLTENDER row: one payment (tender mode and account) of a bill; CHANGE is the amount
    /// given back.
    /// </summary>
    public class TBillTender : BaseModel
    {
        public string VCHRNO { get; set; }
        public string DIVISION { get; set; }
        public string PHISCALID { get; set; }
        public string TRNMODE { get; set; }
        public string ACCOUNT { get; set; }
        public string REMARKS { get; set; }
        public int SN { get; set; }
        public decimal AMOUNT { get; set; }
        public decimal CHANGE { get; set; }
        public double STAMP { get; set; }
        public string guid { get; set; }
        public string COMPANYID { get; set; }
        public int? SALESMANID { get; set; }
        public string TRANSACTIONID { get; set; }
        public string CARDNO { get; set; }
        public string APPROVALCODE { get; set; }
        public string CARDHOLDERNAME { get; set; }
    }
}
