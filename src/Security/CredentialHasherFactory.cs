/*
 * Produces credential hashers for new passwords: for a scheme it takes a hash provider from
 * HashProviderFactory and a salt provider from SaltProviderFactory, then hands both to that
 * scheme's constructor delegate in the map. All five mapped schemes build a
 * SaltedCredentialHasher, so the scheme only decides which hash and salt strategies are combined.
 * The connection given to the constructor is passed to the hash provider factory for the
 * SQL-computed SHA1 scheme and is also exposed as a property.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Shared.Sql.Connection;

namespace Shared.Security
{
    public class CredentialHasherFactory
    {
        /// <summary>
        /// Keys must match those in both provider factories; a scheme missing from any of the three
        /// dictionaries makes GetHasher throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<CredentialScheme, Func<IHashProvider, ISaltProvider, ICredentialHasher>>
            credentialHasherMap;

        private readonly HashProviderFactory hashProviderFactory;
        private readonly SaltProviderFactory saltProviderFactory;

        public CredentialHasherFactory(IWrappedDBConnection sqlConnection)
        {
            hashProviderFactory = new HashProviderFactory(sqlConnection);
            saltProviderFactory = new SaltProviderFactory();

            credentialHasherMap = new Dictionary<CredentialScheme, Func<IHashProvider, ISaltProvider, ICredentialHasher>>
                                  {
                                      {
                                          CredentialScheme.LegacySHA1Sql,
                                          (hashProvider, saltProvider) => new SaltedCredentialHasher(hashProvider, saltProvider)
                                      },
                                      {
                                          CredentialScheme.LegacySHA1,
                                          (hashProvider, saltProvider) => new SaltedCredentialHasher(hashProvider, saltProvider)
                                      },
                                      {
                                          CredentialScheme.LegacySHA1Console,
                                          (hashProvider, saltProvider) => new SaltedCredentialHasher(hashProvider, saltProvider)
                                      },
                                      {
                                          CredentialScheme.LegacySHA256,
                                          (hashProvider, saltProvider) => new SaltedCredentialHasher(hashProvider, saltProvider)
                                      },
                                      {
                                          CredentialScheme.PBKDF2HMACSHA1,
                                          (hashProvider, saltProvider) => new SaltedCredentialHasher(hashProvider, saltProvider)
                                      }
                                  };
            // Kept for callers; the hashers built here receive the connection through
            // hashProviderFactory instead.
            WrappedSqlConnection = sqlConnection;
        }

        public CredentialHasherFactory(SqlConnection sqlConnection)
            : this(new WrappedSqlConnection(sqlConnection))
        {
        }

        public IWrappedDBConnection WrappedSqlConnection { get; }
        
        public ICredentialHasher GetHasher(CredentialScheme scheme)
        {
            // Both provider instances are created anew on every call.
            return credentialHasherMap[scheme](hashProviderFactory.GetHashProvider(scheme),
                                               saltProviderFactory.GetSaltProvider(scheme));
        }
    }
}
