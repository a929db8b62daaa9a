/*
 * Marker interface with no members for values usable as a maximum size.
 */
namespace Shared.Units
{
    public interface IMaxSize
    {
    }
}
