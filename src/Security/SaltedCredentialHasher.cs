/*
 * Hashes a new password by drawing a salt and applying the hash provider, returning the salt only
 * when it must be stored.
 */
namespace Shared.Security
{
    internal class SaltedCredentialHasher : ICredentialHasher
    {
        public SaltedCredentialHasher(IHashProvider hashProvider, ISaltProvider saltProvider)
        {
            HashProvider = hashProvider;
            SaltProvider = saltProvider;
        }

        public IHashProvider HashProvider { get; }
        public ISaltProvider SaltProvider { get; }

        public (string hashedPassword, string salt) Hash(string value)
        {
            var salt = SaltProvider.GetSalt();
            // A null salt tells SaltedHashAuthenticator to fall back to the legacy salt.
            return (HashProvider.SaltedHash(value, salt), SaltProvider.ShouldStoreSalt ? salt : null);
        }
    }
}
