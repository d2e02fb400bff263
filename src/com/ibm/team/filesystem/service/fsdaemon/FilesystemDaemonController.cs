namespace com.ibm.team.filesystem.service.fsdaemon
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    using com.ibm.team.filesystem.service.resources;
    using com.ibm.team.foundation.core.io;
    using com.ibm.team.foundation.core.locking;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.RTC.NET.diagnostic;

    /// <summary>
    /// Keeps track of the daemons and notification channels
    /// for each sandbox.
    /// </summary>
    internal class FilesystemDaemonController
    {
        /// <summary>
        /// A collection of one FSDaemon for every sandbox
        /// </summary>
        private Dictionary<string, FilesystemDaemon> fsDaemons =
            new Dictionary<string, FilesystemDaemon>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Lock object for managing access to the daemon map
        /// </summary>
        private object lockMap = new object();

        /// <summary>
        /// A collection of one daemon notification channel per sandbox
        /// </summary>
        private Dictionary<string, FSDClientNotificationChannel> channels = new Dictionary<string, FSDClientNotificationChannel>();

        /// <summary>
        /// Lock object for managing access to the channel map
        /// </summary>
        private object lockChannels = new object();

        /// <summary>
        /// lock object
        /// </summary>
        static private object lockClass = new object();

        /// <summary>
        /// The instance of the FilesystemDaemonController
        /// </summary>
        private static FilesystemDaemonController instance = null;

        /// <summary>
        /// Contructor for a FilesystemDaemonController
        /// </summary>
        public FilesystemDaemonController()
        {
        }

        /// <summary>
        /// Returns the singleton instance of this class.
        /// </summary>
        /// <returns>the instance of the FilesystemDaemonController.</returns>
        public static FilesystemDaemonController DefaultInstance
        {
            get
            {
                // Lazy creation under lockClass, so concurrent first callers all get the same
                // instance.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new FilesystemDaemonController();
                    }
                    return instance;
                }
            }
        }

        private int counter;

        public void IncrementCounter() { counter++; }
        public int Counter { get { return counter; } }

        /// <summary>
        /// normalize sandboxPath object
        /// </summary>
        /// <returns>normalized path</returns>
        private string NormalizeSandbox(string sandbox)
        {
            // Every map key goes through this, so the same folder written with '/' or '\' maps to
            // one entry.
            string normalizedSandbox = ResilientPath.GetResilientPath(sandbox);
            return normalizedSandbox.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// See if this service already has a daemon connection
        /// that is registered with the daemon and active.
        /// </summary>
        /// <param name="sandbox">The sandbox path</param>
        /// <return>True if there is an active daemon connection, false otherwise.</return>
        public bool HasDaemon(string sandbox)
        {
            // Loops until lockMap is obtained. Each attempt waits up to 5000 ms, and every failure
            // is logged with a running count, so a caller can block indefinitely while another
            // thread holds the map.
            int retry = 0;

            while (true)
            {
                using (TimedLock<object> tl = new TimedLock<object>(lockMap, 5000))
                {
                    if (tl.HasLock)
                    {
                        // Normalized only after the lock is held. The parameter is reassigned, so
                        // a later loop pass would normalize an already-normalized path.
                        sandbox = NormalizeSandbox(sandbox);
                        if (fsDaemons.ContainsKey(sandbox))
                        {
                            // now make sure the daemon is still active
                            if (!fsDaemons[sandbox].IsAttachedToARunningDaemon())
                            {
                                // no longer a valid daemon, so just remove it
                                fsDaemons.Remove(sandbox);
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning,
                            string.Format("Failed to acquire lock in function HasDaemon {0} times for thread {1}",
                            ++retry, System.Threading.Thread.CurrentThread.ManagedThreadId));
                    }
                }
            }
        }

        /// <summary>
        /// See if a notification channel already exists and is active
        /// </summary>
        /// <param name="sandbox">the sandbox path</param>
        /// <return>True if there is an active daemon notificationchannel with a daemon for the specified sandbox, False otherwise.</return>
        public bool HasActiveNotificationChannel(string sandbox)
        {
            int retry = 0;

            while (true)
            {
                // Same endless retry pattern as HasDaemon, but on the channel lock, so channel
                // queries never wait on lockMap.
                using (TimedLock<object> tl = new TimedLock<object>(lockChannels, 5000))
                {
                    if (tl.HasLock)
                    {
                        sandbox = NormalizeSandbox(sandbox);
                        if (channels.ContainsKey(sandbox))
                        {
                            FSDClientNotificationChannel channel = channels[sandbox];
                            // A channel that is present but inactive is reported as absent and is
                            // left in the map.
                            if (channel.IsActive)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning,
                            string.Format("Failed to acquire lock in function HasNotificationChannel {0} times for thread {1}",
                            ++retry, System.Threading.Thread.CurrentThread.ManagedThreadId));
                    }
                }
            }
        }

        /// <summary>
        /// Start a daemon for the given sandbox. This call may take
        /// some time, as it might need to start the daemon, and then
        /// wait for it to register.
        ///
        /// This call blocks until it succeeds or fails. If the
        /// operation is cancelled, a cancellation exception is
        /// thrown. If the daemon could not be started, an exception may
        /// be thrown to this thread. Either a method of
        /// notification on the notification channel, or
        /// HasDaemon() should be used, so that this call need
        /// not be made if possible for each command.
        ///
        /// Once started, the daemon is running until
        /// StopDaemon() or Dispose() are called on this
        /// object. Note these calls should *only* be called by the
        /// code that *called* this method.
        /// </summary>
        /// <param name="sandbox">the sandbox to get the daemon started
        /// for, as an absolute path</param>
        /// <param name="monitor">a monitor to track activity, and
        /// cancel the operation</param>
        /// <exception cref="OperationCanceledException">if the user
        /// cancels the operation during the start-up wait time</exception>
        public void StartDaemon(string sandbox, IProgressMonitor monitor)
        {
            int retry = 0;

            while (true)
            {
                using (TimedLock<object> tl = new TimedLock<object>(lockMap, 5000))
                {
                    if (tl.HasLock)
                    {
                        sandbox = NormalizeSandbox(sandbox);
                        RTCTrace.Msg(TraceLevel.Warning,
                            "FilesystemDaemonController:Trying to start daemon for sandbox " + sandbox);
                        FilesystemDaemon s = null;
                        // An existing entry is reused only while it is still attached to a running
                        // daemon. Otherwise it is dropped and replaced with a new
                        // FilesystemDaemon.
                        if (fsDaemons.ContainsKey(sandbox))
                        {
                            s = fsDaemons[sandbox];
                            if (!s.IsAttachedToARunningDaemon())
                            {
                                fsDaemons.Remove(sandbox);
                                s = null;
                            }
                        }
                        if (s == null)
                        {
                            s = new FilesystemDaemon(sandbox);
                            // The entry is added before Start runs, so if Start throws, the new
                            // entry stays in the map.
                            fsDaemons.Add(sandbox, s);
                        }
                        monitor = ProgressMonitorUtil.BeginWork(monitor,
                            FilesystemServiceResources.FilesystemDaemon_operation_start, 1);
                        try
                        {
                            // Start runs while lockMap is held, so every other map operation on
                            // this controller keeps retrying until the start finishes or fails.
                            s.Start(monitor);
                            RTCTrace.Msg(TraceLevel.Warning,
                                "FilesystemDaemonController:Started daemon for sandbox " + sandbox);
                            // Leaving the loop is the only normal exit. An exception from Start
                            // passes through the finally block and out of the loop.
                            break;
                        }
                        finally
                        {
                            monitor.Done();
                        }
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning,
                            string.Format("Failed to acquire lock in function StartDaemon {0} times for thread {1}",
                            ++retry, System.Threading.Thread.CurrentThread.ManagedThreadId));
                    }
                }
            }
        }

        /// <summary>
        /// Stop any daemon for the given sandbox, if it exists.
        /// Otherwise do nothing.
        /// </summary>
        /// <param name="sandbox">the sandbox to stop the daemon for</param>
        /// <param name="monitor">a monitor for notification and cancellation</param>
        /// <exception cref="OperationCanceledException">if the operation
        /// is cancelled by the user during the wait period to
        /// detact the underlying daemon has stopped</exception>
        public void StopDaemon(string sandbox, IProgressMonitor monitor)
        {
            int retry = 0;

            while (true)
            {
                using (TimedLock<object> tl = new TimedLock<object>(lockMap, 5000))
                {
                    if (tl.HasLock)
                    {
                        sandbox = NormalizeSandbox(sandbox);
                        RTCTrace.Msg(TraceLevel.Warning,
                            "FilesystemDaemonController:Trying to stop daemon for sandbox " + sandbox);
                        FilesystemDaemon s = null;
                        // When no entry exists, nothing is stopped and no progress work is begun.
                        if (fsDaemons.ContainsKey(sandbox))
                        {
                            s = fsDaemons[sandbox];
                        }
                        else
                        {
                            RTCTrace.Msg(TraceLevel.Warning,
                                "FilesystemDaemonController:Unable to find running daemon for sandbox " + sandbox);
                            break;
                        }
                        monitor = ProgressMonitorUtil.BeginWork(monitor,
                            FilesystemServiceResources.FilesystemDaemon_operation_stop, 1);
                        try
                        {
                            s.Stop(monitor);
                            RTCTrace.Msg(TraceLevel.Warning,
                                "FilesystemDaemonController:Stopped daemon for sandbox " + sandbox);
                            break;
                        }
                        finally
                        {
                            // The entry is removed even when Stop throws, so a failed stop still
                            // forgets the daemon.
                            fsDaemons.Remove(sandbox);
                            monitor.Done();
                        }
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning,
                            string.Format("Failed to acquire lock in function StopDaemon {0} times for thread {1}",
                            ++retry, System.Threading.Thread.CurrentThread.ManagedThreadId));
                    }
                }
            }
        }

        /// <summary>
        /// Get the daemon connection information for the
        /// sandbox, if any. This call does not block.
        /// </summary>
        /// <param name="sandbox">the sandbox to get the daemon for</param>
        /// <returns>null, if there is no connected daemon, or
        /// the daemon connection information otherwise.
        /// </returns>
        public FSDaemonConnectionInfo GetDaemonConnectionInfo(string sandbox)
        {
            int retry = 0;

            while (true)
            {
                using (TimedLock<object> tl = new TimedLock<object>(lockMap, 5000))
                {
                    if (tl.HasLock)
                    {
                        sandbox = NormalizeSandbox(sandbox);
                        if (fsDaemons.ContainsKey(sandbox))
                        {
                            // Unlike HasDaemon, this does not check whether the daemon is still
                            // running, so a stale entry's information can be returned. Any caller
                            // thread waits in the retry loop only while the lock is unavailable.
                            return fsDaemons[sandbox].ConnectionInfo;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning,
                            string.Format("Failed to acquire lock in function GetDaemonConnectionInfo {0} times for thread {1}",
                            ++retry, System.Threading.Thread.CurrentThread.ManagedThreadId));
                    }
                }
            }
        }

        /// <summary>
        /// Add a notification channel to the map.
        /// </summary>
        /// <param name="sandbox">the sandbox path</param>
        /// <param name="notificationChannel">the notification channel to add</param>
        internal void AddNotificationChannel(string sandbox, FSDClientNotificationChannel notificationChannel)
        {
            int retry = 0;

            while (true)
            {
                using (TimedLock<object> tl = new TimedLock<object>(lockChannels, 5000))
                {
                    if (tl.HasLock)
                    {
                        sandbox = NormalizeSandbox(sandbox);
                        // A newer channel for the same sandbox replaces the old one. The old
                        // channel is only removed from the map here.
                        if (channels.ContainsKey(sandbox))
                        {
                            channels.Remove(sandbox);
                        }
                        channels.Add(sandbox, notificationChannel);
                        break;
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning,
                            string.Format("Failed to acquire lock in function AddNotificationChannel {0} times for thread {1}",
                            ++retry, System.Threading.Thread.CurrentThread.ManagedThreadId));
                    }
                }
            }
        }
    }
}
