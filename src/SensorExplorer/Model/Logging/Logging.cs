/*
 * Defines the log contract. A logger appends a message with a level and the system it concerns.
 * The logging system's LogAppended event carries an entry with its timestamp and a name for that
 * system.
 */
using System;

namespace TorteDex.SensorExplorer.Model.Logging
{
    public enum LogLevel
    {
        INFO,
        WARNING,
        ERROR
    }

    public interface ILogger
    {
        void AppendLog(LogLevel logLevel, object associatedSystem, string logMessage);
    }

    public interface ILoggingSystem
    {
        event EventHandler<LogAppendedEventArgs> LogAppended;
    }

    public class LogAppendedEventArgs : EventArgs
    {
        /// <summary>
        /// Every property is set once here and has a private setter, so an entry stays unchanged
        /// once raised.
        /// </summary>
        public LogAppendedEventArgs(DateTime timestamp, LogLevel logLevel, object associatedSystem, string associatedSystemName, string logMessage)
        {
            Timestamp = timestamp;
            LogLevel = logLevel;
            AssociatedSystem = associatedSystem;
            AssociatedSystemName = associatedSystemName;
            LogMessage = logMessage;
        }

        public DateTime Timestamp { get; private set; }
        public LogLevel LogLevel { get; private set; }
        public object AssociatedSystem { get; private set; }
        public string AssociatedSystemName { get; private set; }
        public string LogMessage { get; private set; }
    }
}
