/*
 * Opens a SQL connection set to read uncommitted, puts it back to read committed on disposal, and
 * refuses to start new transactions through it.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Shared.Sql.Connection
{
	public class IsolatedReadUncommittedSqlConnection : WrappedSqlConnection
	{
		/// <summary>
		/// Only the connection string is reused, so a separate connection is opened and the passed
		/// one is left untouched.
		/// </summary>
		public IsolatedReadUncommittedSqlConnection(SqlConnection dbConnection) : this(dbConnection.ConnectionString)
		{
		}

		public IsolatedReadUncommittedSqlConnection(string connectionString) : base(new SqlConnection(connectionString))
		{
			WrappedConnection.Open();
			EnforceIsolationLevelOnWrappedConnection(IsolationLevel.ReadUncommitted);
		}

		public override void Dispose()
		{
			// The level stays on the session, so it is reset before the base disposes the
			// connection to keep read uncommitted from outliving this wrapper.
			EnforceIsolationLevelOnWrappedConnection(IsolationLevel.ReadCommitted);
			base.Dispose();
		}

		public override void StartNewTransaction()
		{
			// Always throws, so no transaction can be started on this connection.
			throw new InvalidOperationException(
				"New transaction cannot be started when using IsolatedReadUncommittedSqlConnection.");
		}

		private void EnforceIsolationLevelOnWrappedConnection(IsolationLevel isolationLevel)
		{
			using (var transaction = WrappedConnection.BeginTransaction(isolationLevel))
				transaction.Commit();
		}
	}
}
