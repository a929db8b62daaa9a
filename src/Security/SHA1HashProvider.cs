/*
 * Computes SHA1 over the value followed by the salt, encoded as UTF-16, and returns uppercase hex.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Shared.Security
{
    internal class SHA1HashProvider : IHashProvider
    {
        public SHA1HashProvider(bool removeDashes)
        {
            RemoveDashes = removeDashes;
        }

        public bool RemoveDashes { get; private set; }

        public string SaltedHash(string value, string salt)
        {
            return Hash(value + salt);
        }

        private string Hash(string value)
        {
            var hashAlgorithm = HashAlgorithm.Create(@"SHA1");
            var unicodeEncoding = new UnicodeEncoding();

            var hash = BitConverter.ToString(hashAlgorithm.ComputeHash(unicodeEncoding.GetBytes(value)));

            // BitConverter gives dash-separated pairs: 59 characters for the 20-byte hash, or 40
            // once dashes are removed.
            if (RemoveDashes) return hash.Replace(@"-", "");

            return hash;
        }
    }
}
