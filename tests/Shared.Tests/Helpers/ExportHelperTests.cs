/*
 * Checks writing a DataTable to CSV: a header of column names, CRLF line ends, quoting, dates cut
 * to year-month-day and an optional number format. The culture is fixed to en-GB per test and
 * restored on dispose, so the expected number text does not depend on the machine.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using Shared.Helpers;
using Xunit;

namespace Shared.Tests.Helpers
{
    public class ExportHelperTests : IDisposable
    {
        private readonly string _path = Path.GetTempFileName();
        private readonly CultureInfo _culture = CultureInfo.CurrentCulture;

        public ExportHelperTests() => CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-GB");

        public void Dispose()
        {
            CultureInfo.CurrentCulture = _culture;
            File.Delete(_path);
        }

        private static DataTable Table()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("When", typeof(DateTime));
            table.Columns.Add("Count", typeof(int));
            table.Columns.Add("Price", typeof(double));
            // The name holds a comma and quotes, so it is written quoted with each inner quote
            // doubled. The date column's time of day is dropped on output.
            table.Rows.Add("a, \"b\"", new DateTime(2024, 3, 9, 17, 30, 0), 7, 2.25);
            return table;
        }

        [Fact]
        public void WritesHeaderAndRowsWithDatesAsYearMonthDay()
        {
            ExportHelper.DataTableToCsv(_path, Table());

            Assert.Equal("Name,When,Count,Price\r\n\"a, \"\"b\"\"\",2024-03-09,7,2.25\r\n", File.ReadAllText(_path));
        }

        [Fact]
        public void DecimalFormatAppliesOnlyToNonIntegralNumbers()
        {
            var table = Table();
            table.Columns.Add("Total", typeof(decimal));
            table.Rows[0]["Total"] = 2.5m;

            ExportHelper.DataTableToCsv(_path, table, "0.000");

            // The format reaches the double and decimal columns, giving 2.250 and 2.500, but
            // leaves the int column as 7.
            Assert.EndsWith(",2024-03-09,7,2.250,2.500\r\n", File.ReadAllText(_path));
        }

        [Fact]
        public void DecimalFormatLeavesANullNumberEmpty()
        {
            var table = Table();
            table.Rows.Add("b", DBNull.Value, DBNull.Value, DBNull.Value);

            ExportHelper.DataTableToCsv(_path, table, "0.000");

            // Null cells in date and number columns are written as empty fields even when a format
            // is given.
            Assert.EndsWith("\r\nb,,,\r\n", File.ReadAllText(_path));
        }
    }
}
