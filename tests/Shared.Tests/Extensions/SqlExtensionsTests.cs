/*
 * Checks the SQL helpers: reading column types from a schema query, quoting identifiers and
 * literals, building the column-list and SELECT statements, and choosing the ADO.NET connection,
 * command and wrapper types for a database type. DispatchProxy classes implement the connection
 * interfaces in memory, so no database is reached: AnyConnection answers every call with null, and
 * ColumnsConnection answers every call with the table held in its Columns field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Reflection;
using Oracle.ManagedDataAccess.Client;
using Shared.Extensions;
using Shared.Sql.Connection;
using Xunit;

namespace Shared.Tests.Extensions
{
    public class SqlExtensionsTests
    {
        /// <summary>
        /// Fixed has only a getter and appears in neither of the statements built from Row.
        /// </summary>
        private class Row
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string Secret { get; set; }
            public string Alias { get; set; }
            public int Fixed => 1;
        }

        public class AnyConnection : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args) => null;
        }

        public class ColumnsConnection : DispatchProxy
        {
            public DataTable Columns;

            /// <summary>
            /// Every method returns the same table, so GetColumnNamesWithType gets it whichever
            /// call it makes.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) => Columns;
        }

        [Fact]
        public void ColumnTypesKeepTheirLengthOrPrecisionAndScale()
        {
            var columns = new DataTable();
            foreach (var name in new[] { "COLUMN_NAME", "DATA_TYPE", "CHARACTER_MAXIMUM_LENGTH", "NUMERIC_PRECISION", "NUMERIC_SCALE", "IS_NULLABLE" })
                columns.Columns.Add(name, typeof(object));
            // decimal keeps its precision and scale, char its length, and a length of -1 becomes
            // max; IS_NULLABLE 'NO' and 'YES' become false and true.
            columns.Rows.Add("price", "decimal", DBNull.Value, 18, 4, "NO");
            columns.Rows.Add("code", "char", 3, DBNull.Value, DBNull.Value, "YES");
            columns.Rows.Add("data", "varbinary", -1, DBNull.Value, DBNull.Value, "YES");
            // DispatchProxy.Create returns the interface type, so the cast through object reaches
            // the proxy class to set its table.
            var connection = DispatchProxy.Create<IWrappedSqlConnection, ColumnsConnection>();
            ((ColumnsConnection)(object)connection).Columns = columns;

            Assert.Equal(new[] { ("price", "decimal(18,4)", false), ("code", "char(3)", true), ("data", "varbinary(max)", true) },
                connection.GetColumnNamesWithType("T", "dbo"));
        }

        [Fact]
        public void QuotesIdentifiersAndDoublesSingleQuotes()
        {
            // A closing bracket inside the name is doubled before the name is wrapped in brackets.
            Assert.Equal("[a]]b]", "a]b".QuoteIdentifier());
            Assert.Equal("o''k''", "o'k'".DoubleSingleQuotes());
        }

        [Fact]
        public void ColumnsSelectionFiltersByTableAndOptionalSchema()
        {
            // Quotes in both the table and schema names are doubled; the table literal has the N
            // prefix and the schema literal does not.
            Assert.EndsWith("INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = N'o''k' AND TABLE_SCHEMA = 's''x' ORDER BY ORDINAL_POSITION ASC", "o'k".GetColumnsSelectionStatement("s'x"));
            // Without a schema the condition is left out, which leaves two spaces before ORDER BY.
            Assert.EndsWith("WHERE TABLE_NAME = N't'  ORDER BY ORDINAL_POSITION ASC", "t".GetColumnsSelectionStatement());
        }

        [Fact]
        public void SelectStarMinusNullsMinusColumnsAndAliasesRenamedOnes()
        {
            // Excluded columns become NULL AS [name] and come first. Each map key is a source
            // column aliased to its property name, and the schema prefixes the table.
            Assert.Equal("SELECT NULL AS [Secret], [Id], [Name], [Old] AS [Alias] FROM [dbo].[T]",
                SqlExtensions.SelectStarMinus<Row>(new[] { "Secret" }, new Dictionary<string, string> { ["Old"] = "Alias" }, "dbo", "T"));
            // With nothing excluded or mapped and no schema, the settable properties are selected
            // in declaration order from the bare table name.
            Assert.Equal("SELECT [Id], [Name], [Secret], [Alias] FROM [T]",
                SqlExtensions.SelectStarMinus<Row>(new string[0], new Dictionary<string, string>(), null, "T"));
        }

        [Theory]
        [InlineData("SQL Server", typeof(SqlConnection), typeof(SqlCommand), typeof(WrappedSqlConnection))]
        [InlineData("Oracle", typeof(OracleConnection), typeof(OracleCommand), typeof(WrappedOracleConnection))]
        [InlineData("Other", typeof(OdbcConnection), typeof(OdbcCommand), typeof(WrappedODBCConnection))]
        public void ConnectionCommandAndWrapperFollowTheDbType(string dbType, Type connectionType, Type commandType, Type wrapperType)
        {
            // Any type name other than the two known ones gives an ODBC connection.
            using (var connection = SqlExtensions.ConnectionForDatabase(dbType, "Data Source=db"))
            {
                var command = SqlExtensions.CommandForConnection("select 1", connection);
                var wrapped = (WrappedGenericDBConnection)SqlExtensions.GetWrappedConnection(connection);

                Assert.Equal((connectionType, commandType, wrapperType), (connection.GetType(), command.GetType(), wrapped.GetType()));
                // The command is bound to the connection, and the wrapper holds that same
                // instance.
                Assert.Equal((connection, connection, "select 1"), (command.Connection, wrapped.WrappedConnection, command.CommandText));
            }
        }

        [Fact]
        public void UnknownConnectionTypesAreRefused()
        {
            // An IDbConnection of none of the supported types is refused with
            // ArgumentOutOfRangeException by both helpers.
            var connection = DispatchProxy.Create<IDbConnection, AnyConnection>();

            Assert.Throws<ArgumentOutOfRangeException>(() => SqlExtensions.CommandForConnection("x", connection));
            Assert.Throws<ArgumentOutOfRangeException>(() => SqlExtensions.GetWrappedConnection(connection));
        }
    }
}
