namespace Shared.Sql.Connection
{
    /// <summary>
    ///     SQL Server's compression of a partition, as sys.partitions.data_compression codes it.
    /// </summary>
    public enum DataCompressionType : byte
    {
        None = 0,
        Row = 1,
        Page = 2,
        Columnstore = 3,
        ColumnstoreArchive = 4
    }
}
