using System;

namespace BelneRa.Models
{
    /// <summary>
    /// A DAYS row: one business day of a division, from day start to day end.
    /// </summary>
    public class TDayEnd : BaseModel
    {
        public int DAYSTARTID { get; set; }
        public string DIVISION { get; set; }
        public string PhiscalID { get; set; }
        public DateTime DAYDATE { get; set; }
        public DateTime DAYSTARTDATE { get; set; }
        public DateTime DAYENDDATE { get; set; }
    }
}
