using System;
using System.Globalization;

namespace Retool.Utils
{
    /// <summary>
    /// Date and time helpers. DateTimeZero is the "no date" value.
    /// </summary>
    public class TDateTimeUtils
    {
        public static readonly DateTime DateTimeZero = DateTime.MinValue;

        public static DateTime Now() => DateTime.Now;

        /// <summary>
        /// The date part only (time 00:00:00).
        /// </summary>
        public static DateTime DateOf(DateTime dt) => dt.Date;

        public static DateTime IncMonth(DateTime dt, int months) => dt.AddMonths(months);

        /// <summary>
        /// Parses s with the exact format; DateTimeZero when it does not parse.
        /// </summary>
        public static DateTime strToDateTime(string s, string format)
        {
            try
            {
                if (DateTime.TryParseExact(s, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dt))
                {
                    return dt;
                }
            }
            catch (Exception ex)
            {
                TLogger.Append("strToDateTime " + ex.Message, TLogger.TType.tError);
            }
            return DateTimeZero;
        }

        /// <summary>
        /// "20261214", '/' => "2026/12/14"; "053000", ':' => "05:30:00". Other lengths come back as they are.
        /// </summary>
        public static string DateOrTimeSplitFmtGenerated(string s, char separator)
        {
            if (string.IsNullOrEmpty(s)) { return ""; }
            switch (s.Length)
            {
                case 8:
                    return s.Substring(0, 4) + separator + s.Substring(4, 2) + separator + s.Substring(6, 2);
                case 6:
                    return s.Substring(0, 2) + separator + s.Substring(2, 2) + separator + s.Substring(4, 2);
                default:
                    return s;
            }
        }
    }
}
