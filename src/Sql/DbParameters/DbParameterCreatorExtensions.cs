using System.Collections.Generic;
using System.Data.Common;

namespace Shared.Sql.DbParameters
{
	public class ExpandDbParameterListForSqlQuery<T> : CQS.IQuery<ExpandDbParameterListForSqlResponse>
	{
		public string InitialSql { get; set; }

		/// <summary>
		///     The placeholder string for the parameter, without the SQL-predetermined '@' symbol.
		/// </summary>
		public string PlaceholderName { get; set; }

		public IReadOnlyList<T> Values { get; set; }
	}

	public class ExpandDbParameterListForSqlResponse
	{
		public DbParameter[] Parameters { get; set; }
		public string Sql { get; set; }
	}
}
