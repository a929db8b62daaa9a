/*
 * Round-trips a string holding angle brackets, double and single quotes and an ampersand through
 * the HTML encode and decode extensions.
 */
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class EncodingExtensionsTests
    {
        [Fact]
        public void EncodesAndDecodesHtml()
        {
            var encoded = "<b title=\"x\">Tom & 'Jo'</b>".HtmlEncode();

            // The single quote is expected as the numeric entity &#39;, not as a named entity.
            Assert.Equal("&lt;b title=&quot;x&quot;&gt;Tom &amp; &#39;Jo&#39;&lt;/b&gt;", encoded);
            Assert.Equal("<b title=\"x\">Tom & 'Jo'</b>", encoded.HtmlDecode());
        }
    }
}
