/*
 * Subtracts one optional DateTimeOffset from another, giving an optional TimeSpan.
 */
using CSharpFunctionalExtensions;
using System;

namespace Shared.Time
{
    public static class MaybeDateTimeOffsetExtensions
    {
        public static Maybe<TimeSpan> Minus(this Maybe<DateTimeOffset> end, Maybe<DateTimeOffset> start)
        {
            // A missing side gives None; otherwise end minus start, which is negative when start
            // is later.
            if (end.HasNoValue || start.HasNoValue)
            {
                return Maybe<TimeSpan>.None;
            }
            return end.GetValueOrThrow() - start.GetValueOrThrow();
        }
    }
}
