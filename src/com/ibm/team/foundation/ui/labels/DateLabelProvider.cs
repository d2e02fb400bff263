/*
 * Turns Unix-millisecond timestamps, ISO 8601 strings and DateTime values into localized UI
 * labels, and TimeSpans into duration text. The timestamp overloads convert to a local DateTime
 * and hand it to the DateTime overloads, while the string overload parses its input and falls back
 * to the unassigned label. A date on today's calendar day is shown as its time plus a relative
 * phrase from GetDiffString. Any other date is shown as a short date plus a time. Format strings
 * come from UiUtilsResources, and the date and time shapes come from the current culture.
 */
using System;
using System.Globalization;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui.labels
{
    public static class DateLabelProvider
    {
        /// <summary>
        /// Returned by GetDateLabel(string) when the input is null, empty or cannot be parsed.
        /// </summary>
        private static readonly string UNASSIGNED_VALUE = UiUtilsResources.DateLabelProvider_unassigned;

        /// <summary>
        /// Returns the label for the given time stamp.
        /// </summary>
        /// <param name="timeStamp">the time stamp as unix time in ms</param>
        /// <returns>the UI label</returns>
        public static string GetDateLabelFromTimeStamp(long timeStamp)
        {
            // The epoch is built with Kind Unspecified, which ToLocalTime treats as UTC. Dividing
            // by 1000.0 rather than 1000 keeps the milliseconds: 1500 becomes 1.5 seconds, not 1.
            DateTime startDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return GetDateLabel(startDate.AddSeconds(timeStamp / 1000.0).ToLocalTime());
        }

        /// <summary>
        /// Same conversion as GetDateLabelFromTimeStamp, but the label carries seconds through
        /// GetDateLabelWithSeconds.
        /// </summary>
        public static string GetDateLabelWithSecondsFromTimeStamp(long timeStamp)
        {
            DateTime startDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return GetDateLabelWithSeconds(startDate.AddSeconds(timeStamp / 1000.0).ToLocalTime());
        }

        /// <summary>
        /// Returns the label for the given iso8601 time stamp.
        /// </summary>
        /// <param name="timeStamp">the time stamp as formated in iso8601</param>
        /// <returns>the UI label</returns>
        public static string GetDateLabel(string timeStamp)
        {
            // Null and empty input skip parsing and go straight to the unassigned label.
            if (!string.IsNullOrEmpty(timeStamp))
            {
                try
                {
                    // DateTime.Parse follows the current culture. Only a FormatException is
                    // caught, so any other exception propagates to the caller.
                    return GetDateLabel(DateTime.Parse(timeStamp));
                }
                catch (FormatException)
                {
                }
            }
            return UNASSIGNED_VALUE;
        }

        /// <summary>
        /// Returns a label for the given date.
        /// </summary>
        /// <param name="date">the date to turn into a UI label</param>
        /// <returns>the date as UI label</returns>
        public static string GetDateLabel(DateTime date)
        {
            DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
            DateTime currentDate = DateTime.Now;
            // "Today" means the same calendar year and day-of-year as the local clock, not a
            // 24-hour window, so 23:59 yesterday is labelled as another day even when it was only
            // one minute ago.
            if (currentDate.Year == date.Year && currentDate.DayOfYear == date.DayOfYear)
            {
                // today
                string diff = GetDiffString(currentDate - date);
                // Resource arguments: {0} is the short time and {1} is the relative phrase.
                return string.Format(UiUtilsResources.DateLabelProvider_date_format_recently, date.ToString(format.ShortTimePattern), diff);
            }
            // Resource arguments: {0} is the culture's short date and {1} is the short time.
            return string.Format(UiUtilsResources.DateLabelProvider_date_format_normal, GetShortDatePattern(date), date.ToString(format.ShortTimePattern));
        }

        /// <summary>
        /// Returns a label for the given date.
        /// </summary>
        /// <param name="date">the date to turn into a UI label</param>
        /// <returns>the date as UI label</returns>
        public static string GetDateLabelWithSeconds(DateTime date)
        {
            DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
            DateTime currentDate = DateTime.Now;
            if (currentDate.Year == date.Year && currentDate.DayOfYear == date.DayOfYear)
            {
                // today
                string diff = GetDiffString(currentDate - date);
                return string.Format(UiUtilsResources.DateLabelProvider_date_format_recently, date.ToString(format.LongTimePattern), diff);
            }
            return string.Format(UiUtilsResources.DateLabelProvider_date_format_normal, GetShortDatePattern(date), date.ToString(format.LongTimePattern));
        }

        /// <summary>
        /// Only the Hours and Minutes components are used, and the largest non-zero one wins. A
        /// span of 2h 30m gives the hours-ago text with 2 and ignores the minutes; -1h gives "in 1
        /// hour"; 45 seconds gives the "now" text.
        /// </summary>
        private static string GetDiffString(TimeSpan timeSpan)
        {
            int hours = timeSpan.Hours;
            if (hours != 0)
            {
                if (hours < -1)
                {
                    return String.Format(UiUtilsResources.DateLabelProvider_diff_in_hours, -hours);
                }
                if (hours == -1)
                {
                    return UiUtilsResources.DateLabelProvider_diff_in_1_hour;
                }
                if (hours == 1)
                {
                    return UiUtilsResources.DateLabelProvider_diff_1_hour_ago;
                }
                if (hours > 1)
                {
                    return String.Format(UiUtilsResources.DateLabelProvider_diff_hours_ago, hours);
                }
            }

            // Reached only when Hours is 0, so Minutes lies in the range -59..59.
            int minutes = timeSpan.Minutes;
            if (minutes != 0)
            {
                if (minutes < -1)
                {
                    return String.Format(UiUtilsResources.DateLabelProvider_diff_in_minutes, -minutes);
                }
                if (minutes == -1)
                {
                    return UiUtilsResources.DateLabelProvider_diff_in_1_minute;
                }
                if (minutes == 1)
                {
                    return UiUtilsResources.DateLabelProvider_diff_1_minute_ago;
                }
                if (minutes > 1)
                {
                    return String.Format(UiUtilsResources.DateLabelProvider_diff_minutes_ago, minutes);
                }
            }

            // Any span whose hour and minute parts are both zero, in either direction, counts as
            // now.
            return UiUtilsResources.DateLabelProvider_diff_now;
        }

        /// <summary>
        /// Joins the Days, Hours, Minutes and Seconds components with ", " and skips any component
        /// that is zero or negative. For example, 1 day 0 h 5 min 1 s gives the day text, the
        /// 5-minutes text and the second text, with no hours part. Milliseconds are dropped, and a
        /// zero or negative span yields an empty string.
        /// </summary>
        public static string GetTimeString(TimeSpan timeSpan)
        {
            String timeDuration = String.Empty;
            int days = timeSpan.Days;
            if (days > 0)
            {
                string daysString;
                if (days == 1)
                {
                    daysString = UiUtilsResources.DateLabelProvider_Day;
                }
                else
                {
                    daysString = String.Format(UiUtilsResources.DateLabelProvider_Days, days);
                }
                timeDuration = daysString;
            }
            int hours = timeSpan.Hours;
            if (hours > 0)
            {

                string hoursString;
                if (hours == 1)
                {
                    hoursString = UiUtilsResources.DateLabelProvider_Hour;
                }
                else
                {
                    hoursString = String.Format(UiUtilsResources.DateLabelProvider_Hours, hours);
                }
                // An empty accumulator means this is the first part, so no separator is added.
                // This relies on the resource strings being non-empty.
                if (String.IsNullOrEmpty(timeDuration))
                {
                    timeDuration = hoursString;
                }
                else
                {
                    timeDuration = timeDuration + ", " + hoursString;
                }
            }

            int minutes = timeSpan.Minutes;
            if (minutes > 0)
            {
                string minutesString;
                if (minutes == 1)
                {
                    minutesString = UiUtilsResources.DateLabelProvider_Minute;
                }
                else
                {
                    minutesString = String.Format(UiUtilsResources.DateLabelProvider_Minutes, minutes);
                }
                if (String.IsNullOrEmpty(timeDuration))
                {
                    timeDuration = minutesString;
                }
                else
                {
                    timeDuration = timeDuration + ", " + minutesString;
                }
            }

            int seconds = timeSpan.Seconds;
            if (seconds > 0)
            {
                string secondsString;
                if (seconds == 1)
                {
                    secondsString = UiUtilsResources.DateLabelProvider_Second;
                }
                else
                {
                    secondsString = String.Format(UiUtilsResources.DateLabelProvider_Seconds, seconds);
                }
                if (String.IsNullOrEmpty(timeDuration))
                {
                    timeDuration = secondsString;
                }
                else
                {
                    timeDuration = timeDuration + ", " + secondsString;
                }
            }
            return timeDuration;
        }

        public static string GetTimeStamp(DateTime time)
        {
            // The subtraction ignores the Kind of time and no local/UTC conversion is applied. The
            // double is formatted with the current culture and can carry a fractional part.
            return (time - new DateTime(1970, 1, 1)).TotalMilliseconds.ToString();
        }

        /// <summary>
        /// For cultures whose English name contains Hebrew or Arabic, the short pattern is split on
        /// the date separator and each piece is formatted on its own. The month piece is wrapped in
        /// U+200E left-to-right marks so that it keeps its place inside right-to-left text. For the
        /// pieces dd, MM and yyyy, the result is the day, then separator + mark + month + mark,
        /// then separator + year.
        /// </summary>
        static string GetShortDatePattern(DateTime date)
        {
            if (System.Globalization.CultureInfo.CurrentCulture.EnglishName.Contains("Hebrew") || System.Globalization.CultureInfo.CurrentCulture.EnglishName.Contains("Arabic"))
            {
                string[] separator = { CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator };
                string[] split = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.Split(separator, StringSplitOptions.None);
                string pattern = null;
                string datePart = null;

                foreach (string s in split)
                {
                    if (s.Contains("d"))
                    {
                        // On the first piece datePart is null, and appending to null yields just
                        // the formatted piece.
                        datePart += date.ToString(s);
                    }
                    else if (s.Contains("M"))
                    {
                        datePart = datePart + '\u200E' + date.ToString(s) + '\u200E';
                    }
                    else
                    {
                        datePart += date.ToString(s);
                    }

                    pattern = pattern + datePart;
                    // From the second piece on, each piece is prefixed with the separator through
                    // datePart.
                    datePart = CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator;
                }
                return pattern;
            }
            else
            {
                return date.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
            }
        }
    }
}
