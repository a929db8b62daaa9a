/*
 * Every severity method passes a label to the private Log, which writes one tab-separated line
 * while holding the shared lock. The overloads that take arguments run string.Format first and
 * then call the plain Log, so formatting happens outside the lock. Debug methods read the static
 * FileLoggerFactory.DebugOn on every call, so a change to it applies to the next message.
 */
using System;
using System.IO;
using Shared.Logging.Logger;

namespace Shared.Logger
{
    public class FileLogger : IDisposable, ILogger
    {
        private readonly StreamWriter logWriter;
        private bool disposed;
        private readonly object semaphore = new object();

        public FileLogger()
        {
        }

        public FileLogger(string logFilePath)
        {
            LogFilePath = logFilePath;
            // Append creates the file if it is missing and writes at its end; FileShare.Read lets
            // other processes read the file while this one writes.
            var fileStream = new FileStream(logFilePath, FileMode.Append, FileAccess.Write, FileShare.Read);
            // AutoFlush sends each line to the file at once; the writer owns the stream and closes
            // it when disposed.
            logWriter = new StreamWriter(fileStream) { AutoFlush = true };
        }

        public string LogFilePath { get; }

        public virtual void Debug(string message)
        {
            if (FileLoggerFactory.DebugOn)
            {
                Log("DEBUG", message);
            }
        }

        public virtual void Debug(string message, params object[] args)
        {
            if (FileLoggerFactory.DebugOn)
            {
                Log("DEBUG", message, args);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public virtual void Error(string message)
        {
            Log("ERROR", message);
        }

        public virtual void Error(string message, params object[] args)
        {
            Log("ERROR", message, args);
        }

        public virtual void Info(string message)
        {
            Log("INFO", message);
        }

        public virtual void Info(string message, params object[] args)
        {
            Log("INFO", message, args);
        }

        public virtual void Warn(string message)
        {
            Log("WARNING", message);
        }

        public virtual void Warn(string message, params object[] args)
        {
            Log("WARNING", message, args);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Taking the same lock as Log makes disposal wait for any line being written.
                    lock (semaphore)
                    {
                        logWriter?.Dispose();
                    }
                }
            }
            disposed = true;
        }

        private void Log(string severity, string message)
        {
            lock (semaphore)
            {
                // Each line is the severity, a tab, the local time on a 24-hour clock, a tab, then
                // the message.
                logWriter.WriteLine($"{severity}\t{DateTime.Now:yyyy-MM-dd HH:mm:ss}\t{message}");
            }
        }

        private void Log(string severity, string message, params object[] args)
        {
            // A placeholder index beyond the args throws FormatException, and literal braces in
            // the message must be doubled.
            Log(severity, string.Format(message, args));
        }
    }
}
