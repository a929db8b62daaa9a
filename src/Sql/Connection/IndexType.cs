namespace Shared.Sql.Connection
{
    /// <summary>
    ///     SQL Server's index types, as sys.indexes.type codes them.
    /// </summary>
    public enum IndexType : byte
    {
        Heap = 0,
        Clustered = 1,
        NonClustered = 2,
        Xml = 3,
        Spatial = 4,
        ClusteredColumnstore = 5,
        NonClusteredColumnstore = 6,
        NonClusteredHash = 7
    }
}
