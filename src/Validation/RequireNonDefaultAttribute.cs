using System;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;

namespace Shared.Validation
{
    /// <summary>
    /// By default, the MVC DefaultValidator has problems with complex/reference types, where the <see cref="RequiredAttribute"/>
    /// override its IsValid method to provide a basic null check. This new attributes allows you to require a non-null, non-default
    /// instance of a reference type, or if used on a value type it will behave identical to <see cref="RequiredAttribute"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class RequireNonDefaultAttribute : ValidationAttribute
    {
        static readonly ConcurrentDictionary<string, object> s_defaultInstancesCache = new ConcurrentDictionary<string, object>();

        public RequireNonDefaultAttribute()
            : base("The {0} field requires a non-default value.")
        {
        }

        public override bool IsValid(object value)
        {
            if (value == null)
            {
                return false;
            }

            var type = value.GetType();
            object defaultInstance;
            if (!s_defaultInstancesCache.TryGetValue(type.FullName, out defaultInstance))
            {
                // For nullable value types, the actual type is the underlying base value type. A
                // reference type without a parameterless constructor has no default instance.
                defaultInstance = type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null
                    ? Activator.CreateInstance(Nullable.GetUnderlyingType(type) ?? type)
                    : null;
                s_defaultInstancesCache[type.FullName] = defaultInstance;
            }

            return !object.Equals(value, defaultInstance);
        }
    }
}
