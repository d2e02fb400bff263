/*
 * Keeps one CopyFileArea per sandbox path and hands out the service interfaces and notification
 * channel of the daemon behind each one. When a path has no entry yet, a request for it creates
 * the area and starts its daemon. A request for "any" area prefers one bound to a real directory
 * and falls back to a directory-less NO_CFA area. The lookup, notify and disconnect paths reach
 * the map only through a TimedLock on the singleton, retried in 5000 attempts until held.
 * Repository login and logout are forwarded to the areas while at least one exists, and removal of
 * the SCM domain disconnects them all.
 */
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.service;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.locking;
using com.ibm.team.foundation.core.status;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using com.ibm.team.foundation.core;
using com.ibm.team.scm.common.events;
using com.ibm.team.RTC.NET.diagnostic;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// The constructor is private, so DefaultInstance is the only way to reach the shared map of
    /// areas.
    /// </summary>
    public class FSServiceInterfaceManager
    {
        /// <summary>
        /// Created eagerly by the static constructor, so every caller of DefaultInstance sees the
        /// same instance.
        /// </summary>
        private static readonly FSServiceInterfaceManager instance;

        static FSServiceInterfaceManager()
        {
            instance = new FSServiceInterfaceManager();
        }

        public static FSServiceInterfaceManager DefaultInstance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Raised from OnCopyFileAreaConnected when an area created in GetCopyFileArea reports its
        /// connection; each handler also receives a progress monitor.
        /// </summary>
        public event ProgressMonitorEventHandler<CfaEventArgs> CopyFileAreaConnected;

        /// <summary>
        /// Maps sandbox path to its area, compared through StringPathComparer rather than as exact
        /// strings. A non-empty map is the condition under which the login and logout handlers are
        /// subscribed.
        /// </summary>
        private readonly IDictionary<String, CopyFileArea> fileAreas;

        private FSServiceInterfaceManager()
        {
            fileAreas = new Dictionary<string, CopyFileArea>(new StringPathComparer());
            // Subscribed once in the constructor and kept for the life of the singleton, unlike
            // the login handlers, which come and go with the map.
            DomainUpdateEventMediator.DefaultInstance.DomainRemoved += new EventHandler<DomainUpdateEventArgs>(Domain_Removed);
        }

        private void Domain_Removed(object sender, DomainUpdateEventArgs e)
        {
            // Only removal of the domain named "SCM" tears the daemons down; other domains are
            // ignored.
            if (e.domainName.Equals("SCM"))
            {
                DisconnectAll(new NullProgressMonitor());
            }
        }

        /// <summary>
        /// Called when the first area is added, so login state reaches daemons only while some
        /// exist. It is paired with DisconnectFromLogInEvents, which is called when the map
        /// empties.
        /// </summary>
        private void ConnectToLogInEvents()
        {
            ITeamRepositoryEventMediator eventMediator = TeamPlatform.GetTeamRepositoryEventMediator();
            eventMediator.RepositoryLogInPhase1 += new EventHandler<RepositoryOperationEventArgs>(FireRepositoryLogInPhase1);
            eventMediator.RepositoryLoggedOut += new EventHandler<RepositoryOperationEventArgs>(FireRepositoryLogout);
        }

        private void DisconnectFromLogInEvents()
        {
            ITeamRepositoryEventMediator eventMediator = TeamPlatform.GetTeamRepositoryEventMediator();
            // Removing with a freshly built delegate works because delegates compare equal by
            // target and method.
            eventMediator.RepositoryLogInPhase1 -= new EventHandler<RepositoryOperationEventArgs>(FireRepositoryLogInPhase1);
            eventMediator.RepositoryLoggedOut -= new EventHandler<RepositoryOperationEventArgs>(FireRepositoryLogout);
        }

        private void FireRepositoryLogInPhase1(object sender, RepositoryOperationEventArgs e)
        {

            // Of the 100 work units, 90 go to notifying the areas and the last 10 are reported in
            // finally, so the monitor completes even if notification throws.
            e.monitor = ProgressMonitorUtil.BeginWork(e.monitor, FilesystemClientResources.Login, 100);
            try
            {
                NotifyAllLoginStateChange(e.repository, new SubProgressMonitor(e.monitor, 90));
            }
            catch (Exception t)
            {
                // Failures are logged as warnings and not rethrown, so they don't reach whoever
                // raised the login event.
                var te = new TeamRepositoryException(FilesystemClientResources.FSServiceInterfaceManager_error_sync_login_state, t);
                RTCTrace.Msg(TraceLevel.Warning, te);

            }
            finally
            {
                e.monitor.Worked(10);
                e.monitor.Done();
            }
        }

        private void FireRepositoryLogout(object sender, RepositoryOperationEventArgs e)
        {
            try
            {
                // Same swallowing as the login handler, but without progress reporting.
                NotifyAllLoginStateChange(e.repository, new NullProgressMonitor());
            }
            catch (Exception t)
            {
                var te = new TeamRepositoryException(FilesystemClientResources.FSServiceInterfaceManager_error_sync_login_state, t);
                RTCTrace.Msg(TraceLevel.Warning, te);
            }

        }
        public List<string> GetLocalFileAreas()
        {
            // Returns a copy of the keys, so callers can change the list without touching the map.
            var response = new List<string>(fileAreas.Keys.Count);
            response.AddRange(fileAreas.Keys);
            return response;
        }

        public IClientNotificationChannel GetNotificationChannel(string localFileArea, IProgressMonitor monitor)
        {
            // May start a daemon as a side effect if the path has no area yet.
            CopyFileArea copyFileArea = GetCopyFileArea(localFileArea, monitor);
            return copyFileArea.DaemonConnection.NotificationChannel;
        }

        public T GetServiceInterface<T>(string localFileArea, IProgressMonitor monitor)
        {
            CopyFileArea copyFileArea = GetCopyFileArea(localFileArea, monitor);
            return copyFileArea.GetServiceInterface<T>();
        }

        public T GetServiceInterface<T>(IProgressMonitor monitor)
        {
            // Uses whichever area GetACopyFileArea picks, so the interface may belong to any
            // sandbox or to the directory-less NO_CFA daemon.
            CopyFileArea copyFileArea = GetACopyFileArea(monitor);
            return copyFileArea.GetServiceInterface<T>();
        }

        public IFilesystemRestClient GetFilesystemRestClient(string localFileArea, IProgressMonitor monitor)
        {
            return GetServiceInterface<IFilesystemRestClient>(localFileArea, monitor);
        }

        public IFilesystemRestClient GetFilesystemRestClient(IProgressMonitor monitor)
        {
            return GetServiceInterface<IFilesystemRestClient>(monitor);
        }

        public IDebugRestClient GetDebugRestClient(IProgressMonitor monitor)
        {
            return GetServiceInterface<IDebugRestClient>(monitor);
        }

        public IDebugRestClient GetDebugRestClient(string localFileArea, IProgressMonitor monitor)
        {
            return GetServiceInterface<IDebugRestClient>(localFileArea, monitor);
        }


        public workitems.IFileSystemWorkItemRestClient GetFileSystemWorkItemRestClient(string localFileArea, IProgressMonitor monitor)
        {
            return GetServiceInterface<workitems.IFileSystemWorkItemRestClient>(localFileArea, monitor);
        }

        public workitems.IFileSystemWorkItemRestClient GetFileSystemWorkItemRestClient(IProgressMonitor monitor)
        {
            return GetServiceInterface<workitems.IFileSystemWorkItemRestClient>(monitor);
        }

        /// <summary>
        /// Returns the area for a path, creating it and starting its daemon when absent. A NO_CFA
        /// request is first answered by any existing area whose connection has a real directory.
        /// Example: with areas for C:\ws and NO_CFA, a NO_CFA request returns the C:\ws area. Only
        /// when no area has a directory does the request fall through to the keyed lookup.
        /// </summary>
        private CopyFileArea GetCopyFileArea(string localFileArea, IProgressMonitor monitor)
        {
            int count = 0;
            CopyFileArea returnArea;
            while (true)
            {
                // Each attempt waits up to 5000 for the lock. On timeout the loop logs the running
                // attempt count and tries again, with no upper bound.
                using (var l = new TimedLock<object>(this, 5000))
                {
                    if (l.HasLock)
                    {
                        if (FileSystemConstants.NO_CFA.Equals(localFileArea))
                        {
                            ICollection<CopyFileArea> areas = fileAreas.Values;
                            if (areas.Count > 0)
                            {
                                IEnumerator<CopyFileArea> enumeration = areas.GetEnumerator();
                                enumeration.Reset();
                                while (enumeration.MoveNext())
                                {
                                    CopyFileArea area = enumeration.Current;
                                    if (!area.DaemonConnection.LocalFileArea.Equals(FileSystemConstants.NO_CFA))
                                    {
                                        return area;
                                    }
                                }
                            }
                        }

                        if (fileAreas.ContainsKey(localFileArea))
                        {
                            // An existing area needs no further work, so the monitor is finished
                            // here.
                            ProgressMonitorUtil.Done(monitor);
                            returnArea = fileAreas[localFileArea];
                        }
                        else
                        { /* this will start a daemon as a side effect */
                            /* if there are no active daemons, connect to the login/logout events */
                            if (fileAreas.Keys.Count == 0)
                            {
                                ConnectToLogInEvents();
                            }
                            var nfa = new CopyFileArea(localFileArea);
                            // Hooked before StartDaemon, so a Connected event raised during the
                            // start is seen.
                            nfa.Connected += new ProgressMonitorEventHandler<CfaEventArgs>(OnCopyFileAreaConnected);
                            // Stored before the daemon starts. The lock is held through
                            // StartDaemon, so other threads using this lock wait until the start
                            // finishes before they can see or use the entry.
                            fileAreas[localFileArea] = nfa;
                            nfa.StartDaemon(monitor);
                            returnArea = nfa;
                        }

                        break;
                    }
                    RTCTrace.Msg(TraceLevel.Warning, string.Format("Failed to acquire lock in function GetCopyFileArea {0} times  for thread {1}", ++count, Thread.CurrentThread.ManagedThreadId));
                }
            }
            return returnArea;
        }

        /// <summary>
        /// Returns an area for calls that need no particular sandbox. Example: with areas {NO_CFA,
        /// C:\ws} the C:\ws area wins; with only {NO_CFA}, that area is returned; with none, a new
        /// NO_CFA area is created.
        /// </summary>
        private CopyFileArea GetACopyFileArea(IProgressMonitor monitor)
        {
            CopyFileArea returnArea;
            while (true)
            {
                // Lock timeouts here retry without the warning that the other methods log.
                using (var l = new TimedLock<object>(this, 5000))
                {
                    if (l.HasLock)
                    {
                        CopyFileArea noDirectoryCFA = null;
                        ICollection<CopyFileArea> areas = fileAreas.Values;
                        if (areas.Count > 0)
                        {
                            IEnumerator<CopyFileArea> enumeration = areas.GetEnumerator();
                            enumeration.Reset();
                            while (enumeration.MoveNext())
                            {
                                CopyFileArea area = enumeration.Current;
                                if (!area.DaemonConnection.LocalFileArea.Equals(FileSystemConstants.NO_CFA))
                                {
                                    return area;
                                }
                                // Remembers the last directory-less area seen; it is used only if
                                // no area has a directory.
                                noDirectoryCFA = area;
                            }
                        }

                        if (noDirectoryCFA != null)
                        {
                            returnArea = noDirectoryCFA;
                        }
                        else
                        {
                            /* NO_CFA is convention we use when making the non-scm daemon call */
                            SyncEventsMediator.DefaultInstance.SyncViewEvent += new SyncEventsMediator.SyncViewHandler(SyncViewEventFired); ;
                            // The SyncViewEventFired handler subscribed just above disconnects
                            // this NO_CFA area again on the next sync view event.
                            returnArea = GetCopyFileArea(FileSystemConstants.NO_CFA, monitor);
                        }

                        break;
                    }
                }
            }

            return returnArea;
        }

        private void OnCopyFileAreaConnected(object sender, CfaEventArgs args, IProgressMonitor monitor)
        {
            // Nothing is raised when no handler is attached or when args.CopyFileArea equals
            // NO_CFA. Handler failures are gathered into a MultiStatus and logged as a warning
            // instead of being thrown.
            if ((CopyFileAreaConnected != null) && (!args.CopyFileArea.Equals(FileSystemConstants.NO_CFA)))
            {

                var status = new MultiStatus(FilesystemClientResources.FSServiceInterfaceManager_error_while_notifying);
                ProgressMonitorEvents.RaiseEvent(CopyFileAreaConnected.GetInvocationList(), this, args, monitor, status);
                if (!status.Severity.Equals(Status.OK.Severity))
                {
                    RTCTrace.Msg(TraceLevel.Warning, status);
                }
            }
        }

        /// <summary>
        /// Treats the repository as logging in or out according to its current state, then passes
        /// the change to each area, giving each one work unit.
        /// </summary>
        public void NotifyAllLoginStateChange(com.ibm.team.repository.common.ITeamRepository repository, IProgressMonitor monitor)
        {
            string operation = FilesystemClientResources.Login;
            // Any state other than LOGGED_IN or LOGIN_PHASE_1 is treated as a logout.
            if (repository.State == TeamRepositoryState.LOGGED_IN || repository.State == TeamRepositoryState.STATE_LOGIN_PHASE_1)
            {
                RTCTrace.Msg(TraceLevel.Warning, "FSServiceInterfaceManager: Daemon(s) logging in for repository " + repository.ConnectionInfo.DisplayName);
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Warning, "FSServiceInterfaceManager: Daemon(s) logging out for repository " + repository.ConnectionInfo.DisplayName);
                operation = FilesystemClientResources.Logout;
            }
            List<CopyFileArea> areas;
            while (true)
            {
                using (var l = new TimedLock<object>(this, 5000))
                {
                    if (l.HasLock)
                    {
                        // Copies the areas under the lock and notifies them after releasing it, so
                        // per-daemon notification does not keep other callers waiting on the lock.
                        areas = new List<CopyFileArea>(fileAreas.Values);
                        break;
                    }
                }
            }
            // Uses one work unit per area; with no areas, the monitor is begun with zero work and
            // finished at once.
            monitor = ProgressMonitorUtil.BeginWork(monitor, operation, areas.Count);
            try
            {
                foreach (CopyFileArea area in areas)
                {
                    area.NotifyLoginStateChange(repository, new SubProgressMonitor(monitor, 1));
                }
            }
            finally
            {
                monitor.Done();
            }

        }


        public bool IsDaemonRunning(string fileSystemArea)
        {
            int count = 0;
            while (true)
            {
                using (var l = new TimedLock<object>(this, 5000))
                {
                    if (l.HasLock)
                    {
                        // True as soon as an entry exists for the path, matched through
                        // StringPathComparer.
                        return fileAreas.ContainsKey(fileSystemArea);

                    }
                    RTCTrace.Msg(TraceLevel.Warning, string.Format("Failed to acquire lock in function IsDaemonRunning {0} times for thread {1}", ++count, Thread.CurrentThread.ManagedThreadId));
                }
            }
        }
        /// <summary>
        /// Disconnects every area, empties the map and unsubscribes the login handlers, giving one
        /// work unit to each area. The return inside the lock loop still runs finally, so the
        /// monitor is always marked done.
        /// </summary>
        public void DisconnectAll(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FSServiceInterfaceManager_operation_disconnect_all_daemons, fileAreas.Values.Count);
            try
            {
                int count = 0;
                while (true)
                {
                    using (var l = new TimedLock<object>(this, 5000))
                    {
                        if (l.HasLock)
                        {
                            foreach (CopyFileArea area in fileAreas.Values)
                            {
                                area.Disconnect(new SubProgressMonitor(monitor, 1));
                            }

                            fileAreas.Clear();
                            DisconnectFromLogInEvents();
                            return;
                        }
                        RTCTrace.Msg(TraceLevel.Warning, string.Format("Failed to acquire lock in function DisconnectAll {0} times for thread {1}", ++count, Thread.CurrentThread.ManagedThreadId));
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Deregisters and stops one sandbox's daemon. Of the 100 work units, 30 go to fetching the
        /// client, 40 to deregistering and 30 to disconnecting. For a path with no entry, the
        /// method only logs and returns.
        /// </summary>
        public void Disconnect(string fileSystemArea, IProgressMonitor monitor)
        {
            int count = 0;
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FSServiceInterfaceManager_operation_disconnect_all_daemons, 100);
            try
            {
                while (true)
                {
                    using (var l = new TimedLock<object>(this, 5000))
                    {
                        if (l.HasLock)
                        {
                            RTCTrace.Msg(TraceLevel.Info, string.Format("Unregistering Sandbox {0}", fileSystemArea));
                            monitor.Subtask = FilesystemClientResources.FSServiceInterfaceManager_operation_unregister_sandbox;
                            if (fileAreas.ContainsKey(fileSystemArea))
                            {

                                // For a path other than NO_CFA the entry is known to exist here,
                                // so its daemon is reused rather than a new one started.
                                IFilesystemRestClient client = DefaultInstance.GetFilesystemRestClient(fileSystemArea, new SubProgressMonitor(monitor, 30));
                                // NO_CFA has no sandbox directory, so deregistration is skipped
                                // for it.
                                if (!FileSystemConstants.NO_CFA.Equals(fileSystemArea))
                                {
                                    client.postDeregisterSandbox(new ParmsSandboxes { sandboxPaths = new string[] { fileSystemArea },
                                                                                    }, new SubProgressMonitor(monitor, 40));
                                }

                                fileAreas[fileSystemArea].Disconnect(new SubProgressMonitor(monitor, 30));
                                // Removed only after Disconnect finishes. If this empties the map,
                                // the login handlers are dropped, and the next new area subscribes
                                // them again.
                                fileAreas.Remove(fileSystemArea);
                                /* if there are no active daemons, disconnect from the login/logout events */
                                if (fileAreas.Keys.Count == 0)
                                {
                                    DisconnectFromLogInEvents();
                                }
                            }
                            return;
                        }
                        RTCTrace.Msg(TraceLevel.Warning, string.Format("Failed to acquire lock in function Disconnect {0} times for thread {1}", ++count, Thread.CurrentThread.ManagedThreadId));

                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Handles the first sync view event after GetACopyFileArea created a NO_CFA area: it
        /// unsubscribes itself and disconnects that area. If no NO_CFA entry exists, it stays
        /// subscribed and only logs.
        /// </summary>
        private void SyncViewEventFired(Object o, SyncEventsMediator.SyncViewEventArgs e)
        {
            while (true)
            {
                using (var l = new TimedLock<object>(this, 5000))
                {
                    if (l.HasLock)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, string.Format("Unregistering default sandbox"));
                        if (fileAreas.ContainsKey(FileSystemConstants.NO_CFA))
                        {
                            SyncEventsMediator.DefaultInstance.SyncViewEvent -= new SyncEventsMediator.SyncViewHandler(SyncViewEventFired);
                            Disconnect(FileSystemConstants.NO_CFA, null);
                        }
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lets fileAreas match sandbox paths through ResilientPath instead of as exact strings. The
    /// hash uses the lowercased resilient form of the path, so paths that differ only in letter
    /// case get the same hash code.
    /// </summary>
    public class StringPathComparer : IEqualityComparer<String>
    {
        bool IEqualityComparer<string>.Equals(string x, string y)
        {
            return ResilientPath.Equals(x, y);
        }

        int IEqualityComparer<string>.GetHashCode(string obj)
        {
            return ResilientPath.GetResilientPath(obj).ToLower().GetHashCode();
        }
    }
    /// <summary>
    /// Carries the URL, consumer repository and item URL of a failed OSLC login; the two-argument
    /// constructor sets itemURL to String.Empty.
    /// </summary>
    public class OslcLoginFailedException : Exception
    {
        public string URL { get; private set; }
        public string ConsumerRepo { get; private set; }
        public string itemURL { get; private set; }
        public OslcLoginFailedException(string url, string consumerRepo, string itemURL) : base()
        {
            this.URL = url;
            this.ConsumerRepo = consumerRepo;
            this.itemURL = itemURL;
        }
        public OslcLoginFailedException(string url, string consumerRepo) : this(url, consumerRepo, String.Empty) { }
    }
}
