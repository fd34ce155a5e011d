using System;

namespace BelneRa.Models
{
    /// <summary>
    /// A DISCOUNT_SCHEME row as the schedule screens name it: ScheduleId (as text, the form
    /// ScheduleDataAccess.GetMaxId gives) and ScheduleName are the scheme's DisId and
    /// DiscountName. The DayOfWeek column binds to DayOfWeeK (Dapper matches names without
    /// regard to case), so it has no second property: two would send @DayOfWeek twice.
    /// </summary>
    public class Schedule : DiscountScheme
    {
        public string ScheduleId { get { return DisId.ToString(); } set { DisId = Convert.ToInt32(value); } }
        public string ScheduleName { get { return DiscountName; } set { DiscountName = value; } }
        public string LoggedInUser { get; set; }
        public DateTime TrnDate { get; set; }
        public DateTime EditDate { get; set; }
    }
}
