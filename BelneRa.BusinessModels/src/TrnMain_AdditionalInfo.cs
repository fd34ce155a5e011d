/*
 * Holds extra fields for one record identified by VCHRNO as a flat set of mutable properties with
 * no methods. The values come in mixed types: some amounts are int, others are strings, and STAMP
 * is a double, so callers must do any conversion themselves.
 */
namespace BelneRa.BusinessModels
{
    using System;
   
    public class TrnMain_AdditionalInfo
    {
       public string REFORDID { get; set; }
       public string CREFBILL { get; set; }
       public string PREVBILL { get; set; }
       public string CREMARKS { get; set; }
       public string VCHRNO { get; set; }
       /// <summary>
       /// STAMP is a double here rather than a DateTime, so any time meaning depends on how callers
       /// encode it.
       /// </summary>
       public double STAMP { get; set; }
       public string SHIPNAME { get; set; }
       public string TRNTYPE { get; set; }
       public string CFORM { get; set; }
       public string PAYMENTTYPE { get; set; }
       public string RETURNMODE { get; set; }
       public string PAYMENTMODE { get; set; }
       public string PAYMENTTERMS { get; set; }
       public string INVNO { get; set; }
       /// <summary>
       /// INVDATE is nullable and stays null until it is set.
       /// </summary>
       public Nullable<DateTime> INVDATE { get; set; }
       /// <summary>
       /// INVAMOUNT and TOTALGST are int, so they hold no fraction; assigning a decimal needs an
       /// explicit cast, which truncates, so 99.75 becomes 99.
       /// </summary>
       public int INVAMOUNT { get; set; }
       public int TOTALGST { get; set; }
       /// <summary>
       /// TOTALEXTRACESS, FREIGHT and CREDITDAYS are strings, so any numeric text must be parsed by
       /// the caller.
       /// </summary>
       public string TOTALEXTRACESS { get; set; }
       public string FREIGHT { get; set; }
       public string CREDITDAYS { get; set; }
       public string SOSTOCKSTATUS { get; set; }
       public string INVOICETYPE { get; set; }
       public string COUPONBALANCE { get; set; }
       public string COMPANYID { get; set; }
       public string SHIPNAMEVIEW { get; set; }
       public string tag { get; set; }
       public string CREATION_TYPE { get; set; }
       public string INVOICEREFBILL { get; set; }
       public string BILLFORMATS { get; set; }
       public string BILLUNITS { get; set; }
       public string RETURNTYPE { get; set; }
       public int TOTDiscountPercentage { get; set; }
       public string DirectDealerCode { get; set; }
       /// <summary>
       /// isApproved and isOpeningApproved are int rather than bool, so any integer can be stored
       /// in them, not only 0 or 1.
       /// </summary>
       public int isApproved { get; set; }
       public string ApprovedBy { get; set; }
       public string WELLERO_TYPE { get; set; }
        public string partyAC { get; set; }
        public string partyNAME { get; set; }
        public int isOpeningApproved { get; set; }
        
    }
}
