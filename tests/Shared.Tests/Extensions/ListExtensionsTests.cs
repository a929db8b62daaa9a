/*
 * Checks replacing items in a list by predicate in place: only the first match is overwritten, and
 * a miss either appends or reports false.
 */
using System.Collections.Generic;
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class ListExtensionsTests
    {
        [Fact]
        public void AddOrReplaceOverwritesTheFirstMatchOrAppends()
        {
            var list = new List<string> { "ab", "ac" };

            // Both items start with 'a', but only the first one is replaced.
            list.AddOrReplace("aX", s => s.StartsWith("a"));
            list.AddOrReplace("b", s => s == "zz");

            Assert.Equal(new[] { "aX", "ac", "b" }, list);
        }

        [Fact]
        public void TryReplaceReportsWhetherAnItemMatched()
        {
            var list = new List<int> { 1, 2 };

            Assert.True(list.TryReplace(9, i => i == 2));
            // No item matches, so nothing is added and false is returned.
            Assert.False(list.TryReplace(7, i => i == 5));
            Assert.Equal(new[] { 1, 9 }, list);
        }
    }
}
