/*
 * Checks a password against stored hash and salt details, and exposes its hash provider.
 */
namespace Shared.Security
{
    public interface IAuthenticator
    {
        IHashProvider HashProvider { get; }

        bool Authenticate(IPasswordDetails toAuthenticate, string password);
    }
}
