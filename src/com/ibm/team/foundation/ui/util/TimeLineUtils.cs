/*
 * Rounds a tick count down to the start of its hour, day, week, month or year, for grouping points
 * on a timeline. Each method builds a new DateTime from the parts it keeps, so the result's Kind
 * is Unspecified.
 */
using System;

namespace com.ibm.team.foundation.ui.util
{
    public class TimelineUtils
    {
        public static DateTime TrimToHour(long ticks)
        {
            DateTime d = new DateTime(ticks);
            return new DateTime(d.Year, d.Month, d.Day, d.Hour, 0, 0, 0);
        }

        public static DateTime TrimToDay(long ticks)
        {
            DateTime d = new DateTime(ticks);
            return new DateTime(d.Year, d.Month, d.Day, 0, 0, 0);
        }

        // Monday the beginning of the week. More standard
        public static DateTime TrimToWeek(long ticks)
        {
            DateTime temp = new DateTime(ticks);
            DateTime returnDate = temp;

            // Weeks start on Monday, so the switch steps back 0 to 6 days. Example: a Sunday at
            // 15:30 moves back 6 days to the Monday before, and the time is then cleared to
            // midnight.
            switch (temp.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    returnDate = temp;
                    break;
                case DayOfWeek.Tuesday:
                    returnDate = temp.AddDays(-1);
                    break;
                case DayOfWeek.Wednesday:
                    returnDate = temp.AddDays(-2);
                    break;
                case DayOfWeek.Thursday:
                    returnDate = temp.AddDays(-3);
                    break;
                case DayOfWeek.Friday:
                    returnDate = temp.AddDays(-4);
                    break;
                case DayOfWeek.Saturday:
                    returnDate = temp.AddDays(-5);
                    break;
                case DayOfWeek.Sunday:
                    returnDate = temp.AddDays(-6);
                    break;
            }

            return new DateTime(returnDate.Year, returnDate.Month, returnDate.Day, 0, 0, 0);
        }

        public static DateTime TrimToMonth(long ticks)
        {
            DateTime d = new DateTime(ticks);
            // Keeps the year and month and sets the day to 1, so any time in March becomes March 1
            // at 00:00.
            return new DateTime(d.Year, d.Month, 1, 0, 0, 0);
        }

        public static DateTime TrimToYear(long ticks)
        {
            DateTime d = new DateTime(ticks);
            return new DateTime(d.Year, 1, 1, 0, 0, 0);
        }
    }


}
