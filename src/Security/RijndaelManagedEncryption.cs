/*
 * Encrypts and decrypts strings with Rijndael, deriving both key and IV from a fixed passphrase
 * and the caller's salt through PBKDF2, so the same salt must be passed in both directions.
 * Ciphertext travels as Base64; empty text or salt yields null either way.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Shared.Security
{
    public static class RijndaelManagedEncryption
    {
        internal const string Inputkey = "<encryption-key>";

        public static string EncryptRijndael(string text, string salt)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(salt))
            {
                return null;
            }
            var rijndaelManaged = NewRijndaelManaged(salt);
            var encryptor = rijndaelManaged.CreateEncryptor();

            var msEncrypt = new MemoryStream();
            using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
            using (var swEncrypt = new StreamWriter(csEncrypt))
            {
                swEncrypt.Write(text);
            }

            // The writer and crypto stream must be disposed before ToArray so the final padded
            // block is flushed into the memory stream.
            return Convert.ToBase64String(msEncrypt.ToArray());
        }

        public static string DecryptRijndael(string cipherText, string salt)
        {
            if (string.IsNullOrEmpty(cipherText) || string.IsNullOrEmpty(salt))
            {
                return null;
            }
            string plainText;
            var rijndaelManaged = NewRijndaelManaged(salt);
            var decryptor = rijndaelManaged.CreateDecryptor();
            try
            {
                using (var msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                using (var srDecrypt = new StreamReader(csDecrypt))
                {
                    plainText = srDecrypt.ReadToEnd();
                }
            }
            catch (Exception)
            {
                // Any failure, such as input that is not Base64 or was encrypted under another
                // salt, returns the input unchanged, so an unencrypted value passes through as
                // itself.
                return cipherText;
            }

            return plainText;
        }

        public static bool IsBase64String(string base64String)
        {
            // Throws on null; after trimming, accepts only lengths divisible by 4 made of the
            // Base64 alphabet with trailing '=' padding, e.g. "abcd" passes and "abc" fails.
            base64String = base64String.Trim();
            return (base64String.Length%4 == 0) &&
                   Regex.IsMatch(base64String, @"^[a-zA-Z0-9\+/]*={0,3}$", RegexOptions.None);
        }

        private static RijndaelManaged NewRijndaelManaged(string salt)
        {
            if (salt == null)
            {
                throw new ArgumentNullException(nameof(salt));
            }
            var saltBytes = Encoding.ASCII.GetBytes(salt);
            using (var rfc2898DeriveBytes = new Rfc2898DeriveBytes(Inputkey, saltBytes))
            {
                // Key and IV are consecutive outputs of one derivation, so a given salt always
                // reproduces the same 32-byte key followed by a block-sized IV, 16 bytes for the
                // default 128-bit block.
                var rijndaelManaged = new RijndaelManaged {Key = rfc2898DeriveBytes.GetBytes(256/8)};
                rijndaelManaged.IV = rfc2898DeriveBytes.GetBytes(rijndaelManaged.BlockSize/8);
                return rijndaelManaged;
            }
        }
    }
}
