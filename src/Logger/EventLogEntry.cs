/*
 * Wraps an exception and the textual entry that caused it as an event log record, stamped with the
 * UTC time of construction; Detail is null when no exception was given.
 */
using System;
using System.Diagnostics;
using Shared.Extensions;
using Shared.Logging.Entry;
using Shared.Logging.Entry.EventLog;

namespace Shared.Logger
{
	public class EventLogEntry : IEventLogEntry
	{
		public EventLogEntry(Exception exception, ITextualLogEntry cause, EventLogEntryType type = EventLogEntryType.Error)
		{
			Exception = exception;
			Cause = cause;
			Type = type;
			LogDateTime = DateTime.UtcNow;
		}

		public ITextualLogEntry Cause { get; }

		public string Detail => Exception?.GetMessage(true, true);

		public Exception Exception { get; }

		public DateTime LogDateTime { get; }

		public string LogType => Type.ToString();

		public string Source => "Dorlavex";

		public EventLogEntryType Type { get; }
	}
}
