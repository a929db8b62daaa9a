/*
 * Maps each credential scheme to its salt provider: the four legacy schemes share the fixed legacy
 * salt, while PBKDF2HMACSHA1 gets a fresh random 32-byte salt.
 */
using System;
using System.Collections.Generic;

namespace Shared.Security
{
    internal class SaltProviderFactory
    {
        private readonly Dictionary<CredentialScheme, Func<ISaltProvider>> saltProviderMap;

        public SaltProviderFactory()
        {
            saltProviderMap = new Dictionary<CredentialScheme, Func<ISaltProvider>>
                              {
                                  {CredentialScheme.LegacySHA1Sql, () => new LegacySaltProvider()},
                                  {CredentialScheme.LegacySHA1, () => new LegacySaltProvider()},
                                  {CredentialScheme.LegacySHA1Console, () => new LegacySaltProvider()},
                                  {CredentialScheme.LegacySHA256, () => new LegacySaltProvider()},
                                  {CredentialScheme.PBKDF2HMACSHA1, () => new CSPRNGSaltProvider(32)}
                              };
        }

        public ISaltProvider GetSaltProvider(CredentialScheme scheme)
        {
            // A new provider is built per call; schemes not listed throw KeyNotFoundException.
            return saltProviderMap[scheme]();
        }
    }
}
