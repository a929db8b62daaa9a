/*
 * Marker interface with no members for values usable as a size increment.
 */
namespace Shared.Units
{
    public interface ISizeIncrement
    {
    }
}
