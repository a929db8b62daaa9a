/*
 * Describes a measurement unit by name, symbol and multiplier; it prints as its symbol.
 */
namespace Shared.Units
{
    public class Unit
    {
        public string Name { get; }

        public string Symbol { get; }

        public decimal Multiplier { get; }

        public Unit(string name, string symbol, decimal multiplier)
        {
            Name = name;
            Symbol = symbol;
            Multiplier = multiplier;
        }

        public override string ToString() => Symbol;
    }
}
