/*
 * Checks that the handler rewrites a list placeholder into one numbered SqlParameter per value.
 */
using System.Data.SqlClient;
using System.Linq;
using Shared.Sql.DbParameters;
using Xunit;

namespace Shared.Tests.Sql
{
    public class ExpandDbParameterListForSqlQueryTests
    {
        [Fact]
        public void ExpandsThePlaceholderIntoOneParameterPerValue()
        {
            var response = new ExpandDbParameterListForSqlQueryHandler<int>().Handle(new ExpandDbParameterListForSqlQuery<int>
            {
                InitialSql = "select * from t where id in (@Ids) and kind = @IdsKind",
                PlaceholderName = "Ids",
                Values = new[] { 4, 5 }
            });

            // Only the exact @Ids token is replaced: @IdsKind shares the prefix but is left alone,
            // and values 4 and 5 become @Ids0 and @Ids1 in order.
            Assert.Equal("select * from t where id in (@Ids0, @Ids1) and kind = @IdsKind", response.Sql);
            Assert.Equal(new[] { "@Ids0=4", "@Ids1=5" }, response.Parameters.Select(p => Assert.IsType<SqlParameter>(p).ParameterName + "=" + p.Value));
        }
    }
}
