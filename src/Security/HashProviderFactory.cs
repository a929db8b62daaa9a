/*
 * Maps each credential scheme to a delegate that constructs its hash provider on demand, so
 * GetHashProvider returns a new instance per call.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Shared.Sql.Connection;

namespace Shared.Security
{
    internal class HashProviderFactory
    {
        private readonly Dictionary<CredentialScheme, Func<IHashProvider>> hashProviderMap;

        public HashProviderFactory(IWrappedDBConnection sqlConnection)
        {
            // The lambdas read WrappedSqlConnection only when invoked, after the constructor has
            // assigned it below, so the SQL scheme still receives the connection despite the
            // assignment order.
            hashProviderMap = new Dictionary<CredentialScheme, Func<IHashProvider>>
                              {
                                  {CredentialScheme.LegacySHA1Sql, () => new SHA1SqlHashProvider(WrappedSqlConnection)},
                                  {CredentialScheme.LegacySHA1, () => new SHA1HashProvider(true)},
                                  {CredentialScheme.LegacySHA1Console, () => new SHA1HashProvider(false)},
                                  {CredentialScheme.LegacySHA256, () => new SHA256HashProvider()},
                                  {CredentialScheme.PBKDF2HMACSHA1, () => new PBKDF2HashProvider(10000)}
                              };
            WrappedSqlConnection = sqlConnection;
        }

        public HashProviderFactory(SqlConnection sqlConnection)
            : this(new WrappedSqlConnection(sqlConnection))
        {
        }

        public IWrappedDBConnection WrappedSqlConnection { get; }

        public IHashProvider GetHashProvider(CredentialScheme scheme)
        {
            // PBKDF2 runs 10000 iterations; LegacySHA1 strips dashes from its hex output while
            // LegacySHA1Console keeps them; unknown schemes throw KeyNotFoundException.
            return hashProviderMap[scheme]();
        }
    }
}
