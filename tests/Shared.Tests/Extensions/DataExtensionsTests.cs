/*
 * Pins the behaviour of the DataTable, DataColumn and data-reader extensions: reading a whole row,
 * sorting a column's data type into classes that can overlap, and trimming a grouped column name.
 * Each test builds its data in memory, so no database is involved.
 */
using System;
using System.Data;
using System.Linq;
using Shared.Extensions;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class DataExtensionsTests
    {
        [Fact]
        public void GetCurrentRowReadsEveryFieldOfTheRow()
        {
            var table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add(7, "Ann");

            using (var reader = table.CreateDataReader())
            {
                // Read must succeed first, because GetCurrentRow reads whatever row the reader is
                // on; the expected array follows the column order Id, Name.
                Assert.True(reader.Read());
                Assert.Equal(new object[] { 7, "Ann" }, reader.GetCurrentRow());
            }
        }

        [Theory]
        [InlineData(typeof(bool), "Boolean")]
        [InlineData(typeof(DateTime), "Date DateTime")]
        [InlineData(typeof(byte), "Integer Number")]
        [InlineData(typeof(double), "Number")]
        [InlineData(typeof(string), "Text")]
        public void ColumnTypeClassesFollowTheDataType(Type type, string expected)
        {
            var c = new DataColumn("c", type);
            // Each pair holds a class name and whether the column passes that test; joining the
            // names that pass shows the overlaps: DateTime counts as both Date and DateTime, byte
            // as both Integer and Number, and double as Number only.
            var classes = new[]
            {
                ("Boolean", c.IsTypeBoolean()), ("Date", c.IsTypeDate()), ("DateTime", c.IsTypeDateTime()),
                ("Integer", c.IsTypeInteger()), ("Number", c.IsTypeNumber()), ("Text", c.IsTypeText())
            };

            Assert.Equal(expected, string.Join(" ", classes.Where(x => x.Item2).Select(x => x.Item1)));
        }

        [Theory]
        [InlineData("Group|Sub|Title", "Sub|Title")]
        [InlineData("Title", "Title")]
        public void TitleWithoutGroupDropsTextUpToTheFirstBar(string name, string expected)
        {
            // Only the first segment goes, so 'Group|Sub|Title' keeps 'Sub|Title', and a name
            // without a bar comes back unchanged.
            Assert.Equal(expected, new DataColumn(name).TitleWithoutGroup());
        }
    }
}
