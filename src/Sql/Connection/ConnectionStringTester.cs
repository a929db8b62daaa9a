/*
 * Checks whether a connection string works by running a trivial query on it, then returns success
 * or the caught exception in a Result instead of throwing.
 */
using Shared.Extensions;
using System;
using System.Data.SqlClient;
using Shared.CQS;

namespace Shared.Sql.Connection
{
	public class ConnectionStringTester : IQueryHandler<ConnectionStringTesterQuery, ConnectionStringTester.Result>
	{
		public Result Handle(ConnectionStringTesterQuery query)
		{
			try
			{
				using (var connection = new SqlConnection(query.ConnectionString))
				{
					// Success only needs this query to return without throwing; its value is
					// ignored.
					connection.Integer("select 1");
					return new Result
					{
						Passed = true
					};
				}
			}
			catch (Exception ex)
			{
				// A malformed string fails in the SqlConnection constructor and lands here too, so
				// callers must read Error rather than expect exceptions.
				return new Result
				{
					Error = ex,
					Passed = false
				};
			}
		}

		public class Result
		{
			public bool Passed { get; set; }
			public Exception Error { get; set; }
		}
	}

	public class ConnectionStringTesterQuery : IQuery<ConnectionStringTester.Result>
	{
		public string ConnectionString { get; set; }
	}
}
