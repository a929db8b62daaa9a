/*
 * Checks that AlterConnectionString passes null through and rewrites keyword aliases into
 * canonical keywords in a fixed order: server becomes Data Source, database becomes Initial
 * Catalog, and Trusted_Connection=yes becomes Integrated Security=True.
 */
using Xunit;

namespace Shared.Tests.Sql
{
    public class SqlTests
    {
        [Fact]
        public void AlterConnectionStringNormalisesAndKeepsNull()
        {
            Assert.Null(Shared.Sql.Sql.AlterConnectionString(null));
            Assert.Equal("Data Source=db1;Initial Catalog=CRM;Integrated Security=True",
                Shared.Sql.Sql.AlterConnectionString("server = db1; database=CRM;Trusted_Connection=yes"));
        }
    }
}
