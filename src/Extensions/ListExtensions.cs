/*
 * Replace-in-place helpers for List. Both find the first index that matches the predicate and
 * overwrite it, so only the first of several matches changes. AddOrReplace appends when nothing
 * matches; TryReplace returns false and leaves the list unchanged.
 */
using System.Collections.Generic;

namespace Shared.Extensions
{
    public static class ListExtensions
    {
        public static void AddOrReplace<T>(this List<T> list, T item, System.Predicate<T> match)
        {
            int matchIndex = list.FindIndex(match);
            if (matchIndex == -1)
                list.Add(item);
            else
                list[matchIndex] = item;
        }

        /// <summary>
        /// Attempts to replace an item in a list, returning whether it was found.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="item"></param>
        /// <param name="match"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static bool TryReplace<T>(this List<T> list, T item, System.Predicate<T> match)
        {
            var matchIndex = list.FindIndex(match);
            if (matchIndex == -1)
                return false;

            list[matchIndex] = item;
            return true;
        }
    }
}
