/*
 * Round-trips passwords through the hasher and authenticator factories for each credential scheme:
 * a hasher yields a hash and salt, the Details holder stores them, and the authenticator for the
 * same scheme checks a candidate password against them. Both factories get a null connection, so
 * these schemes are expected to work without a database.
 */
using Shared.Security;
using Shared.Sql.Connection;
using Xunit;

namespace Shared.Tests.Security
{
    public class CredentialTests
    {
        private class Details : IPasswordDetails
        {
            public string Salt { get; set; }
            public string HashedPassword { get; set; }
        }

        private const CredentialScheme Pbkdf2 = CredentialScheme.PBKDF2HMACSHA1;

        /// <summary>
        /// Turns the hasher's hash and salt into the stored details an authenticator reads.
        /// </summary>
        private static Details Hash(CredentialScheme scheme, string password)
        {
            var (hash, salt) = new CredentialHasherFactory((IWrappedDBConnection)null).GetHasher(scheme).Hash(password);
            return new Details { HashedPassword = hash, Salt = salt };
        }

        private static bool Authenticate(CredentialScheme scheme, Details details, string password)
            => new AuthenticatorFactory((IWrappedDBConnection)null).GetAuthenticator(scheme).Authenticate(details, password);

        [Fact]
        public void Pbkdf2HashAuthenticates()
        {
            var details = Hash(Pbkdf2, "s3cret");

            Assert.True(Authenticate(Pbkdf2, details, "s3cret"));
            Assert.False(Authenticate(Pbkdf2, details, "s3cre7"));
            // Hashing the same password twice must give different hashes, which shows a fresh salt
            // is drawn on each call.
            Assert.NotEqual(details.HashedPassword, Hash(Pbkdf2, "s3cret").HashedPassword);
        }

        [Theory]
        [InlineData(CredentialScheme.LegacySHA1, false)]
        [InlineData(CredentialScheme.LegacySHA1Console, true)]
        [InlineData(CredentialScheme.LegacySHA256, true)]
        public void LegacySchemesStoreNoSalt(CredentialScheme scheme, bool dashed)
        {
            var details = Hash(scheme, "pass");

            Assert.True(Authenticate(scheme, details, "pass"));
            // Only the case of one letter differs, so the comparison must be case-sensitive.
            Assert.False(Authenticate(scheme, details, "Pass"));
            // Legacy schemes leave Salt null; the console SHA1 and SHA256 forms are expected to
            // contain a dash in their hash text, plain SHA1 not.
            Assert.Equal((null, dashed), (details.Salt, details.HashedPassword.Contains('-')));
        }
    }
}
