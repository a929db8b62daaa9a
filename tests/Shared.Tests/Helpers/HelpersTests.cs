/*
 * Checks small helpers: culture resolution, UTC date building, deferred paging, exception message
 * sanitising and nested directory creation.
 */
using System;
using System.IO;
using System.Linq;
using Shared.Helpers;
using Shared.Helpers.FileSystem;
using Xunit;

namespace Shared.Tests.Helpers
{
    public class HelpersTests
    {
        /// <summary>
        /// A blank specified culture falls back to the default. A neutral culture such as en, in
        /// either place, is passed over and resolution ends at en-GB.
        /// </summary>
        [Theory]
        [InlineData("fr-FR", "de-DE", "fr-FR")]
        [InlineData(" ", "de-DE", "de-DE")]
        [InlineData(null, null, "en-GB")]
        [InlineData("en", null, "en-GB")]
        [InlineData(null, "en", "en-GB")]
        public void CultureResolverPicksSpecifiedThenDefaultThenEnGb(string specified, string fallback, string expected)
        {
            Assert.Equal(expected, CultureResolver.GetCulture(specified, fallback));
        }

        [Fact]
        public void DateTimeHelpersBuildsAUtcMidnight()
        {
            var date = DateTimeHelpers.Utc(2024, 2, 29);

            Assert.Equal(DateTimeKind.Utc, date.Kind);
            Assert.Equal(new DateTime(2024, 2, 29), date);
        }

        [Fact]
        public void PaginateSkipsAndTakesWhenEnumerated()
        {
            var numbers = Enumerable.Range(1, 10).ToList();
            var page = numbers.Paginate(new PageRequest { Skip = 2, Take = 3 });
            // The first item is removed after Paginate is called, leaving 2 to 10. Skipping 2 and
            // taking 3 of that list gives 4, 5, 6, so paging happens only when the page is
            // enumerated.
            numbers.RemoveAt(0);

            Assert.Equal(new[] { 4, 5, 6 }, page);
        }

        /// <summary>
        /// The match ignores case and surrounding text, and the whole message is replaced. Other
        /// database messages and blank text pass through unchanged.
        /// </summary>
        [Theory]
        [InlineData("Database 'Sales' is in transition.", "Database is in transition.")]
        [InlineData("Failed: DATABASE 'x' IS IN TRANSITION. Retry", "Database is in transition.")]
        [InlineData("Database 'Sales' is offline.", "Database 'Sales' is offline.")]
        [InlineData(" ", " ")]
        public void ExceptionMessageSanitiserHidesTheDatabaseInTransition(string message, string expected)
        {
            Assert.Equal(expected, ExceptionMessageSanitiser.GetSanitisedMessage(new Exception(message)));
        }

        [Fact]
        public void DirectoryCreatorCreatesNestedFolders()
        {
            var root = Directory.CreateTempSubdirectory().FullName;
            new DirectoryCreator().Create(root + "/a/b");

            Assert.True(Directory.Exists(root + "/a/b"));
            Directory.Delete(root, true);
        }
    }
}
