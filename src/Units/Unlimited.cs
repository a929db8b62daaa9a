/*
 * A single shared marker for an unlimited maximum size; every Unlimited equals every other, and
 * all share one hash code.
 */
using System;

namespace Shared.Units
{
    public sealed class Unlimited : IEquatable<Unlimited>, IMaxSize
    {
        public static Unlimited Value { get; } = new Unlimited();

        Unlimited()
        {
        }

        public override bool Equals(object obj)
        {
            // Falls back to obj.Equals(this), so an object of another type that reports equality
            // with Unlimited is treated as equal here too.
            return Equals(obj as Unlimited) || (obj != null && obj.Equals(this));
        }

        public bool Equals(Unlimited other)
        {
            return other != null;
        }

        public override int GetHashCode()
        {
            return "Unlimited".GetHashCode();
        }
    }
}
