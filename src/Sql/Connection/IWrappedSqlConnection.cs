/*
 * SQL Server extension of IWrappedDBConnection built on System.Data.SqlClient. It adds raw
 * commands, index information, column checks and bulk copies. It also exposes the underlying
 * SqlConnection and routes info messages into a StringBuilder or an OutputDelegate. ColumnExists
 * defaults the schema to dbo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Shared.Sql.Connection
{
    public interface IWrappedSqlConnection : IWrappedDBConnection
    {
        IDbCommand CreateSqlCommand(string sql);

        IList<IndexInformation> GetExistingIndexes(string schema, string tableName, TimeSpan? timeout = null);

        bool ColumnExists(string tableName, string columnName, string schema = "dbo");

        IWrappedSqlBulkCopy CreateBulkCopy(SqlBulkCopyOptions copyOptions);

        SqlConnection GetUnderlyingConnection();

        void SetInfoMessageRedirect(StringBuilder stringBuilder);

        void SetInfoMessageOutputHandlers(OutputDelegate outputDelegate);
    }
}
