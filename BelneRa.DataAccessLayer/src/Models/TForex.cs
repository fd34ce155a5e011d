using System;

namespace BelneRa.Models
{
    /// <summary>
    /// A FOREX row: a currency and its rate on CDate.
    /// </summary>
    public class TForex : BaseModel
    {
        public string Country { get; set; }
        public string Symbol { get; set; }
        public decimal CurRate { get; set; }
        public DateTime CDate { get; set; }
    }
}
