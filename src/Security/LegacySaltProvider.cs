/*
 * Supplies one fixed salt shared by all legacy schemes; it is not stored because it can always be
 * recalled.
 */
namespace Shared.Security
{
    internal class LegacySaltProvider : ISaltProvider
    {
        private const string SALT = "<legacy-salt>";

        #region ISaltProvider Members

        public bool ShouldStoreSalt => false;

        public string GetSalt()
        {
            return SALT;
        }

        #endregion
    }
}
