/*
 * Checks PatchFile, which applies a unified diff to a file by running a patch tool found in a
 * tools directory. Each test has its own temporary directory holding the target, a one-hunk diff
 * and a link named patch.exe to the system patch program. That directory is passed as the tools
 * path.
 */
using System;
using System.IO;
using Shared.FilePatching;
using Xunit;

namespace Shared.Tests.FilePatching
{
    public class FilePatchingUtilitiesTests : IDisposable
    {
        /// <summary>
        /// The prefix puts a space into every path handed to the tool.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("patch test ").FullName;
        private string Target => _dir + "/file.txt";
        private string Diff => _dir + "/change.diff";

        public FilePatchingUtilitiesTests()
        {
            // The link points at the system patch program, so these tests need it installed.
            File.CreateSymbolicLink(_dir + "/patch.exe", "/usr/bin/patch");
            File.WriteAllText(Diff, "--- a/file.txt\n+++ b/file.txt\n@@ -1,3 +1,3 @@\n one\n-two\n+TWO\n three\n");
        }

        public void Dispose() => Directory.Delete(_dir, true);

        private void Patch(string text, string tools = null)
        {
            File.WriteAllText(Target, text);
            FilePatchingUtilities.PatchFile(Target, Diff, tools ?? _dir);
        }

        [Fact]
        public void AppliesAUnifiedDiff()
        {
            Patch("one\ntwo\nthree\n");

            Assert.Equal("one\nTWO\nthree\n", File.ReadAllText(Target));
        }

        [Fact]
        public void ThrowsWhenAHunkDoesNotApply()
        {
            var ex = Assert.Throws<Exception>(() => Patch("other\ntext\n"));

            Assert.StartsWith("Could not patch file. ", ex.Message);
            Assert.Contains("saving rejects", ex.Message);
            // A hunk that fails to apply leaves the target's text unchanged.
            Assert.Equal("other\ntext\n", File.ReadAllText(Target));
        }

        [Fact]
        public void ThrowsOnPatchErrorsOrWithoutAToolsPath()
        {
            File.WriteAllText(Diff, "not a diff\n");

            Assert.Contains("Only garbage", Assert.Throws<Exception>(() => Patch("one\n")).Message);
            Assert.Throws<ArgumentNullException>(() => FilePatchingUtilities.PatchFile(Target, Diff, null));
        }
    }
}
