/*
 * Tests the Column model's mapping between .NET types, a ColumnType with a bit length, and SQL
 * type names. Columns are built three ways, from a DataColumn, empty then typed with
 * SetTypeFromDotNet, or from a name and SQL type string, and GetSqlType turns each back into a
 * type name.
 */
using System;
using System.Data;
using Shared.Sql;
using Xunit;

namespace Shared.Tests.Sql
{
    public class ColumnTests
    {
        [Fact]
        public void ColumnFromADataColumnKeepsItsShapeAndSqlType()
        {
            // MaxLength 40 carries into nvarchar(40), and AllowDBNull false gives IsNullable
            // false.
            var text = new Column(new DataColumn("Name", typeof(string)) { MaxLength = 40, AllowDBNull = false });
            // AutoIncrement marks the column as identity; DataColumn allows nulls by default, so
            // IsNullable stays true even here.
            var id = new Column(new DataColumn("Id", typeof(long)) { AutoIncrement = true });

            Assert.Equal(("Name", false, false, "nvarchar(40)"), (text.Name, text.IsIdentity, text.IsNullable, text.GetSqlType()));
            Assert.Equal(("Id", true, true, "bigint"), (id.Name, id.IsIdentity, id.IsNullable, id.GetSqlType()));
        }

        /// <summary>
        /// A string with no length maps to nvarchar(max), and decimal gets a fixed precision and
        /// scale of 18,6.
        /// </summary>
        [Theory]
        [InlineData(typeof(bool), "bit")]
        [InlineData(typeof(byte[]), "varbinary(max)")]
        [InlineData(typeof(DateTime), "datetime")]
        [InlineData(typeof(DateTimeOffset), "datetimeoffset")]
        [InlineData(typeof(decimal), "decimal(18,6)")]
        [InlineData(typeof(double), "float")]
        [InlineData(typeof(float), "real")]
        [InlineData(typeof(TimeSpan), "time")]
        [InlineData(typeof(Guid), "uniqueidentifier")]
        [InlineData(typeof(byte), "tinyint")]
        [InlineData(typeof(short), "smallint")]
        [InlineData(typeof(int), "int")]
        [InlineData(typeof(string), "nvarchar(max)")]
        public void DotNetTypesMapToSqlTypes(Type type, string sqlType)
        {
            var column = new Column();
            column.SetTypeFromDotNet(type);
            Assert.Equal(sqlType, column.GetSqlType());
        }

        /// <summary>
        /// Integer types keep their width in bits as Length (16, 32, 64), which is how smallint,
        /// int and bigint are told apart on the way back; other names lose detail on the round
        /// trip, as datetime2 returns as datetime and varchar as nvarchar(max).
        /// </summary>
        [Theory]
        [InlineData("smallint", ColumnType.Integer, 16, "smallint")]
        [InlineData("int", ColumnType.Integer, 32, "int")]
        [InlineData("bigint", ColumnType.Integer, 64, "bigint")]
        [InlineData("datetime2", ColumnType.DateTime, 0, "datetime")]
        [InlineData("time", ColumnType.Time, 0, "time")]
        [InlineData("bit", ColumnType.Boolean, 0, "bit")]
        [InlineData("decimal", ColumnType.Decimal, 0, "decimal(18,6)")]
        [InlineData("varchar", ColumnType.Text, 0, "nvarchar(max)")]
        public void SqlTypesMapToColumnTypes(string sqlType, ColumnType type, int length, string backToSql)
        {
            var column = new Column("c", sqlType, true);
            Assert.Equal((type, length, backToSql), (column.Type, column.Length, column.GetSqlType()));
        }
    }
}
