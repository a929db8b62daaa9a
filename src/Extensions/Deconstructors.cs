/*
 * Lets a KeyValuePair be split into key and value, as in foreach (var (key, value) in dictionary).
 */
using System.Collections.Generic;

namespace Shared.Extensions {
    public static class Deconstructors {
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> kvp, out TKey key, out TValue value) {
            key = kvp.Key;
            value = kvp.Value;
        }
    }
}
