/*
 * Covers the general-purpose extensions on objects, strings, collections, dictionaries,
 * DataTables, files and types. Source and Target are paired to test property copying: they share
 * names but not types, and Target adds a read-only property, a MaxLength attribute and a property
 * of its own. InTempDir gives each file-system test a fresh folder under the temp path and deletes
 * it afterwards, even when the test fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO;
using System.Linq;
using Shared.Extensions;
using Xunit;
using static System.StringComparison;

namespace Shared.Tests.Extensions
{
    public class ObjectExtensionsTests
    {
        private class Source
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public int Code { get; set; }
            public string Note { get; set; }
            public decimal Price { get; set; }
            public char Letter { get; set; }
        }

        /// <summary>
        /// Each property differs from Source in a way CopyProperties must handle: Id widens int to
        /// decimal, Code cannot take an int, Note has no setter, Price is object, Letter turns a
        /// char into a double, and Label exists only here.
        /// </summary>
        private class Target
        {
            public decimal Id { get; set; }
            [MaxLength(9)] public string Name { get; set; }
            public string Code { get; set; }
            public string Note => "fixed";
            public object Price { get; set; }
            public double Letter { get; set; }
            public string Label { get; set; }
        }

        private static void InTempDir(Action<DirectoryInfo> act)
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            // The recursive delete removes whatever the test left in the folder.
            try { act(dir); }
            finally { dir.Delete(true); }
        }

        [Fact]
        public void CopyPropertiesCopiesSameNamedPropertiesThatFit()
        {
            var target = new Target { Code = "keep" };

            target.CopyProperties(new Source { Id = 7, Name = "n", Code = 5, Note = "x", Price = 1.5m, Letter = 'A' });

            // Expected: int 7 becomes 7m, char 'A' becomes 65.0 from its code, and Price keeps its
            // decimal boxed as object. Code stays 'keep' because an int is not copied into a
            // string, and the read-only Note is untouched.
            Assert.Equal((7m, "n", "keep", "fixed", (object)1.5m, 65d), (target.Id, target.Name, target.Code, target.Note, target.Price, target.Letter));
        }

        [Fact]
        public void CopyPropertiesHonoursIncludeExcludeAndMap()
        {
            var target = new Target();

            // Include names match ignoring case ('NAME', 'id'), yet the exclusion still removes
            // Id. The map sends Name to Label rather than Name, and Letter was not included, so it
            // stays 0.
            target.CopyProperties(new Source { Id = 7, Name = "n", Letter = 'A' }, new[] { "NAME", "id" }, new[] { "Id" },
                new Dictionary<string, string> { ["Name"] = "Label" });

            Assert.Equal((0m, null, "n", 0d), (target.Id, target.Name, target.Label, target.Letter));
        }

        [Fact]
        public void ToDataTableTakesPropertiesAsColumnsLessTheExcluded()
        {
            // Skip is left out by name; the nullable int column is typed Int32, and its null value
            // is stored as DBNull.
            var table = new[] { new { Id = (int?)1, Name = "a", Skip = 0 }, new { Id = (int?)null, Name = "b", Skip = 0 } }.ToDataTable("Skip");

            Assert.Equal(new[] { "Id:Int32", "Name:String" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName + ":" + c.DataType.Name));
            Assert.Equal(new object[] { 1, "a", DBNull.Value, "b" }, table.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));
        }

        [Fact]
        public void GetColumnDefinitionsMapsKnownTypesAndDefaultsTheRest()
        {
            var table = new DataTable();
            foreach (var type in new[] { typeof(bool), typeof(byte[]), typeof(short), typeof(TimeSpan), typeof(Uri) })
                table.Columns.Add(type.Name, type);

            // bool maps to bit, byte[] to varbinary(max), short widens to int and TimeSpan to
            // time; Uri has no mapping and defaults to nvarchar(max). The values follow column
            // order.
            Assert.Equal(new[] { "bit", "varbinary(max)", "int", "time", "nvarchar(max)" }, table.GetColumnDefinitionsFromDataTable().Values);
        }

        [Fact]
        public void TruncateCutsLongTextOnlyAndCanAddEllipsis()
        {
            // Whitespace-only text is left as is even when longer than the limit, and text at the
            // limit is untouched even with the ellipsis flag; 'abc' cut to 2 gives 'ab', and with
            // the flag '...' is added beyond the limit.
            Assert.Equal(new[] { "   ", "abc", "ab", "ab..." }, new[] { "   ".Truncate(1), "abc".Truncate(3, true), "abc".Truncate(2), "abc".Truncate(2, true) });
        }

        [Fact]
        public void DeleteContentsEmptiesTheFolderButKeepsIt() => InTempDir(dir =>
        {
            File.WriteAllText(dir.FullName + "/a.txt", "a");
            File.WriteAllText(dir.CreateSubdirectory("s/t").FullName + "/b.txt", "b");

            // Both the top-level file and the nested subfolders with their file are removed.
            dir.DeleteContents();

            Assert.True(dir.Exists);
            Assert.Empty(dir.GetFileSystemInfos());
        });

        [Fact]
        public void DeleteEmptySubDirectoriesKeepsThoseHoldingFiles() => InTempDir(dir =>
        {
            dir.CreateSubdirectory("a/b");
            File.WriteAllText(dir.CreateSubdirectory("c/d").FullName + "/f.txt", "f");
            dir.CreateSubdirectory("c/e");

            // a/b holds nothing, so both a and b go, and so does c/e; c/d stays because it holds
            // f.txt, and c stays because it holds d.
            dir.DeleteEmptySubDirectories();

            Assert.Equal(new[] { "c", "d", "f.txt" }, dir.GetFileSystemInfos("*", SearchOption.AllDirectories).Select(i => i.Name).OrderBy(n => n));
        });

        [Fact]
        public void WithoutInvalidFileNameCharsStripsThem()
        {
            // Both the slash and the NUL character are removed, and the rest keeps its order.
            Assert.Equal("abc.txt", "a/b\0c.txt".WithoutInvalidFileNameChars());
        }

        [Fact]
        public void MoveOrReplaceOverwritesTheDestination() => InTempDir(dir =>
        {
            string from = dir.FullName + "/from", to = dir.FullName + "/to";
            File.WriteAllText(from, "new");
            File.WriteAllText(to, "old");

            // The destination already exists, so a plain File.Move would throw; the helper
            // replaces it, and the source is gone afterwards.
            new FileInfo(from).MoveOrReplace(to);

            Assert.Equal((false, "new"), (File.Exists(from), File.ReadAllText(to)));
        });

        [Fact]
        public void StringHelpersWork()
        {
            // A numeric field is left bare, while text is wrapped in double quotes with any inner
            // quotes doubled, as in CSV.
            Assert.Equal(new[] { "12.5", "\"say \"\"hi\"\"\"" }, new[] { "12.5", "say \"hi\"" }.Select(v => v.CleanField()));
            Assert.Equal((true, true, "a;B"), ("Hello".Contains("ELL", OrdinalIgnoreCase), new[] { "a", "B" }.Contains("b", OrdinalIgnoreCase), new[] { "a", "B" }.Join(";")));
            // A whitespace-only value never matches, not even an identical whitespace candidate.
            Assert.Equal((true, false, false), ("a".EqualsOneOf("b", "a"), " ".EqualsOneOf(" "), "a".EqualsOneOf(" ", "b")));
            // The same rule holds with an explicit comparison; Ordinal keeps case, so 'a' does not
            // match 'A'.
            Assert.Equal((true, false, false), ("a".EqualsOneOf(OrdinalIgnoreCase, " ", "A"), " ".EqualsOneOf(Ordinal, " "), "a".EqualsOneOf(Ordinal, "A")));
            Assert.Equal((true, false), (2.EqualsOneOf(1, 2), 3.EqualsOneOf(new List<int> { 1, 2 })));
            Assert.Equal("Total [gross]", "Total (net)".ReplaceInsensitive("(NET)", "[gross]"));
            // Splitting on a separator of two characters with RemoveEmptyEntries drops the empty
            // piece at the end.
            Assert.Equal(new List<string> { "a", "b" }, "a::b::".Split("::", StringSplitOptions.RemoveEmptyEntries));
            Assert.Equal((true, false), ("abc".StartsWithAny(new[] { "x", "ab" }), "abc".StartsWithAny(new[] { "b" })));
            // A null string parses as 0.
            Assert.Equal((0d, 2d), (((string)null).ToDouble(), "2".ToDouble()));
            // An empty path stays empty; any other path is made absolute and ends in exactly one
            // separator, however many slashes it had.
            Assert.Equal(("", Path.GetFullPath("x") + Path.DirectorySeparatorChar), ("".AsPathWithTrailingSlash(), "x//".AsPathWithTrailingSlash()));
        }

        [Fact]
        public void DictionaryAndSequenceHelpersWork()
        {
            var dictionary = new Dictionary<string, string> { ["a"] = "1" };
            // Key 'a' already exists, so AddUnique leaves its value at 1.
            dictionary.AddUnique(new KeyValuePair<string, string>("a", "2"));
            dictionary.Merge(new Dictionary<string, string> { ["b"] = "3" });

            // Reverse swaps keys and values, so a=1, b=3 becomes 1=a, 3=b.
            Assert.Equal(new Dictionary<string, string> { ["1"] = "a", ["3"] = "b" }, dictionary.Reverse());
            // A missing key gives null instead of throwing.
            Assert.Equal((null, "3"), (dictionary.ValueOrDefault("z"), dictionary.ValueOrDefault("b")));

            var t = new Target();
            // Every occurrence of 2 is removed.
            Assert.Equal(new[] { 1, 3 }, new[] { 1, 2, 3, 2 }.Except(2));
            // Only the same instance is removed; the second Target stays even though its content
            // is the same.
            Assert.Single(new[] { t, new Target() }.ExceptReference(t));
            Assert.Empty(((int[])null).OrEmptyIfNull());
        }

        [Fact]
        public void DataTableHelpersWork()
        {
            var table = new DataTable();
            table.Columns.Add("Key", typeof(int));
            foreach (var name in new[] { "Value", "TempA", "TempB" })
                table.Columns.Add(name);
            table.Rows.Add(2, "b");
            table.Rows.Add(1, "a");

            // Removing a column that does not exist does nothing.
            table.Columns.RemoveIf("Missing");
            table.Columns.RemoveIf("TempA");
            // TempB goes because its name contains 'emp'; TempA was already removed.
            table.Columns.RemoveIfContains("emp");

            Assert.Equal(2, table.Columns.Count);
            // Sorted takes a column index and a descending flag; true gives 2, 1.
            Assert.Equal(new object[] { 2, 1 }, table.Sorted(0, true).Select(r => r[0]));
            Assert.Equal(new object[] { 1, 2 }, table.Sorted(0, false).Select(r => r[0]));
            // The dictionary is built from the Key and Value columns of each row.
            Assert.Equal(new Dictionary<int, string> { [1] = "a", [2] = "b" }, table.ToDictionary<int, string>("Key", "Value"));
        }

        [Fact]
        public void TypeAndTimeHelpersWork()
        {
            // ArgumentException's Data is found ignoring case, but it is inherited from Exception,
            // so the non-inherited check fails; Target declares Id itself.
            Assert.Equal((true, true, false), (typeof(ArgumentException).HasProperty("data", OrdinalIgnoreCase), typeof(Target).HasNonInheritedProperty("Id", Ordinal), typeof(ArgumentException).HasNonInheritedProperty("Data", Ordinal)));
            // Name has MaxLength(9), while Code has no attribute and gives null.
            Assert.Equal((9, null), (typeof(Target).GetProperty("Name").GetMaxLength(), typeof(Target).GetProperty("Code").GetMaxLength()));
            // One day after the Unix epoch is 86,400,000 milliseconds.
            Assert.Equal(86_400_000L, new DateTime(1970, 1, 2).GetTime());
        }
    }
}
