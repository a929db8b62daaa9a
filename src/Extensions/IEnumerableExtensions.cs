/*
 * Null-tolerant LINQ-style helpers: each public method first passes its input through OrEmpty, so
 * a null sequence acts as empty instead of throwing. SelectWhere and AppendSingle are lazy
 * iterators, so nothing runs, not even the null check, until the result is enumerated. SetEquals
 * picks the cheapest comparison available: it reuses an existing HashSet, or hashes the smaller of
 * two counted collections, or, for plain sequences, walks both in step through
 * IterateTillComparable to find which ends first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.Extensions
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Provides a combination of Any and Select, where select has a tuple return value to encompass the Any boolean value.
        /// </summary>
        /// <typeparam name="TIn">The incoming enumerable type to be selected.</typeparam>
        /// <typeparam name="TOut">The new enumerable type.</typeparam>
        /// <param name="enumerable">Enumerable to be mapped and filtered using select and predicate.</param>
        /// <param name="select">A lambda returning the tuple which is being mapped from TIn to TOut.</param>
        /// <returns><see cref="IEnumerable{TOut}"/></returns>
        public static IEnumerable<TOut> SelectWhere<TIn, TOut>(this IEnumerable<TIn> enumerable, Func<TIn, (bool check, TOut value)> select)
        {
            // The tuple's flag decides whether the item is kept, so mapping and filtering take one
            // call per item. For example, s => (int.TryParse(s, out var n), n) keeps only the
            // strings that parse, as ints.
            enumerable = enumerable.OrEmpty();
            foreach (var item in enumerable)
            {
                var (check, value) = select(item);
                if (check)
                    yield return value;
            }
        }

        /// <summary>
        /// Will return an empty <see cref="IEnumerable{TItem}"/> given a null collection; the given collection otherwise.
        /// </summary>
        /// <typeparam name="TItem"></typeparam>
        /// <param name="items">A possibly null collection</param>
        /// <returns>An empty collection if given a null instance; the given collection otherwise.</returns>
        /// <example>
        /// <code>
        /// ThisFunctionMayReturnNull()
        ///    .OrEmpty()
        ///    .Select(x => x.CallFunctionWhichRequiresANonNullCollection())
        /// </code>
        /// </example>
        public static IEnumerable<TItem> OrEmpty<TItem>(this IEnumerable<TItem> items)
        {
            return items ?? Enumerable.Empty<TItem>();
        }

        /// <summary>
        /// Append a single item to an enumerable.
        /// </summary>
        /// <typeparam name="TItem">The specific enumeration type.</typeparam>
        /// <param name="items">The collection to be added to.</param>
        /// <param name="itemToAppend">The value to append to the enumerable.</param>
        public static IEnumerable<TItem> AppendSingle<TItem>(this IEnumerable<TItem> items, TItem itemToAppend)
        {
            // The source is enumerated again each time the result is. The extra item always comes
            // last, so a null or empty source gives a one-item sequence.
            items = items.OrEmpty();

            foreach (var item in items)
                yield return item;
            yield return itemToAppend;
        }

        /// <summary>
        /// Determines if two sequences are set-equal; the result represents
        /// whether the two sequences have all the same elements regardless of order.
        /// </summary>
        /// <typeparam name="TItem">the type of all items of both sequences</typeparam>
        /// <param name="a">sequence to compare to b</param>
        /// <param name="b">sequence to compare to a</param>
        /// <returns>true if equal any order; otherwise false</returns>
        public static bool SetEquals<TItem>(this IEnumerable<TItem> a, IEnumerable<TItem> b)
        {
            // Order and duplicates are ignored: [1, 1, 2] and [2, 1] are equal because both reduce
            // to the set {1, 2}. Two nulls are equal, as two empty sets.
            a = a.OrEmpty();
            b = b.OrEmpty();

            // An existing HashSet is used with its own comparer, so the result follows that
            // comparer, for example case-insensitive string equality.
            if (a is HashSet<TItem> hashSetA)
                return hashSetA.SetEquals(b);

            if (b is HashSet<TItem> hashSetB)
                return hashSetB.SetEquals(a);

            // With both counts known, the set is built from the collection with no more items than
            // the other (b when the counts tie), then compared against the other.
            if (a is ICollection<TItem> collA && b is ICollection<TItem> collB)
            {
                var (smaller, larger) = collA.Count >= collB.Count ? (b, a) : (a, b);
                return new HashSet<TItem>(smaller).SetEquals(larger);
            }


            (IEnumerable<TItem> shorter, IEnumerable<TItem> longer) = IterateTillComparable(a, b);

            // For plain sequences, the first part of the pair is whichever sequence ended first.
            // The set is again built from the shorter side, and the longer one is streamed into
            // SetEquals.
            return new HashSet<TItem>(shorter).SetEquals(longer);
        }

        /// <summary>
        /// Performs the given action on each item; a null sequence is treated as empty.
        /// </summary>
        /// <param name="enumerable">A list of items</param>
        /// <param name="action">Action to perform on an item</param>
        /// <typeparam name="TItem">The Item Type</typeparam>
        public static void ForEach<TItem>(this IEnumerable<TItem> enumerable, Action<TItem> action)
        {
            // Unlike the iterators above, this runs at once and visits items in enumeration order.
            enumerable = enumerable.OrEmpty();

            foreach (var item in enumerable)
                action(item);
        }

        public static void ForEach<TItem>(this IEnumerable<TItem> enumerable, Action<TItem, int> action)
        {
            enumerable = enumerable.OrEmpty();

            // The index counts from 0 in the order items are visited.
            int idx = 0;
            foreach (var item in enumerable)
                action(item, idx++);
        }

        private static (IEnumerable<T> shorter, IEnumerable<T> longer) IterateTillComparable<T>(IEnumerable<T> a, IEnumerable<T> b)
        {
            // The local iterators below share these enumerators, so the returned sequences
            // continue from where this walk stopped, and each can be enumerated only once.
            var aEnumerator = a.GetEnumerator();
            var bEnumerator = b.GetEnumerator();

            bool aHasNext, bHasNext;

            var scratch = new List<(T, T)>();
            // The non-short-circuit & makes both MoveNext calls on every pass, so both flags are
            // always set. Pairs seen by both are buffered in scratch. For a = [1, 2, 3] and b =
            // [4, 5], a moves to 3 while b ends, so aHasNext is true.
            while ((aHasNext = aEnumerator.MoveNext()) & (bHasNext = bEnumerator.MoveNext()))
                scratch.Add((aEnumerator.Current, bEnumerator.Current));

            // A false aHasNext means a ended first or together with b, so a is listed first. In
            // the example above b ended, so the pair is ([4, 5], [1, 2, 3]).
            if (!aHasNext)
                return (ItemsOfA(), ItemsOfB());

            return (ItemsOfB(), ItemsOfA());

            IEnumerable<T> ItemsOfA()
            {
                foreach (var item in scratch)
                    yield return item.Item1;

                // Current still holds the element read by the last MoveNext of the walk, so it is
                // yielded before moving on. The shared flag is updated in place.
                while (aHasNext)
                {
                    yield return aEnumerator.Current;
                    aHasNext = aEnumerator.MoveNext();
                }
            }

            IEnumerable<T> ItemsOfB()
            {
                foreach (var item in scratch)
                    yield return item.Item2;

                while (bHasNext)
                {
                    yield return bEnumerator.Current;
                    bHasNext = bEnumerator.MoveNext();
                }
            }
        }
    }
}
