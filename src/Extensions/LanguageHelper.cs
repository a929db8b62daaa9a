/*
 * Maps requested culture names onto a fixed list of supported codes, and reads or sets the current
 * thread's culture. GetImplementedCulture tries an exact match, then a match on the first two
 * letters, then the first list entry. It stores each answer in a shared concurrent cache keyed by
 * the requested name.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Shared.Extensions
{
    /// <summary>
    /// Localization helper class.
    /// </summary>

    public static class LanguageHelper
    {
        /// <summary>
        /// Order matters: index 0 is the default, and the two-letter fallback picks the earliest
        /// entry with that prefix, so an "en" request with no exact match resolves to "en-GB".
        /// </summary>
        public static readonly IList<string> SupportedCultureCodes = new List<string> 
        { 
            "en-GB",
            "en-US",
            "zh",
            "da",
            "fr",
            "de",
            "es",
            "it",
            "pt",
            "ja"
        };

        /// <summary>
        /// Keys use the default ordinal comparer, so "en-us" and "EN-US" are cached separately.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> _getImplementedCultureCache = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Gets the current culture.
        /// </summary>
        public static string GetCurrentCulture()
        {
            return Thread.CurrentThread.CurrentCulture.Name;
        }

        public static string GetCurrentNeutralCulture()
        {
            return GetNeutralCulture(Thread.CurrentThread.CurrentCulture.Name);
        }

        public static string GetDefaultCulture()
        {
            return SupportedCultureCodes[0];
        }

        public static string GetImplementedCulture(string name)
        {
            // Null or empty names return the default without touching the cache.
            if (string.IsNullOrEmpty(name))
            {
                return GetDefaultCulture();
            }

            if (_getImplementedCultureCache.ContainsKey(name))
                return _getImplementedCultureCache[name];

            // try to get the exact locale
            if (SupportedCultureCodes.Any(c => c.Equals(name, System.StringComparison.InvariantCultureIgnoreCase)))
                return CacheCulture(name, name); // we found our locale.

            // try to get the neutral locale
            var lang = GetNeutralCulture(name);
            // Example: "pt-BR" has no exact match and its prefix "pt" matches "pt", so "pt" is
            // cached for "pt-BR"; "xx-YY" matches no prefix and falls back to "en-GB".
            foreach (var c in SupportedCultureCodes.Where(c => c.StartsWith(lang, System.StringComparison.InvariantCultureIgnoreCase)))
            {
                return CacheCulture(name, c); // we found our locale.
            }

            // no luck fall back to default culture
            return CacheCulture(name, GetDefaultCulture());
        }

        public static string GetNeutralCulture(string name)
        {
            // Takes the first two characters, e.g. "zh-Hant" becomes "zh"; shorter names are
            // returned unchanged, and null throws.
            if (name.Length <= 2) return name;
            return name.Substring(0, 2);
        }

        public static List<CultureInfo> GetSupportedCultures()
        {
            var supportCultures = new List<CultureInfo>();

            foreach (string culture in SupportedCultureCodes)
            {
                supportCultures.Add(CultureInfo.GetCultureInfo(culture));
            }

            return supportCultures;
        }

        public static List<string> GetSupportedCulturesList()
        {
            // The cast succeeds because the field holds a List<string>; callers receive the shared
            // list itself.
            return (List<string>)SupportedCultureCodes;
        }

        public static void SetCurrentThreadCulture(string cultureName)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureName);
            // The UI culture shares the same instance, so formatting and resource lookup agree; an
            // unknown name throws before either is changed.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
        }

        private static string CacheCulture(string originalName, string implementedName)
        {
            _getImplementedCultureCache.AddOrUpdate(originalName, implementedName, (key, value) => implementedName);
            return implementedName;
        }
    }
}
