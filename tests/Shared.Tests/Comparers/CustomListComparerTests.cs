/*
 * xUnit tests of CustomListComparer. Strings sort by their position in the given list, and
 * unlisted strings sort before listed ones. Nulls, two unlisted strings, or any pair under an
 * empty list compare as equal.
 */
using System.Collections.Generic;
using Shared.Comparers;
using Xunit;

namespace Shared.Tests.Comparers
{
    public class CustomListComparerTests
    {
        [Fact]
        public void SortsStringsInTheOrderOfTheList()
        {
            var items = new List<string> { "low", "high", "medium" };

            items.Sort(new CustomListComparer<string>(new List<string> { "high", "medium", "low" }));

            Assert.Equal(new[] { "high", "medium", "low" }, items);
        }

        [Fact]
        public void UnlistedStringsComeFirstAndNullsOrAnEmptyListCompareEqual()
        {
            var comparer = new CustomListComparer<string>(new List<string> { "a", "b" });

            // 'x' is not in the list and 'a' is, so 'x' sorts first.
            Assert.Equal(-1, comparer.Compare("x", "a"));
            Assert.Equal(0, comparer.Compare("x", "y"));
            // A null against a listed item compares equal rather than sorting first.
            Assert.Equal(0, comparer.Compare(null, "b"));
            Assert.Equal(0, new CustomListComparer<string>(new List<string>()).Compare("a", "b"));
        }
    }
}
