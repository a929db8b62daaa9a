/*
 * Checks a password by rehashing it with the record's salt and comparing the result to the stored
 * hash with ordinal string equality.
 */
namespace Shared.Security
{
    internal class SaltedHashAuthenticator : IAuthenticator
    {
        private readonly ISaltProvider DEFAULT_SALT_PROVIDER = new LegacySaltProvider();

        public SaltedHashAuthenticator(IHashProvider hashProvider)
        {
            HashProvider = hashProvider;
        }

        public IHashProvider HashProvider { get; }

        public bool Authenticate(IPasswordDetails toAuthenticate, string password)
        {
            // Records saved without a salt use the fixed legacy salt.
            var salt = toAuthenticate.Salt ?? DEFAULT_SALT_PROVIDER.GetSalt();
            return HashProvider.SaltedHash(password, salt).Equals(toAuthenticate.HashedPassword);
        }
    }
}
