/*
 * Forwards column mappings, destination, timeout, streaming and writes to a SqlBulkCopy behind the
 * IWrappedSqlBulkCopy interface.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Shared.Sql.Connection
{
    public class WrappedSqlBulkCopy : IWrappedSqlBulkCopy
    {
        public WrappedSqlBulkCopy(SqlBulkCopy bulkCopy)
        {
            BulkCopy = bulkCopy;
        }

        private SqlBulkCopy BulkCopy { get; }

        public void AddColumnMapping(string sourceColumn, string destinationColumn)
        {
            // Mappings accumulate across calls and must be set before WriteToServer.
            BulkCopy.ColumnMappings.Add(sourceColumn, destinationColumn);
        }

        public void SetDestinationTableName(string tableName)
        {
            BulkCopy.DestinationTableName = tableName;
        }

        public void WriteToServer(DataTable dataTable)
        {
            BulkCopy.WriteToServer(dataTable);
        }

        public void WriteToServer(IDataReader dataReader)
        {
            BulkCopy.WriteToServer(dataReader);
        }

        public void SetTimeout(TimeSpan timeout)
        {
            // Seconds are rounded to the nearest whole number, halves to even: 1.5 s becomes 2,
            // 2.5 s also 2, and 0.4 s becomes 0, which SqlBulkCopy treats as no limit.
            BulkCopy.BulkCopyTimeout = Convert.ToInt32(timeout.TotalSeconds);
        }

        public void SetEnableStreaming(bool enableStreaming)
        {
            BulkCopy.EnableStreaming = enableStreaming;
        }

        /// <summary>
        /// A null BulkCopy is skipped by the null-conditional call.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)BulkCopy)?.Dispose();
        }
    }
}
