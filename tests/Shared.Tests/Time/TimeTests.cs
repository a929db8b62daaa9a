/*
 * Covers the time helpers: DateRange equality and its rule that the end may equal but not precede
 * the start, Maybe-based arithmetic on DateTimeOffset and TimeSpan that gives None when either
 * side is missing, and clocks reporting now in UTC, local time or a fixed offset.
 */
using System;
using CSharpFunctionalExtensions;
using Shared.Time;
using Xunit;

namespace Shared.Tests.Time
{
    public class TimeTests
    {
        private static readonly DateTime Day = new DateTime(2024, 3, 1);

        [Fact]
        public void DateRangesWithTheSameEndsAreEqual()
        {
            Assert.Equal(new DateRange(Day, Day.AddDays(7)), new DateRange(Day, Day.AddDays(7)));
            Assert.NotEqual(new DateRange(Day, Day.AddDays(8)), new DateRange(Day, Day.AddDays(7)));
        }

        [Fact]
        public void DateRangeMayBeEmptyButNotReversed()
        {
            new DateRange(Day, Day);
            // One tick before the start is the smallest reversal and is rejected, while the empty
            // range above is allowed.
            Assert.Throws<ArgumentException>(() => new DateRange(Day, Day.AddTicks(-1)));
        }

        [Fact]
        public void MaybeTimesWorkOnlyWhenTheyHaveValues()
        {
            Maybe<DateTimeOffset> end = new DateTimeOffset(Day.AddMinutes(3)), start = new DateTimeOffset(Day), none = Maybe.None;
            // end minus start gives a Maybe holding three minutes.
            Maybe<TimeSpan> three = end.Minus(start), nothing = Maybe.None;

            Assert.Equal(TimeSpan.FromMinutes(6), three.Add(three).Value);
            Assert.True(end.Minus(none).HasNoValue && none.Minus(start).HasNoValue);
            Assert.True(three.Add(nothing).HasNoValue && nothing.Add(three).HasNoValue);
            // With format "0", three minutes print as whole seconds, 180, and the empty Maybe
            // prints the default "-".
            Assert.Equal("180-", three.FormatSecondsOrDefault("0", "-") + nothing.FormatSecondsOrDefault("0", "-"));
        }

        [Fact]
        public void ClocksGiveNowInTheirOffsets()
        {
            var before = DateTimeOffset.UtcNow;
            var system = new SystemClock();
            var readings = new[] { system.UtcNow, system.LocalNow, new OffsetSystemClock(TimeSpan.FromHours(5.5)).LocalNow };

            // DateTimeOffset compares by instant, so each reading must fall between the two UTC
            // reads whatever its offset.
            Assert.All(readings, r => Assert.InRange(r, before, DateTimeOffset.UtcNow));
            Assert.Equal(TimeZoneInfo.Local.GetUtcOffset(readings[1]), readings[1].Offset);
            // Five and a half hours shows fractional offsets are kept.
            Assert.Equal(TimeSpan.FromHours(5.5), readings[2].Offset);
        }
    }
}
