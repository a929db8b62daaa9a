/*
 * Exercises the sequence helpers: a select that parses and filters, appending to a sequence that
 * may be null, set equality across hash sets, lists, arrays and lazy iterators, and ForEach with
 * an index.
 */
using System;
using System.Collections.Generic;
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class IEnumerableExtensionsTests
    {
        [Fact]
        public void SelectWhereKeepsOnlyTheItemsThatParse()
        {
            // The selector returns a success flag and a value; only items whose flag is true are
            // kept, so 'x' drops out.
            Assert.Equal(new[] { 1, 3 }, new[] { "1", "x", "3" }.SelectWhere(s => (int.TryParse(s, out var n), n)));
        }

        [Fact]
        public void AppendSingleAddsTheItemLastAndANullSourceActsAsEmpty()
        {
            Assert.Equal(new[] { 1, 2, 3 }, new[] { 1, 2 }.AppendSingle(3));
            Assert.Equal(new[] { 3 }, ((int[])null).AppendSingle(3));
        }

        [Fact]
        public void SetEqualsIgnoresOrderAndDuplicatesOnEveryPath()
        {
            // The set's ignore-case comparer is expected to apply whichever side the set is on, as
            // the next two asserts show.
            var ignoreCase = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "a", "b" };

            Assert.True(ignoreCase.SetEquals(new[] { "B", "A" }));
            Assert.True(new[] { "B", "A", "a" }.SetEquals(ignoreCase));
            // Duplicates don't count: {1,1,2} equals {2,1}, while {1} and {1,2} differ.
            Assert.True(new List<int> { 1, 1, 2 }.SetEquals(new[] { 2, 1 }));
            Assert.False(new[] { 1 }.SetEquals(new List<int> { 1, 2 }));
            // Seq gives lazy iterators rather than arrays or collections, so these lines cover
            // plain enumerables whose count is not known up front.
            Assert.True(Seq(1, 2, 3).SetEquals(Seq(3, 2, 1)));
            Assert.True(Seq(1, 1, 2).SetEquals(Seq(2, 1)));
            Assert.False(Seq(1).SetEquals(Seq(1, 2)));
            // Two null sequences count as equal.
            Assert.True(((int[])null).SetEquals(null));
        }

        [Fact]
        public void ForEachVisitsItemsInOrderWithTheirIndex()
        {
            var seen = new List<string>();

            new[] { "a", "b" }.ForEach((s, i) => seen.Add(s + i));
            new[] { "c" }.ForEach(s => seen.Add(s));
            ((string[])null).ForEach(s => seen.Add(s));

            // The null source adds nothing and does not throw.
            Assert.Equal(new[] { "a0", "b1", "c" }, seen);
        }

        /// <summary>
        /// Wraps the items in an iterator so the helpers see a bare IEnumerable rather than an
        /// array.
        /// </summary>
        private static IEnumerable<int> Seq(params int[] items)
        {
            foreach (var item in items)
                yield return item;
        }
    }
}
