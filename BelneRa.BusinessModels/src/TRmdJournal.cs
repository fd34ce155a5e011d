/*
 * A mutable data holder for one record's fields, exposed as public get/set properties with no
 * logic, validation or defaults beyond the language's zero and null values.
 */
namespace BelneRa.BusinessModels
{
    public class TRmdJournal
    {
        public string VCHRNO { get; set; }
        public string ACID { get; set; }
        public string FILONO { get; set; }
        /// <summary>
        /// DRAMNT and CRAMNT are set independently, and nothing here requires either one to be zero
        /// or non-negative.
        /// </summary>
        public decimal DRAMNT { get; set; }
        public decimal CRAMNT { get; set; }
        public string DIVISION { get; set; }
        public int SNO { get; set; }
        public string NARRATION { get; set; }
        /// <summary>
        /// If this is never assigned, it holds the enum's zero value.
        /// </summary>
        public BelneRa.Models.VoucherTypeEnum VoucherType { get; set; }
        public string ChequeNo { get; set; }
        /// <summary>
        /// The date is kept as a string in whatever format the caller writes, and it is not parsed
        /// or checked.
        /// </summary>
        public string ChequeDate { get; set; }
        public string FCurrency { get; set; }
        public decimal FCurAmount { get; set; }
        public string CostCenter { get; set; }
        public decimal MultiJournalSno { get; set; }
        public string OppAcid { get; set; }
        public string OppRemarks { get; set; }
        public string OppChequeNo { get; set; }
        public string OppChequeDate { get; set; }
        public string OppCostCenter { get; set; }
        public string PhiscalID { get; set; }
        public double STAMP { get; set; }
        public string guid { get; set; }
        public float VTRACKID { get; set; }
        public string TOACID { get; set; }
    }
}
