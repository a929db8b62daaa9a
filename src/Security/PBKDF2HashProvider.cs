/*
 * Hashes a value with PBKDF2 through Rfc2898DeriveBytes, whose default pseudo-random function is
 * HMAC-SHA1, taking a Base64 salt and returning the 20-byte derived key as Base64.
 */
using System;
using System.Security.Cryptography;

namespace Shared.Security
{
    internal class PBKDF2HashProvider : IHashProvider
    {
        private static readonly int HASH_BYTES = 20;

        public PBKDF2HashProvider(int iterations)
        {
            if (iterations <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(iterations), "Number of iterations must be positive");
            }
            Iterations = iterations;
        }

        public int Iterations { get; }

        public string SaltedHash(string value, string salt)
        {
            // The salt must be valid Base64, as CSPRNGSaltProvider produces; other text throws
            // FormatException.
            var saltBytes = Convert.FromBase64String(salt);
            return Convert.ToBase64String(SaltedHashBytes(value, saltBytes));
        }

        private byte[] SaltedHashBytes(string value, byte[] salt)
        {
            byte[] hash = null;
            using (var pbkdf2 = new Rfc2898DeriveBytes(value, salt, Iterations))
            {
                // 20 bytes encode to a 28-character Base64 string ending in one '='.
                hash = pbkdf2.GetBytes(HASH_BYTES);
            }
            return hash;
        }
    }
}
