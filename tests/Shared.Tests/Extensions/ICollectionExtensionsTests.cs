/*
 * Checks the collection add helpers, each of which adds only under its own condition, and the
 * helper that replaces everything in a set.
 */
using System.Collections.Generic;
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class ICollectionExtensionsTests
    {
        [Fact]
        public void AddsOnlyWhatTheHelperAllows()
        {
            var names = new List<string> { "a" };

            names.AddIfNotNull(null);
            names.AddIfNotNull("b");
            names.AddUnique("a");
            names.AddUnique("c");
            names.AddMany(new[] { "d", "a" });
            names.AddMany(null);

            // Trace: null is skipped, 'b' is added, 'a' is already there so it is skipped, and 'c'
            // is added. AddMany then appends both items without checking for duplicates, which
            // gives a second 'a', and a null range adds nothing.
            Assert.Equal(new[] { "a", "b", "c", "d", "a" }, names);
        }

        [Fact]
        public void AddUniqueByComparesOnlyTheSelectedKey()
        {
            var people = new List<(int, string)> { (1, "Ann") };

            people.AddUniqueBy(p => p.Item1, (1, "Bob"));
            people.AddUniqueBy(p => p.Item1, (2, "Bob"));

            // The second tuple shares key 1 with the existing one, so it is skipped even though
            // its name differs.
            Assert.Equal(new[] { (1, "Ann"), (2, "Bob") }, people);
        }

        [Fact]
        public void ClearAndAddManyReplacesTheContents()
        {
            var set = new HashSet<int> { 1, 2 };

            set.ClearAndAddMany(new[] { 3 });

            Assert.Equal(new[] { 3 }, set);
        }
    }
}
