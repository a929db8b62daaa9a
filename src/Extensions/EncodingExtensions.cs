/*
 * Thin wrappers that pass a string straight to HttpUtility to HTML-encode or HTML-decode it, so
 * the call can be chained on the string.
 */
using System;
using System.Text;
using System.Web;

namespace Shared.Extensions
{
    public static class EncodingExtensions
    {

        /// <summary>
        /// Encode string as HTML
        /// </summary>
        /// <param name="s">String to be encoded</param>
        public static string HtmlEncode(this string s)
        {
            return HttpUtility.HtmlEncode(s);
        }

        public static string HtmlDecode(this string s)
        {
            return HttpUtility.HtmlDecode(s);
        }

    }
}
