/*
 * Maps enum values to and from display text taken from DescriptionAttribute, falling back to the
 * member name. GetDescription reads the attribute through the generic GetAttribute lookup.
 * GetEnumValue works the other way: it describes every value of the enum and picks the single
 * match.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using CSharpFunctionalExtensions;
using Shared.FunctionalExtensions;

namespace Shared.Extensions
{
    public static class EnumExtensions
    {
        public static string GetDescription(this Enum value)
        {
            // A value with no attribute falls back to its ToString text.
            var attribute = GetAttribute<DescriptionAttribute>(value);
            return attribute != null ? attribute.Description : value.ToString();
        }

        /// <summary>
        /// Retrieve an attribute of type T that is associated with the given value of an enum.
        /// </summary>
        /// <typeparam name="T">The attribute type</typeparam>
        /// <param name="value">The enum value</param>
        /// <returns></returns>
        public static T GetAttribute<T>(this Enum value) where T : Attribute
        {
            // The member is looked up by the value's ToString name. A value with no single named
            // member, such as a combination of flags, finds no member and returns null.
            var type = value.GetType();
            var memberInfos = type.GetMember(value.ToString());
            if (memberInfos.Length == 0) return null;
            // Inherited attributes are not searched. If several attributes of type T are present,
            // the first one returned by reflection is used.
            var attributes = memberInfos[0].GetCustomAttributes(typeof(T), false);
            if (attributes.Length == 0) return null;
            return (T)attributes[0];
        }

        public static Maybe<TEnum> GetEnumValue<TEnum>(this string description) where TEnum : Enum
        {
            // Casting each value to int requires the enum's underlying type to be int; other
            // underlying types fail at the cast.
            var values = (from int intValue
                in Enum.GetValues(typeof(TEnum)).Cast<int>()
                select (TEnum)Enum.ToObject(typeof(TEnum), intValue));

            // Descriptions are compared with exact ordinal equality, so case and spacing must
            // match. The Maybe result leaves a missing match for the caller to handle.
            return values.SingleOrNone(v => v.GetDescription() == description);
        }
    }
}
