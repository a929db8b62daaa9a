/*
 * Wraps a bulk copy into one destination table. Callers map columns and set the table name,
 * timeout and streaming, then write a DataTable or a data reader. It must be disposed.
 */
using System;
using System.Data;

namespace Shared.Sql.Connection
{
    public interface IWrappedSqlBulkCopy : IDisposable
    {
        void AddColumnMapping(string sourceColumn, string destinationColumn);

        void SetDestinationTableName(string tableName);

        void WriteToServer(DataTable dataTable);

        void WriteToServer(IDataReader dataReader);

        void SetTimeout(TimeSpan timeout);

        void SetEnableStreaming(bool enableStreaming);
    }
}
