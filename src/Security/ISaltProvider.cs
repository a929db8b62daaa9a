/*
 * Supplies salts and says whether the salt should be stored.
 */
namespace Shared.Security
{
    public interface ISaltProvider
    {
        bool ShouldStoreSalt { get; }
        string GetSalt();
    }
}
