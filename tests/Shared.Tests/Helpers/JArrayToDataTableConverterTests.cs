using System;
using System.Data;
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

        [Fact]
        public void ColumnTypesFollowTheValuesAndStayWhenRowsAgree()
        {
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
    }
}
