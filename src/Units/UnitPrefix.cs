/*
 * Defines decimal unit prefixes and, in a subclass, binary ones. Each prefix carries a name,
 * symbol and multiplier and prints as its symbol.
 */
namespace Shared.Units
{
    public class UnitPrefix
    {
        public string Name { get; }
        public string Symbol { get; }
        public decimal Multiplier { get; }

        protected UnitPrefix(string name, string symbol, decimal multiplier)
        {
            Name = name;
            Symbol = symbol;
            Multiplier = multiplier;
        }

        public override string ToString() => Symbol;

        /// <summary>
        /// Each property builds a new instance on every access, and Equals is not overridden here,
        /// so two reads of Kilo are different objects that compare unequal.
        /// </summary>
        public static UnitPrefix None => new UnitPrefix("", "", 1M);
        public static UnitPrefix Kilo => new UnitPrefix("kilo", "k", 1000M);
        public static UnitPrefix Mega => new UnitPrefix("mega", "M", 1000000M);
        public static UnitPrefix Giga => new UnitPrefix("giga", "G", 1000000000M);
        public static UnitPrefix Tera => new UnitPrefix("tera", "T", 1000000000000M);
    }

    public class BinaryUnitPrefix : UnitPrefix
    {
        public BinaryUnitPrefix(string name, string symbol, decimal multiplier)
            : base(name, symbol, multiplier)
        {
        }

        /// <summary>
        /// The new modifier hides the decimal prefixes. BinaryUnitPrefix.Kilo gives 1024 while
        /// UnitPrefix.Kilo gives 1000, so the result depends on which type the caller names.
        /// </summary>
        public static new BinaryUnitPrefix None => new BinaryUnitPrefix("", "", 1M);
        public static new BinaryUnitPrefix Kilo => new BinaryUnitPrefix("kilo", "k", 1024M);
        /// <summary>
        /// Math.Pow returns a double, and the long cast keeps these values whole: 1024^2 = 1048576,
        /// 1024^3 = 1073741824 and 1024^4 = 1099511627776.
        /// </summary>
        public static new BinaryUnitPrefix Mega => new BinaryUnitPrefix("mega", "M", (long)System.Math.Pow(1024, 2));
        public static new BinaryUnitPrefix Giga => new BinaryUnitPrefix("giga", "G", (long)System.Math.Pow(1024, 3));
        public static new BinaryUnitPrefix Tera => new BinaryUnitPrefix("tera", "T", (long)System.Math.Pow(1024, 4));
    }
}
