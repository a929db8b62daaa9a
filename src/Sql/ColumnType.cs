/*
 * Kinds of SQL column data, from text and binary to numbers, times and identifiers.
 */
namespace Shared.Sql
{
    public enum ColumnType
    {
        Text,
        Binary,
        Boolean,
        DateTime,
        DateTimeOffset,
        Decimal,
        Integer,
        Number,
        Real,
        Time,
        UniqueIdentifier
    }
}
