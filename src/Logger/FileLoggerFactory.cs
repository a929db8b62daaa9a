/*
 * Hands out one cached FileLogger per name. All files of a process share one timestamp taken when
 * the type is first used, giving name-yyyyMMdd-HHmmss.log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Shared.Extensions;
using Shared.Logging.Logger;

namespace Shared.Logger
{
	public static class FileLoggerFactory
	{
		public static bool DebugOn = false;
		public static bool LoggingOff = false;

		private static readonly Dictionary<string, FileLogger> Loggers = new Dictionary<string, FileLogger>();
		private static readonly DateTime now = DateTime.Now;

		private static string outputDirectory;
		public static string OutputDirectory
		{
			get => outputDirectory;
			set
			{
				Directory.CreateDirectory(value);
				// Open loggers are dropped, not disposed, so one already handed out keeps writing to
				// its file, and later GetLogger calls open new files in the new directory.
				lock (Loggers)
				{
					Loggers.Clear();
					outputDirectory = value;
				}
			}
		}

		public static void ClearLoggers()
		{
			lock (Loggers)
			{
				foreach (var logger in Loggers.Values.ToList())
				{
					logger.Dispose();
				}
				Loggers.Clear();
			}
		}

		public static ILogger GetLogger(string loggerName)
		{
			if (LoggingOff)
			{
				// Nothing is cached here, so clearing LoggingOff lets the next call create a real
				// logger.
				return new NullLogger();
			}

			// One caller at a time, so two asking for the same new name do not both open its file.
			lock (Loggers)
			{
				if (!Loggers.ContainsKey(loggerName))
				{
					var directoryPath = string.IsNullOrWhiteSpace(OutputDirectory) ? "" : OutputDirectory.AsPathWithTrailingSlash();
					Loggers.Add(loggerName, new FileLogger(directoryPath + $"{loggerName}-{now.ToString("yyyyMMdd-HHmmss")}.log"));
				}

				return Loggers[loggerName];
			}
		}
	}
}
