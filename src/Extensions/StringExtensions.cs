/*
 * Small string helpers for comparison, integer parsing, whitespace normalization, splitting,
 * casing and URL trimming.
 */
using CSharpFunctionalExtensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.Extensions
{
    public static class StringExtensions
    {
        public static bool CaseInsensitiveEquals(this string me, string otherString)
        {
            return me.Equals(otherString, StringComparison.OrdinalIgnoreCase);
        }

        public static Maybe<int> MaybeParseInt(this string me)
        {
            // A null or non-numeric string yields None instead of throwing.
            if (!int.TryParse(me, out var val)) return Maybe<int>.None;
            return Maybe.From(val);
        }

        public static int? ParseNullableInt(this string me)
        {
            if (!int.TryParse(me, out var val)) return null;
            return val;
        }

        /// <summary>
        /// Yields every way to cut the string at one separator, e.g. "a.b.c" on '.' gives
        /// ("a","b.c") then ("a.b","c"); empty segments are kept, and a string without the
        /// separator yields nothing.
        /// </summary>
        public static IEnumerable<(string Before, string After)> PermuteSplits(this string str, char c)
        {
            var parts = str.Split(c);
            for (var i = 1; i < parts.Length; i++)
            {
                var before = string.Join(c.ToString(), parts.Take(i));
                var after = string.Join(c.ToString(), parts.Skip(i));
                yield return (before, after);
            }
        }

        public static string OrEmpty(this string value)
        {
            // Whitespace-only input also becomes empty, not just null.
            return !string.IsNullOrWhiteSpace(value) ? value : string.Empty;
        }

        public static string NullIfWhiteSpace(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            return value;
        }

        public static string LeadingUpperCharactersToLower(this string value)
        {
            var builder = string.Empty;
            int i;
            // Lowers characters up to the first one that is not upper case, e.g. "IDValue" becomes
            // "idvalue" and "XmlDoc" becomes "xmlDoc"; an empty string returns empty.
            for (i = 0; i < value.Length; i++)
            {
                if (!char.IsUpper(value[i])) break;
                builder += char.ToLower(value[i]);
            }

            return builder + value.Substring(i);
        }

        public static string WithoutQueryOrFragments(this string url)
        {
            // These are the chars that indicate they might be query stuff
            var end = url.Length; // first char after which we no longer want the string

            // If we've got a question mark - note that otherwise we'd be trimming off the fragment too even though it should go to the end
            if (url.Contains('?'))
            {
                end = url.IndexOf('?');
            }
            if (url.Contains('#'))
            {
                // Cuts at whichever of '?' or '#' comes first, e.g. "/p#a?b" and "/p?a#b" both
                // give "/p".
                end = Math.Min(end, url.IndexOf('#'));
            }

            return url.Substring(0, end);
        }

        /// <summary>
        /// Null yields false, because the null-conditional turns the left side into null before the
        /// comparison.
        /// </summary>
        public static bool IsDorlavexUsername(this string username) => username?.Trim().ToLower() == "dorlavex";
    }
}
