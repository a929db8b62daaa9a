/*
 * Checks the version 7 GUID generator. Its first 48 bits are a millisecond timestamp, taken from
 * an injected clock or, by default, from the current UTC time.
 */
using System;
using Xunit;

namespace Shared.Tests.GuidProvider
{
    public class GuidProviderTests
    {
        [Fact]
        public void NewV7GuidHasTheClocksMillisecondsThenVersionAndVariant()
        {
            var provider = new Shared.GuidProvider.GuidProvider(() => 0x0123456789AB);
            for (var i = 0; i < 20; i++)
            {
                var guid = provider.NewV7Guid().ToString("N");

                // In the N format the 13th hex digit is the version, 7. The 17th holds the variant
                // bits, so it must be 8, 9, a or b.
                Assert.StartsWith("0123456789ab7", guid);
                Assert.Contains(guid[16], "89ab");
            }
        }

        [Fact]
        public void WithoutAClockTheCurrentTimeIsUsed()
        {
            var before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var guid = new Shared.GuidProvider.GuidProvider().NewV7Guid().ToString("N");

            Assert.InRange(Convert.ToInt64(guid[..12], 16), before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        }
    }
}
