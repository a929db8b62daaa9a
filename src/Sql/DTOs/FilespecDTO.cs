/*
 * Plain data for one database file: its ID, a type code, logical and physical names, size, maximum
 * size and growth, with a flag for percentage growth.
 */
namespace Shared.Sql.DTOs
{
    public class FilespecDTO
    {
        public int FileID { get; set; }
        public byte Type { get; set; }
        public string Name { get; set; }
        public string PhysicalName { get; set; }
        public int Size { get; set; }
        public int MaxSize { get; set; }
        public int Growth { get; set; }
        public bool IsPercentGrowth { get; set; }
    }
}
