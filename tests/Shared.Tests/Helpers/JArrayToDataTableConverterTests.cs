/*
 * Checks the converter that fills a DataTable from a JSON array of objects. Each property becomes
 * a column typed by its values; nested objects and arrays follow the converter's settings, and a
 * column is widened when rows disagree. The Convert helper applies any settings before calling
 * Fill.
 */
using System;
using System.Data;
using System.Linq;
using Dorlavex.SharedModels.CustomActions;
using Newtonsoft.Json.Linq;
using Shared.Helpers.JArrayToDataTableConverter;
using Xunit;

namespace Shared.Tests.Helpers
{
    public class JArrayToDataTableConverterTests
    {
        private static DataTable Convert(string json, Action<Converter> configure = null)
        {
            var converter = new Converter();
            configure?.Invoke(converter);
            var dataTable = new DataTable();
            converter.Fill(JArray.Parse(json), dataTable);
            return dataTable;
        }

        private static string Columns(DataTable table) => string.Join("|", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));

        [Fact]
        public void ColumnTypesFollowTheValuesAndStayWhenRowsAgree()
        {
            // Whole numbers map to long and fractional ones to double. A column holding only nulls
            // becomes string with DBNull cells.
            var table = Convert(@"[{""id"": 1, ""ok"": true, ""name"": ""a"", ""price"": 1.5, ""empty"": null},
                                   {""id"": 2, ""ok"": false, ""name"": ""b"", ""price"": 2.5, ""empty"": null}]");

            Assert.Equal(typeof(long), table.Columns["id"].DataType);
            Assert.Equal(typeof(bool), table.Columns["ok"].DataType);
            Assert.Equal(typeof(string), table.Columns["name"].DataType);
            Assert.Equal(typeof(double), table.Columns["price"].DataType);
            Assert.Equal(typeof(string), table.Columns["empty"].DataType);
            Assert.Equal(2L, table.Rows[1]["id"]);
            Assert.Equal(DBNull.Value, table.Rows[0]["empty"]);
        }

        [Fact]
        public void NestedObjectsAreFlattenedOrSerialised()
        {
            const string json = @"[{""a"": {""b"": 1, ""c"": {""d"": ""x""}}}]";

            // With a delimiter set, nested objects flatten into one column per leaf, named by
            // joining the path. With SerializeToJson the object goes into one cell as its indented
            // JSON text.
            var flat = Convert(json, c => c.ColumnNameDelimiter = ".");
            var serialised = Convert(json, c => c.ObjectValueHandling = ObjectValueHandling.SerializeToJson);

            Assert.Equal("a.b|a.c.d", Columns(flat));
            Assert.Equal("x", flat.Rows[0]["a.c.d"]);
            Assert.Equal(JArray.Parse(json)[0]["a"].ToString(), serialised.Rows[0]["a"]);
        }

        /// <summary>
        /// Index makes one column per element, numbered from 1, and Ignore drops the array.
        /// SemicolonSeparate joins the elements with the configured delimiter, here a slash, and
        /// SerializeToJson stores indented JSON.
        /// </summary>
        [Theory]
        [InlineData(ArrayValueHandling.Index, "id|tags_1|tags_2", "1|x|2")]
        [InlineData(ArrayValueHandling.Ignore, "id", "1")]
        [InlineData(ArrayValueHandling.SemicolonSeparate, "id|tags", "1|x/2")]
        [InlineData(ArrayValueHandling.SerializeToJson, "id|tags", "1|[\n  \"x\",\n  2\n]")]
        public void ArraysFollowTheArrayValueHandling(ArrayValueHandling handling, string columns, string values)
        {
            var table = Convert(@"[{""id"": 1, ""tags"": [""x"", 2]}]", c =>
            {
                c.ArrayValueHandling = handling;
                c.ArrayValueHandlingDelimiter = "/";
            });

            Assert.Equal(columns, Columns(table));
            Assert.Equal(values.Replace("\n", Environment.NewLine), string.Join("|", table.Rows[0].ItemArray));
        }

        [Fact]
        public void ColumnIsWidenedWhenRowsDisagree()
        {
            // Each column mixes types. int with double widens to double; int with string, or
            // number with date, to string; bool with int to long, with true as 1 and false as 0;
            // null then int to long.
            var table = Convert(@"[{""f"": 1, ""s"": 1, ""i"": true, ""d"": ""2024-01-02T00:00:00"", ""n"": null},
                                   {""f"": 2.5, ""s"": ""b"", ""i"": 3, ""d"": 4, ""n"": 5},
                                   {""f"": 3, ""s"": 1.5, ""i"": false, ""d"": ""0001-01-01T00:00:00"", ""n"": null}]");

            // In the widened d column the date is kept as formatted text, while the minimum date
            // value in the third row becomes DBNull.
            Assert.Equal(new object[] { 1.0, "1", 1L, "02/01/2024 00:00:00", DBNull.Value }, table.Rows[0].ItemArray);
            Assert.Equal(5L, table.Rows[1]["n"]);
            Assert.Equal(new object[] { 3.0, "1.5", 0L, DBNull.Value, DBNull.Value }, table.Rows[2].ItemArray);
        }

        [Fact]
        public void RejectsAnArrayWithANonObjectElement()
        {
            // The second element is a number, not an object, and the error names the jArray
            // parameter.
            Assert.Equal("jArray", Assert.Throws<ArgumentException>(() => Convert(@"[{}, 2]")).ParamName);
        }
    }
}
