/*
 * Checks the TimeSpan and DateTime formatting extensions: hours that run past a day, and an
 * explicit culture argument that wins over the thread's current culture.
 */
using System;
using System.Globalization;
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class DateTimeExtensionsTests
    {
        [Fact]
        public void HHMMSSCountsWholeDaysAsHours()
        {
            // One day, one hour, four minutes and five seconds gives 24 + 1 = 25 hours, so the
            // hour field is not capped at 23.
            Assert.Equal("25:04:05", new TimeSpan(1, 1, 4, 5).ToHHMMSS());
        }

        [Fact]
        public void AGivenCultureFormatsTheValueWhateverTheThreadsCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // A culture unlike both explicit ones is set, so a result formatted in the wrong
            // culture would show; the finally block puts the old one back for other tests.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                var day = new DateTime(2024, 1, 16, 9, 5, 0);

                Assert.Equal("16/01/2024", day.ToDorlavexDateString(culture: CultureInfo.GetCultureInfo("en-GB")));
                Assert.StartsWith("mardi 16 janvier 2024", day.ToDorlavexDateTimeString(culture: CultureInfo.GetCultureInfo("fr-FR")));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
