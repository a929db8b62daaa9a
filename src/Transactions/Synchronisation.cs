/*
 * Takes an exclusive SQL Server application lock on a named resource inside a transaction, with
 * subclasses supplying the connection. Begin runs a fixed sequence: the subclass starts a
 * transaction, the base builds the parameters, and the subclass executes sp_getapplock. A negative
 * return code then raises DBConcurrencyException. Commit delegates to the subclass's Complete.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Shared.Transactions
{
    public abstract class Synchronisation : ISynchronisation
    {
        /// <summary>
        /// With LockOwner 'Transaction', SQL Server releases the lock when the owning transaction
        /// commits or rolls back.
        /// </summary>
        protected const string GET_APP_LOCK_SQL = "exec @ReturnCode = sp_getapplock @Resource = @ResourceName, @LockMode = 'Exclusive', @LockOwner = 'Transaction', @LockTimeout = @Timeout";

        const int MILLISECONDS_IN_FIFTEEN_SECONDS = 15000;
        /// <summary>
        /// The constructor rejects longer resource names, in line with the 255-character limit of
        /// sp_getapplock's resource argument.
        /// </summary>
        const int MAX_RESOURCE_NAME_LENGTH = 255;

        protected string ResourceName { get; }

        protected Synchronisation(string resourceName)
        {
            if (resourceName.Length > MAX_RESOURCE_NAME_LENGTH)
            {
                throw new ArgumentException($"{nameof(resourceName)} cannot exceed {MAX_RESOURCE_NAME_LENGTH} characters.");
            }

            ResourceName = resourceName;
        }

        public abstract void Complete();
        public abstract void Dispose();
        protected abstract void BeginTransaction();
        protected abstract void InvokeGetAppLock(SqlParameter resourceName, SqlParameter returnCode, SqlParameter timeout);

        public void Begin()
        {
            // The transaction must exist before the lock request, because the lock's owner is that
            // transaction.
            BeginTransaction();
            
            var resourceName = new SqlParameter
            {
                ParameterName = "@ResourceName",
                Value = ResourceName,
            };

            // An output parameter that receives sp_getapplock's return value once InvokeGetAppLock
            // has run.
            var returnCode = new SqlParameter
            {
                ParameterName = "@ReturnCode",
                SqlDbType = SqlDbType.Int,
                Direction = ParameterDirection.Output,
            };

            // Passed as @LockTimeout in milliseconds, so the procedure waits up to fifteen seconds
            // for the lock.
            var timeout = new SqlParameter
            {
                ParameterName = "@Timeout",
                Value = MILLISECONDS_IN_FIFTEEN_SECONDS,
            };

            InvokeGetAppLock(resourceName, returnCode, timeout);

            // sp_getapplock returns 0 or 1 when the lock is granted and a negative code on
            // failure, for example -1 when the fifteen seconds run out.
            if ((int)returnCode.Value < 0)
            {
                throw new DBConcurrencyException($"Could not obtain an app lock for resource {ResourceName}. Error code: {returnCode.Value}");
            }
        }

        public void Commit() => Complete();
    }
}
