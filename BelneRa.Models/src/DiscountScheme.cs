/*
 * Describes a discount scheme's schedule, priorities and method as plain properties. The start and
 * end dates and times are nullable, so a missing bound reads as null rather than
 * DateTime.MinValue.
 */
using System;

namespace BelneRa.Models
{
    public class DiscountScheme
    {
        public int DisId { get; set; }
        public string DiscountName { get; set; }
        public DateTime? DateStart { get; set; }
        public DateTime? DateEnd { get; set; }
        public string DayOfWeeK { get; set; }
        public DateTime? TimeStart { get; set; }
        public DateTime? TimeEnd { get; set; }
        public string ScheduleType { get; set; }
        public int Priority { get; set; }
        public int CardPriority { get; set; }
        public string DisCountMethod { get; set; }

        public string SchemeType { get; set; }
    }
}
