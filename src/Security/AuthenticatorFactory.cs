/*
 * Builds a password authenticator for a credential scheme by pairing a per-scheme factory delegate
 * with a fresh hash provider from HashProviderFactory, which shares this factory's database
 * connection. Every mapped scheme currently yields a SaltedHashAuthenticator, so schemes differ
 * only in the hash provider injected.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Shared.Sql.Connection;

namespace Shared.Security
{
    public class AuthenticatorFactory
    {
        private readonly Dictionary<CredentialScheme, Func<IHashProvider, IAuthenticator>> authenticatorMap;
        private readonly HashProviderFactory hashProviderFactory;

        public AuthenticatorFactory(IWrappedDBConnection sqlConnection)
        {
            hashProviderFactory = new HashProviderFactory(sqlConnection);
            authenticatorMap = new Dictionary<CredentialScheme, Func<IHashProvider, IAuthenticator>>
            {
                {CredentialScheme.LegacySHA1Sql, hashProvider => new SaltedHashAuthenticator(hashProvider)},
                {CredentialScheme.LegacySHA1, hashProvider => new SaltedHashAuthenticator(hashProvider)},
                {CredentialScheme.LegacySHA1Console, hashProvider => new SaltedHashAuthenticator(hashProvider)},
                {CredentialScheme.LegacySHA256, hashProvider => new SaltedHashAuthenticator(hashProvider)},
                {CredentialScheme.PBKDF2HMACSHA1, hashProvider => new SaltedHashAuthenticator(hashProvider)}
            };
        }

        /// <summary>
        /// Wraps a raw SqlConnection so it can flow through to the SQL-computed hash provider.
        /// </summary>
        public AuthenticatorFactory(SqlConnection sqlConnection)
            : this(new WrappedSqlConnection(sqlConnection))
        {
        }

        public IAuthenticator GetAuthenticator(CredentialScheme scheme)
        {
            // An unmapped scheme throws KeyNotFoundException; each call creates a new hash
            // provider and a new authenticator.
            return authenticatorMap[scheme](hashProviderFactory.GetHashProvider(scheme));
        }
    }
}
