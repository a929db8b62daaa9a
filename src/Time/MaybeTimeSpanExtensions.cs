/*
 * Formats and adds optional TimeSpans, carrying absence through instead of throwing.
 */
using CSharpFunctionalExtensions;
using System;

namespace Shared.Time
{
    public static class MaybeTimeSpanExtensions
    {
        /// <summary>
        /// Formats total seconds under the current culture; for example, 1500 ms with "0.0" gives
        /// "1.5". None gives defaultValue.
        /// </summary>
        public static string FormatSecondsOrDefault(this Maybe<TimeSpan> timeSpan, string format, string defaultValue)
        {
            return timeSpan
                .Map(time => time.TotalSeconds.ToString(format))
                .GetValueOrDefault(defaultValue);
        }

        public static Maybe<TimeSpan> Add(this Maybe<TimeSpan> timeSpan, Maybe<TimeSpan> value)
        {
            // A sum needs both values; if either is None, the result is None.
            return timeSpan.Bind(ts => value.Map(v => ts + v));
        }
    }
}
