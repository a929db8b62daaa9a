/*
 * Turns exceptions into readable text and writes them to the Windows event log. GetMessage and
 * JoinMessages walk the InnerException chain and pass every message through
 * ExceptionMessageSanitiser, so prefixes are stripped the same way everywhere. The two Log
 * overloads register an event source under the Application log when it is missing, then write the
 * sanitised message as an Error entry. ThrowFirstActualException unwraps an AggregateException
 * from task code and rethrows its first inner exception with that exception's original stack
 * trace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using Shared.Helpers;

namespace Shared.Extensions
{
    public static class ExceptionExtensions
    {
        public static string GetMessage(this Exception exception, bool withStackTrace = true, bool withInnerExceptions = true)
        {
            // Builds one block of text: the outer message, then each inner exception from
            // outermost to innermost, each optionally followed by its stack trace.
            StringBuilder structuredMessage = new StringBuilder();
            structuredMessage.Append($"Exception: {exception.GetSanitisedMessage()}");

            if (withStackTrace)
            {
                // StackTrace is null for an exception that was created but never thrown, so a
                // placeholder is written for the outer one.
                string stacktraceString = exception.StackTrace == null ? "Not Available" : $"{Environment.NewLine}{exception.StackTrace}";
                structuredMessage.Append($"{Environment.NewLine}Stack Trace: {stacktraceString}");
            }

            if (withInnerExceptions)
            {
                var innerEx = exception;

                while (innerEx.InnerException != null)
                {
                    innerEx = innerEx.InnerException;
                    structuredMessage.Append($"{Environment.NewLine}Inner Exception: {innerEx.GetSanitisedMessage()}");

                    if (withStackTrace)
                    {
                        structuredMessage.Append($"{Environment.NewLine}Stack Trace:{Environment.NewLine}{innerEx.StackTrace}");
                    }
                }
            }

            return structuredMessage.ToString();
        }

        /// <summary>
        /// For use as a safer replacement for exception.Message. Given an ex.Message like 'Exception: Object does not exist.' only return 'Object does not exist.'
        /// </summary>
        public static string GetSanitisedMessage(this Exception exception)
        {
            return ExceptionMessageSanitiser.GetSanitisedMessage(exception);
        }

        /// <summary>
        /// Aggregate an exception's message with inner exception messages (minus prefixes) to provide detailed constraints about what went wrong.
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="innerExceptionDepth"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static string JoinMessages(this Exception exception, int innerExceptionDepth = 0, string separator = " ")
        {
            // The outer message is always included. innerExceptionDepth caps how many inner
            // messages follow: 0 returns only the outer message, and 2 returns at most the outer
            // plus two inner messages.
            var messages = new List<string> { exception.GetSanitisedMessage() };

            var innerException = exception;
            while (innerException.InnerException != null && messages.Count < innerExceptionDepth + 1)
            {
                innerException = innerException.InnerException;
                // Inner messages get a trailing full stop unless the raw Message already ends with
                // one; the outer message never gets one added.
                messages.Add(innerException.GetSanitisedMessage() + (innerException.Message.EndsWith(".", StringComparison.Ordinal) ? "" : "."));
            }

            // If the sanitiser leaves them unchanged, an outer "Load failed" and an inner
            // "Timeout" at depth 1 give "Load failed Timeout.".
            return string.Join(separator, messages);
        }

        /// <summary>
        /// Writes entry to the Windows application event log
        /// </summary>
        /// <param name="exception">Exception to be logged</param>
        public static bool Log(this Exception exception)
        {
            try
            {
                // Creating an event source needs administrative rights, and SourceExists may need
                // them too because it searches every log. Any failure here or while writing is
                // caught and reported as false.
                if(!EventLog.SourceExists("Dorlavex"))
                {
                    EventLog.CreateEventSource("Dorlavex", "Application");
                }

                using(var log = new EventLog())
                {
                    log.Source = "Dorlavex";
                    // Only the sanitised message is written, with event ID 0. Stack traces and
                    // inner exceptions are left out.
                    log.WriteEntry(exception.GetSanitisedMessage(), EventLogEntryType.Error, 0);
                }

                return true;
            }
            catch(Exception)
            {
                // A failure to log is swallowed so that reporting an error never raises a new one;
                // the bool is the caller's only signal.
                return false;
            }
        }

        /// <summary>
        /// Writes entry to the Windows application event log
        /// </summary>
        /// <param name="exception">Exception to be logged</param>
        /// <param name="source">The source of the exception</param>
        public static void Log(this Exception exception, string source, string detail = null)
        {
            // Works like the fixed-source overload but takes the caller's source name and an
            // optional detail line. Failures are swallowed and nothing is returned, so the caller
            // cannot tell whether the entry was written.
            try
            {
                if(!EventLog.SourceExists(source))
                {
                    EventLog.CreateEventSource(source, "Application");
                }

                using (var log = new EventLog())
                {
                    string messageLogged = exception.GetSanitisedMessage();
                    if(!string.IsNullOrWhiteSpace(detail))
                    {
                        // A detail that is null or only whitespace is ignored; otherwise the entry
                        // reads the detail, a newline, then the sanitised message.
                        messageLogged = detail + Environment.NewLine + messageLogged;
                    }

                    log.Source = source;
                    log.WriteEntry(messageLogged, EventLogEntryType.Error, 0);
                }
            }
            catch(Exception)
            {
            }
        }

        public static void ThrowFirstActualException(this AggregateException aggregateException)
        {
            // Flatten lifts exceptions out of nested AggregateExceptions, so the exception picked
            // is the first non-aggregate one in the flattened list.
            var actualException = aggregateException.Flatten().InnerExceptions.FirstOrDefault();
            if (actualException != null)
                ExceptionDispatchInfo.Capture(actualException).Throw();

            // Reached only when there are no inner exceptions; the aggregate itself is then
            // rethrown, so this method always throws.
            ExceptionDispatchInfo.Capture(aggregateException).Throw();
        }
    }
}
