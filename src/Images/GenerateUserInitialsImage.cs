/*
 * Builds a 100 by 100 SVG avatar with a user's initials in white on a fixed blue square and
 * returns it as UTF-8 bytes. GetImageContent reduces the name to initials, which are XML-escaped
 * before going into the text element.
 */
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

namespace Shared.Images
{
	public static class GenerateUserInitialsImage
	{
		const string FONT_NAME = "Arial";
		const int FONT_SIZE = 45;

		const string DORLAVEX_BLUE = "4ec6e0";

		/// <summary>
		/// Each word keeps its first letter and loses its other letters plus one following space;
		/// other characters stay.
		/// </summary>
		private static readonly Regex s_userInitialsRegex = new Regex(@"(\b[a-zA-Z])[a-zA-Z]* ?", RegexOptions.Compiled);

		public static byte[] AsSvg(string userName)
		{
			var imageContent = SecurityElement.Escape(GetImageContent(userName));

			var rect = $"<rect x=\"0\" y=\"0\" width=\"100\" height=\"100\" fill=\"#{DORLAVEX_BLUE}\"></rect>";
			var text = $"<text x=\"50\" y=\"65\" fill=\"white\" text-anchor=\"middle\" font-size=\"{FONT_SIZE}\" font-family=\"{FONT_NAME}\">{imageContent}</text>";

			return Encoding.UTF8.GetBytes("<svg width=\"100\" height=\"100\" xmlns=\"http://www.w3.org/2000/svg\">" + rect + text + "</svg>");
		}

		private static string GetImageContent(string userName)
		{
			var initials = s_userInitialsRegex.Replace(userName, "$1").ToUpper();
			var initialsArr = initials.ToCharArray();

			// Longer results keep first and last only: "alpha beta gamma" gives ABG then AG, and
			// "alpha-beta" gives A-B then AB.
			if (initialsArr.Length > 2)
				initials = string.Format("{0}{1}", initialsArr.First(), initialsArr.LastOrDefault());

			return initials;
		}
	}
}
