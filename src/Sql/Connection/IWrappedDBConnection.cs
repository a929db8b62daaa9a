/*
 * Provider-neutral database access contract. It covers opening the connection and running SQL that
 * yields a DataTable, a scalar, an int list or nothing, each with optional DbParameter values and
 * some with a timeout. It also manages a single transaction and drops, checks or switches
 * databases and tables. WrappedGenericDBConnection implements it: every query opens the connection
 * when it is closed, a row limit of 0 returns every row, and the passed parameters are detached
 * from the command afterwards so they can be used again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;

namespace Shared.Sql.Connection
{
    public interface IWrappedDBConnection : IDisposable
    {
        void Open();

        DataTable DataTable(string sql, TimeSpan? timeout = null, params DbParameter[] parameters);

        DataTable RowLimitedDataTable(string sql, int maxRows, TimeSpan? timeout, params DbParameter[] parameters);

        bool Boolean(string sql, params DbParameter[] parameters);

        bool Boolean(string sql, TimeSpan? timeout, params DbParameter[] parameters);

        int Integer(string sql, params DbParameter[] parameters);

        List<int> IntList(string sql, params DbParameter[] parameters);

        string String(string sql, params DbParameter[] parameters);

        string SingleStringValue(string sql, params DbParameter[] parameters);

        void ExecuteSqlCommand(string sql, params DbParameter[] parameters);

        void ExecuteSqlCommand(string sql, CancellationToken token, TimeSpan? timeout, params DbParameter[] parameters);

        void StartNewTransaction();

        void CommitTransaction(bool shouldCloseConnection);

        void ChangeDatabaseAndOpen(string databaseName);

        bool DatabaseExists(string databaseName);

        void DatabaseDrop(string databaseName, bool closeExistingConnections);

        void DropTable(string tableName, string schema);

        List<string> GetColumnNames(string tableName, string schema);
    }
}
