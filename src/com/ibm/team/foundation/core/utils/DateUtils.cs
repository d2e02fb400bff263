using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace com.ibm.team.foundation.core.utils
{
    /// <summary>
    /// Date conversion helpers. The synchronized methods lock on the DateUtils type, so calls to
    /// them from different threads run one at a time.
    /// </summary>
    public class DateUtils
    {

        // This function format a time to ISO8601 standard string.
        // DO NOT use toString method to format a DateTime object, because toString uses current thread local to format a 
        // string. However serialization spans over different threads, causes issues for calculating date in long run.
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static String FormatTimeISO8601(DateTime dateTime)
        {
            CultureInfo provider = CultureInfo.InvariantCulture;
            // The "Z" is literal text and no UTC conversion is done, so a local time comes out
            // marked as UTC.
            return dateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", provider); //$NON-NLS-1$
        }

        public static long GetTotalMilliseconds(String dateModified)
        {
            DateTime epochDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // This parses with the current culture. The result is milliseconds since 1970-01-01
            // UTC, for example 1970-01-01T00:00:01Z gives 1000.
            DateTime modifiedDate = DateTime.Parse(dateModified);
            return (long)(modifiedDate.ToUniversalTime() - epochDate).TotalMilliseconds;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static DateTime GetDateFromTimestamp(long timeStamp)
        {
            DateTime epochDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // This is the inverse of GetTotalMilliseconds: the epoch plus the milliseconds, shown
            // in local time.
            return epochDate.AddMilliseconds(timeStamp).ToLocalTime();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static String FormatTimeToShortTime(DateTime dateTime)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Example for en-US: "M/d/yyyy h:mm tt".
            return dateTime.ToString(String.Format("{0} {1}", culture.DateTimeFormat.ShortDatePattern, culture.DateTimeFormat.ShortTimePattern)); //$NON-NLS-1$
        }
    }
}
