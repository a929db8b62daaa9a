/*
 * Hashes a value and returns both the hash and the salt used with it.
 */
namespace Shared.Security
{
    public interface ICredentialHasher
    {
        IHashProvider HashProvider { get; }
        ISaltProvider SaltProvider { get; }

        (string hashedPassword, string salt) Hash(string value);
    }
}
