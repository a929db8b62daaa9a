/*
 * Opens a SQL connection and sets its isolation level to read committed before the
 * WrappedSqlConnection base uses it.
 */
using System.Data;
using System.Data.SqlClient;

namespace Shared.Sql.Connection
{
	public class IsolatedReadCommittedSqlConnection : WrappedSqlConnection
	{
		public IsolatedReadCommittedSqlConnection(string connectionString) :
			base(new SqlConnection(connectionString))
		{
			// The connection must be open before BeginTransaction can be called.
			WrappedConnection.Open();
			EnforceIsolationLevelOnWrappedConnection(IsolationLevel.ReadCommitted);
		}

		private void EnforceIsolationLevelOnWrappedConnection(IsolationLevel isolationLevel)
		{
			// Beginning and then committing an empty transaction leaves the chosen isolation level
			// set on the session for later statements.
			using (var transaction = WrappedConnection.BeginTransaction(isolationLevel))
				transaction.Commit();
		}
	}
}
