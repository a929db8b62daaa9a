using Newtonsoft.Json;
using Shared.Sql;
using Shared.Sql.Connection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;

using Connection = Shared.Sql.Connection.IWrappedDBConnection;
using Oracle.ManagedDataAccess.Client;
using Shared.Sql.DTOs;

namespace Shared.Extensions
{
    public static class SqlExtensions
    {
        private static string JoinColumns(IEnumerable<string> columns) => string.Join(", ", columns);

        #region Throwaway

        /// <summary>
        ///     Execute a script seperated by the presence of GO, avoids SMO requirement.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="script"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="timeout"></param>
        /// <param name="sqlParameters"></param>
        public static void Script(this SqlConnection sqlConnection,
            string script,
            CancellationToken cancellationToken,
            int timeout = 300,
            params SqlParameter[] sqlParameters)
        {
            foreach (string cmd in Regex.Split(script, @"\n\s*GO\s*(\n|$)", RegexOptions.IgnoreCase))
            {
                // Ignore empty lines and lines with just GO
                if (string.IsNullOrWhiteSpace(cmd) || string.Equals(cmd, "go", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                sqlConnection.Run(cmd, timeout, cancellationToken, sqlParameters);
            }
        }

        /// <summary>
        ///     Execute a script seperated by the presence of GO, avoids SMO requirement.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="script"></param>
        /// <param name="timeout"></param>
        /// <param name="sqlParameters"></param>
        public static void Script(this SqlConnection sqlConnection,
            string script,
            int timeout = 300,
            params SqlParameter[] sqlParameters)
            => sqlConnection.Script(script, CancellationToken.None, timeout, sqlParameters);

        /// <summary>
        ///     Checks if the update to the Sql / Table can be executed, but does not execute the statement.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="sql">The script / table.</param>
        /// <param name="sqlParameters">The SQL parameters.</param>
        /// <returns></returns>
        public static bool ValidateQuery(this SqlConnection sqlConnection, string sql, params SqlParameter[] sqlParameters)
        {
            if (sqlConnection.State == ConnectionState.Closed)
            {
                sqlConnection.Open();
            }

            // NOEXEC will make it so the following SQL isn't executed.
            using (var command = new SqlCommand(" SET NOEXEC ON; " + sql + " SET NOEXEC OFF; ", sqlConnection))
            {
                if (sqlParameters != null)
                {
                    foreach (var param in sqlParameters)
                    {
                        if (param != null)
                        {
                            command.Parameters.Add(param);
                        }
                    }
                }

                try
                {
                    command.ExecuteNonQuery();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        ///     Creates the table.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="schema">The schema.</param>
        public static void CreateTable(this SqlConnection sqlConnection, string tableName, List<(string Name, string Type)> columns, string schema = "dbo")
        {
            CreateTable(sqlConnection, tableName, columns.ToDictionary(t => t.Name, t => t.Type), schema);
        }

        /// <summary>
        ///     Creates the table.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="schema">The schema.</param>
        public static void CreateTable(this SqlConnection sqlConnection, string tableName, Dictionary<string, string> columns, string schema = "dbo")
        {
            string content;
            string quotedSchema;
            string quotedTableName;

            using (var commandBuilder = new SqlCommandBuilder())
            {
                content = string.Join(",", columns.Select(x => commandBuilder.QuoteIdentifier(x.Key) + " " + x.Value));
                quotedSchema = commandBuilder.QuoteIdentifier(schema);
                quotedTableName = commandBuilder.QuoteIdentifier(tableName);
            }

            sqlConnection.Run("CREATE TABLE " + quotedSchema + "." + quotedTableName + " (" + content + ")");
        }

        /// <summary>
        ///     Adds the columns that the table does not have yet.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="schema">The schema.</param>
        public static void AddColumnsToTable(this SqlConnection sqlConnection, string tableName, List<(string Name, string Type)> columns, string schema = "dbo")
        {
            AddColumnsToTable(sqlConnection, tableName, columns.ToDictionary(t => t.Name, t => t.Type), schema);
        }

        /// <summary>
        ///     Adds the columns that the table does not have yet.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="schema">The schema.</param>
        public static void AddColumnsToTable(this SqlConnection sqlConnection, string tableName, Dictionary<string, string> columns, string schema = "dbo")
        {
            string quotedSchema;
            string quotedTableName;

            using (var commandBuilder = new SqlCommandBuilder())
            {
                quotedSchema = commandBuilder.QuoteIdentifier(schema);
                quotedTableName = commandBuilder.QuoteIdentifier(tableName);
            }


            string fullyQualifiedTableName = quotedSchema + "." + quotedTableName;
            var existingColumns = new WrappedSqlConnection(sqlConnection).GetColumnNames(tableName, schema);

            foreach (var column in columns)
            {
                if (!existingColumns.Contains(column.Key))
                {
                    sqlConnection.Run("ALTER TABLE " + fullyQualifiedTableName + " ADD " + QuoteIdentifier(column.Key) + " " + column.Value);
                }
            }
        }

        #endregion

        #region Sql

        /// <summary>
        ///     Wrap the connection in its IWrappedDBConnection and issue the query.
        /// </summary>
        /// <param name="sqlConnection">The connection.</param>
        /// <param name="sql">The sql.</param>
        /// <param name="sqlParameters">The sql parameters.</param>
        public static bool Boolean(this SqlConnection sqlConnection, string sql, params SqlParameter[] sqlParameters) => sqlConnection.Boolean(sql, null, sqlParameters);

        /// <summary>
        ///     Wrap the connection in its IWrappedDBConnection and issue the query.
        /// </summary>
        /// <param name="sqlConnection">The connection.</param>
        /// <param name="timeout">The query timeout in seconds.</param>
        /// <param name="sql">The sql.</param>
        /// <param name="sqlParameters">The sql parameters.</param>
        public static bool Boolean(this SqlConnection sqlConnection, string sql, int? timeout = null, params SqlParameter[] sqlParameters)
        {
            var typedConnection = GetWrappedConnection(sqlConnection);
            return typedConnection.Boolean(sql, GetTimeSpanForTimeout(timeout), sqlParameters);
        }

        /// <summary>
        ///     Return a command for data retrieval appropriate for the connection.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="connection"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static DbCommand CommandForConnection(string sql, IDbConnection connection)
        {
            return connection switch
            {
                SqlConnection sqlConnection => new SqlCommand(sql, sqlConnection),
                OdbcConnection odbcConnection => new OdbcCommand(sql, odbcConnection),
                OracleConnection oracleConnection => new OracleCommand(sql, oracleConnection),
                _ => throw new ArgumentOutOfRangeException($"No command implemented for connection type {connection.GetType()}")
            };
        }

        /// <summary>
        /// Return a connection appropriate for the database type.
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static DbConnection ConnectionForDatabase(string dbType, string connectionString)
        {
            switch (dbType)
            {
                case "SQL Server":
                    return new SqlConnection(connectionString);
                case "Oracle":
                    return new OracleConnection(connectionString);
                default:
                    return new OdbcConnection(connectionString);
            }
        }

        public static IWrappedDBConnection GetWrappedConnection(IDbConnection connection)
        {
            switch (connection)
            {
                case SqlConnection sqlConnection:
                    return new WrappedSqlConnection(sqlConnection);
                case OdbcConnection odbcConnection:
                    return new WrappedODBCConnection(odbcConnection);
                case OracleConnection oracleConnection:
                    return new WrappedOracleConnection(oracleConnection);
                default:
                    throw new ArgumentOutOfRangeException($"No connection wrapper implemented for connection type {connection.GetType()}");
            }
        }

        /// <summary>
        ///     Returns the DataTable resulting from issuing the parameterized query.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="sql">The SQL query.</param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static DataTable DataTable(this IDbConnection connection, string sql, params DbParameter[] parameters) => connection.DataTable(sql, null, parameters);

        /// <summary>
        ///     Returns the DataTable resulting from issuing the parameterized query.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="sql">The SQL query.</param>
        /// <param name="parameters"></param>
        /// <param name="timeout">The query timeout in seconds.</param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static DataTable DataTable(this IDbConnection connection, string sql, int? timeout, params DbParameter[] parameters)
        {
            var typedConnection = GetWrappedConnection(connection);
            return typedConnection.DataTable(sql, GetTimeSpanForTimeout(timeout), parameters);
        }

        /// <summary>
        ///     Returns the date in the first column of the first row of the parameterized query, null if it is NULL.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static DateTime? DateTime(this SqlConnection sqlConnection, string sql, params SqlParameter[] sqlParameters)
        {
            var value = sqlConnection.DataTable(sql, sqlParameters).Rows[0][0];
            return value == DBNull.Value ? null : (DateTime?)value;
        }

        /// <summary>
        ///     Returns the date in the first column of the first row of the query, null if it is NULL.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static DateTime? DateTime(this SqlConnection sqlConnection, string sql)
        {
            var value = sqlConnection.DataTable(sql).Rows[0][0];
            if (value != DBNull.Value)
            {
                return (DateTime?)value;
            }

            return null;
        }

        /// <summary>
        ///     Issues a parameterized query and returns the decimal result.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static decimal Decimal(this SqlConnection sqlConnection, string sql, params SqlParameter[] sqlParameters) => (decimal)sqlConnection.DataTable(sql, sqlParameters).Rows[0][0];

        /// <summary>
        ///     Issues a query and returns the decimal result.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static decimal Decimal(this SqlConnection sqlConnection, string sql) => (decimal)sqlConnection.DataTable(sql).Rows[0][0];

        /// <summary>
        ///     Returns the first row of the query as column name / value pairs, empty if no rows returned.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static Dictionary<string, object> Dictionary(this SqlConnection sqlConnection, string sql, params SqlParameter[] sqlParameters)
        {
            var result = new Dictionary<string, object>();
            var dt = sqlConnection.DataTable(sql, sqlParameters);
            if (dt.Rows.Count == 0)
            {
                return result;
            }

            foreach (DataColumn column in dt.Columns)
            {
                result.Add(column.ColumnName, dt.Rows[0][column]);
            }

            return result;
        }

        /// <summary>
        ///     Issues a parameterized query and returns the double result.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static double Double(this SqlConnection sqlConnection, string sql, params SqlParameter[] sqlParameters) => (double)sqlConnection.DataTable(sql, sqlParameters).Rows[0][0];

        /// <summary>
        ///     Issues a query and returns the double result.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static double Double(this SqlConnection sqlConnection, string sql) => (double)sqlConnection.DataTable(sql).Rows[0][0];

        /// <summary>
        ///     Escape single quote symbol by an extra single quote
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static string DoubleSingleQuotes(this string tableName)
        {
            return tableName.Replace("'", "''");
        }

        /// <summary>
        ///     Drops the table if exists.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="schema">The schema.</param>
        public static void DropTable(this SqlConnection sqlConnection, string tableName, string schema = "dbo")
        {
            var connection = GetWrappedConnection(sqlConnection);
            connection.DropTable(tableName, schema);
        }

        /// <summary>
        ///     Drops the view if exists.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="viewName">Name of the view.</param>
        /// <param name="schema">The schema.</param>
        public static void DropView(this SqlConnection sqlConnection, string viewName, string schema = "dbo")
        {
            if (viewName.StartsWith("#", StringComparison.InvariantCultureIgnoreCase) || viewName.StartsWith("[#", StringComparison.InvariantCultureIgnoreCase))
            {
                viewName = "tempdb.." + QuoteIdentifier(viewName);
            }
            else
            {
                viewName = QuoteIdentifier(schema) + "." + QuoteIdentifier(viewName);
            }

            sqlConnection.Run(@"IF OBJECT_ID('" + DoubleSingleQuotes(viewName) + @"') IS NOT NULL DROP VIEW " + viewName);
        }

        /// <summary>
        ///     Evaluates the given query as a SQL statement and returns the first column of the first row.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="sql">The Sql to run.</param>
        /// <param name="timeout">Seconds to add to timeout.</param>
        /// <param name="token">The token.</param>
        /// <param name="transaction">Sql Server Transaction to enlist in.</param>
        /// <param name="sqlParameters">The SQL parameters.</param>
        /// <returns></returns>
        public static object ExecuteScalar(this SqlConnection sqlConnection, string sql, int timeout, CancellationToken token, SqlTransaction transaction = null, params SqlParameter[] sqlParameters)
        {
            if (sqlConnection.State == ConnectionState.Closed)
            {
                sqlConnection.Open();
            }

            using (var command = new SqlCommand(sql, sqlConnection))
            {
                if (transaction != null)
                {
                    command.Transaction = transaction;
                }

                command.CommandTimeout = timeout;

                foreach (var parameter in sqlParameters)
                {
                    command.Parameters.Add(parameter);
                }

                try
                {
                    if (token != CancellationToken.None)
                    {
                        token.ThrowIfCancellationRequested();
                        using (token.Register(command.Cancel))
                        {
                            return command.ExecuteScalar();
                        }
                    }

                    return command.ExecuteScalar();
                }
                catch (Exception x)
                {
                    throw new Exception("SqlExtensions.Run(): " + sql, x);
                }
            }
        }

        public static string GetColumnsSelectionStatement(this string tableName, string schemaName = null)
        {
            string strSchema = (schemaName != null ? "AND TABLE_SCHEMA = '" + DoubleSingleQuotes(schemaName) + "'" : "");
            return "SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE, IS_NULLABLE "
                   + "FROM INFORMATION_SCHEMA.COLUMNS "
                   + "WHERE TABLE_NAME = N'" + DoubleSingleQuotes(tableName) + "' " + strSchema + " "
                   + "ORDER BY ORDINAL_POSITION ASC";
        }

        public static int GetInt32OrZero(this SqlDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? 0 : reader.GetInt32(index);
        }

        /// <summary>
        /// The string returned through Shared Database's Linux Compatibility Check script
        /// can only be one of two strings, so this asserts that it is one of the two strings.
        /// </summary>
        /// <param name="sqlConnection">
        /// The connection to use in discovering the host platform.
        /// </param>
        /// <returns>
        /// The discovered host platform for this SQL Server.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// If an unrecognized string is found, thrown to raise awareness.
        /// </exception>
        public static string GetSQLServerHostPlatform(this IWrappedSqlConnection sqlConnection)
        {
            string hostPlatform = sqlConnection.String(
                @"IF(select count(OBJECT_ID('sys.dm_os_host_info'))) = 1
                        BEGIN
                            select host_platform from sys.dm_os_host_info
                        END
                    ELSE
                        BEGIN
                            select 'Windows'
                        END"
            );
            if (hostPlatform is not "Windows" and not "Linux")
            {
                throw new ArgumentException($"Server Host {hostPlatform} not recognized.");
            }

            return hostPlatform;
        }

        /// <summary>
        ///     Wrap the connection in its IWrappedDBConnection and issue the query.
        /// </summary>
        /// <param name="sqlConnection">The connection.</param>
        /// <param name="sql">The sql.</param>
        /// <param name="sqlParameters">The sql parameters.</param>
        /// <returns></returns>
        public static int Integer(this SqlConnection sqlConnection, string sql, params SqlParameter[] sqlParameters)
        {
            var typedConnection = GetWrappedConnection(sqlConnection);
            return typedConnection.Integer(sql, sqlParameters);
        }

        /// <summary>
        ///     Issues a query and returns the int result.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static int Integer(this SqlConnection sqlConnection, string sql) => (int)sqlConnection.DataTable(sql).Rows[0][0];

        /// <summary>
        ///     Issues a query and returns the int result.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql"></param>
        /// <param name="timeout">Seconds to add to timeout.</param>
        /// <returns></returns>
        public static int Integer(this SqlConnection sqlConnection, string sql, int timeout) => (int)sqlConnection.DataTable(sql, timeout).Rows[0][0];

        public static int? IntegerOrDefault(this SqlConnection sqlConnection, string sql, params SqlParameter[] sqlParameters)
            => IntegerOrDefault(sqlConnection, sql, 30, CancellationToken.None, null, sqlParameters);

        /// <summary>
        ///     Evaluates the given query as a SQL statement and returns the first column of the first row.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="sql">The Sql to run.</param>
        /// <param name="timeout">Seconds to add to timeout.</param>
        /// <param name="token"></param>
        /// <param name="transaction"></param>
        /// <param name="sqlParameters">The SQL parameters.</param>
        /// <returns></returns>
        public static int? IntegerOrDefault(this SqlConnection sqlConnection, string sql, int timeout = 30, CancellationToken token = default, SqlTransaction transaction = null, params SqlParameter[] sqlParameters)
        {
            try
            {
                return (int?)sqlConnection.ExecuteScalar(sql, timeout, token, transaction, sqlParameters);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        ///     Returns the int result from issuing the parameterized query, 0 if no rows returned.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql">The SQL query.</param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static int IntegerReturnZero(this SqlConnection sqlConnection, string sql, params DbParameter[] sqlParameters)
        {
            int res = 0;
            var dt = sqlConnection.DataTable(sql, sqlParameters);
            if (dt.Rows.Count != 0)
            {
                var sqlParametersArray = sqlParameters.Select(p => new SqlParameter(p.ParameterName, p.Value)).ToArray();
                res = (int)sqlConnection.DataTable(sql, sqlParametersArray).Rows[0][0];
            }

            return res;
        }

        /// <summary>
        ///     Returns a list of integers resulting from issuing the query.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static List<int> IntList(this SqlConnection sqlConnection, string sql) => GetWrappedConnection(sqlConnection).IntList(sql);

        /// <summary>
        /// Use this to test whether 'Select Top 0 * from {object}' succeeds for a given connection.
        /// </summary>
        /// <param name="sqlConnection">The connection to test.</param>
        /// <param name="schemaName">The schema of the object to test.</param>
        /// <param name="objectName">The name of the object.</param>
        /// <returns>Whether the object could be selected with the given connection.</returns>
        public static bool IsSelectable(this IDbConnection sqlConnection, string schemaName, string objectName)
        {
            try
            {
                GetWrappedConnection(sqlConnection).ExecuteSqlCommand("select top 0 * from " + QuoteIdentifier(schemaName) + "." + QuoteIdentifier(objectName));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        ///     Issue the sql, get a single column back, and shove it in a list of strings.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static List<string> List(this SqlConnection sqlConnection, string sql, params SqlParameter[] sqlParameters)
        {
            if (sqlConnection.State == ConnectionState.Closed)
            {
                sqlConnection.Open();
            }

            var dt = new DataTable();

            using (var command = new SqlCommand(sql, sqlConnection))
            {
                foreach (var parameter in sqlParameters)
                {
                    command.Parameters.Add(parameter);
                }

                try
                {
                    using (var da = new SqlDataAdapter(command))
                    {
                        dt.BeginLoadData();
                        da.Fill(dt);
                        dt.EndLoadData();
                    }
                }
                catch (Exception x)
                {
                    throw new Exception("SqlExtensions.DataTable(): " + sql, x);
                }
            }

            var query = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                query.Add(row[0].ToString());
            }

            return query;
        }

        /// <summary>
        ///     Evaluates the given query as a SQL statement returns a boolean indicating success or failure.
        /// </summary>
        /// <param name="sqlConnection">The sql connection.</param>
        /// <param name="sqlCommand">The Sql to run.</param>
        /// <returns></returns>
        public static bool NonQueryBool(this SqlConnection sqlConnection, string sqlCommand)
        {
            using (var command = new SqlCommand(sqlCommand, sqlConnection))
            {
                command.CommandTimeout = 200 * 60; // 200 minutes
                return Convert.ToBoolean(command.ExecuteNonQuery());
            }
        }

        /// <summary>
        ///     Runs a series of queries separated by the keyword 'GO'.
        /// </summary>
        /// <param name="sqlConnection">The sql connection.</param>
        /// <param name="sqlCommand"></param>
        public static void NonQueryScript(this SqlConnection sqlConnection, string sqlCommand)
        {
            foreach (string cmd in Regex.Split(sqlCommand, @"\n\s*GO\s*(\n|$)", RegexOptions.IgnoreCase))
            {
                if ((cmd == null) || (cmd.Trim() == ""))
                {
                    continue;
                }

                NonQueryBool(sqlConnection, cmd);
            }
        }

        /// <summary>
        ///     Quotes an identifier using SqlCommandBuilder.
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public static string QuoteIdentifier(this string identifier)
        {
            using (var commandBuilder = new SqlCommandBuilder())
            {
                return commandBuilder.QuoteIdentifier(identifier);
            }
        }

        public static string RemoveSingleQuotesFromTableName(string tableName) => tableName.Replace("'", "");

        /// <summary>
        ///     Wrap the connection in its IWrappedDBConnection and issue the query.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="sql">The sql.</param>
        /// <param name="timeout">The query timeout in seconds.</param>
        /// <param name="maxRows">The maximum number of rows to return.</param>
        /// <param name="parameters">The sql parameters.</param>
        public static DataTable RowLimitedDataTable(this DbConnection connection, string sql, int? timeout, int maxRows, params DbParameter[] parameters)
        {
            var typedConnection = GetWrappedConnection(connection);
            return typedConnection.RowLimitedDataTable(sql, maxRows, timeout is null ? null : TimeSpan.FromSeconds(timeout.Value), parameters);
        }

        /// <summary>
        ///     Evaluates the given query as a SQL statement.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="timeout">Seconds to add to timeout.</param>
        /// <param name="transaction">The transaction.</param>
        /// <param name="sql">The Sql to run.</param>
        /// <param name="sqlParameters">The SQL parameters.</param>
        public static void Run(this SqlConnection sqlConnection, string sql, int timeout, SqlTransaction transaction, params SqlParameter[] sqlParameters)
        {
            sqlConnection.Run(sql, timeout, CancellationToken.None, transaction, sqlParameters);
        }

        /// <summary>
        ///     Evaluates the given query as a SQL statement.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="sql">The Sql to run.</param>
        /// <param name="timeout">Seconds to add to timeout.</param>
        /// <param name="transaction">The transaction.</param>
        /// <param name="token">The token.</param>
        /// <param name="sqlParameters">The SQL parameters.</param>
        public static void Run(this SqlConnection sqlConnection, string sql, int timeout, SqlTransaction transaction, CancellationToken token, params SqlParameter[] sqlParameters)
        {
            sqlConnection.Run(sql, timeout, token, transaction, sqlParameters);
        }

        /// <summary>
        ///     Evaluates the given query as a SQL statement.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="transaction">The transaction.</param>
        /// <param name="sql">The Sql to run.</param>
        /// <param name="sqlParameters">The SQL parameters.</param>
        public static void Run(this SqlConnection sqlConnection, string sql, SqlTransaction transaction, params SqlParameter[] sqlParameters)
        {
            sqlConnection.Run(sql, 30, CancellationToken.None, transaction, sqlParameters);
        }

        /// <summary>
        ///     Evaluates the given query as a SQL statement.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="sql">The Sql to run.</param>
        /// <param name="sqlParameters">The SQL parameters.</param>
        public static void Run(this SqlConnection sqlConnection, string sql, params SqlParameter[] sqlParameters)
        {
            sqlConnection.Run(sql, 30, sqlParameters);
        }

        /// <summary>
        ///     Evaluates the given query as a SQL statement.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="sql">The Sql to run.</param>
        /// <param name="timeoutSeconds">Seconds to add to timeout.</param>
        /// <param name="sqlParameters">The SQL parameters.</param>
        public static void Run(this SqlConnection sqlConnection, string sql, int timeoutSeconds, params SqlParameter[] sqlParameters)
        {
            sqlConnection.Run(sql, timeoutSeconds, CancellationToken.None, sqlParameters);
        }

        /// <summary>
        ///     Evaluates the given query as a SQL statement.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="sql">The Sql to run.</param>
        /// <param name="timeoutSeconds">Seconds to add to timeout.</param>
        /// <param name="token">The token.</param>
        /// <param name="sqlParameters">The SQL parameters.</param>
        public static void Run(this SqlConnection sqlConnection, string sql, int timeoutSeconds, CancellationToken token, params SqlParameter[] sqlParameters)
        {
            sqlConnection.Run(sql, timeoutSeconds, token, null, sqlParameters);
        }

        /// <summary>
        ///     Evaluates the given query as a SQL statement with optional transaction and cancellation token.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="sql">The Sql to run.</param>
        /// <param name="timeoutSeconds">Seconds to add to timeout.</param>
        /// <param name="transaction">Sql Server Transaction to enlist in.</param>
        /// <param name="token">The token.</param>
        /// <param name="sqlParameters">The SQL parameters.</param>
        /// <exception cref="Exception"></exception>
        [Obsolete("Use WrappedDBConnection.ExecuteSqlCommand")]
        private static void Run(this SqlConnection sqlConnection, string sql, int timeoutSeconds, CancellationToken token, SqlTransaction transaction, params SqlParameter[] sqlParameters)
        {
            if (sqlConnection.State == ConnectionState.Closed)
            {
                sqlConnection.Open();
            }

            using (var command = new SqlCommand(sql, sqlConnection))
            {
                command.CommandTimeout = timeoutSeconds;

                if (transaction != null)
                {
                    command.Transaction = transaction;
                }

                if (sqlParameters != null)
                {
                    foreach (var parameter in sqlParameters)
                    {
                        command.Parameters.Add(parameter);
                    }
                }

                try
                {
                    if (token != CancellationToken.None)
                    {
                        token.ThrowIfCancellationRequested();
                        using (token.Register(command.Cancel))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        command.ExecuteNonQuery();
                    }
                }
                catch (Exception x)
                {
                    throw new Exception("SqlExtensions.Run(): " + sql, x);
                }
                finally
                {
                    // Script passes the same parameters to the command of its next batch.
                    command.Parameters.Clear();
                }
            }
        }

        /// <summary>
        ///     Issues a query and returns whether the int result is not zero.
        /// </summary>
        /// <param name="sqlConnection">The sql connection.</param>
        /// <param name="sqlCommand">The Sql to run.</param>
        /// <returns></returns>
        public static bool ScalarBool(this SqlConnection sqlConnection, string sqlCommand)
        {
            using (var command = new SqlCommand(sqlCommand, sqlConnection))
            {
                return (int)command.ExecuteScalar() != 0;
            }
        }

        /// <summary>
        ///     Builds a select of all writable properties of the type, with the minus columns selected as NULL and the rename columns aliased.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="minusColumns"></param>
        /// <param name="renameColumns"></param>
        /// <param name="schemaName"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static string SelectStarMinus<T>(IEnumerable<string> minusColumns, Dictionary<string, string> renameColumns, string schemaName, string tableName)
        {
            return "SELECT " + BuildColumnSelectionFromType<T>(minusColumns, renameColumns) + " FROM " + (!string.IsNullOrEmpty(schemaName) ? QuoteIdentifier(schemaName) + "." : "") + QuoteIdentifier(tableName);
        }

        private static string BuildColumnSelectionFromType<T>(IEnumerable<string> minusColumns, Dictionary<string, string> renameColumns)
        {
            var columns = typeof(T).GetProperties()
                .Where(propInfo => propInfo.CanWrite && propInfo.MemberType == MemberTypes.Property && !minusColumns.Contains(propInfo.Name) && !renameColumns.ContainsValue(propInfo.Name))
                .Select(propInfo => propInfo.Name)
                .ToList();

            string nullColumns = JoinColumns(minusColumns.Select(col => "NULL AS " + QuoteIdentifier(col)));
            string selectedColumns = JoinColumns(columns.Select(QuoteIdentifier));
            string renamedColumns = JoinColumns(renameColumns.Select(col => QuoteIdentifier(col.Key) + " AS " + QuoteIdentifier(col.Value)));

            return JoinColumns(new List<string> { nullColumns, selectedColumns, renamedColumns }.Where(col => !string.IsNullOrEmpty(col)));
        }

        /// <summary>
        ///     Issues a query and returns the int in the first column of the first row.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static int SingleIntValue(this SqlConnection connection, string sql)
        {
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }

            using (var command = new SqlCommand(sql, connection))
            {
                using (var reader = command.ExecuteReader())
                {
                    reader.Read();
                    return reader.GetInt32(0);
                }
            }
        }

        /// <summary>
        ///     Issues a query and returns the string in the first column of the first row.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static string SingleStringValue(this SqlConnection connection, string sql) => GetWrappedConnection(connection).SingleStringValue(sql);

        /// <summary>
        ///     Returns a string value from the database.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static string String(this SqlConnection sqlConnection, string sql, params SqlParameter[] sqlParameters)
        {
            var typedConnection = GetWrappedConnection(sqlConnection);
            return typedConnection.String(sql, sqlParameters);
        }

        /// <summary>
        ///     Returns a string value from the database where the first row and first column of an optional query is pulled out.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static string String(this SqlConnection sqlConnection, string sql) => GetWrappedConnection(sqlConnection).String(sql);

        /// <summary>
        ///     Evaluates the given query as a SQL statement.
        /// </summary>
        /// <param name="sqlConnection">The SQL connection.</param>
        /// <param name="sql">The Sql to run.</param>
        /// <param name="timeout">Seconds to add to timeout.</param>
        /// <param name="token"></param>
        /// <param name="transaction"></param>
        /// <param name="sqlParameters">The SQL parameters.</param>
        [Obsolete("Can hide unintended exceptions. Use `String` or `TryStringOrDefault`.")]
        public static string StringOrDefault(this SqlConnection sqlConnection, string sql, int timeout = 30, CancellationToken token = default, SqlTransaction transaction = null, params SqlParameter[] sqlParameters)
        {
            try
            {
                var result = sqlConnection.ExecuteScalar(sql, timeout, token, transaction, sqlParameters);
                return result == null || result == DBNull.Value ? null : result.ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        ///     Issues a query. Returns true if successful, false if not; sets result to what was fetched.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="sql"></param>
        /// <param name="result"></param>
        /// <param name="timeout">Seconds to add to timeout.</param>
        /// <param name="token"></param>
        /// <param name="transaction"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        public static bool TryStringOrDefault(this SqlConnection sqlConnection, string sql, out string result, int timeout = 30, CancellationToken token = default, SqlTransaction transaction = null, params SqlParameter[] sqlParameters)
        {
            result = null;

            try
            {
                var value = sqlConnection.ExecuteScalar(sql, timeout, token, transaction, sqlParameters);
                result = value == null || value == DBNull.Value ? null : value.ToString();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static TimeSpan? GetTimeSpanForTimeout(int? timeout)
        {
            if (!timeout.HasValue)
            {
                return null;
            }

            return TimeSpan.FromSeconds(timeout.Value);
        }

        #endregion

        #region Database

        /// <summary>
        ///     Changes the database of the connection and opens it.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="databaseName"></param>
        public static void ChangeDatabaseAndOpen(this SqlConnection sqlConnection, string databaseName)
        {
            GetWrappedConnection(sqlConnection).ChangeDatabaseAndOpen(databaseName);
        }

        /// <summary>
        ///     Drops the database.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="database"></param>
        public static void DatabaseDrop(this SqlConnection sqlConnection, string database)
        {
            GetWrappedConnection(sqlConnection).DatabaseDrop(database, true);
        }

        /// <summary>
        ///     Checks whether the database exists.
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="databaseName"></param>
        /// <returns></returns>
        public static bool DatabaseExists(this SqlConnection dbConnection, string databaseName) => GetWrappedConnection(dbConnection).DatabaseExists(databaseName);

        /// <summary>
        ///     Gets the physical data and log file paths of the database.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="database"></param>
        /// <param name="mdf"></param>
        /// <param name="ldf"></param>
        public static void DatabaseFiles(this IWrappedSqlConnection sqlConnection, string database, out string mdf, out string ldf)
        {
            mdf = "";
            ldf = "";

            foreach (DataRow row in sqlConnection.DataTable("select physical_name from " + QuoteIdentifier(database) + ".sys.database_files").Rows)
            {
                string physicalName = row[0].ToString();
                if (physicalName.EndsWith(".mdf", StringComparison.Ordinal))
                {
                    mdf = physicalName;
                }
                else if (physicalName.EndsWith(".ldf", StringComparison.Ordinal))
                {
                    ldf = physicalName;
                }
            }
        }

        /// <summary>
        ///     Gets the file specifications of the database.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="database"></param>
        /// <returns></returns>
        public static IEnumerable<FilespecDTO> DatabaseFilespecs(this IWrappedSqlConnection sqlConnection, string database)
        {
            var filespecs = new List<FilespecDTO>();

            foreach (DataRow row in sqlConnection.DataTable("SELECT file_id, type, name, physical_name, size, max_size, growth, is_percent_growth\r\nFROM " + QuoteIdentifier(database) + ".sys.database_files;").Rows)
            {
                filespecs.Add(new FilespecDTO
                {
                    FileID = (int)row["file_id"],
                    Type = (byte)row["type"],
                    Name = row["name"].ToString(),
                    PhysicalName = row["physical_name"].ToString(),
                    Size = (int)row["size"],
                    MaxSize = (int)row["max_size"],
                    Growth = (int)row["growth"],
                    IsPercentGrowth = (bool)row["is_percent_growth"]
                });
            }

            return filespecs;
        }

        /// <summary>
        ///     Renames the database by detaching it and attaching its files under the new name.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        public static void DatabaseRename(this IWrappedSqlConnection sqlConnection, string oldName, string newName)
        {
            sqlConnection.DatabaseFiles(oldName, out string mdf, out string ldf);
            sqlConnection.DatabaseDetach(oldName);
            sqlConnection.DatabaseAttach(newName, mdf, ldf);
        }

        /// <summary>
        ///     Shrinks the database.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="database"></param>
        /// <param name="timeout"></param>
        [Obsolete("Avoid shrinking databases")]
        public static void DatabaseShrink(this IWrappedSqlConnection sqlConnection, string database, TimeSpan timeout)
        {
            sqlConnection.ExecuteSqlCommand("DBCC SHRINKDATABASE(N'" + DoubleSingleQuotes(database) + "' )", CancellationToken.None, timeout, null);
        }

        /// <summary>
        ///     Swaps two databases by exchanging their files.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="databaseA"></param>
        /// <param name="databaseB"></param>
        public static void DatabaseSwap(this IWrappedSqlConnection sqlConnection, string databaseA, string databaseB)
        {
            sqlConnection.DatabaseFiles(databaseA, out string mdfA, out string ldfA);
            sqlConnection.DatabaseFiles(databaseB, out string mdfB, out string ldfB);
            sqlConnection.DatabaseDetach(databaseA);
            sqlConnection.DatabaseDetach(databaseB);
            sqlConnection.DatabaseAttach(databaseA, mdfB, ldfB);
            sqlConnection.DatabaseAttach(databaseB, mdfA, ldfA);
        }

        /// <summary>
        ///     Creates a database user for the login if missing and grants it read, write and DDL roles.
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="username"></param>
        public static void DatabaseUser(this IWrappedSqlConnection sqlConnection, string username)
        {
            if (string.IsNullOrWhiteSpace(username))
            {
                throw new Exception("Username is blank or null.");
            }

            if (!sqlConnection.Boolean(
                    "if exists (select * from sys.server_principals ssp inner join sys.database_principals sdb on (sdb.sid = ssp.sid) where ssp.name = @username) select convert(bit, 1) else select convert(bit, 0)",
                    new DbParameter[] { new SqlParameter("@username", username) }))
            {
                string quotedUsername = QuoteIdentifier(username);
                sqlConnection.ExecuteSqlCommand("CREATE USER " + quotedUsername + " FOR LOGIN " + quotedUsername);
                sqlConnection.ExecuteSqlCommand("ALTER ROLE [db_datareader] ADD MEMBER " + quotedUsername);
                sqlConnection.ExecuteSqlCommand("ALTER ROLE [db_datawriter] ADD MEMBER " + quotedUsername);
                sqlConnection.ExecuteSqlCommand("ALTER ROLE [db_ddladmin] ADD MEMBER " + quotedUsername);
            }
        }

        private static void DatabaseAttach(this IWrappedSqlConnection sqlConnection, string database, string mdf, string ldf)
        {
            sqlConnection.ExecuteSqlCommand(
                "create database " + QuoteIdentifier(database) + " on (filename = '" + DoubleSingleQuotes(mdf) + "'), (filename = '" + DoubleSingleQuotes(ldf) + "') for attach",
                CancellationToken.None,
                TimeSpan.FromMilliseconds(300),
                null);
        }

        private static void DatabaseDetach(this IWrappedSqlConnection sqlConnection, string database)
        {
            sqlConnection.ExecuteSqlCommand(
                "exec sp_detach_db @dbname = @database",
                CancellationToken.None,
                TimeSpan.FromMilliseconds(300),
                new SqlParameter("@database", database));
        }

        #endregion
    }
}
