/*
 * Implements ILogger with empty bodies, so it can be passed wherever a logger is required when no
 * output is wanted. Format arguments are accepted but never turned into text.
 */
namespace Shared.Logging.Logger
{
    /// <summary>
    /// Discards every message.
    /// </summary>
    public class NullLogger : ILogger
    {
        public void Debug(string message) { }
        public void Debug(string message, params object[] args) { }
        public void Error(string message) { }
        public void Error(string message, params object[] args) { }
        public void Info(string message) { }
        public void Info(string message, params object[] args) { }
        public void Warn(string message) { }
        public void Warn(string message, params object[] args) { }
    }
}
