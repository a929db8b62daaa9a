/*
 * Builds InformationSize values from int counts using binary multiples, so 2.Kilobytes() is 2048
 * bytes.
 */
namespace Shared.Units
{
    public static class InformationSizeExtensions
    {
        public static InformationSize Bytes(this int value)
            => new InformationSize(value);

        /// <summary>
        /// The long cast makes the product long, so large results fit: 3.Gigabytes() is 3 ×
        /// 1073741824 = 3221225472.
        /// </summary>
        public static InformationSize Kilobytes(this int value)
            => new InformationSize(value * (long)BinaryUnitPrefix.Kilo.Multiplier);

        public static InformationSize Megabytes(this int value)
            => new InformationSize(value * (long)BinaryUnitPrefix.Mega.Multiplier);

        public static InformationSize Gigabytes(this int value)
            => new InformationSize(value * (long)BinaryUnitPrefix.Giga.Multiplier);

        public static InformationSize Terabytes(this int value)
            => new InformationSize(value * (long)BinaryUnitPrefix.Tera.Multiplier);
    }
}
