/*
 * Writes console log lines stamped with an ISO 8601 UTC time: errors go to standard error, the
 * rest to standard output. Formatting overloads run string.Format and reuse the plain ones. Info
 * and Warn pass through Log, so overriding Log changes them too.
 */
using System;
using System.IO;
using Shared.Logging.Logger;

namespace Shared.Logger
{
	public class ConsoleLogger : ILogger
	{
		public virtual void Debug(string message)
		{
			if (FileLoggerFactory.DebugOn)
				Log("DEBUG", message);
		}

		public virtual void Debug(string message, params object[] args)
		{
			if (FileLoggerFactory.DebugOn)
				Log("DEBUG", message, args);
		}

		public virtual void Error(string message)
		{
			Write(Console.Error, message);
		}

		public virtual void Error(string message, params object[] args)
		{
			Error(string.Format(message, args));
		}

		public virtual void Info(string message)
		{
			Log("INFO", message);
		}

		public virtual void Info(string message, params object[] args)
		{
			Log("INFO", message, args);
		}

		public virtual void Log(string severity, string message)
		{
			// Severity is not written; the line holds only timestamp and message.
			Write(Console.Out, message);
		}

		public virtual void Log(string severity, string message, params object[] args)
		{
			Log(severity, string.Format(message, args));
		}

		public virtual void Warn(string message)
		{
			Log("WARNING", message);
		}

		public virtual void Warn(string message, params object[] args)
		{
			Log("WARNING", message, args);
		}

		private static void Write(TextWriter textWriter, string value)
		{
			textWriter.WriteLine(string.Format("{0:O} - {1}", DateTimeOffset.UtcNow, value));
		}
	}
}
