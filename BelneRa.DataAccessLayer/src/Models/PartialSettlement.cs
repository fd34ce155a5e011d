using System;

namespace BelneRa.Models
{
    /// <summary>
    /// A PARTIALSETTLEMENT row: cash taken from a counter before its final settlement. ID is the
    /// text PartialSettlementDataAccess.getMaxID gives.
    /// </summary>
    public class PartialSettlement : BaseModel
    {
        public string ID { get; set; }
        public DateTime TRNDATE { get; set; }
        public decimal AMOUNT { get; set; }
        public string TERMINAL { get; set; }
        public string TRNUSER { get; set; }
        public string TRNTIME { get; set; }
        public string CUSER { get; set; }
        public byte POST { get; set; }
        public string DENOSTRING { get; set; }
        public int SHIFTID { get; set; }
        public string PhiscalID { get; set; }
        public string division { get; set; }
        public double STAMP { get; set; }
        public string DBUSER { get; set; }
        public string HOSTID { get; set; }
    }
}
