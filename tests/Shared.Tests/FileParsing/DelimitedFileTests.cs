/*
 * Checks DelimitedFile, which yields rows from delimited text and reports bad lines through an
 * error callback instead of throwing. Each test writes one temporary file and collects the
 * callback's messages in a shared list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Shared.FileParsing;
using Xunit;

namespace Shared.Tests.FileParsing
{
    public class DelimitedFileTests : IDisposable
    {
        private readonly string _path = Path.GetTempFileName();
        private readonly List<string> _errors = new List<string>();

        public void Dispose() => File.Delete(_path);

        /// <summary>
        /// The reader is passed as a factory rather than an open stream. The tests read HeaderRow
        /// both after enumerating and on its own.
        /// </summary>
        private DelimitedFile Open(string text, string delimiter = ",", bool hasHeaderRow = true)
        {
            File.WriteAllText(_path, text);
            return new DelimitedFile(() => new StreamReader(_path), new DelimitedFileOptions(delimiter, hasHeaderRow), _errors.Add);
        }

        [Fact]
        public void ReadsTheHeaderRowAndTheRowsAfterIt()
        {
            // The quoted field keeps its comma, so the row has two fields, not three.
            var file = Open("name,city\nann,\"Leeds, UK\"\nbob,York\n");

            var rows = file.Select(r => r.Fields).ToList();

            Assert.Equal(new[] { "name", "city" }, file.HeaderRow.Fields);
            Assert.Equal(new[] { new[] { "ann", "Leeds, UK" }, new[] { "bob", "York" } }, rows);
            Assert.Empty(_errors);
        }

        [Fact]
        public void WithoutAHeaderRowEveryLineIsARow()
        {
            var file = Open("a;b\nc;d\n", ";", false);

            Assert.Same(DelimitedRow.Empty, file.HeaderRow);
            Assert.Equal(new[] { "a", "b", "c", "d" }, file.SelectMany(r => r));
        }

        [Fact]
        public void HeaderRowIsReadOnItsOwnAndIsEmptyForAnEmptyFile()
        {
            Assert.Equal(new[] { "x", "y" }, Open("x,y\n1,2\n").HeaderRow.Fields);
            Assert.Same(DelimitedRow.Empty, Open("").HeaderRow);
        }

        [Fact]
        public void BadDataIsReportedThroughTheCallback()
        {
            // Two rows come back and the header is not among them, so the bad line is both
            // reported and still yielded. Its row number, 3, counts the header line as row 1.
            var rows = Open("h1,h2\nok,fine\nbad,a\"b\n").ToList();

            Assert.Equal(2, rows.Count);
            Assert.Equal(new[] { "Bad data in row 3: a\"b." }, _errors);
        }
    }
}
