/*
 * Computes SHA256 over the value followed by the salt, encoded as UTF-16, returning uppercase hex.
 */
using System;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;

namespace Shared.Security
{
    internal class SHA256HashProvider : IHashProvider
    {
        #region IHashProvider Members

        public string SaltedHash(string value, string salt)
        {
            return Hash(value + salt);
        }

        #endregion

        private static string Hash(string value)
        {
            var hashAlgorithm = HashAlgorithm.Create(@"SHA256");
            var unicodeEncoding = new UnicodeEncoding();

            // Dashes are kept, giving 95 characters for the 32-byte hash.
            return BitConverter.ToString(hashAlgorithm.ComputeHash(unicodeEncoding.GetBytes(value)));
        }
    }
}
