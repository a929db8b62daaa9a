/*
 * Builds SQL Server date limits and parameters, and formats dates and times as text. The limit
 * methods build a new DateTime from the input's date parts and keep its Kind, so a UTC value stays
 * UTC. End-of-day and end-of-month limits stop at 23:59:59.997, the last value the SQL datetime
 * type can hold before midnight, because it stores time in steps of about three milliseconds.
 * Formatting methods either use invariant-culture ISO 8601 patterns or, for display, can convert
 * from UTC to a given time zone and apply a given culture's patterns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using Shared.FunctionalExtensions;

namespace Shared.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Within this class only the space-separated date-time pattern is used, by
        /// ToUserReadableIso8601DateTimeString; HH is the 24-hour clock.
        /// </summary>
        public const string ISO_8601_DATE_FORMAT = "yyyy-MM-dd";
        public const string ISO_8601_DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
        public const string ISO_8601_JSON_DATE_TIME_FORMAT = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// Converts a nullable DateTime to a nullable SqlParameter.
        /// </summary>
        /// <param name="dateTime">The Nullable DateTime</param>
        /// <param name="parameterName">The parameter name.</param>
        /// <returns>Nullable SqlParameter</returns>
        public static SqlParameter AsNullableSqlParameter(
            this DateTime? dateTime,
            string parameterName)
        {
            // The parameter carries the raw nullable value, and DbType is fixed so its type does
            // not depend on whether a value is present; ToNullable is then applied to the built
            // parameter.
            return new SqlParameter(parameterName, dateTime)
            {
                DbType = DbType.DateTime
            }
            .ToNullable();
        }

        /// <summary>
        /// Sets the time to 23:59:59.997 of the provided DateTime.  Nanosecond precision is not supported by Sql Server 2005.
        /// </summary>
        /// <param name="dateTime">The DateTime instance.</param>
        /// <returns>A new DateTime representing the end of the day.</returns>
        public static DateTime EndOfDayForSqlServer(this DateTime dateTime)
        {
            // Only the time is replaced; the date and Kind are kept, so 08:15 on any day becomes
            // 23:59:59.997 of that same day. Using .997 rather than .999 matters because SQL
            // datetime rounds .999 up to the next midnight, which would pull the next day into an
            // inclusive upper limit.
            return new DateTime(
                dateTime.Year,
                dateTime.Month,
                dateTime.Day,
                23,
                59,
                59,
                997,
                dateTime.Kind);
        }

        /// <summary>
        /// Sets the date to end of month and time to 23:59:59.997 of the provided DateTime.  Nanosecond precision is not supported by Sql Server 2005.
        /// </summary>
        /// <param name="dateTime">The DateTime instance.</param>
        /// <returns>A new DateTime representing the end of the month.</returns>
        public static DateTime EndOfMonthForSqlServer(this DateTime dateTime)
        {
            // DaysInMonth picks the last day, so a February value gets day 29 in a leap year and
            // 28 otherwise, and an April value gets day 30. The time is set as in
            // EndOfDayForSqlServer.
            return new DateTime(
                dateTime.Year,
                dateTime.Month,
                DateTime.DaysInMonth(dateTime.Year, dateTime.Month),
                23,
                59,
                59,
                997,
                dateTime.Kind);
        }

        /// <summary>
        /// Get the number of months between two given DateTime values
        /// </summary>
        /// <param name="date1">The start date</param>
        /// <param name="date2">The end date</param>
        /// <returns>The number of months between two given DateTime values</returns>
        /// <remarks>This function results in an error when result of number of months has to be measured between a more recent date and a future date (+ve integer wise)</remarks>
        public static int NumberOfMonthsBetweenTwoDates(DateTime date1, DateTime date2)
        {
            // Counts calendar months from date2 forward to date1, ignoring days and times, so the
            // result is negative when date1 is the earlier one. Both branches give 12 times the
            // year difference plus the month difference.
            int iReturn = 0;

            // Borrowing a year when date1's month is smaller gives the same total. For example,
            // date1 in March and date2 in November of the year before gives (3 + 12 - 11) + 0 * 12
            // = 4.
            if (date1.Month < date2.Month)
            {
                iReturn = (date1.Month + 12) - date2.Month;
                iReturn += (((date1.Year - 1) - date2.Year) * 12);
            }
            else
            {
                // With the same month this part is zero, so two values in one month return 0, and
                // the last day of a month to the first of the next returns 1.
                iReturn = date1.Month - date2.Month;
                iReturn += (((date1.Year) - date2.Year) * 12);
            }

            return iReturn;
        }

        /// <summary>
        /// Returns a DateTimeOffset set to the start of the day for the given DateTimeOffset
        /// </summary>
        /// <param name="dateTime">The DateTimeOffset to convert.</param>
        /// <param name="offset">The new offset to use, if required</param>
        /// <returns></returns>
        public static DateTimeOffset StartOfDay(this DateTimeOffset dateTime, TimeSpan? offset = default)
        {
            // With no offset, the input's own offset is kept. With one, the instant is first
            // converted so that the day is taken in that offset's local date. For example, 01:30
            // at +00:00 with an offset of -05:00 becomes 20:30 on the previous day, so midnight of
            // that previous day at -05:00 is returned.
            var newDate = dateTime;
            if (offset != null)
            {
                newDate = dateTime.ToOffset(offset.Value);
            }

            return new DateTimeOffset(newDate.Year, newDate.Month, newDate.Day, 0, 0, 0, newDate.Offset);
        }
        
        /// <summary>
        /// Returns a DateTime set to the start of the day for the given DateTime
        /// </summary>
        /// <param name="dateTime">The DateTime to convert.</param>
        /// <returns></returns>
        public static DateTime StartOfDay(this DateTime dateTime)
        {
            // Copies only the year, month, day and Kind, so the result is midnight of the same
            // day.
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0, dateTime.Kind);
        }

        /// <summary>
        /// Returns a DateTime set to the start of the month for the given DateTime
        /// </summary>
        /// <param name="dateTime">The DateTime to convert.</param>
        /// <returns></returns>
        public static DateTime StartOfMonth(this DateTime dateTime)
        {
            // The day is forced to 1 and the time to midnight. Together with
            // EndOfMonthForSqlServer this gives an inclusive month range for SQL queries.
            return new DateTime(dateTime.Year, dateTime.Month, 1, 0, 0, 0, dateTime.Kind);
        }

        /// <summary>
        /// Converts a DateTime to a UTC DateTimeOffset
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static DateTimeOffset ToDateTimeOffsetUtc(this DateTime dateTime)
        {
            // SpecifyKind relabels the value as UTC without shifting it, so a Local or Unspecified
            // value is taken to already hold UTC clock time. The offset must be zero, because
            // DateTimeOffset rejects a non-zero offset for a UTC DateTime.
            return new DateTimeOffset(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc), TimeSpan.Zero);
        }

        /// <summary>
        /// Converts a TimeSpan to HH:mm:ss format string; the hours include whole days, so 25 hours
        /// gives 25:00:00.
        /// </summary>
        /// <param name="timeSpan"></param>
        /// <returns></returns>
        public static string ToHHMMSS(this TimeSpan timeSpan) => $@"{(int)timeSpan.Duration().TotalHours:00}:{timeSpan:mm\:ss}";

        /// <summary>
        /// Converts a DateTime to an ISO 8601 formatted string (without the time zone).  
        /// Format = yyyy-mm-ddThh:mm:ss
        ///
        /// Examples:
        /// "2008-04-10T06:30:00"
        /// </summary>
        /// <param name="dateTime">The DateTime to format.</param>
        /// <returns>An ISO 8601 formatted string.</returns>
        public static string ToIso8601DateTimeString(this DateTime dateTime)
        {
            // The "s" sortable pattern drops fractions of a second and ignores Kind, so no zone
            // marker is ever written.
            return dateTime.ToString(
                "s",
                CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a DateTime to an ISO 8601 formatted string (with the time zone).  
        /// Format = yyyy-MM-ddTHH:mm:ss.fffffffK
        /// 
        /// Examples:
        /// "2008-04-10T06:30:00.000000-07:00" (DateTimeKind.Local)
        /// "2008-04-10T13:30:00.000000Z" (DateTimeKind.Utc)
        /// </summary>
        /// <param name="dateTime">The DateTime to format.</param>
        /// <returns>An ISO 8601 formatted string.</returns>
        public static string ToIso8601DateTimeStringWithTimezone(this DateTime dateTime)
        {
            // The "o" round-trip pattern writes seven fraction digits and, from Kind, "Z" for Utc,
            // the local offset for Local, and nothing for Unspecified.
            return dateTime.ToString(
                "o",
                CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value is treated as UTC only when a time zone is given: ConvertTimeFromUtc shifts it
        /// to that zone's local time and throws if its Kind is Local. With no culture, the current
        /// thread culture's short date is used; otherwise the given culture formats it with its short
        /// date pattern.
        /// </summary>
        public static string ToDorlavexDateString(
            this DateTime dateTime,
            TimeZoneInfo timezone = null,
            CultureInfo culture = null)
        {
            if(timezone != null)
                dateTime = TimeZoneInfo.ConvertTimeFromUtc(dateTime, timezone);

            if (culture == null)
                return dateTime.ToShortDateString();
            
            return dateTime.ToString(culture.DateTimeFormat.ShortDatePattern, culture);
        }

        /// <summary>
        /// Time zone handling matches the date-only form. With no culture, the default ToString
        /// gives the current culture's general date and time; otherwise the culture formats it with
        /// its full pattern, which includes the day name, long date and long time.
        /// </summary>
        public static string ToDorlavexDateTimeString(
            this DateTime dateTime,
            TimeZoneInfo timezone = null,
            CultureInfo culture = null)
        {
            if(timezone != null)
                dateTime = TimeZoneInfo.ConvertTimeFromUtc(dateTime, timezone);

            if (culture == null)
                return dateTime.ToString();

            return dateTime.ToString(culture.DateTimeFormat.FullDateTimePattern, culture);
        }

        /// <summary>
        /// An invariant, space-separated, 24-hour form with no zone and no fractions of a second.
        /// </summary>
        public static string ToUserReadableIso8601DateTimeString(this DateTime dateTime)
        {
            return dateTime.ToString(
                ISO_8601_DATE_TIME_FORMAT,
                CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An extension method that truncates the milliseconds off a DateTime.  Useful for user specified dates.
        /// </summary>
        /// <param name="dateTime">The DateTime instance.</param>
        /// <returns>A new DateTime.</returns>
        public static DateTime TruncateMillis(this DateTime dateTime)
        {
            // Copies the parts down to the second plus the Kind, so milliseconds and smaller ticks
            // are dropped: 10:15:30.742 becomes 10:15:30.000.
            return new DateTime(
                dateTime.Year,
                dateTime.Month,
                dateTime.Day,
                dateTime.Hour,
                dateTime.Minute,
                dateTime.Second,
                dateTime.Kind);
        }
    }
}
