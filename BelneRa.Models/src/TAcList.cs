using System;

namespace BelneRa.Models
{
    /// <summary>
    /// An RMD_ACLIST row (an account or account group of the chart of accounts). Saved through
    /// BaseDataAccess.SaveInDatabase, so every property is a column. TYPE is "A" for an account and
    /// "G" for a group; PARENT is the ACID of the group it sits under.
    /// </summary>
    public class TAcList : BaseModel
    {
        public string ACID { get; set; }
        public string ACNAME { get; set; }
        public string PARENT { get; set; }
        public string TYPE { get; set; }
        public decimal? OPBAL { get; set; }
        public string MAPID { get; set; }
        public int? IsBasicAc { get; set; }
        public string ADDRESS { get; set; }
        public string PHONE { get; set; }
        public string FAX { get; set; }
        public string EMAIL { get; set; }
        public string VATNO { get; set; }
        public string PType { get; set; }
        public decimal? CRLIMIT { get; set; }
        public int? CRPERIOD { get; set; }
        public string SALEREF { get; set; }
        public string ACCODE { get; set; }
        public int LEVELS { get; set; }
        public int? FLGNEW { get; set; }
        public int? COMMON { get; set; }
        public string PATH { get; set; }
        public string INITIAL { get; set; }
        public DateTime? EDATE { get; set; }
        public string DISMODE { get; set; }
        public string MCAT { get; set; }
        public byte HASSUBLEDGER { get; set; }
        public string RATETYPE { get; set; }
        public int? INVCHECK { get; set; }
        public int? LEADTIME { get; set; }
        public int? ISACTIVE { get; set; }
        public string ACTYPE { get; set; }
        public string PRICELEVEL { get; set; }
    }
}
