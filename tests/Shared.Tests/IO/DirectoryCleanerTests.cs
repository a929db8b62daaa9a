/*
 * Checks DirectoryCleaner.Clean, which deletes subfolders of the given folder but not the folder
 * itself or its own files. Optional only-if-empty and last-write-before conditions limit what is
 * deleted. The Clean helper defaults both flags to false and runs on the real file system through
 * System.IO.Abstractions.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using Shared.IO;
using Xunit;

namespace Shared.Tests.IO
{
    public class DirectoryCleanerTests : IDisposable
    {
        private readonly string _root = Directory.CreateTempSubdirectory().FullName;

        public void Dispose() => Directory.Delete(_root, true);

        private string Make(string folder, bool withFile = false)
        {
            var path = Directory.CreateDirectory(Path.Combine(_root, folder)).FullName;
            if (withFile)
                File.WriteAllText(path + "/f.txt", "x");
            return path;
        }

        private void Clean(bool? recursive = false, bool? onlyIfEmpty = false, DateTime? before = null) =>
            new DirectoryCleaner().Clean(new FileSystem().DirectoryInfo.New(_root), recursive, onlyIfEmpty, before);

        private bool Exists(string folder) => Directory.Exists(Path.Combine(_root, folder));

        [Fact]
        public void DeletesSubfoldersButKeepsTheFolderAndItsFiles()
        {
            Make("a/b", true);
            File.WriteAllText(_root + "/top.txt", "x");

            // With both flags false, every subfolder is deleted together with its contents.
            Clean();

            Assert.Empty(Directory.GetDirectories(_root));
            Assert.True(File.Exists(_root + "/top.txt"));
        }

        [Fact]
        public void OnlyIfEmptySparesFoldersWithContentUnlessRecursionEmptiedThem()
        {
            Make("empty");
            Make("full", true);
            Make("nested/inner");
            Make("mixed/inner");
            Make("mixed/kept", true);

            // A null recursive acts as non-recursive. The empty folder goes, but nested keeps its
            // empty inner folder and so is not empty itself.
            Clean(null, true);
            Assert.False(Exists("empty"));
            Assert.True(Exists("nested/inner"));

            // With recursion, nested loses its empty inner folder first and then counts as empty
            // itself. mixed keeps a folder holding a file, so only its empty inner folder is
            // deleted.
            Clean(true, true);
            Assert.False(Exists("nested") || Exists("mixed/inner"));
            Assert.True(Exists("full") && Exists("mixed/kept"));
        }

        [Fact]
        public void OnlyIfLastWriteBeforeSparesNewerFolders()
        {
            var cutoff = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            Directory.SetLastWriteTimeUtc(Make("old", true), cutoff.AddDays(-1));
            // The cutoff is inclusive: a folder last written exactly at it is deleted, like the
            // older one, even though the older one holds a file.
            Directory.SetLastWriteTimeUtc(Make("edge"), cutoff);
            Make("new");

            Clean(before: cutoff);

            Assert.False(Exists("old") || Exists("edge"));
            Assert.True(Exists("new"));
        }
    }
}
