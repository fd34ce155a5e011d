using System;

namespace BelneRa.Models
{
    /// <summary>
    /// A DISCOUNT_SCHEME row as the schedule screens name it: ScheduleId and ScheduleName are the
    /// scheme's DisId and DiscountName.
    /// </summary>
    public class Schedule : DiscountScheme
    {
        public int ScheduleId { get { return DisId; } set { DisId = value; } }
        public string ScheduleName { get { return DiscountName; } set { DiscountName = value; } }
        public string DayOfWeek { get { return DayOfWeeK; } set { DayOfWeeK = value; } }
        public string LoggedInUser { get; set; }
        public DateTime TrnDate { get; set; }
        public DateTime EditDate { get; set; }
    }
}
