/*
 * Lets an int be written as a percentage; for example, 15.Percent() prints "15%".
 */
namespace Shared.Units
{
    public static class PercentageExtensions
    {
        public static Percentage Percent(this int value)
            => new Percentage(value);
    }
}
