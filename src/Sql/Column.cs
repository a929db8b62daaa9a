using System.Data;

namespace Shared.Sql
{
    /// <summary>
    /// Represents a column within a database table.
    /// </summary>
    public class Column
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Column"/> class.
        /// </summary>
        public Column()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Column"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="sqlDataType">SQL type of the data.</param>
        /// <param name="isNullable">if set to <c>true</c> [is nullable].</param>
        public Column(string name, string sqlDataType, bool isNullable)
        {
            Name = name;
            SetTypeFromSql(sqlDataType);
            IsNullable = isNullable;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Column"/> class.
        /// </summary>
        /// <param name="dataColumn">The data column.</param>
        public Column(DataColumn dataColumn)
        {
            IsIdentity = dataColumn.AutoIncrement;
            IsNullable = dataColumn.AllowDBNull;
            if (dataColumn.MaxLength > 0)
            {
                Length = dataColumn.MaxLength;
            }

            Name = dataColumn.ColumnName;
            SetTypeFromDotNet(dataColumn.DataType);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is identity.
        /// </summary>
        public bool IsIdentity { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is nullable.
        /// </summary>
        public bool IsNullable { get; set; }
        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        public int Length { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public ColumnType Type { get; set; }

        /// <summary>
        /// Gets the SQL type.
        /// </summary>
        public string GetSqlType()
        {
            switch (Type)
            {
                case ColumnType.Boolean:
                    return "bit";
                case ColumnType.Binary:
                    return "varbinary(max)";
                case ColumnType.DateTime:
                    return "datetime";
                case ColumnType.DateTimeOffset:
                    return "datetimeoffset";
                case ColumnType.Integer:
                    switch (Length)
                    {
                        case 8:
                            return "tinyint";

                        case 16:
                            return "smallint";

                        case 64:
                            return "bigint";

                        default:
                            return "int";
                    }

                case ColumnType.Decimal:
                    return "decimal(18,6)";

                case ColumnType.Number:
                    return "float";
                case ColumnType.Time:
                    return "time";

                case ColumnType.Real:
                    return "real";

                case ColumnType.UniqueIdentifier:
                    return "uniqueidentifier";
            }

            string length = Length == 0 ? "max" : $"{Length}";
            return $"nvarchar({length})";
        }

        /// <summary>
        /// Sets the type from dot net.
        /// </summary>
        /// <param name="type">The type.</param>
        public void SetTypeFromDotNet(System.Type type)
        {
            switch (type.Name)
            {
                case "Boolean":
                    Type = ColumnType.Boolean;
                    break;

                case "DateTime":
                    Type = ColumnType.DateTime;
                    break;

                case "TimeSpan":
                    Type = ColumnType.Time;
                    break;

                case "Decimal":
                    Type = ColumnType.Decimal;
                    break;

                case "Single":
                    Type = ColumnType.Real;
                    break;

                case "Double":
                    Type = ColumnType.Number;
                    break;

                case "Byte":
                    Type = ColumnType.Integer;
                    Length = 8;
                    break;

                case "Int16":
                    Type = ColumnType.Integer;
                    Length = 16;
                    break;

                case "Int32":
                    Type = ColumnType.Integer;
                    Length = 32;
                    break;

                case "Int64":
                    Type = ColumnType.Integer;
                    Length = 64;
                    break;

                case "Guid":
                    Type = ColumnType.UniqueIdentifier;
                    break;

                case "Byte[]":
                    Type = ColumnType.Binary;
                    break;

                case "DateTimeOffset":
                    Type = ColumnType.DateTimeOffset;
                    break;

                default:
                    Type = ColumnType.Text;
                    break;
            }
        }

        /// <summary>
        /// Sets the type from SQL.
        /// </summary>
        /// <param name="sqlType">Type of the SQL.</param>
        public void SetTypeFromSql(string sqlType)
        {
            switch (sqlType)
            {
                case "smallint":
                    Type = ColumnType.Integer;
                    Length = 16;
                    break;

                case "int":
                    Type = ColumnType.Integer;
                    Length = 32;
                    break;

                case "bigint":
                    Type = ColumnType.Integer;
                    Length = 64;
                    break;

                case "datetime":
                case "datetime2":
                    Type = ColumnType.DateTime;
                    break;

                case "time":
                    Type = ColumnType.Time;
                    break;

                case "bit":
                    Type = ColumnType.Boolean;
                    break;

                case "decimal":
                case "numeric":
                    Type = ColumnType.Decimal;
                    break;

                case "float":
                    Type = ColumnType.Number;
                    break;

                default:
                    Type = ColumnType.Text;
                    break;
            }
        }
    }
}
