/*
 * Wraps a decimal as a percentage that prints with a trailing percent sign, for example 12.5 gives
 * "12.5%".
 */
namespace Shared.Units
{
    public class Percentage : ISizeIncrement
    {
        private decimal _value;

        public Percentage(decimal value)
        {
            _value = value;
        }

        public override string ToString() => $"{_value}%";

        /// <summary>
        /// The format applies only to the number, using the current culture, and the sign is
        /// appended after it.
        /// </summary>
        public string ToString(string format)
        {
            return _value.ToString(format) + "%";
        }
    }
}
