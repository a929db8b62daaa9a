/*
 * Turns one list placeholder in a SQL string into numbered SqlParameters, one per value, and
 * rewrites the SQL to name them all.
 */
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using Shared.CQS;

namespace Shared.Sql.DbParameters
{
	public class ExpandDbParameterListForSqlQueryHandler<T> : IQueryHandler<ExpandDbParameterListForSqlQuery<T>, ExpandDbParameterListForSqlResponse>
	{
		public ExpandDbParameterListForSqlResponse Handle(ExpandDbParameterListForSqlQuery<T> query)
		{
			var parameters = query.Values.Select((value, i) => (DbParameter)new SqlParameter($"@{query.PlaceholderName}{i}", value)).ToArray();
			var list = string.Join(", ", parameters.Select(p => p.ParameterName));

			return new ExpandDbParameterListForSqlResponse
			{
				Parameters = parameters,
				Sql = Regex.Replace(query.InitialSql, "@" + Regex.Escape(query.PlaceholderName) + @"(?!\w)", _ => list)
			};
		}
	}
}
