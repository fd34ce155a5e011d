using System;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// One BATCHPRICE_MASTER row as the batch writers insert it (read side: BatchStock). Every
    /// column the MERGE statements bind is here; UpdatedBy, SELFLIFE, UPTODATE and STATE are bound
    /// but left null by the writers.
    /// </summary>
    public class BatchPrice_Master
    {
        public string ID { get; set; }
        public string BCODE { get; set; }
        public string MCODE { get; set; }
        public string BATCHCODE { get; set; }
        public decimal MRP { get; set; }
        public decimal LSP { get; set; }
        public decimal SELLRATEBEFORETAX { get; set; }
        public decimal W_MRP { get; set; }
        public decimal W_SELLRATEBEFORETAX { get; set; }
        public int STATUS { get; set; }
        public DateTime STAMP { get; set; }
        public string CreateBy { get; set; }
        public string UpdatedBy { get; set; }
        public decimal NETRATE { get; set; }
        public decimal DCRATE { get; set; }
        public decimal DCAMOUNT { get; set; }
        public DateTime? MFGDATE { get; set; }
        public DateTime? EXPDATE { get; set; }
        public int? SELFLIFE { get; set; }
        public DateTime APPLYFROMDATE { get; set; }
        public DateTime? UPTODATE { get; set; }
        public string WAREHOUSE { get; set; }
        public decimal LANDINGCOST { get; set; }
        public string LANDINGPARTYTYPE { get; set; }
        public decimal COSTPRICE { get; set; }
        public string SUPCODE { get; set; }
        public string PRICEID { get; set; }
        public string BatchCreateVoucher { get; set; }
        public DateTime? BATCHCREATEDATE { get; set; }
        public string COMPANYID { get; set; }
        public string PCL { get; set; }
        public string STATE { get; set; }
    }
}
