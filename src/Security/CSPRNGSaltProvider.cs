/*
 * Generates random salts of a fixed byte length from a cryptographic random generator and returns
 * them Base64-encoded, marking them for storage because each hash needs its own salt to be checked
 * later.
 */
using System;
using System.Security.Cryptography;

namespace Shared.Security
{
    internal class CSPRNGSaltProvider : ISaltProvider
    {
        /// <summary>
        /// One generator instance is shared by every provider through this static field.
        /// </summary>
        private static readonly RNGCryptoServiceProvider csprng = new RNGCryptoServiceProvider();

        public CSPRNGSaltProvider(int saltSizeInBytes)
        {
            if (saltSizeInBytes <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(saltSizeInBytes),
                                                      "Number of bytes in salt must be positive");
            }

            SaltSizeBytes = saltSizeInBytes;
        }

        public int SaltSizeBytes { get; }

        public string GetSalt()
        {
            // With 32 bytes, as SaltProviderFactory sets, this gives a 44-character string.
            return Convert.ToBase64String(GetSaltBytes());
        }

        private byte[] GetSaltBytes()
        {
            var salt = new byte[SaltSizeBytes];
            csprng.GetBytes(salt);
            return salt;
        }

        #region ISaltProvider Members

        public bool ShouldStoreSalt => true;

        #endregion
    }
}
