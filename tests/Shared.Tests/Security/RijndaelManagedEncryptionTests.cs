/*
 * Covers the static Rijndael helper: encrypting with a salt string and decrypting with the same
 * salt restores the text, the cipher text is Base64, and bad input leads to null or to the input
 * coming back unchanged.
 */
using Shared.Security;
using Xunit;

namespace Shared.Tests.Security
{
    public class RijndaelManagedEncryptionTests
    {
        private const string Salt = "pepper-and-salt";

        [Fact]
        public void EncryptedTextDecryptsBack()
        {
            var cipher = RijndaelManagedEncryption.EncryptRijndael("account 42", Salt);

            Assert.True(RijndaelManagedEncryption.IsBase64String(cipher));
            Assert.Equal("account 42", RijndaelManagedEncryption.DecryptRijndael(cipher, Salt));
        }

        [Fact]
        public void BadInputGivesNullOrComesBack()
        {
            // The ?? chain passes only if both calls return null: encrypting null text, and
            // decrypting with an empty salt.
            Assert.Null(RijndaelManagedEncryption.EncryptRijndael(null, Salt) ?? RijndaelManagedEncryption.DecryptRijndael("text", ""));
            // Text that is not Base64 is handed back as is rather than throwing.
            Assert.Equal("not base64!", RijndaelManagedEncryption.DecryptRijndael("not base64!", Salt));
        }

        [Fact]
        public void IsBase64StringChecks()
        {
            // Surrounding spaces are accepted, while a length that is not a multiple of four or a
            // character outside the Base64 alphabet is not.
            Assert.True(RijndaelManagedEncryption.IsBase64String(" QUI= "));
            Assert.False(RijndaelManagedEncryption.IsBase64String("QUJ") || RijndaelManagedEncryption.IsBase64String("QU!D"));
        }
    }
}
