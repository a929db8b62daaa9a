/*
 * A size held as a count of bytes, usable both as a maximum size and as a size increment.
 */
namespace Shared.Units
{
    public class InformationSize : ISizeIncrement, IMaxSize
    {
        public InformationSize(long bytes)
        {
            Bytes = bytes;
        }

        public long Bytes { get; }
    }
}
