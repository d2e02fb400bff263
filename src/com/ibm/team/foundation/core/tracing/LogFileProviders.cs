/*
 * Keeps one process-wide list of named log file paths. Each LogFileProvider is a fixed pair of
 * display name and path. Providers returns the shared list itself, so any caller can add or remove
 * entries.
 */
using System.Collections.Generic;

namespace com.ibm.team.foundation.core.tracing
{
    public class LogFileProviders
    {
        public static List<LogFileProvider> Providers
        { get { return logFileProviders; } }
        static readonly List<LogFileProvider> logFileProviders = new List<LogFileProvider>();
    }

    public class LogFileProvider
    {
        private readonly string name;
        private readonly string logFilePath;

        public LogFileProvider(string name, string logFilePath)
        {
            this.name = name;
            this.logFilePath = logFilePath;
        }

        public string Name
        { get { return name; } }

        public string LogFilePath
        { get { return logFilePath; } }
    }
}
