/*
 * Searches a captured stack trace from frame 0 outward for the first method that carries a given
 * attribute, counting inherited attributes.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace Shared.Extensions
{
    public static class StackTraceExtensions
    {
        public static T GetFirstMethodAttribute<T>(this StackTrace stackTrace) where T : Attribute
        {
            for (var i = 0; i < stackTrace.FrameCount; i++)
            {
                // Only the first match is returned, so when several frames carry T the innermost
                // wins; null means no frame has it.
                var attributes = stackTrace.GetFrame(i).GetMethod().GetCustomAttributes(typeof(T), true);
                if (attributes.Length > 0)
                {
                    // Should only be one.
                    return attributes[0] as T;
                }
            }
            return null;
        }

        public static System.Reflection.MethodBase GetFirstMethodWithAttribute(this StackTrace stackTrace, Type attributeType)
        {
            for (var i = 0; i < stackTrace.FrameCount; i++)
            {
                var method = stackTrace.GetFrame(i).GetMethod();
                // Same walk as above, but this returns the method itself rather than the
                // attribute.
                if (method.GetCustomAttributes(attributeType, true).Any())
                {
                    return method;
                }
            }
            return null;
        }
    }
}
