// Stand-in for the maker's Dorlavex.Identity package, which no registry serves: an organisation's
// subdomain.
namespace Dorlavex.Identity
{
    public sealed class Subdomain
    {
        public Subdomain(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public override string ToString() => Value;
    }
}
