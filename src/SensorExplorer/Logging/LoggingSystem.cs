/*
 * Turns each AppendLog call into a LogAppended event stamped with DateTimePrecise.Now, passing the
 * level, source object and message through to subscribers with the source name always set to
 * "Unknown".
 */
using System;
using TorteDex.SensorExplorer.Model.Logging;

namespace TorteDex.SensorExplorer.Logging
{
    internal class LoggingSystem : ILogger, ILoggingSystem
    {
        public void AppendLog(LogLevel logLevel, object associatedSystem, string logMessage)
        {
            OnLogAppended(DateTimePrecise.Now, logLevel, associatedSystem, "Unknown", logMessage);
        }

        public event EventHandler<LogAppendedEventArgs> LogAppended;

        private void OnLogAppended(DateTime timestamp, LogLevel logLevel, object associatedSystem, string associatedSystemName, string logMessage)
        {
            // With no subscribers the event is null and the entry is dropped.
            if (LogAppended != null) {
                LogAppended(this, new LogAppendedEventArgs(timestamp, logLevel, associatedSystem, associatedSystemName, logMessage));
            }
        }
    }
}
