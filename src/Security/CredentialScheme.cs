/*
 * Lists the password hashing schemes that stored credentials can use.
 */
namespace Shared.Security
{
    public enum CredentialScheme
    {
        LegacySHA1Sql,
        LegacySHA1,
        LegacySHA1Console,
        LegacySHA256,
        PBKDF2HMACSHA1
    }
}
