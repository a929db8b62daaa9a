/*
 * Reads a table's column metadata through the wrapped connection and renders each column's SQL
 * type with its size, precision or scale.
 */
using System.Collections.Generic;
using Shared.Sql.Connection;

namespace Shared.Extensions
{
    public static class WrappedSqlConnectionExtensions_Columns
    {
        public static List<(string ColumnName, string ColumnType, bool IsNullable)> GetColumnNamesWithType(this IWrappedSqlConnection connection, string tableName, string schemaName)
        {
            var list = new List<(string ColumnName, string ColumnType, bool IsNullable)>();

            var statement = tableName.GetColumnsSelectionStatement(schemaName);
            var rows = connection.DataTable(statement).Rows;

            foreach (System.Data.DataRow row in rows)
            {
                // By position, each row holds the name, type, max length, precision, scale and a
                // nullable flag.
                var type = row[1].ToString();

                if (type.ToLower() is "varchar" or "nvarchar" or "char" or "nchar" or "varbinary" or "binary")
                {
                    var maxLength = row[2].ToString();
                    // A max length of -1 renders as "(max)", e.g. nvarchar with -1 gives
                    // "nvarchar(max)" and varchar with 50 gives "varchar(50)".
                    type = $"{type}{(maxLength == "-1" ? "(max)" : $"({maxLength})")}";
                }
                else if (type.ToLower() is "numeric" or "decimal")
                {
                    // For example, decimal with 18 and 2 gives "decimal(18,2)"; other types stay
                    // bare.
                    type += $"({row[3]},{row[4]})";
                }

                // IsNullable is true only when the flag reads "YES", ignoring case.
                list.Add((ColumnName: row[0].ToString(), ColumnType: type, IsNullable: string.Equals(row[5].ToString(), "YES", System.StringComparison.OrdinalIgnoreCase)));
            }

            return list;
        }
    }
}
