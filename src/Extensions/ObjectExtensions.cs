/*
 * General-purpose extension methods for strings, collections, dictionaries, files and directories,
 * reflection metadata and ADO.NET DataTables. Most methods stand alone; the links are
 * CopyProperties, which consults the private s_implicitCasts table to decide whether a numeric
 * source property may be widened into a differently typed target, and
 * GetColumnDefinitionsFromDataTable, which reads SQL type names from the nested SqlTableConversion
 * class brought in by the static using. Both lookup tables are built once when the class is
 * initialized, and no method keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using static Shared.Extensions.ObjectExtensions.SqlTableConversion;

namespace Shared.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Adds only when the key is absent, so a duplicate key is silently ignored rather than
        /// throwing as Add would, and an existing value is never replaced.
        /// </summary>
        public static void AddUnique<K, V>(this IDictionary<K, V> list, KeyValuePair<K, V> item)
        {
            if (!list.Keys.Contains(item.Key))
                list.Add(item);
        }

        public static string AsPathWithTrailingSlash(this string value)
        {
            // Null or empty input yields an empty string, not a lone separator. Otherwise the path
            // is made absolute, any trailing separators of either kind are trimmed, and exactly
            // one native separator is appended: with current directory /app on Linux, "logs/"
            // becomes "/app/logs/".
            if (String.IsNullOrEmpty(value))
                return "";
            else
                return $"{Path.GetFullPath(value).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)}{Path.DirectorySeparatorChar}";
        }

        /// <summary>
        /// Produces a CSV-style field: embedded quotes are doubled, text that parses as a double
        /// (under the current culture) is left bare, and anything else is wrapped in quotes, so 3.5
        /// stays 3.5 while He said "hi" becomes "He said ""hi""".
        /// </summary>
        public static string CleanField(this String value)
        {
            value = value.IndexOf("\"", StringComparison.InvariantCulture) > -1 ? value.Replace("\"", "\"\"") : value;

            return string.Format(double.TryParse(value, out var _) ? "{0}" : "\"{0}\"", value);
        }

        public static bool Contains(this IEnumerable<string> values, string value, StringComparison stringComparison)
        {
            return values.Any(v => v.Equals(value, stringComparison));
        }

        public static bool Contains(this String source, String searchString, StringComparison comparison)
        {
            // An empty searchString gives IndexOf a result of 0, so this returns true for it.
            return source.IndexOf(searchString, comparison) >= 0;
        }

        /// <summary>
        /// Copies each public property of the source onto the target property of the same name (or
        /// the mapped name), when the types match, the source widens implicitly to the target per
        /// s_implicitCasts, or the target type is assignable from the source type. Properties that
        /// match none of these, or have no writable target, are skipped.
        /// </summary>
        public static void CopyProperties(this object target, object source, IEnumerable<string> includeProperties = null, IEnumerable<string> excludeProperties = null, Dictionary<string, string> propertiesMap = null)
        {
            bool SourceNativelyImplicitlyCastsToTarget(PropertyInfo sourceProperty, PropertyInfo targetProperty) => s_implicitCasts.ContainsKey(sourceProperty.PropertyType) && s_implicitCasts[sourceProperty.PropertyType].Contains(targetProperty.PropertyType);

            bool TargetIsAssignableFromSource(PropertyInfo sourceProperty, PropertyInfo targetProperty) => targetProperty.PropertyType.IsAssignableFrom(sourceProperty.PropertyType);
            // A char is first turned into its int code because Convert.ChangeType cannot convert
            // char to float, double or decimal; for example 'A' into a long property becomes 65
            // and then 65L.
            object Widened(object value, Type type) => Convert.ChangeType(value is char c ? (int)c : value, type);

            var sourceProperties = source.GetType().GetProperties();

            foreach (var sourceProperty in sourceProperties)
            {
                if (includeProperties == null || includeProperties.Contains(sourceProperty.Name, StringComparer.OrdinalIgnoreCase))
                {
                    // The exclude check runs after the include check, so a name present in both
                    // lists is not copied.
                    if (excludeProperties == null || !excludeProperties.Contains(sourceProperty.Name, StringComparer.OrdinalIgnoreCase))
                    {
                        var sourcePropertyName = sourceProperty.Name;

                        if (propertiesMap != null)
                        {
                            // The map is keyed by the source property name, and its value names
                            // the target property to write.
                            if (propertiesMap.TryGetValue(sourceProperty.Name, out string mappedName))
                                sourcePropertyName = mappedName;
                        }

                        // Target lookup by name is case-sensitive, unlike the include and exclude
                        // filters.
                        var targetProperty = target.GetType().GetProperty(sourcePropertyName);

                        if (targetProperty != null && targetProperty.CanWrite)
                            if (sourceProperty.PropertyType == targetProperty.PropertyType
                                || SourceNativelyImplicitlyCastsToTarget(sourceProperty, targetProperty)
                                || TargetIsAssignableFromSource(sourceProperty, targetProperty))
                                targetProperty.SetValue(target, SourceNativelyImplicitlyCastsToTarget(sourceProperty, targetProperty) ? Widened(sourceProperty.GetValue(source, null), targetProperty.PropertyType) : sourceProperty.GetValue(source, null), null);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every file at this level, recursively empties each subdirectory, then removes
        /// the now-empty subdirectories; the directory itself is kept.
        /// </summary>
        public static void DeleteContents(this DirectoryInfo directoryInfo)
        {
            foreach (var file in directoryInfo.GetFiles())
                file.Delete();

            foreach (var subDirectory in directoryInfo.GetDirectories())
                DeleteContents(subDirectory);

            foreach (var subDir in directoryInfo.GetDirectories())
                subDir.Delete(true);
        }

        /// <summary>
        /// Post-order traversal: children are processed before their parent is tested, so a folder
        /// holding only empty folders becomes empty and is removed in the same pass. The starting
        /// directory is never deleted.
        /// </summary>
        public static void DeleteEmptySubDirectories(this DirectoryInfo directoryInfo)
        {
            foreach (var subDir in directoryInfo.GetDirectories())
            {
                DeleteEmptySubDirectories(subDir);
                if (subDir.GetFiles().Length == 0 && subDir.GetDirectories().Length == 0)
                {
                    // Non-recursive delete, so only a directory already verified empty is removed.
                    subDir.Delete(recursive: false);
                }
            }
        }

        /// <summary>
        /// Null or whitespace input never matches, and blank candidates are skipped; comparison is
        /// ordinal via ==. For example "a" with ("", "a") is true, while "" with ("") is false.
        /// </summary>
        public static bool EqualsOneOf(this String value, params String[] values)
        {
            return !string.IsNullOrWhiteSpace(value) && values.Any(v => !string.IsNullOrWhiteSpace(v) && value == v);
        }

        /// <summary>
        /// Uses the default equality comparer, so a null value matches a null element.
        /// </summary>
        public static bool EqualsOneOf<T>(this T value, IEnumerable<T> values)
        {
            return values.Contains(value);
        }

        public static bool EqualsOneOf<T>(this T value, params T[] values)
        {
            return values.Contains(value);
        }

        /// <summary>
        /// Same blank-skipping rules as the ordinal overload, but with the caller's comparison.
        /// </summary>
        public static bool EqualsOneOf(this String value, StringComparison comparison, params String[] values)
        {
            if (string.IsNullOrWhiteSpace(value))
                return false;

            foreach (var val in values)
            {
                if (string.IsNullOrWhiteSpace(val))
                    continue;

                if (value.Equals(val, comparison))
                    return true;
            }

            return false;
        }

        public static IEnumerable<T> Except<T>(this IEnumerable<T> queryable, T entity)
        {
            // LINQ Except is set-based, so besides removing every element equal to entity it also
            // collapses duplicates among the remaining elements.
            return queryable.Except(new List<T> { entity });
        }

        public static IEnumerable<T> ExceptReference<T>(this IEnumerable<T> queryable, T entity) where T : class
        {
            // Removes only elements that are the same reference as entity; equal but distinct
            // objects and duplicates remain.
            return queryable.Where(t => t != entity);
        }

        public static Dictionary<string, string> GetColumnDefinitionsFromDataTable(this DataTable dataTable)
        {
            var columnDefinitions = new Dictionary<string, string>();

            foreach (DataColumn column in dataTable.Columns)
            {
                // Keys are the CLR type's short Name, so an Int16 column maps to "int" and an
                // unlisted type such as Object falls back to nvarchar(max).
                var columnType = (SqlColumnConversions.ContainsKey(column.DataType.Name)
                                    ? SqlColumnConversions[column.DataType.Name]
                                    : DEFAULT_SQL_COLUMN_TYPE);

                columnDefinitions.Add( column.ColumnName,
                                    columnType );
            }

            return columnDefinitions;
        }

        public static int? GetMaxLength(this PropertyInfo propertyInfo)
        {
            // Reads only an attribute declared directly on the property (inherit is false);
            // returns null when there is none.
            return (propertyInfo.GetCustomAttributes(typeof(MaxLengthAttribute), false).FirstOrDefault() as MaxLengthAttribute)?.Length;
        }

        public static long GetTime(this DateTime date)
        {
            // Milliseconds since the Unix epoch, truncated toward zero; DateTime subtraction
            // ignores Kind, so local times are treated as if they were UTC. One and a half seconds
            // after the epoch gives 1500.
            return (long)(date - DateTime.UnixEpoch).TotalMilliseconds;
        }

        public static bool HasNonInheritedProperty(this Type type, string propertyName, StringComparison stringComparison)
        {
            // DeclaredOnly restricts the search to public instance properties declared on this
            // type, excluding inherited ones.
            return
                type
                .GetProperties(BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance)
                .Select(pi => pi.Name)
                .Any(pn => String.Equals(pn, propertyName, stringComparison));
        }

        public static bool HasProperty(this Type type, string propertyName, StringComparison stringComparison)
        {
            // Unlike HasNonInheritedProperty, inherited public instance properties count too.
            return
                type
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(pi => pi.Name)
                .Any(pn => String.Equals(pn, propertyName, stringComparison));
        }

        public static string Join(this IEnumerable<string> strings, string separator)
        {
            return String.Join(separator, strings);
        }

        public static void Merge<T1, T2> (this Dictionary<T1, T2> toDictionary, Dictionary<T1, T2> fromDictionary)
        {
            // Entries from fromDictionary overwrite existing keys. ToList takes a snapshot first,
            // so merging a dictionary into itself does not modify it while it is being enumerated.
            fromDictionary.ToList().ForEach(x => toDictionary[x.Key] = x.Value);
        }

        public static void MoveOrReplace(this FileInfo uploadedFileInfo, string newPath)
        {
            // delete the new file path if it already exists prior to moving the new file to this path
            if (File.Exists(newPath))
            {
                File.Delete(newPath);
            }

            // The destination is deleted first because MoveTo without an overwrite flag throws
            // when a file already exists there.
            uploadedFileInfo.MoveTo(newPath);
        }

        public static IEnumerable<T> OrEmptyIfNull<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }

        public static void RemoveIf(this DataColumnCollection columns, string name)
        {
            // Guarded because DataColumnCollection.Remove throws when the name is absent.
            if (columns.Contains(name))
                columns.Remove(name);
        }

        public static void RemoveIfContains(this DataColumnCollection columns, string contains)
        {
            // Names are gathered first because removing columns while enumerating the collection
            // would invalidate the enumerator. Matching is a case-sensitive substring test.
            var removeList = new List<string>();

            foreach (DataColumn column in columns)
                if (column.ColumnName.Contains(contains))
                    removeList.Add(column.ColumnName);

            foreach (var column in removeList)
                columns.Remove(column);
        }

        public static string ReplaceInsensitive(this String str, string oldValue, string newValue)
        {
            return str.Replace(oldValue, newValue, StringComparison.OrdinalIgnoreCase);
        }

        public static Dictionary<string, string> Reverse(this Dictionary<string, string> dictionary)
        {
            var reversedDictionary = new Dictionary<string, string>();

            // Values become keys, so two entries with the same value make Add throw.
            foreach (var keyValuePair in dictionary)
                reversedDictionary.Add(keyValuePair.Value, keyValuePair.Key);

            return reversedDictionary;
        }

        public static IEnumerable<DataRow> Sorted(this DataTable table, int index, bool descending)
        {
            var rows = table.AsEnumerable();
            // Sorts lazily on the column at the given index, comparing the boxed values with the
            // default comparer.
            return descending ? rows.OrderByDescending(r => r.Field<Object>(index)) : rows.OrderBy(r => r.Field<Object>(index));
        }

        public static List<string> Split(this string value, string separator, StringSplitOptions options)
        {
            return value.Split(new [] { separator }, options).ToList();
        }

        public static bool StartsWithAny(this string str, IEnumerable<string> values)
        {
            // Uses the culture-sensitive StartsWith overload.
            return values.Any(value => str.StartsWith(value));
        }

        public static DataTable ToDataTable<T>(this IEnumerable<T> list, params string[] excludedProperties)
        {
            var actualExcludedProperties = new HashSet<string>(excludedProperties);
            // Columns come from the public properties of the static type T, not of each item's
            // runtime type; exclusions match names exactly.
            var properties = typeof(T).GetProperties().Where(property => !actualExcludedProperties.Contains(property.Name)).ToArray();
            var dataTable = new DataTable();

            foreach (var property in properties)
                dataTable.Columns.Add(new DataColumn(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType));

            foreach (var item in list)
            {
                // Values are filled in the same order as the columns were added, so the array
                // lines up with them positionally.
                var values = new object[properties.Length];

                for (var i = 0; i < properties.Length; i++)
                    values[i] = properties[i].GetValue(item);

                dataTable.Rows.Add(values);
            }

            return dataTable;
        }

        public static Dictionary<T1, T2> ToDictionary<T1, T2>(this DataTable dt, string keyColName, string valColName)
        {
            // Duplicate keys across rows make ToDictionary throw.
            return dt.AsEnumerable()
                .ToDictionary<DataRow, T1, T2>(
                    row => row.Field<T1>(keyColName),
                    row => row.Field<T2>(valColName)
                );
        }

        public static double ToDouble(this string value)
        {
            // Null or empty gives 0, but whitespace or other non-numeric text reaches
            // double.Parse, which uses the current culture.
            if (!String.IsNullOrEmpty(value))
                return double.Parse(value);

            return 0;
        }

        public static string Truncate(this string value, int maxLength, bool appendEllipsis = false)
        {
            // Null, blank or already short enough strings are returned unchanged.
            if (string.IsNullOrWhiteSpace(value) || (value.Length <= maxLength))
                return value;

            value = value.Substring(0, maxLength);

            if (!appendEllipsis)
                return value;

            // The ellipsis is added after cutting, so the result can be maxLength + 3 characters:
            // "abcdef" with 3 becomes "abc...".
            return value + "...";
        }

        public static TValue ValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            // Returns default(TValue) for a missing key instead of throwing.
            if (!dictionary.ContainsKey(key))
                return default;

            return dictionary[key];
        }

        public static string WithoutInvalidFileNameChars(this string value)
        {
            // Characters invalid in either file names or paths are combined, escaped and placed in
            // one regex character class so that every occurrence is stripped.
            var invalidChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            var re = new Regex("[" + Regex.Escape(invalidChars) + "]");
            return re.Replace(value, "");
        }

        /// <summary>
        /// Lists, for each numeric source type, the target types it converts to implicitly in C#.
        /// CopyProperties uses it to allow widening copies between differing numeric property
        /// types.
        /// </summary>
        private static readonly Dictionary<Type, List<Type>> s_implicitCasts = new Dictionary<Type, List<Type>>
        {
            { typeof(sbyte),    new List<Type>{ typeof(short), typeof(int), typeof(long), typeof(float), typeof(double), typeof(decimal) } },
            { typeof(byte),     new List<Type>{ typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(decimal) } },
            { typeof(short),    new List<Type>{ typeof(int), typeof(long), typeof(float), typeof(double), typeof(decimal) } },
            { typeof(ushort),   new List<Type>{ typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(decimal) } },
            { typeof(int),      new List<Type>{ typeof(long), typeof(float), typeof(double), typeof(decimal) } },
            { typeof(uint),     new List<Type>{ typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(decimal) } },
            { typeof(long),     new List<Type>{ typeof(float), typeof(double), typeof(decimal) } },
            { typeof(char),     new List<Type>{ typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(decimal) } },
            { typeof(float),    new List<Type>{ typeof(double) } },
            { typeof(ulong),    new List<Type>{ typeof(float), typeof(double), typeof(decimal) } }
        };

        /// <summary>
        /// Maps CLR type names to SQL Server column types for GetColumnDefinitionsFromDataTable.
        /// </summary>
        public static class SqlTableConversion
        {
            public const string DEFAULT_SQL_COLUMN_TYPE = "nvarchar(max)";

            /// <summary>
            /// Keys use Type.Name spelling, so arrays appear as "Byte[]"; both Int16 and Int32 map
            /// to int.
            /// </summary>
            public static Dictionary<string, string> SqlColumnConversions = new Dictionary<string, string>()
            {
                { "Boolean",  "bit"},
                { "Byte",  "tinyint"},
                { "Byte[]",  "varbinary(max)"},
                { "Char[]",  DEFAULT_SQL_COLUMN_TYPE},
                { "String", DEFAULT_SQL_COLUMN_TYPE},
                { "DateTime",  "datetime"},
                { "Decimal",  "decimal(18,6)"},
                { "Double",  "float"},
                { "Guid",  "uniqueidentifier"},
                { "Int16", "int"},
                { "Int32", "int"},
                { "Int64", "bigint"},
                { "Single",  "real"},
                { "TimeSpan",  "time"}
            };
        }
    }
}
