/*
 * Checks that ConnectionStringTester reports a failed connection as a result with Passed false and
 * the SqlException attached, rather than throwing.
 */
using System.Data.SqlClient;
using Shared.Sql.Connection;
using Xunit;

namespace Shared.Tests.Sql
{
    public class ConnectionStringTesterTests
    {
        [Fact]
        public void FailsWithTheErrorWhenTheServerDoesNotAnswer()
        {
            // Port 1 on loopback is expected to refuse, and Connect Timeout=1 keeps the attempt to
            // about one second.
            var result = new ConnectionStringTester().Handle(new ConnectionStringTesterQuery { ConnectionString = "Data Source=tcp:127.0.0.1,1;Connect Timeout=1" });

            Assert.False(result.Passed);
            Assert.IsType<SqlException>(result.Error);
        }
    }
}
