/*
 * Checks the SVG avatar builder, which draws up to two initials on a blue square and returns the
 * markup as UTF-8 bytes.
 */
using System.Text;
using Shared.Images;
using Xunit;

namespace Shared.Tests.Images
{
    public class GenerateUserInitialsImageTests
    {
        private static string Svg(string userName) => Encoding.UTF8.GetString(GenerateUserInitialsImage.AsSvg(userName));

        [Fact]
        public void DrawsTheInitialsOnABlueSquare()
        {
            var svg = Svg("john smith");

            Assert.StartsWith("<svg width=\"100\" height=\"100\" xmlns=\"http://www.w3.org/2000/svg\"><rect ", svg);
            Assert.Contains("fill=\"#4ec6e0\"", svg);
            Assert.EndsWith("font-family=\"Arial\">JS</text></svg>", svg);
        }

        /// <summary>
        /// Initials come from the first and last words, split on spaces or hyphens, upper-cased and
        /// XML-escaped, so &lt; becomes &amp;lt;.
        /// </summary>
        [Theory]
        [InlineData("Ann", ">A<")]
        [InlineData("alpha beta gamma", ">AG<")]
        [InlineData("alpha-beta", ">AB<")]
        [InlineData("<b", ">&lt;B<")]
        public void LongerInitialsKeepFirstAndLastAndAreEscaped(string userName, string text)
        {
            Assert.Contains(text, Svg(userName));
        }
    }
}
