/*
 * Holds one loyalty member's details as plain auto-properties; though it derives from BaseModel,
 * no setter raises PropertyChanged, so bound views miss changes.
 */
using System;

namespace BelneRa.Models
{
    /// <summary>
    /// A MEMBERSHIP row (loyalty member).
    /// </summary>
    public class TMember : BaseModel
    {
        public string MEMID { get; set; }
        public string FNAME { get; set; }
        public string T_STREET { get; set; }
        public string PANNo { get; set; }
        public string EMAIL { get; set; }
        public string MOBILE { get; set; }
        public DateTime REG_DATE { get; set; }
        public DateTime EDATE { get; set; }
    }
}
