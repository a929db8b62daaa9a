/*
 * Returns the SHA-256 of bytes, or of a string's ASCII encoding, as 64 lowercase hex characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Shared.Hashing
{
  public static class Sha256Utilities
  {
    public static string CalculateSha256(byte[] bytes)
    {
      string sha256;

      using (var hasher = SHA256.Create())
      {
        sha256 = BitConverter.ToString(hasher.ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
      }

      return sha256;
    }

    public static string CalculateSha256(string toHash)
    {
      // Non-ASCII characters become '?' before hashing, so different strings can hash alike.
      return CalculateSha256(Encoding.ASCII.GetBytes(toHash));
    }
  }
}
