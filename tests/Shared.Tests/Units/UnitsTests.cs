/*
 * Checks the byte size, percentage, unlimited and unit prefix value types.
 */
using Shared.Units;
using Xunit;

namespace Shared.Tests.Units
{
    public class UnitsTests
    {
        [Fact]
        public void SizesCountBinaryMultiplesOfBytes()
        {
            // Each size step is a shift of 10 bits, a factor of 1024, so 3 kilobytes is 3072
            // bytes.
            Assert.Equal(5L, 5.Bytes().Bytes);
            Assert.Equal(3L << 10, 3.Kilobytes().Bytes);
            Assert.Equal(3L << 20, 3.Megabytes().Bytes);
            Assert.Equal(3L << 30, 3.Gigabytes().Bytes);
            Assert.Equal(3L << 40, 3.Terabytes().Bytes);
        }

        [Fact]
        public void PercentagesPrintWithASign()
        {
            Assert.Equal("12%", 12.Percent().ToString());
            // The format string applies to the number before the percent sign, so "000" pads 7 to
            // 007.
            Assert.Equal("007%", 7.Percent().ToString("000"));
        }

        [Fact]
        public void UnlimitedEqualsOnlyItself()
        {
            // The cast forces the object overload of Equals.
            Assert.True(Unlimited.Value.Equals((object)Unlimited.Value));
            Assert.False(Unlimited.Value.Equals(null));
            Assert.False(Unlimited.Value.Equals(new object()));
        }

        [Fact]
        public void PrefixesAreDecimalOrBinary()
        {
            // UnitPrefix uses powers of ten (kilo 1000, tera 10^12) and BinaryUnitPrefix powers of
            // 1024; both print SI symbols, with a lowercase k for kilo.
            Assert.Equal((1E3M, 1E12M, "k"), (UnitPrefix.Kilo.Multiplier, UnitPrefix.Tera.Multiplier, UnitPrefix.Kilo.ToString()));
            Assert.Equal((1024M, "M"), (BinaryUnitPrefix.Kilo.Multiplier, BinaryUnitPrefix.Mega.ToString()));
        }
    }
}
