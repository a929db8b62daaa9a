/*
 * Adapts a SqlConnection to the generic wrapped connection base, supplying SQL Server adapters,
 * builders and commands that run inside the base's ambient transaction, and adds SQL Server-only
 * helpers for index metadata, column checks, bulk copy and server info messages. The new
 * properties re-expose the base's connection and transaction with their SQL Server types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Shared.Extensions;

namespace Shared.Sql.Connection
{
    public class WrappedSqlConnection : WrappedGenericDBConnection, IWrappedSqlConnection
    {
        public WrappedSqlConnection(SqlConnection sqlConnection)
            : base(sqlConnection)
        {
        }

        /// <summary>
        /// Null when there is no ambient transaction or it is not a SqlTransaction.
        /// </summary>
        public new SqlTransaction AmbientTransaction => base.AmbientTransaction as SqlTransaction;

        public new SqlConnection WrappedConnection => base.WrappedConnection as SqlConnection;

        public IDbCommand CreateSqlCommand(string sql)
        {
            return GetCommandForSql(sql);
        }

        public IList<IndexInformation> GetExistingIndexes(string schema, string tableName,
                                                          TimeSpan? timeout = null)
        {
            // Both parts are quoted as identifiers, then single quotes are doubled because the
            // name is spliced into the object_id('...') string literal below.
            var objectName = (schema.QuoteIdentifier() + "." + tableName.QuoteIdentifier()).DoubleSingleQuotes();

            var indexes = new List<IndexInformation>();

            string sql = @"select
	idxs.name as index_name,
	idxs.is_unique,
	idxs.type,
	cols.name as column_name,
	par.data_compression
from sys.indexes idxs inner join sys.index_columns idxCols
	on idxs.object_id = idxCols.object_id and idxs.index_id = idxCols.index_id
	inner join sys.columns cols
	on idxs.object_id = cols.object_id and idxCols.column_id = cols.column_id
	inner join sys.partitions par
	on idxs.object_id = par.object_id and idxs.index_id = par.index_id
where idxs.object_id = object_id('" + objectName + @"')
order by idxs.index_id";

            // A table that does not exist gives a null object_id, no rows, and an empty list.
            var queryResults = DataTable(sql, timeout);

            IndexInformation indexInformation = null;
            // Rows are ordered by index_id, so an index's columns arrive together; a new entry
            // starts whenever the name changes, e.g. rows IX_A/c1, IX_A/c2, IX_B/c1 give IX_A with
            // two columns and IX_B with one.
            foreach (DataRow dataRow in queryResults.AsEnumerable())
            {
                var indexName = dataRow.Field<string>("index_name");
                // The type and data_compression bytes are cast straight to the enums, so their
                // numeric values must match the server's codes.
                var indexTypeAsByte = dataRow.Field<byte>("type");
                var isUnique = dataRow.Field<bool>("is_unique");
                var dataCompressionAsByte = dataRow.Field<byte>("data_compression");

                if (indexInformation?.Name != indexName)
                {
                    indexInformation = new IndexInformation
                    {
                        Name = indexName,
                        ObjectSchema = schema,
                        ObjectName = tableName,
                        Exists = true,
                        IsUnique = isUnique,
                        Type = (IndexType)indexTypeAsByte,
                        DataCompressionType = (DataCompressionType)dataCompressionAsByte
                    };
                    indexes.Add(indexInformation);
                }

                indexInformation.Columns.Add(dataRow.Field<string>("column_name"));
            }

            return indexes;
        }

        public bool ColumnExists(string tableName, string columnName, string schema = "dbo")
        {
            return GetColumnNames(tableName, schema).Contains(columnName);
        }

        public IWrappedSqlBulkCopy CreateBulkCopy(SqlBulkCopyOptions copyOptions)
        {
            // Passing the ambient transaction enlists the bulk copy in it.
            return new WrappedSqlBulkCopy(new SqlBulkCopy(WrappedConnection, copyOptions, AmbientTransaction));
        }

        public SqlConnection GetUnderlyingConnection()
        {
            return WrappedConnection;
        }

        public void SetInfoMessageRedirect(StringBuilder stringBuilder)
        {
            // Each call adds another handler that is never removed; AppendLine after an explicit
            // newline leaves a blank line after every message.
            WrappedConnection.InfoMessage += (sender, eventArgs) =>
                                             {
                                                 stringBuilder.AppendLine(eventArgs.Message + Environment.NewLine);
                                             };
        }

        public void SetInfoMessageOutputHandlers(OutputDelegate outputDelegate)
        {
            WrappedConnection.InfoMessage += (sender, eventArgs) =>
                                             {
                                                 // A null delegate just drops messages.
                                                 outputDelegate?.Invoke(eventArgs.Message);
                                             };
        }

        protected override DbDataAdapter AdapterForCommand(IDbCommand command)
        {
            return new SqlDataAdapter(command as SqlCommand);
        }

        protected override DbCommandBuilder GetCommandBuilder()
        {
            return new SqlCommandBuilder();
        }

        protected override DbCommand GetCommandForSql(string sql)
        {
            // Every command runs in the current ambient transaction, if any.
            return new SqlCommand(sql, WrappedConnection, AmbientTransaction);
        }

        protected override string GetCurrentDatabase()
        {
            return WrappedConnection.Database;
        }
    }
}
