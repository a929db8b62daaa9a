/*
 * Picks the specified language, else the default, else en-GB, and turns a bare "en" into en-GB;
 * (null, "en") gives en-GB.
 */
namespace Shared.Helpers
{
	public class CultureResolver
	{
		public static string GetCulture(string specifiedLanguage, string defaultLanguage = null)
		{
			var culture = "en-GB";
			if (!string.IsNullOrWhiteSpace(specifiedLanguage))
			{
				culture = specifiedLanguage;
			}
			else if (!string.IsNullOrWhiteSpace(defaultLanguage))
			{
				culture = defaultLanguage;
			}
			if (culture == "en")
			{
				culture = "en-GB";
			}
			return culture;
		}
	}
}
