/*
 * Integration tests for the ODBC-backed wrapped connection against a PostgreSQL database, skipped
 * unless an ODBC connection string is set in the environment. Each test instance gets its own
 * randomly named table, created in the constructor and dropped in Dispose, so tests never see each
 * other's rows. Rows go in through positional ? markers bound to OdbcParameter values, and queries
 * run both through IWrappedDBConnection and through extension methods on a raw DbConnection,
 * covering parameters, timeouts, row limits, scalar reads, error reporting, transactions and
 * schema helpers.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Shared.Extensions;
using Shared.Sql.Connection;
using Xunit;

namespace Shared.Tests.Sql
{
    /// <summary>
    /// Runs only where SHARED_TEST_ODBC holds an ODBC connection string to a PostgreSQL database (.ci/run sets it).
    /// </summary>
    public sealed class OdbcFactAttribute : FactAttribute
    {
        /// <summary>
        /// Setting Skip in the constructor makes xUnit report the test as skipped instead of
        /// running it when the variable is missing or empty.
        /// </summary>
        public OdbcFactAttribute()
        {
            if (string.IsNullOrEmpty(ConnectionString))
            {
                Skip = "SHARED_TEST_ODBC is not set";
            }
        }

        /// <summary>
        /// Read from the environment on each access, so the attribute and the test class see the
        /// same current value.
        /// </summary>
        public static string ConnectionString => Environment.GetEnvironmentVariable("SHARED_TEST_ODBC");
    }

    public class OdbcConnectionTests : IDisposable
    {
        /// <summary>
        /// Twelve hex characters from a new GUID give each instance its own table name, which is
        /// pasted straight into SQL text and so must stay a plain identifier.
        /// </summary>
        private readonly string table = "t_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        /// <summary>
        /// Created for every instance, even when tests are skipped; Dispose releases it on both
        /// paths.
        /// </summary>
        private readonly IWrappedDBConnection connection = Wrapped();

        public OdbcConnectionTests()
        {
            // The table is only created when a connection string exists, and the same check in
            // Dispose keeps create and drop paired.
            if (OdbcFactAttribute.ConnectionString != null)
            {
                connection.ExecuteSqlCommand($"create table {table} (id integer, name varchar(20), flag boolean)");
            }
        }

        public void Dispose()
        {
            if (OdbcFactAttribute.ConnectionString != null)
            {
                // The drop runs on this connection, so it must come before the connection is
                // disposed.
                connection.DropTable(table, "public");
            }
            connection.Dispose();
        }

        /// <summary>
        /// The provider name selects the ODBC connection type, as the first test asserts.
        /// </summary>
        private static DbConnection Raw() => SqlExtensions.ConnectionForDatabase("PostgreSQL", OdbcFactAttribute.ConnectionString);

        private static IWrappedDBConnection Wrapped() => SqlExtensions.GetWrappedConnection(Raw());

        /// <summary>
        /// ODBC binds ? markers by position, so parameters are unnamed and must be passed in the
        /// order of the markers.
        /// </summary>
        private static DbParameter P(object value) => new OdbcParameter { Value = value };

        private void Insert(IWrappedDBConnection on, int id, string name, bool flag)
            => on.ExecuteSqlCommand($"insert into {table} (id, name, flag) values (?, ?, ?)", P(id), P(name), P(flag));

        /// <summary>
        /// Ids run from 1 to count with names n1, n2 and so on, and flag true on even ids; for
        /// example id 2 has flag true and id 3 false, which later asserts rely on.
        /// </summary>
        private void InsertRows(int count)
        {
            for (var i = 1; i <= count; i++)
            {
                Insert(connection, i, "n" + i, i % 2 == 0);
            }
        }

        [OdbcFact]
        public void ConnectionForDatabaseGivesAWrappedOdbcConnection()
        {
            using (var raw = Raw())
            {
                Assert.IsType<OdbcConnection>(raw);
                Assert.IsType<WrappedODBCConnection>(SqlExtensions.GetWrappedConnection(raw));
            }
        }

        [OdbcFact]
        public void DataTableTakesParametersAndATimeout()
        {
            InsertRows(3);

            // The null stands for no timeout, so the parameter can follow.
            var byParameter = connection.DataTable($"select name from {table} where id = ?", null, P(2));
            var withTimeout = connection.DataTable($"select id from {table} order by id", TimeSpan.FromSeconds(5));
            DataTable throughExtension;
            using (var raw = Raw())
            {
                // The DataTable is filled before the using block disposes the raw connection, and
                // stays usable afterwards.
                throughExtension = raw.DataTable($"select id, name from {table} where id > ?", P(1));
            }

            Assert.Equal("n2", Assert.Single(byParameter.AsEnumerable())["name"]);
            Assert.Equal(3, withTimeout.Rows.Count);
            Assert.Equal(2, throughExtension.Rows.Count);
        }

        [OdbcFact]
        public void RowLimitedDataTableStopsAtMaxRows()
        {
            InsertRows(5);

            // With 5 rows and a cap of 2, only ids 1 and 2 come back; the trailing null leaves the
            // timeout unset.
            var limited = connection.RowLimitedDataTable($"select id from {table} order by id", 2, null);
            DataTable throughExtension;
            using (var raw = Raw())
            {
                // All five rows match id > 0, yet three come back, so the extension path applies
                // its row limit too.
                throughExtension = raw.RowLimitedDataTable($"select id from {table} where id > ?", 10, 3, P(0));
            }

            Assert.Equal(new[] { 1, 2 }, limited.AsEnumerable().Select(r => Convert.ToInt32(r[0])));
            Assert.Equal(3, throughExtension.Rows.Count);
        }

        [OdbcFact]
        public void ScalarQueriesReadTheInsertedRows()
        {
            InsertRows(3);
            // Row 4 has a null name, used below to show String returns null for a database NULL.
            connection.ExecuteSqlCommand($"insert into {table} (id) values (4)");

            Assert.Equal("n1", connection.String($"select name from {table} where id = ?", P(1)));
            Assert.Null(connection.String($"select name from {table} where id = 4"));
            Assert.Equal("n3", connection.SingleStringValue($"select name from {table} where id = 3"));
            // count(*) includes the null-name row, giving 4.
            Assert.Equal(4, connection.Integer($"select count(*) from {table}"));
            // By the InsertRows rule, id 2 is even so its flag is true, and id 3 is odd so false.
            Assert.True(connection.Boolean($"select flag from {table} where id = ?", P(2)));
            Assert.False(connection.Boolean($"select flag from {table} where id = 3", TimeSpan.FromSeconds(5)));
            Assert.Equal(new[] { 1, 2, 3, 4 }, connection.IntList($"select id from {table} order by id"));
        }

        [OdbcFact]
        public void ATimeoutUnderOneSecondStillEndsTheCommand()
        {
            var clock = Stopwatch.StartNew();

            // pg_sleep(4) would run four seconds; ADO.NET CommandTimeout counts whole seconds and
            // treats 0 as no limit, so the three-second bound checks that 300 ms still ends the
            // command.
            Assert.Throws<Exception>(() => connection.ExecuteSqlCommand("select pg_sleep(4)", CancellationToken.None, TimeSpan.FromMilliseconds(300)));
            Assert.InRange(clock.Elapsed, TimeSpan.Zero, TimeSpan.FromSeconds(3));
        }

        [OdbcFact]
        public void AFailingStatementReportsTheSqlAndTheDriversError()
        {
            var sql = $"insert into {table} (no_such_column) values (1)";

            // The wrapper throws a plain Exception whose message carries the SQL text and whose
            // inner exception is the driver's OdbcException.
            var exception = Assert.Throws<Exception>(() => connection.ExecuteSqlCommand(sql));

            Assert.Contains(sql, exception.Message);
            Assert.IsType<OdbcException>(exception.InnerException);
        }

        [OdbcFact]
        public void ACommittedTransactionIsSeenByAnotherConnectionAndAnUncommittedOneRollsBack()
        {
            connection.StartNewTransaction();
            Insert(connection, 1, "kept", true);
            // shouldCloseConnection false keeps the connection open for later use and for Dispose.
            connection.CommitTransaction(shouldCloseConnection: false);

            // This connection inserts inside a transaction and is disposed without committing, so
            // its row must not survive.
            using (var other = Wrapped())
            {
                other.StartNewTransaction();
                Insert(other, 2, "dropped", false);
            }

            // A fresh third connection sees only the committed row 1.
            using (var second = Wrapped())
            {
                Assert.Equal(new[] { 1 }, second.IntList($"select id from {table}"));
            }
        }

        [OdbcFact]
        public void GetColumnNamesListsColumnsInOrderAndDropTableRemovesTheTable()
        {
            // Columns come back in the order the constructor declared them.
            Assert.Equal(new[] { "id", "name", "flag" }, connection.GetColumnNames(table, "public"));

            connection.DropTable(table, "public");

            Assert.Empty(connection.GetColumnNames(table, "public"));
            // Dropping a table that no longer exists must not throw, which also keeps the later
            // drop in Dispose from failing.
            connection.DropTable(table, "public");
        }
    }
}
