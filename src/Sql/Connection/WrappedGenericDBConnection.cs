/*
 * The provider-neutral half of a wrapped connection. Every query opens the connection when it is
 * closed, builds its command through the provider's GetCommandForSql (which enlists it in the
 * ambient transaction), applies the timeout, adds the caller's own parameter objects, and reports
 * a failure with the SQL in the message and the provider's exception inside.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Shared.Extensions;

namespace Shared.Sql.Connection
{
    /// <summary>
    /// Subclasses supply four provider pieces: an adapter for a command, a command builder used
    /// only to quote identifiers, commands tied to the connection and the ambient transaction, and
    /// the current database name.
    /// </summary>
    public abstract class WrappedGenericDBConnection : IWrappedDBConnection
    {
        protected WrappedGenericDBConnection(DbConnection connection)
        {
            WrappedConnection = connection;
        }

        /// <summary>
        /// Set by StartNewTransaction and cleared by CommitTransaction and Dispose.
        /// GetCommandForSql implementations read it so that new commands join the transaction.
        /// </summary>
        public DbTransaction AmbientTransaction { get; private set; }

        public DbConnection WrappedConnection { get; }

        protected abstract DbDataAdapter AdapterForCommand(IDbCommand command);

        protected abstract DbCommandBuilder GetCommandBuilder();

        protected abstract DbCommand GetCommandForSql(string sql);

        protected abstract string GetCurrentDatabase();

        /// <summary>
        /// Only a Closed connection is opened, so further calls on an open connection do nothing.
        /// </summary>
        public void Open()
        {
            if (WrappedConnection.State == ConnectionState.Closed)
            {
                WrappedConnection.Open();
            }
        }

        public DataTable DataTable(string sql, TimeSpan? timeout = null, params DbParameter[] parameters)
            => RowLimitedDataTable(sql, 0, timeout, parameters);

        /// <summary>
        ///     Returns at most maxRows rows of the query; 0 returns them all.
        /// </summary>
        public DataTable RowLimitedDataTable(string sql, int maxRows, TimeSpan? timeout, params DbParameter[] parameters)
        {
            return Execute(sql, timeout, CancellationToken.None, parameters, command =>
            {
                var dataTable = new DataTable();
                // A new adapter is made per call and disposed after the fill. BeginLoadData and
                // EndLoadData suspend notifications, index maintenance and constraint checks while
                // the rows load.
                using (var adapter = AdapterForCommand(command))
                {
                    dataTable.BeginLoadData();
                    // Fill starts at record 0, so with maxRows 100 and a 250-row result only the
                    // first 100 rows are loaded.
                    adapter.Fill(0, maxRows, dataTable);
                    dataTable.EndLoadData();
                }
                return dataTable;
            });
        }

        public bool Boolean(string sql, params DbParameter[] parameters) => Boolean(sql, null, parameters);

        /// <summary>
        /// '1' gives true and '0' gives false. An int 1 or the string 'True' goes to
        /// Convert.ToBoolean and gives true. No row gives null and so false, while a NULL value
        /// arrives as DBNull, on which Convert throws InvalidCastException.
        /// </summary>
        public bool Boolean(string sql, TimeSpan? timeout, params DbParameter[] parameters)
            => ToBoolean(Execute(sql, timeout, CancellationToken.None, parameters, command => command.ExecuteScalar()));

        /// <summary>
        /// No row (null) converts to 0. DBNull throws InvalidCastException, and a value beyond the
        /// int range throws OverflowException. DatabaseExists relies on this for its count.
        /// </summary>
        public int Integer(string sql, params DbParameter[] parameters)
            => Convert.ToInt32(Execute(sql, null, CancellationToken.None, parameters, command => command.ExecuteScalar()));

        /// <summary>
        /// Loads the whole result first, then converts the first column of each row; a NULL there
        /// throws.
        /// </summary>
        public List<int> IntList(string sql, params DbParameter[] parameters)
            => DataTable(sql, null, parameters).AsEnumerable().Select(row => Convert.ToInt32(row[0])).ToList();

        /// <summary>
        ///     Returns the first column of the first row as a string; null when there is no row or the value is NULL.
        /// </summary>
        public string String(string sql, params DbParameter[] parameters)
        {
            var value = Execute(sql, null, CancellationToken.None, parameters, command => command.ExecuteScalar());
            // Other values use ToString, so a decimal 1.5 prints with the current culture's
            // separator, such as '1,5'.
            return value == null || value == DBNull.Value ? null : value.ToString();
        }

        /// <summary>
        ///     Reads the string in the first column of the first row.
        /// </summary>
        public string SingleStringValue(string sql, params DbParameter[] parameters)
        {
            return Execute(sql, null, CancellationToken.None, parameters, command =>
            {
                using (var reader = command.ExecuteReader())
                {
                    // With no row, or a NULL or non-string value in the first column, GetString
                    // throws, and Execute rethrows that wrapped with the SQL.
                    reader.Read();
                    return reader.GetString(0);
                }
            });
        }

        public void ExecuteSqlCommand(string sql, params DbParameter[] parameters)
            => ExecuteSqlCommand(sql, CancellationToken.None, null, parameters);

        /// <summary>
        /// The affected-row count from ExecuteNonQuery is dropped.
        /// </summary>
        public void ExecuteSqlCommand(string sql, CancellationToken token, TimeSpan? timeout, params DbParameter[] parameters)
            => Execute(sql, timeout, token, parameters, command => command.ExecuteNonQuery());

        public virtual void StartNewTransaction()
        {
            // BeginTransaction needs an open connection.
            Open();
            AmbientTransaction = WrappedConnection.BeginTransaction();
        }

        public void CommitTransaction(bool shouldCloseConnection)
        {
            // Without a transaction this only closes, if asked. If Commit throws, the transaction
            // stays set and the exception propagates.
            AmbientTransaction?.Commit();
            AmbientTransaction?.Dispose();
            AmbientTransaction = null;

            if (shouldCloseConnection)
            {
                WrappedConnection.Close();
            }
        }

        public void ChangeDatabaseAndOpen(string databaseName)
        {
            // ChangeDatabase needs an open connection.
            Open();
            WrappedConnection.ChangeDatabase(databaseName);
        }

        /// <summary>
        /// Counts rows in SQL Server's sys.databases view. The name travels as a provider-built
        /// parameter, not as SQL text.
        /// </summary>
        public bool DatabaseExists(string databaseName)
            => Integer("select count(*) from sys.databases where name = @name", Parameter("@name", databaseName)) > 0;

        public void DatabaseDrop(string databaseName, bool closeExistingConnections)
        {
            Open();
            // A connection cannot drop the database it is using, so it switches to master first.
            // The name match ignores case.
            if (string.Equals(GetCurrentDatabase(), databaseName, StringComparison.OrdinalIgnoreCase))
            {
                WrappedConnection.ChangeDatabase("master");
            }

            // Identifiers cannot be parameters, so the provider's command builder quotes the name
            // before it goes into the SQL.
            var quotedDatabase = QuoteIdentifier(databaseName);
            if (closeExistingConnections)
            {
                // SINGLE_USER WITH ROLLBACK IMMEDIATE rolls back and disconnects other sessions so
                // they cannot block the DROP.
                ExecuteSqlCommand("ALTER DATABASE " + quotedDatabase + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE");
            }
            ExecuteSqlCommand("DROP DATABASE " + quotedDatabase);
        }

        /// <summary>
        ///     Drops the table if it exists.
        /// </summary>
        public void DropTable(string tableName, string schema)
        {
            // A missing table lists no columns, so nothing is dropped and no error is raised.
            if (GetColumnNames(tableName, schema).Any())
            {
                ExecuteSqlCommand("DROP TABLE " + QuoteIdentifier(schema) + "." + QuoteIdentifier(tableName));
            }
        }

        /// <summary>
        ///     Lists the table's columns in their order.
        /// </summary>
        public List<string> GetColumnNames(string tableName, string schema)
            => DataTable(tableName.GetColumnsSelectionStatement(schema)).AsEnumerable().Select(row => row[0].ToString()).ToList();

        public virtual void Dispose()
        {
            AmbientTransaction?.Dispose();
            AmbientTransaction = null;
            WrappedConnection.Dispose();
        }

        // ODBC drivers may hand a boolean over as the character '1' or '0'.
        private static bool ToBoolean(object value)
            => value is string text && (text == "1" || text == "0") ? text == "1" : Convert.ToBoolean(value);

        private string QuoteIdentifier(string identifier)
        {
            using (var commandBuilder = GetCommandBuilder())
            {
                return commandBuilder.QuoteIdentifier(identifier);
            }
        }

        private DbParameter Parameter(string name, object value)
        {
            // A throwaway command exists only to create a provider-typed parameter. The parameter
            // outlives the disposed command and is attached later by Execute.
            using (var command = GetCommandForSql(null))
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = name;
                parameter.Value = value;
                return parameter;
            }
        }

        private T Execute<T>(string sql, TimeSpan? timeout, CancellationToken token, DbParameter[] parameters, Func<DbCommand, T> execute, [CallerMemberName] string caller = null)
        {
            Open();

            using (var command = GetCommandForSql(sql))
            {
                if (timeout.HasValue)
                {
                    // Rounds up to whole seconds: 1.2 s becomes 2 and 0.3 s becomes 1.
                    // TimeSpan.Zero becomes 0, which ADO.NET treats as no limit; null keeps the
                    // provider's default.
                    command.CommandTimeout = (int)Math.Ceiling(timeout.Value.TotalSeconds);
                }

                if (parameters != null)
                {
                    // Null entries in the array are skipped.
                    foreach (var parameter in parameters.Where(p => p != null))
                    {
                        command.Parameters.Add(parameter);
                    }
                }

                try
                {
                    // CancellationToken.None skips this. Otherwise an already cancelled token
                    // throws here, and cancelling during execution calls command.Cancel. Both
                    // exceptions reach the catch below and are wrapped.
                    if (token != CancellationToken.None)
                    {
                        token.ThrowIfCancellationRequested();
                        using (token.Register(command.Cancel))
                        {
                            return execute(command);
                        }
                    }

                    return execute(command);
                }
                catch (Exception x)
                {
                    // caller is the member that called Execute, so DataTable reports as, for
                    // example, 'WrappedODBCConnection.RowLimitedDataTable(): select 1'. Parameter
                    // values are not included.
                    throw new Exception(GetType().Name + "." + caller + "(): " + sql, x);
                }
                finally
                {
                    // The caller's parameters may be passed to another command afterwards.
                    command.Parameters.Clear();
                }
            }
        }
    }
}
