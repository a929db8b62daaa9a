/*
 * Implements Synchronisation on its own connection from the bound connection factory. Begin opens
 * a connection and transaction and then takes the app lock through it. Complete commits, and
 * Dispose releases the connection. Each instance supports a single transaction.
 */
using System;
using System.Data.SqlClient;
using Shared.Sql.Connection;

namespace Shared.Transactions
{
    public class IndependentSynchronisation : Synchronisation
    {
        /// <summary>
        /// Null until BeginTransaction runs; while it is null, Complete and Dispose do nothing.
        /// </summary>
        IWrappedDBConnection _dbConnection;

        public IndependentSynchronisation(IBoundSqlConnectionFactory boundSqlConnectionFactory, string resourceName)
            : base(resourceName)
        {
            BoundSqlConnectionFactory = boundSqlConnectionFactory;
        }

        IBoundSqlConnectionFactory BoundSqlConnectionFactory { get; }

        public override void Complete()
        {
            // Commits with shouldCloseConnection set to false; the connection is released in
            // Dispose.
            _dbConnection?.CommitTransaction(shouldCloseConnection: false);
        }

        public override void Dispose()
        {
            _dbConnection?.Dispose();
        }

        protected override void BeginTransaction()
        {
            // A second Begin on the same instance throws instead of replacing the open connection.
            if (_dbConnection != null)
            {
                throw new InvalidOperationException("Cannot begin transaction more than once within the same synchronisation.");
            }

            _dbConnection = BoundSqlConnectionFactory.CreateSqlConnection();
            _dbConnection.StartNewTransaction();
        }

        protected override void InvokeGetAppLock(SqlParameter resourceName, SqlParameter returnCode, SqlParameter timeout)
        {
            // Runs inside the transaction started in BeginTransaction, which Begin always calls
            // first, so the lock belongs to that transaction.
            _dbConnection.ExecuteSqlCommand(GET_APP_LOCK_SQL, resourceName, returnCode, timeout);
        }
    }
}
