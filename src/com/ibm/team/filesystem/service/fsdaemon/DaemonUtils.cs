namespace com.ibm.team.filesystem.service.fsdaemon
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Text;

    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.filesystem.service.resources;
    using com.ibm.team.foundation.core.operationrunner;

    using com.ibm.team.filesystem.common;

    /// <summary>
    /// Provides utility functions for working with daemons.
    /// </summary>
    internal class DaemonUtils
    {
        /// <summary>
        /// Each daemon directory holds a "sandboxes" file (one sandbox path per line), a "location"
        /// file (port and key), and "alivelock" and "lock" files used with FileLocking.
        /// </summary>
        private const string SANDBOXES = "sandboxes";
        private const string DAEMONLOCATION = "location";
        private const string ALIVELOCK = "alivelock";
        private const string LOCK = "lock";
        /// <summary>
        /// These waits are passed straight to FileLocking.Lock: the shared registry lock gets the
        /// longest wait, each daemon's lock gets WAIT_TIME, and the alive probe gets
        /// SHORT_WAIT_TIME.
        /// </summary>
        private const int MAX_REGISTRY_WAIT = 20000;
        private const int WAIT_TIME = 5000;
        private const int SHORT_WAIT_TIME = 50;

        /// <summary>
        /// Returns the location of the directory holding the information
        /// about daemons.
        /// </summary>
        /// <returns>the directory holding daemon lock files</returns>
        public static string GetDaemonDirectory()
        {
            // The default sits under USERPROFILE. SCM_CONFIG_DIRECTORY, when set and non-empty,
            // takes priority over everything. Otherwise LOCALAPPDATA, when set, replaces the
            // default. USERPROFILE is read only when neither is set.
            string dir;
            string configDir = Environment.GetEnvironmentVariable("SCM_CONFIG_DIRECTORY");
            if (!string.IsNullOrEmpty(configDir))
            {
                dir = configDir;
            }
            else
            {
                string localAppData = Environment.GetEnvironmentVariable("LOCALAPPDATA");
                if (!string.IsNullOrEmpty(localAppData))
                {
                    dir = Path.Combine(localAppData, "jazz-scm\\daemons\\");
                }
                else
                {
                    dir = Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE"), ".jazz-scm\\daemons\\");
                }
            }
            return dir;
        }

        /// <summary>
        /// For the given sandbox, see if there is an Filesystem Daemon
        /// that has that sandbox open. If so, return the connection
        /// information.
        /// </summary>
        /// <param name="sandbox">the sandbox to look for</param>
        /// <param name="monitor">monitor for cancellation and notification</param>
        /// <returns>the daemon connection information, null if
        /// there is no daemon running with the sandbox</returns>
        /// <exception cref="OperationCanceledException">if the caller cancels
        /// the request</exception>
        public static FSDaemonConnectionInfo GetDaemonConnectionInformation(string sandbox, IProgressMonitor monitor)
        {
            // Stays null unless some live daemon lists the sandbox.
            FSDaemonConnectionInfo connInfo = null;
            string registryLock = Path.Combine(GetDaemonDirectory(), LOCK);
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                string.Format(FilesystemServiceResources.Getting_Daemon_Information, sandbox),
                100);

            try
            {
                // Holding the registry lock stops other clients from changing the daemon
                // directories while they are scanned. If the lock is not obtained, nothing is
                // scanned and null is returned, but the finally block still calls Unlock.
                if (FileLocking.DefaultInstance.Lock(registryLock, MAX_REGISTRY_WAIT, new SubProgressMonitor(monitor, 20)))
                {
                    string[] daemons = Directory.GetDirectories(GetDaemonDirectory());
                    if (daemons != null && daemons.Length > 0)
                    {
                        SubProgressMonitor lm = new SubProgressMonitor(monitor, 80);
                        lm.BeginWork(
                            string.Format(FilesystemServiceResources.Getting_Daemon_Information, sandbox),
                            daemons.Length);

                        // Every daemon directory is visited, and the running result is passed in
                        // and handed back. So a later matching daemon replaces an earlier one, and
                        // a non-matching directory keeps what was found so far.
                        foreach (string daemonDir in daemons)
                        {
                            connInfo = GetDaemonInfoForDaemonDirectory(
                                new SubProgressMonitor(lm, 1), sandbox, daemonDir, connInfo);
                        }
                    }
                }
            }
            finally
            {
                FileLocking.DefaultInstance.Unlock(registryLock);
                monitor.Done();
            }
            return connInfo;
        }

        /// <summary>
        /// Attempts to read the connection information for the given daemon directory.
        ///
        /// @param monitor unable to cancel
        /// @param sandbox the sandbox for which we need information
        /// @param daemonDir the daemon directory
        /// @param info connection info; replaced by new one if found
        /// @returns the connection information for the given daemon
        /// </summary>
        private static FSDaemonConnectionInfo GetDaemonInfoForDaemonDirectory(IProgressMonitor monitor, string sandbox, string daemonDir,
            FSDaemonConnectionInfo info)
        {
            // Progress split: 30 units for the daemon lock, 50 for the alive probe, 20 after
            // reading sandboxes and 30 after reading the key and port.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                string.Format(FilesystemServiceResources.Getting_Daemon_Information, sandbox),
                120);
            // The daemon lock guards this directory's files while they are read. The alive lock is
            // the liveness signal checked below.
            string daemonLock = Path.Combine(daemonDir, LOCK);
            string aliveLock = Path.Combine(daemonDir, ALIVELOCK);
            try
            {
                RTCTrace.Msg(TraceLevel.Info, "Getting daemon information for " + daemonDir);

                // first lock the daemon directory
                if (FileLocking.DefaultInstance.Lock(daemonLock, WAIT_TIME, new SubProgressMonitor(monitor, 30)))
                {
                    // then see if the daemon is still alive by requesting the alive lock for a short time
                    if (!FileLocking.DefaultInstance.Lock(aliveLock, SHORT_WAIT_TIME, new SubProgressMonitor(monitor, 50)))
                    {
                        // get the sandboxes serviced by this daemon
                        List<string> sandboxes = DaemonUtils.GetSandboxes(daemonDir);
                        monitor.Worked(20);

                        // see if this daemon owns the current sandbox
                        if (DaemonUtils.DoesDaemonOwnCurrentSandbox(sandboxes, sandbox))
                        {
                            // This replaces any earlier match. If the location file can't be read,
                            // the result becomes null even when an earlier daemon matched.
                            info = GetKeyPortForDaemon(daemonDir);
                            monitor.Worked(30);
                            return info;
                        }
                    }
                    else
                    {
                        FileLocking.DefaultInstance.Unlock(aliveLock);
                        return info;
                    }
                }
                return info;
            }
            finally
            {
                // Runs on every path, including when the daemon lock was never obtained.
                FileLocking.DefaultInstance.Unlock(daemonLock);
                monitor.Done();
            }
        }

        /// <summary>
        /// Comparison ignores case, so paths differing only in letter case match. The sandbox
        /// argument must not be null.
        /// </summary>
        private static bool DoesDaemonOwnCurrentSandbox(List<string> sandboxes, string sandbox)
        {
            foreach (string s in sandboxes)
            {
                if (sandbox.Equals(s, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A missing or unreadable file gives an empty list, so that daemon is treated as owning no
        /// sandbox rather than failing the scan.
        /// </summary>
        private static List<string> GetSandboxes(string daemonDir)
        {
            string path = Path.Combine(daemonDir, SANDBOXES);
            FileStream fs = null;
            StreamReader sr = null;
            try
            {
                fs = File.OpenRead(path);
                sr = new StreamReader(fs);

                List<string> result = new List<string>();
                string s;
                while ((s = sr.ReadLine()) != null)
                {
                    result.Add(s);
                }
                return result;
            }
            catch (Exception)
            {
                // this can legitimately happen if we couldn't get the lock earlier
                RTCTrace.Msg(TraceLevel.Warning, "Error reading sandboxes from " + path);
                return new List<string>();
            }
            finally
            {
                if (sr != null)
                {
                    try
                    {
                        // Closing the reader also closes the underlying FileStream.
                        sr.Close();
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// The location file is 4 bytes of big-endian port followed by 16 key bytes, and the key is
        /// rendered as 32 uppercase hex characters. For example, bytes 00 00 1F 90 give port 8080.
        /// A file shorter than 20 bytes makes ReadByte throw, and the method returns null.
        /// </summary>
        private static FSDaemonConnectionInfo GetKeyPortForDaemon(string daemonDir)
        {
            // read the first 20 bytes of the daemon described by daemonDir
            string path = Path.Combine(daemonDir, DAEMONLOCATION);
            FileStream s = null;
            BinaryReader r = null;
            int port = 0;
            try
            {
                s = File.OpenRead(path);
                r = new BinaryReader(s);
                StringBuilder key = new StringBuilder();
                for (int i = 0; i < 4; i++)
                {
                    byte c = r.ReadByte();
                    // Each byte is shifted in above the previous ones, so the first byte read is
                    // the most significant.
                    port = (port << 8) + c;
                }

                for (int i = 0; i < 16; i++)
                {
                    key.Append(string.Format("{0:X2}", r.ReadByte()));
                }
                return new FSDaemonConnectionInfo(Convert.ToString(port), key.ToString());
            }
            catch (Exception)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error reading key/port from " + path);
                return null;
            }
            finally
            {
                if (r != null)
                {
                    try
                    {
                        r.Close();
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }
    }
}
