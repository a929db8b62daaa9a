/*
 * Read-only shape of an event log entry: when it was logged, its source and log type, its
 * System.Diagnostics entry type, detail text, an exception and a causing textual entry.
 */
using System;
using System.Diagnostics;

namespace Shared.Logging.Entry.EventLog
{
    public interface IEventLogEntry
    {
        ITextualLogEntry Cause { get; }
        string Detail { get; }
        Exception Exception { get; }
        DateTime LogDateTime { get; }
        string LogType { get; }
        string Source { get; }
        EventLogEntryType Type { get; }
    }
}
