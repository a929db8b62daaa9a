// Stand-in for the maker's Dorlavex.Identity package, which no registry serves: an organisation's
// identifier with value equality and an empty NONE.
using System;

namespace Dorlavex.Identity
{
    public sealed class OrganisationID : IEquatable<OrganisationID>
    {
        public static readonly OrganisationID NONE = new OrganisationID(Guid.Empty);

        public OrganisationID(Guid value)
        {
            Value = value;
        }

        public Guid Value { get; }

        public bool Equals(OrganisationID other) => other is not null && Value == other.Value;

        public override bool Equals(object obj) => Equals(obj as OrganisationID);

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => Value.ToString();

        public static bool operator ==(OrganisationID left, OrganisationID right) => left is null ? right is null : left.Equals(right);

        public static bool operator !=(OrganisationID left, OrganisationID right) => !(left == right);
    }
}
