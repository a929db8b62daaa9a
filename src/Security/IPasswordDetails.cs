/*
 * The stored salt and hashed password that a password is checked against.
 */
namespace Shared.Security
{
    public interface IPasswordDetails
    {
        string Salt { get; }
        string HashedPassword { get; }
    }
}
