using System;
using System.Collections.Generic;

namespace BelneRa.Models
{
    /// <summary>
    /// A SESSION row (one user's shift on a terminal within a day) with its day-end figures.
    /// </summary>
    public class TSession : BaseModel
    {
        public int DAYSTARTID { get; set; }
        public int SessionID { get; set; }
        public string TERMINAL { get; set; }
        public string UserID { get; set; }
        public string ComputerID { get; set; }
        public DateTime SessionStartDate { get; set; }
        public DateTime SessionEndDate { get; set; }
        public List<AccountValue> AccountValueList { get; set; } = new List<AccountValue>();
    }
}
