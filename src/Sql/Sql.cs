using System.Data.SqlClient;

namespace Shared.Sql
{
    public static class Sql
    {
        /// <summary>
        ///     Returns the connection string in the normal form of SqlConnectionStringBuilder; null stays null.
        /// </summary>
        public static string AlterConnectionString(string connectionString)
            => connectionString == null ? null : new SqlConnectionStringBuilder(connectionString).ConnectionString;
    }
}
