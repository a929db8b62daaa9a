/*
 * Checks how a requested culture name maps to one the application implements, falling back from
 * the exact name to the neutral language and then to en-GB.
 */
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class LanguageHelperTests
    {
        [Theory]
        [InlineData("en-US", "en-US")]
        [InlineData("pt-BR", "pt")]
        [InlineData("xx-YY", "en-GB")]
        [InlineData("", "en-GB")]
        public void GetImplementedCultureTriesTheExactThenTheNeutralNameThenTheDefault(string name, string expected)
        {
            Assert.Equal(expected, LanguageHelper.GetImplementedCulture(name));
            // Calling it twice checks that a repeated lookup gives the same name.
            Assert.Equal(expected, LanguageHelper.GetImplementedCulture(name));
        }
    }
}
