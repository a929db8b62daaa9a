/*
 * Reflection helpers that expose a type's fields or enum members as dictionaries, classify numeric
 * types by TypeCode, and list property names, including those from interfaces.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Shared.Extensions
{
    public static class TypeExtensions
    {
        public static Dictionary<string, object> AsDictionary(this Type type)
        {
            if (type.IsEnum)
            {
                return Enum.GetNames(type).ToDictionary(x => x, x => Enum.Parse(type, x));
            }

            // Fields are read with a null target, which works for static fields and constants.
            // Nested enums become nested dictionaries under their type name, and a name clash
            // makes Add throw.
            var values = type.GetFields().ToDictionary(x => x.Name, x => x.GetValue(null));

            foreach (var enumType in type.GetNestedTypes().Where(t => t.IsEnum))
            {
                values.Add(enumType.Name,
                    AsDictionary(enumType));
            }
            return values;
        }

        public static Dictionary<string, string> AsEnumNamesDictionary(this Type type)
        {
            if (type.IsEnum == false)
            {
                throw new ArgumentException("type is not an enum.");
            }

            return Enum.GetNames(type).ToDictionary(x => x, x => x);
        }

        public static bool IsIntegralNumericType(this object o) => o.GetType().IsIntegralNumericType();

        public static bool IsIntegralNumericType(this Type type)
        {
            var tCode = Type.GetTypeCode(type);

            // The SByte..UInt64 range covers the eight integer types and excludes Char; enums
            // report their underlying type's code and so count, while Nullable<int> reports
            // Object.
            return tCode >= TypeCode.SByte && tCode <= TypeCode.UInt64;
        }

        public static bool IsNumericType(this Type type)
        {
            var tCode = Type.GetTypeCode(type);

            // Extends the range through Single, Double and Decimal.
            return tCode >= TypeCode.SByte && tCode <= TypeCode.Decimal;
        }

        public static bool IsNumericType(this object o) => o.GetType().IsNumericType();

        public static IEnumerable<string> GetAllPropertyNames(this Type type)
        {
            var propertyNames = new List<string>();

            propertyNames.AddRange(type.GetProperties().Select(p => p.Name));
            if (type.IsInterface)
            {
                // GetProperties on an interface omits inherited interface members, so each base
                // interface is added; repeated names stay.
                foreach (var i in type.GetInterfaces())
                {
                    propertyNames.AddRange(i.GetProperties().Select(p => p.Name));
                }
            }

            return propertyNames;
        }
    }
}
