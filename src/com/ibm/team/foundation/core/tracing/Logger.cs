/*
 * Creates one process-wide trace file under the user's application data folder and attaches it to
 * System.Diagnostics.Trace. DefaultInstance builds the logger lazily. The constructor picks a
 * timestamped name, retries with a counter suffix while the file exists but can't be opened, and
 * registers the path with LogFileProviders. It also subscribes its own file to the static
 * FireContributePaths event. FindLogFiles raises that event so each subscriber can call
 * AddLogFileToZip, then returns the shared, de-duplicated path list. RaiseLogLevelChanged calls
 * each LogLevelChanged handler in turn, tracing and skipping any that throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.tracing
{
    public class Logger
    {
        private static Logger instance;

        private static object lockObj = new object();  

        /// <summary>
        /// Read when the instance is built, so the folder name comes from the preferences store at
        /// the first DefaultInstance access.
        /// </summary>
        private readonly String APP_DIR = EnvironmentUtil.GetRelativeApplicationDirectory();
        /// <summary>
        /// Static and never cleared, so paths pile up across calls to FindLogFiles.
        /// </summary>
        private static List<string> pathsToZip = new List<string>();

        public TraceSwitch LastKnownTraceSwitch { get; set; }

        public event EventHandler<EventArgs> LogLevelChanged;

        public string Timestamp { get; set; }

        public String FilePath { get; private set; }

        /// <summary>
        /// the probable tracefile of the daemon. this will be available only if enough checks indicate
        /// the daemon was started by this instance.
        /// </summary>
        public string ProbableDaemonTracePath { get; private set; }

        /// <summary>
        /// Once set, all instances use this prefix for the filename.
        /// If set to Daemon, the log file will be daemon-yyyyMMdd-HHmm.txt
        /// By default, its set to "trace" so we respect the current implementation.
        /// </summary>
        public static string FileNamePrefix { get; set; }

        /// <summary>
        /// Builds names as prefix-yyyyMMdd-HHmm.txt, with trace as the prefix when none is set;
        /// collisions add a counter, giving prefix-yyyyMMdd-HHmm-1.txt, then -2, and so on.
        /// </summary>
        private Logger()
        {
            int unique = 0;
            Timestamp = DateTime.Now.ToString("yyyyMMdd-HHmm"); //$NON-NLS-1$
            string fn = null;
            if (String.IsNullOrEmpty(Logger.FileNamePrefix))
            {
                fn = string.Format("trace-{0}.txt", Timestamp); //$NON-NLS-1$
            }
            else
            {
                fn = string.Format("{0}-{1}.txt", Logger.FileNamePrefix, Timestamp); //$NON-NLS-1$
            }

            // Subscribed before the file is opened, so the handler stays on the static event even
            // if opening fails; it adds the path only when the file exists.
            FireContributePaths += Logger_FireContributePaths;
            try
            {
                String applLoc = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), APP_DIR);
                if (!Directory.Exists(applLoc))
                    Directory.CreateDirectory(applLoc);
                // This retries with the next counter value while the file tried already exists;
                // a failure on a file that does not exist ends the attempt.
                while (true)
                {
                    try
                    {
                        FilePath = Path.Combine(applLoc, fn);
                        // Append mode with FileShare.Read lets others read the log while this
                        // process writes; if another holder blocks the open, the catch below tries
                        // a new name.
                        FileStream fs = new FileStream(FilePath, FileMode.Append, FileAccess.Write, FileShare.Read);
                        // AutoFlush sends every trace write to the file at once, so nothing is
                        // lost in a buffer if the process ends.
                        Trace.AutoFlush = true;
                        Trace.Listeners.Add(new TextWriterTraceListener(fs));
                        LogFileProviders.Providers.Add(new LogFileProvider(CoreResources.Logger_log_name, FilePath));

                        // The switch is created only after the file opens, so it stays null when
                        // every attempt fails.
                        LastKnownTraceSwitch = new TraceSwitch("RTCTraceLevel", "Controls global trace level for Rational Team Concert"); //$NON-NLS-1$ //$NON-NLS-2$
                        break;
                    }
                    catch
                    {
                        // A rethrow here lands in the empty outer catch: no listener or provider
                        // entry is added, but FilePath still holds the name that failed.
                        if (!File.Exists(FilePath))
                            throw;
                        // The minute is read again on each retry, so the timestamp can move
                        // forward while the counter climbs.
                        Timestamp = string.Format("{0}-{1}", DateTime.Now.ToString("yyyyMMdd-HHmm"), ++unique);//$NON-NLS-1$  //$NON-NLS-2$
                        fn = string.Format("{0}-{1}.txt", String.IsNullOrEmpty(Logger.FileNamePrefix) ? "trace" : Logger.FileNamePrefix, Timestamp);//$NON-NLS-1$ 
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void Logger_FireContributePaths(object sender, EventArgs e)
        {
            // Reads the singleton's path rather than this instance's; a log file that was never
            // created is left out of the zip list.
            if (File.Exists(DefaultInstance.FilePath))
            {
                AddLogFileToZip(DefaultInstance.FilePath);
            }
        }

        public List<string> FindLogFiles(String taskName, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, taskName, 100);

            if (FireContributePaths != null)
            {
                Delegate[] eventDelegates = FireContributePaths.GetInvocationList();
                // Integer division: with 3 handlers each reports 33, so 99 units are reported
                // before Done; with more than 100 handlers each reports 0.
                int eachItemWorkUnit = 100 / eventDelegates.Length;

                foreach (Delegate eventDelegate in eventDelegates)
                {
                    try
                    {
                        // Each handler runs on its own, so one that throws is traced and the rest
                        // still run; the finally still reports its share of work.
                        eventDelegate.DynamicInvoke(new Object[] { this, new EventArgs() });
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error Invoking delegate: " + ex.Message);
                    }
                    finally
                    {
                        monitor.Worked(eachItemWorkUnit);
                    }
                }
                monitor.Done();
            }
            // Hands back the shared static list, not a copy, so callers see later additions and
            // can change it.
            return pathsToZip;
        }

        public static void AddLogFileToZip(string path)
        {
            // List.Contains compares strings ordinally and case-sensitively, so paths that differ
            // only in case are both kept.
            if (!pathsToZip.Contains(path))
            {
                pathsToZip.Add(path);
            }
        }

        public static Logger DefaultInstance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the logger exists,
                // and the inner test stops two racing threads from each building one.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new Logger();
                        }
                    }

                    // Written after construction, so the start banner goes through the new file
                    // listener.
                    RTCTrace.Msg(TraceLevel.Error, "---------------------------------------------Tracing starts: " + DateTime.Now.ToString()); //$NON-NLS-1$
                }
                return instance;
            }
        }

        /// <summary>
        /// Static, so contributors can subscribe before any Logger exists; FindLogFiles invokes the
        /// subscribers one by one.
        /// </summary>
        public static event EventHandler<EventArgs> FireContributePaths;

        public void RaiseLogLevelChanged()
        {
            if (LogLevelChanged != null)
            {
                // Same per-handler isolation as FindLogFiles, so one failing listener does not
                // block the others.
                Delegate[] eventDelegates = LogLevelChanged.GetInvocationList();
                foreach (Delegate eventDelegate in eventDelegates)
                {
                    try
                    {
                        eventDelegate.DynamicInvoke(new Object[] { this, new EventArgs() });
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error Invoking loglevel change delegate: " + ex.Message);
                    }
                }
            }
        }
    }
}
