/*
 * ODBC implementation of the generic wrapped connection. It supplies an OdbcDataAdapter, an
 * OdbcCommandBuilder and OdbcCommand objects, all tied to the same OdbcConnection the base class
 * wraps, and reports that connection's Database as the current database. Commands are built with
 * the base's AmbientTransaction, so each one joins an open transaction. A null connection is
 * rejected.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;

namespace Shared.Sql.Connection
{
    public class WrappedODBCConnection : WrappedGenericDBConnection
    {
        /// <summary>
        /// Kept as OdbcConnection so ODBC objects can be built without casting the base's
        /// DbConnection.
        /// </summary>
        private readonly OdbcConnection _connection;
        public WrappedODBCConnection(OdbcConnection connection)
            : base(connection)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        protected override DbDataAdapter AdapterForCommand(IDbCommand command)
        {
            return new OdbcDataAdapter(command as OdbcCommand);
        }

        protected override DbCommandBuilder GetCommandBuilder()
        {
            // The adapter's connection tells the builder the driver's quote character.
            return new OdbcCommandBuilder(new OdbcDataAdapter(new OdbcCommand(null, _connection)));
        }

        protected override DbCommand GetCommandForSql(string sql)
        {
            // AmbientTransaction is null when none is open, so the command then runs outside any
            // transaction.
            return new OdbcCommand(sql, _connection, AmbientTransaction as OdbcTransaction);
        }

        protected override string GetCurrentDatabase()
        {
            return _connection.Database;
        }
    }
}
