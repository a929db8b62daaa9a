/*
 * Supplies the Oracle-specific adapter, command builder, command and database name that the
 * WrappedGenericDBConnection base uses to run its shared query logic.
 */
using System;
using System.Data;
using System.Data.Common;
using Oracle.ManagedDataAccess.Client;


namespace Shared.Sql.Connection
{
    public class WrappedOracleConnection : WrappedGenericDBConnection
    {
        private readonly OracleConnection _connection;
        public WrappedOracleConnection(OracleConnection connection)
            : base(connection)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        protected override DbDataAdapter AdapterForCommand(IDbCommand command)
        {
            // A command that is not an OracleCommand becomes null here.
            return new OracleDataAdapter(command as OracleCommand);
        }

        protected override DbCommandBuilder GetCommandBuilder()
        {
            return new OracleCommandBuilder();
        }

        protected override DbCommand GetCommandForSql(string sql)
        {
            // Commands are bound to the connection only, with no transaction attached.
            return new OracleCommand(sql, _connection);
        }

        protected override string GetCurrentDatabase()
        {
            return _connection.Database;
        }
    }
}
