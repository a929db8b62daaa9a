/*
 * Checks the logging types. FileLoggerFactory caches one FileLogger per name under a shared output
 * directory, or hands out a NullLogger when logging is off; FileLogger, ConsoleLogger and
 * EventLogEntry are checked too. The factory's settings are static, so each test saves DebugOn,
 * LoggingOff and the output directory on construction, then restores them and clears the cache on
 * dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Shared.Logger;
using Shared.Logging.Logger;
using Xunit;
using static Shared.Logger.FileLoggerFactory;

namespace Shared.Tests.Logger
{
    // FileLoggerFactory's static state is shared: its tests stay in this class.
    public class LoggerTests : IDisposable
    {
        /// <summary>
        /// Matches the tab-bounded timestamp between the severity and the message in each file
        /// line.
        /// </summary>
        private const string Time = @"\t\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\t";
        private readonly bool _debugOn = DebugOn;
        private readonly bool _loggingOff = LoggingOff;
        private readonly string _outputDirectory = OutputDirectory;
        private readonly string _dir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            ClearLoggers();
            DebugOn = _debugOn;
            LoggingOff = _loggingOff;
            // The private static field is written by reflection, bypassing the OutputDirectory
            // setter, which here is seen creating the folder and starting new loggers.
            typeof(FileLoggerFactory).GetField("outputDirectory", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, _outputDirectory);
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Records each Log call as severity:message; so the test can see what Info, Warn and Debug
        /// pass on.
        /// </summary>
        private class LogSpy : ConsoleLogger
        {
            public string Lines = "";
            public override void Log(string severity, string message) => Lines += severity + ":" + message + ";";
        }

        [Fact]
        public void FactoryHandsOutOneFileLoggerPerName()
        {
            OutputDirectory = _dir;

            var app = (FileLogger)GetLogger("app");
            Assert.Same(app, GetLogger("app"));
            var other = (FileLogger)GetLogger("other");
            app.Info("Hello {0}", 42);
            ClearLoggers();

            // The file name is the logger name plus a date and time stamp. Loggers made together
            // share that stamp.
            Assert.Matches(@"^/app-\d{8}-\d{6}\.log$", app.LogFilePath.Substring(_dir.Length));
            Assert.Equal(app.LogFilePath.Replace("app-", "other-"), other.LogFilePath);
            Assert.Matches($"^INFO{Time}Hello 42\n$", File.ReadAllText(app.LogFilePath));
        }

        [Fact]
        public void LoggingOffGivesANullLoggerAndCachesNothing()
        {
            OutputDirectory = _dir;
            LoggingOff = true;
            // The NullLogger is not cached: once logging is back on, the same name yields a
            // FileLogger.
            Assert.IsType<NullLogger>(GetLogger("app"));

            LoggingOff = false;
            Assert.IsType<FileLogger>(GetLogger("app"));
        }

        [Fact]
        public void NewOutputDirectoryIsCreatedAndOpenLoggersAreDroppedButStillWrite()
        {
            OutputDirectory = _dir + "/one";
            var first = (FileLogger)GetLogger("app");
            OutputDirectory = _dir + "/two";
            var second = (FileLogger)GetLogger("app");

            // After the directory changes, the earlier logger still writes to its own file.
            first.Info("still open");
            Assert.Matches($"^INFO{Time}still open\n$", File.ReadAllText(first.LogFilePath));
            Assert.StartsWith(_dir + "/two/app-", second.LogFilePath);
        }

        [Fact]
        public void ThreadsAskingForTheSameNewNameAtOnceShareOneLogger()
        {
            OutputDirectory = _dir;
            // Eight long-running tasks meet at a barrier and ask for a fresh name at once, over 50
            // rounds, to make a race likely. All eight must get one instance.
            for (var round = 0; round < 50; round++)
            {
                var name = "race" + round;
                using var start = new Barrier(8);
                var loggers = Enumerable.Range(0, 8)
                    .Select(_ => Task.Factory.StartNew(() => { start.SignalAndWait(); return GetLogger(name); }, TaskCreationOptions.LongRunning))
                    .ToArray();

                Assert.Single(Task.WhenAll(loggers).Result.Distinct());
            }
        }

        [Fact]
        public void FileLoggerAppendsEachSeverityAndDebugOnlyWhileDebugOn()
        {
            var path = _dir + "/log.txt";
            File.WriteAllText(path, "old\n");
            DebugOn = false;
            // The logger appends to existing content. DebugOn is read at each call, not when the
            // logger is made, so the first Debug is dropped and the second written.
            using (var logger = new FileLogger(path))
            {
                logger.Debug("hidden");
                DebugOn = true;
                logger.Debug("d{0}", 1);
                logger.Warn("w");
                logger.Error("e{0}", 2);
            }

            Assert.Matches($"^old\nDEBUG{Time}d1\nWARNING{Time}w\nERROR{Time}e2\n$", File.ReadAllText(path));
        }

        [Fact]
        public void ConsoleLoggerWritesErrorsToStandardErrorAndTheRestToStandardOutput()
        {
            // The console streams are swapped for string writers and restored before any assert
            // runs.
            TextWriter stdout = Console.Out, stderr = Console.Error, output = new StringWriter(), errors = new StringWriter();
            Console.SetOut(output);
            Console.SetError(errors);
            DebugOn = false;
            var logger = new ConsoleLogger();
            logger.Info("i{0}", 1);
            logger.Debug("hidden");
            logger.Error("e{0}", 2);
            Console.SetOut(stdout);
            Console.SetError(stderr);

            // A console line carries a round-trip timestamp with a zero UTC offset, then " - " and
            // the message. Errors go only to standard error.
            Assert.Matches(@"T\d\d:\d\d:\d\d\.\d{7}\+00:00 - i1", output.ToString());
            Assert.DoesNotContain("hidden", output.ToString());
            Assert.DoesNotContain(" - e2", output.ToString());
            Assert.Contains(" - e2", errors.ToString());
        }

        [Fact]
        public void ConsoleLoggerSendsInfoWarnAndDebugThroughLog()
        {
            DebugOn = true;
            var logger = new LogSpy();

            logger.Info("i");
            logger.Warn("w{0}", 1);
            logger.Debug("d");

            Assert.Equal("INFO:i;WARNING:w1;DEBUG:d;", logger.Lines);
        }

        [Fact]
        public void EventLogEntryDescribesTheExceptionAsAnErrorFromDorlavex()
        {
            Exception exception = null;
            try { throw new InvalidOperationException("outer", new Exception("inner")); }
            catch (Exception ex) { exception = ex; }

            // Given only an exception, the entry is an Error with a fixed source. Its detail lists
            // the message, the stack trace and the inner message.
            var entry = new EventLogEntry(exception, null);
            var empty = new EventLogEntry(null, null, System.Diagnostics.EventLogEntryType.Warning);

            Assert.Matches("^Exception: outer\nStack Trace: \n.*\nInner Exception: inner\n", entry.Detail);
            Assert.Equal("Dorlavex", entry.Source);
            Assert.Equal("Error", entry.LogType);
            Assert.Equal(DateTimeKind.Utc, entry.LogDateTime.Kind);
            // Without an exception the detail is null and the given entry type is used.
            Assert.Null(empty.Detail);
            Assert.Equal("Warning", empty.LogType);
        }
    }
}
