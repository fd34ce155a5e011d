/*
 * Holds the day-start id, start and close dates and voucher number as static properties, so one
 * copy is shared by the whole process.
 */
using System;

namespace BelneRa.Models
{
    public static class DayStart
    {
        public static int DayStartID { get; set; }
        public static DateTime DayStartDate { get; set; }
        public static DateTime DayCloseDate { get; set; }
        public static int DayVoucher { get; set; }

    }
}
