/*
 * Covers the string helpers: parsing ints to Maybe or nullable, pairs split at a separator,
 * whitespace turned into empty or null, case-insensitive equality and recasing, the Dorlavex
 * user-name check, and cutting a URL at its query or fragment.
 */
using System.Linq;
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class StringExtensionsTests
    {
        [Fact]
        public void ParsesIntsOrGivesNone()
        {
            Assert.Equal((12, true), ("12".MaybeParseInt().GetValueOrDefault(), "x".MaybeParseInt().HasNoValue));
            Assert.Equal((12, null), ("12".ParseNullableInt(), "x".ParseNullableInt()));
        }

        [Fact]
        public void PermuteSplitsGivesEveryBeforeAndAfterPair()
        {
            // Each occurrence of the separator gives one split, so 'a.b.c' yields (a, b.c) and
            // (a.b, c), and a string without it yields none.
            Assert.Equal(new[] { ("a", "b.c"), ("a.b", "c") }, "a.b.c".PermuteSplits('.'));
            Assert.Empty("abc".PermuteSplits('.'));
        }

        [Fact]
        public void WhiteSpaceBecomesEmptyOrNull()
        {
            Assert.Equal(("", "a"), (" ".OrEmpty(), "a".OrEmpty()));
            // A value with text is kept as it is, leading space included.
            Assert.Equal((null, " a"), (" ".NullIfWhiteSpace(), " a".NullIfWhiteSpace()));
        }

        [Fact]
        public void ComparesAndRecasesText()
        {
            Assert.True("abc".CaseInsensitiveEquals("ABC"));
            // The leading run of capitals is lowered, so 'URLPath' ends up all lower case and 'ID'
            // becomes 'id', while a lower-case start is unchanged.
            Assert.Equal(new[] { "urlpath", "id", "camel" }, new[] { "URLPath", "ID", "camel" }.Select(s => s.LeadingUpperCharactersToLower()));
            // Surrounding spaces are ignored, and a null gives false.
            Assert.Equal((true, false, false), (" Dorlavex ".IsDorlavexUsername(), ((string)null).IsDorlavexUsername(), "other".IsDorlavexUsername()));
        }

        [Fact]
        public void WithoutQueryOrFragmentsCutsAtTheFirstMarker()
        {
            // Whichever marker comes first, query or fragment, ends the path.
            Assert.Equal(new[] { "a/b", "a/b", "a/b", "a/b" }, new[] { "a/b?q=1#f", "a/b#f?q", "a/b#f", "a/b" }.Select(u => u.WithoutQueryOrFragments()));
        }
    }
}
