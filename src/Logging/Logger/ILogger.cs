/*
 * Logging contract with four levels. Each level takes either a plain message or a format string
 * with arguments.
 */
namespace Shared.Logging.Logger
{
    public interface ILogger
    {
        void Debug(string message);
        void Debug(string message, params object[] args);
        void Error(string message);
        void Error(string message, params object[] args);
        void Info(string message);
        void Info(string message, params object[] args);
        void Warn(string message);
        void Warn(string message, params object[] args);
    }
}
