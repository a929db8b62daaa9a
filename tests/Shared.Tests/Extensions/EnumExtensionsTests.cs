/*
 * Covers the two-way mapping between enum values and their Description attribute text, including
 * the fallbacks when no attribute or no value matches.
 */
using System.ComponentModel;
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class EnumExtensionsTests
    {
        /// <summary>
        /// Red carries a Description and Green does not, so the tests cover both the attribute path
        /// and the name path.
        /// </summary>
        private enum Colour { [Description("Bright red")] Red = 1, Green = 2 }

        [Fact]
        public void MapsADescriptionToItsValueAndBack()
        {
            Assert.Equal("Bright red", Colour.Red.GetDescription());
            Assert.Equal(Colour.Red, "Bright red".GetEnumValue<Colour>().Value);
        }

        [Fact]
        public void FallsBackToTheNameAndGivesNoneWhenNothingMatches()
        {
            Assert.Equal("Green", Colour.Green.GetDescription());
            Assert.Equal(Colour.Green, "Green".GetEnumValue<Colour>().Value);
            // 9 is not a defined member, so the description falls back to the number's text.
            Assert.Equal("9", ((Colour)9).GetDescription());
            // Matching is case-sensitive, so a lower-case form of the description finds nothing.
            Assert.True("bright red".GetEnumValue<Colour>().HasNoValue);
        }
    }
}
