/*
 * Computes the salted SHA1 on the database server through HASHBYTES rather than in process,
 * opening the wrapped connection before each query.
 */
using System.Data.SqlClient;
using Shared.Sql.Connection;

namespace Shared.Security
{
    internal class SHA1SqlHashProvider : IHashProvider
    {
        public SHA1SqlHashProvider(SqlConnection sqlConnection)
        {
            WrappedSqlConnection = new WrappedSqlConnection(sqlConnection);
        }

        public SHA1SqlHashProvider(IWrappedDBConnection wrappedDbConnection)
        {
            WrappedSqlConnection = wrappedDbConnection;
        }

        public IWrappedDBConnection WrappedSqlConnection { get; }

        public string SaltedHash(string value, string salt)
        {
            return Hash(value + salt);
        }

        private string Hash(string value)
        {
            WrappedSqlConnection.Open();
            // AnsiString sends the text as varchar, so the server hashes single-byte characters
            // rather than the UTF-16 bytes SHA1HashProvider hashes, and the two results differ.
            var valueParameter = new SqlParameter(@"@value", value) {DbType = System.Data.DbType.AnsiString};

            return WrappedSqlConnection.String(@"SELECT CONVERT(NVARCHAR(MAX), HASHBYTES('SHA1', @value))",
                                               valueParameter);
        }
    }
}
