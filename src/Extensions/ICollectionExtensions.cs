/*
 * Conditional and bulk insert helpers for any ICollection, such as a List or HashSet. Each changes
 * the collection in place and returns nothing.
 */
using System.Collections.Generic;
using System.Linq;

namespace Shared.Extensions
{
    public static class ICollectionExtensions
    {
        /// <summary>
        /// Adds an item to the ICollection when not null, otherwise do nothing.
        /// </summary>
        /// <typeparam name="T">The specific collection type returned from <see cref="IEnumerable{T}"/></typeparam>
        /// <param name="collection">Collection to add <paramref name="item"/> to.</param>
        /// <param name="item">The value to append to the enumerable.</param>
        public static void AddIfNotNull<T>(this ICollection<T> collection, T item)
        {
            // For a non-nullable value type this check is always true, so values such as 0 are
            // still added.
            if (item != null)
                collection.Add(item);
        }

        public static void AddMany<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            // A null items sequence adds nothing instead of throwing; the collection itself must
            // not be null.
            if (items == null)
                return;

            foreach (var item in items)
                collection.Add(item);
        }

        public static void AddUnique<T>(this ICollection<T> list, T item)
        {
            // Uses the collection's own Contains, so equality and cost follow its type: a linear
            // scan for a List, a hash lookup for a HashSet.
            if (!list.Contains(item))
                list.Add(item);
        }

        public static void AddUniqueBy<T, _>(this ICollection<T> source, System.Func<T, _> selector, T item)
        {
            // Compares by the selected key, projecting every element on each call: with selector p
            // => p.Id, an item is skipped if its Id already exists, even when its other fields
            // differ.
            if (!source.Select(selector).Contains(selector(item)))
                source.Add(item);
        }

        public static void ClearAndAddMany<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            // Clear runs first, so null items leave the collection empty.
            collection.Clear();
            collection.AddMany(items);
        }
    }
}
