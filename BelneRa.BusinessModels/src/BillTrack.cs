/*
 * Holds one record of settable properties with no behavior. TRNDATE is a non-nullable DateTime, so
 * an instance built without setting it carries DateTime.MinValue, and AMOUNT and ID start at 0.
 */
namespace BelneRa.BusinessModels
{
    using System;
    
    
    public class BillTrack
    {
        public System.DateTime TRNDATE { get; set; }
        public string VCHRNO { get; set; }
        public string CHALANNO { get; set; }
        public decimal AMOUNT { get; set; }
        public string REFBILL { get; set; }
        public string DIVISION { get; set; }
        public string ACID { get; set; }
        public string PhiscalID { get; set; }
        public string REFDIVISION { get; set; }
        public int ID { get; set; }
        public string TBillNo { get; set; }
    }
}
