/*
 * Describes one index of a table: its name, owning schema and object, whether it exists and is
 * unique, its type and compression, and its column names. Columns starts empty and is filled in
 * place.
 */
using System.Collections.Generic;

namespace Shared.Sql.Connection
{
    public class IndexInformation
    {
        public string Name { get; set; }
        public string ObjectSchema { get; set; }
        public string ObjectName { get; set; }
        public bool Exists { get; set; }
        public bool IsUnique { get; set; }
        public IndexType Type { get; set; }
        public DataCompressionType DataCompressionType { get; set; }
        public List<string> Columns { get; } = new List<string>();
    }
}
