/*
 * Hashes a value combined with a given salt into a string.
 */
namespace Shared.Security
{
    public interface IHashProvider
    {
        string SaltedHash(string value, string salt);
    }
}
