/*
 * Marker interface with no members for log entries that are text.
 */
namespace Shared.Logging.Entry
{
    public interface ITextualLogEntry
    {
    }
}
