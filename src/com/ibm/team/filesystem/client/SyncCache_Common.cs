/*
 * Keeps a client-side cache of one sandbox's sync state and tells listeners when it changes. The
 * cache holds the daemon's sync view, per-path status flags, ignore sets, and the loaded, dirty
 * and target workspace sets. SetCurrentCopyFileArea must run first: it stores the sandbox and
 * registers notification listeners on the daemon channel. Those listeners, and the public refresh
 * entry points, call ScheduleUpdate. ScheduleUpdate adds job kinds to a shared set and starts one
 * delayed runner. That runner's Callback takes a snapshot of the set and calls Update, which
 * refreshes ignores, then locks, then the sync view and everything derived from it, and raises
 * events through SyncEventsMediator. The query methods either read the cached view or fetch a
 * fresh joined view on each call. Shared maps and sets are replaced whole rather than edited, and
 * lock(this) guards the job set and the component sets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.fsdaemon;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.service;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.dtos;
using com.ibm.team.scm;
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Holds one sandbox at a time; a new one is set only after the old one is unset. Many members
    /// use lock(this) as their monitor, so any outside code that locks on the instance competes
    /// with the scheduler and the component-set readers.
    /// </summary>
    public class SyncCache_Common : ISyncCache
    {
        /// <summary>
        /// Used as the threshold inside LOG and also as the level for the corruption-event message.
        /// That message is therefore always written, because its level equals the threshold.
        /// </summary>
        public const TRACING TRACE = TRACING.events;

        /// <summary>
        /// Maps a component item id to the component DTO from the most recent sync view. Refreshes
        /// overwrite entries but never remove them. Initialize empties the map, and
        /// UnsetCurrentCopyFileArea replaces it with a new one. GetLoadedComponent,
        /// GetComponentName and IsComponentNotLocal read it without a lock.
        /// </summary>
        private IDictionary<string, ComponentSyncDTO> componentId2DTOMap = new Dictionary<string, ComponentSyncDTO>();
        /// <summary>
        /// Holds the pending refresh kinds. Because it is a set, asking for the same kind several
        /// times before a run yields one job. ScheduleUpdate, Callback, the IsScheduledUpdate*
        /// checks and UnsetCurrentCopyFileArea all read or change it under lock(this).
        /// </summary>
        private HashSet<JobKind> queue = new HashSet<JobKind>();
        /// <summary>
        /// The delay, in milliseconds, passed to OperationRunner.Schedule before Callback runs.
        /// Raising it merges more notifications into one refresh, at the cost of slower updates.
        /// </summary>
        private static readonly int DelayMilliseconds = 1000;

        /// <summary>
        /// The sync view most recently stored by UpdateSyncViewDTO, fetched with getSyncView rather
        /// than the joined view. GetItemId, GetVersionableName, the workspace and component
        /// getters, and GetChangesetDataForOutgoingFiles read it when not refreshing. It is null
        /// before the first refresh and after an unset.
        /// </summary>
        private SyncViewDTO syncViewDTO;
        /// <summary>
        /// Set from the description call in UpdateSyncViewDTO. It is cleared when the view refresh
        /// returns zero or several description items, and also on some sandbox switches.
        /// </summary>
        private string syncViewDescription;
        /// <summary>
        /// Non-null from the moment ScheduleUpdate creates a runner until Callback's finally block
        /// clears it. It is the flag that stops a second runner from being scheduled, and
        /// UnsetCurrentCopyFileArea polls it to wait for a run to end.
        /// </summary>
        private OperationRunner<Object, Object> operationRunner;
        /// <summary>
        /// Maps each sandbox-relative path from the daemon (Path or PathHint) to its status flags.
        /// Keys are compared without regard to case. UpdateSyncViewDTO builds a new map and swaps
        /// it in, and GetSyncStatus reads it without a lock.
        /// </summary>
        protected Dictionary<string, SyncInfo> path2SyncData = new Dictionary<string, SyncInfo>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps paths to sets of project objects. Within this class it is only read, cleared or
        /// replaced, never filled. Its keys become the roots of the ignore query, and its values
        /// are the projects named in status events.
        /// </summary>
        protected Dictionary<string, HashSet<Object>> path2Projects = new Dictionary<string, HashSet<Object>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Holds sandbox-relative folder paths reported as ignored. IsIgnored treats every path at
        /// or below one of them as ignored.
        /// </summary>
        private HashSet<string> ignoredFolders = new HashSet<string>();
        /// <summary>
        /// Holds sandbox-relative file paths reported as ignored. IsIgnored checks them for an
        /// exact match.
        /// </summary>
        private HashSet<string> ignoredFiles = new HashSet<string>();
        /// <summary>
        /// Holds one (repository URL, workspace id, component id) entry for each component that the
        /// last sync view marks as loaded. It is replaced whole by UpdateLoadedComponents and read
        /// under lock by the loaded-state queries.
        /// </summary>
        private HashSet<LoadedComponent> loadedComponents = new HashSet<LoadedComponent>();
        /// <summary>
        /// Holds one entry for each component not at its local baseline, plus one for each flow
        /// target whose component is not at the incoming baseline. UpdateDirtyComponents replaces
        /// it.
        /// </summary>
        private HashSet<LoadedComponent> dirtyComponents = new HashSet<LoadedComponent>();
        /// <summary>
        /// Holds the distinct flow targets, incoming and outgoing, at workspace and component
        /// level, from the last sync view. UpdateTargetWorkspaces replaces it.
        /// </summary>
        private HashSet<TargetWorkspace> targetWorkspaces = new HashSet<TargetWorkspace>();
        /// <summary>
        /// Created at the end of SetCurrentCopyFileArea and handed to
        /// FilesystemEventMediator.OnSandboxConnected. UnsetCurrentCopyFileArea does not clear it;
        /// only Initialize sets it back to null.
        /// </summary>
        public SandboxWorkingCopy CurrentSandbox { get; private set; }
        #region Corruption listeners
        /// <summary>
        /// Passing true registers the corruption notification with the filesystem client, and
        /// passing false unregisters it. It passes the current Sandbox, so it must be called while
        /// Sandbox still holds the sandbox being connected or disconnected. Both callers respect
        /// this ordering.
        /// </summary>
        private void AddSandboxCorruptionListener(bool addListener, IProgressMonitor monitor)
        {
            try
            {
                // Any failure to register the listener is swallowed, and connecting goes on
                // without it.
                FilesystemClient.DefaultInstance.RegisterCorruptionListener(Sandbox, "SandboxCorruptionNotification", addListener, monitor);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// This method is invoked when a sandbox corruption event is received
        /// This could be a migration event, or it could be a true corruption event
        /// </summary>
        /// <param name="sender"> Event sender</param>
        /// <param name="args"> Event arguments </param>
        private void OnSandboxCorruptionEvent(Object sender, NotificationEventArgs args)
        {
            LOG("SyncCache.OnSandboxCorruptionEvent - raw sandbox corruption event received from daemon", TRACE);
            // The notification is cast with "as", so the code below expects only
            // RestCorruptCopyFileAreaEvent payloads on this channel event.
            RestCorruptCopyFileAreaEvent migrationOrCorruptionEvent = args.notification as RestCorruptCopyFileAreaEvent;

            // The sandbox path is read from the event, but the raised events carry this cache's
            // Sandbox.
            String workspaceName = migrationOrCorruptionEvent.sandboxPath;

            // Migration is checked first. An event flagged both as needing migration and as
            // corrupt raises only the migration event, and an event with neither flag raises
            // nothing.
            if (migrationOrCorruptionEvent.needsMigration)
            {
                // Raise on client
                SyncEventsMediator.DefaultInstance.RaiseSandboxMigrationEvent(this, Sandbox);
            }
            else if (migrationOrCorruptionEvent.isCorrupt)
            {
                // Raise on client
                SyncEventsMediator.DefaultInstance.RaiseSandboxCorruptionEvent(this, Sandbox);
            }
        }
        #endregion

        #region Default Repository Accessors
        // The default my added repository
        private ITeamRepository repository;
        /// <summary>
        /// Set only through Set_LCSDefaultRepository and cleared by Initialize. Switching or
        /// unsetting the sandbox leaves it as it is.
        /// </summary>
        public ITeamRepository LCS_DefaultRepository
        {
            get { return this.repository; }
            private set { this.repository = value; }
        }
        #endregion
        private String sandbox;
        /// <summary>
        /// Every write through the setter also copies the value to
        /// FilesystemClient.DefaultInstance.CurrentSandbox, keeping the two in step. Writing the
        /// backing field directly, as Initialize does, skips that copy.
        /// </summary>
        public String Sandbox
        {
            get { return sandbox; }
            private set
            {
                sandbox = value;
                FilesystemClient.DefaultInstance.CurrentSandbox = sandbox;// sync internal to external
            }
        }
        /// <summary>
        /// Returns the set instance current at the time of the call. A refresh swaps in a new set,
        /// so a caller that keeps this reference keeps the older contents.
        /// </summary>
        public HashSet<string> IgnoredFolders
        {
            get { return ignoredFolders; }
        }
        /// <summary>
        /// Like IgnoredFolders, this returns whichever set instance is current when called. It does
        /// not return a live view that follows later refreshes.
        /// </summary>
        public HashSet<string> IgnoredFiles
        {
            get { return ignoredFiles; }
        }

        #region JSON
        /// <summary>
        /// Resets the cached fields without removing channel listeners, unregistering the
        /// corruption listener, or disconnecting from the daemon. It leaves loadedComponents,
        /// dirtyComponents and targetWorkspaces untouched. Any state that needs teardown goes
        /// through UnsetCurrentCopyFileArea instead.
        /// </summary>
        public void Initialize()
        {
            this.CurrentSandbox = null;
            this.syncViewDTO = null;
            this.syncViewDescription = null;
            componentId2DTOMap.Clear();
            // This writes the field, not the Sandbox property.
            // FilesystemClient.DefaultInstance.CurrentSandbox therefore keeps its previous value
            // after Initialize.
            this.sandbox = null;
            this.operationRunner = null;
            // A new job set is made here, whereas UnsetCurrentCopyFileArea clears the existing one
            // in place.
            this.queue = new HashSet<JobKind>();
            path2SyncData.Clear();
            path2Projects.Clear();
            // This clears the current ignore sets in place, so callers holding them through the
            // properties see them empty. UnsetCurrentCopyFileArea instead assigns new sets.
            IgnoredFolders.Clear();
            IgnoredFiles.Clear();
            this.relativeSolutionPathName = null;
            this.isSolutionShared = false;
            this.repository = null;
        }
        #endregion
        #region tracing
        #endregion
        /// <summary>
        /// Static, so trace calls work without an instance. Messages whose level compares below
        /// TRACE are dropped before reaching RTCTrace, and every message that passes is written at
        /// Info level.
        /// </summary>
        public static void LOG(String msg, TRACING level)
        {
            // Only levels at or above TRACE are written.
            if (level >= TRACE)
            {
                RTCTrace.Msg(TraceLevel.Info, msg);
            }
        }
        /// <summary>
        /// Returns the cached view without contacting the daemon. It is null until the first
        /// sync-view refresh finishes and after an unset.
        /// </summary>
        public SyncViewDTO GetSyncView()
        {
            return syncViewDTO;
        }
        /// <summary>
        /// Returns the description stored by the last sync-view refresh. It is null when that
        /// refresh returned other than one item, or when a sandbox switch cleared it.
        /// </summary>
        public String GetSyncViewDescription()
        {
            return syncViewDescription;
        }
        /// <summary>
        /// Fetches fresh counts from the filesystem client on every call and formats them into at
        /// most four lines: local and conflicts, outgoing, incoming, then components. For example,
        /// NLocal=2, NConflict=1 and NIncoming=3 give the LOCAL text for 2, a comma and space,
        /// ONE_CONFLICT, the separator, the INCOMING_CHANGES text for 3, and a final separator. Any
        /// exception is traced and turns into a null result.
        /// </summary>
        public String GetSandboxSyncStatus()
        {
            try
            {
                // Each printed line ends with this newline plus indent, including the last line.
                // Any non-empty result therefore ends in a newline and four spaces.
                String LINE_SEPARATOR = "\n    ";
                String ONE_SPACE = " ";
                String COMMA_SEPARATOR = FilesystemClientResources.COMMA_SEPARATOR;
                // The counts come from the daemon for the current Sandbox, not from the cached
                // sync view. They can therefore differ from what syncViewDTO shows.
                SyncStatusDTO syncStatusDTO = FilesystemClient.DefaultInstance.GetSyncStatusForSandbox(Sandbox);

                int collisions = syncStatusDTO.NCollision;
                int compChanges = syncStatusDTO.NComponentChanges;
                int conflicts = syncStatusDTO.NConflict;
                int incoming = syncStatusDTO.NIncoming;
                int incomingBaselines = syncStatusDTO.NIncomingBaselines;
                // The local count is named unresolved here and drives the first status line.
                int unresolved = syncStatusDTO.NLocal;
                int outgoing = syncStatusDTO.NOutgoing;
                int outgoingBaseines = syncStatusDTO.NOutgoingBaselines;

                StringBuilder status = new StringBuilder();
                // The lines are ordered local and conflicts, then outgoing, then incoming, then
                // components. Each line is printed only when a count in it is above zero.
                if (unresolved > 0)
                {
                    AddUnresolvedStatus(unresolved, status);
                    if (conflicts > 0)
                    {
                        status.Append(FilesystemClientResources.COMMA_SEPARATOR);
                        status.Append(ONE_SPACE);
                        AddConflictStatus(status, conflicts);
                    }
                    status.Append(LINE_SEPARATOR);
                }
                else if (conflicts > 0)
                {
                    AddConflictStatus(status, conflicts);
                    status.Append(LINE_SEPARATOR);
                }
                // This line works like the first: outgoing change sets, then outgoing baselines
                // after a comma, or the baselines alone when there are no outgoing change sets.
                if (outgoing > 0)
                {
                    AddOutgoingStatus(status, outgoing);
                    if (outgoingBaseines > 0)
                    {
                        status.Append(FilesystemClientResources.COMMA_SEPARATOR);
                        status.Append(ONE_SPACE);
                        AddOutgoingBaselineStatus(status, outgoingBaseines);
                    }
                    status.Append(LINE_SEPARATOR);
                }
                else if (outgoingBaseines > 0)
                {
                    AddOutgoingBaselineStatus(status, outgoingBaseines);
                    status.Append(LINE_SEPARATOR);
                }
                // Incoming changes, potential conflicts (collisions) and incoming baselines share
                // one line. Each later item gets a comma only when something was already written
                // before it on that line. For example, collisions=2 with incoming=0 and
                // incomingBaselines=1 gives POTENTIAL_CONFLICTS for 2, a comma and space, then
                // ONE_INCOMING_BASELINE.
                if (incoming > 0)
                {
                    AddIncomingStatus(status, incoming);
                    if (collisions > 0)
                    {
                        status.Append(FilesystemClientResources.COMMA_SEPARATOR);
                        status.Append(ONE_SPACE);
                        AddCollisionStatus(status, collisions);
                    }
                    if (incomingBaselines > 0)
                    {
                        status.Append(FilesystemClientResources.COMMA_SEPARATOR);
                        status.Append(ONE_SPACE);
                        AddIncomingBaselineStatus(status, incomingBaselines);
                    }
                    status.Append(LINE_SEPARATOR);
                }
                else if (collisions > 0)
                {
                    AddCollisionStatus(status, collisions);
                    if (incomingBaselines > 0)
                    {
                        status.Append(FilesystemClientResources.COMMA_SEPARATOR);
                        status.Append(ONE_SPACE);
                        AddIncomingBaselineStatus(status, incomingBaselines);
                    }
                    status.Append(LINE_SEPARATOR);
                }
                else if (incomingBaselines > 0)
                {
                    AddIncomingBaselineStatus(status, incomingBaselines);
                    status.Append(LINE_SEPARATOR);
                }
                // Component changes always get a line of their own, placed last.
                if (compChanges > 0)
                {
                    AddCompChangeStatusStatus(status, compChanges);
                    status.Append(LINE_SEPARATOR);
                }
                String result = status.ToString();
                // When every count is zero, the text is empty and the no-pending-changes message
                // is shown instead.
                if (String.IsNullOrEmpty(result))
                {
                    return FilesystemClientResources.NO_PENDING_CHANGES;
                }
                else
                {
                    return result;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "error getting sandbox sync status " + e);
            }
            // Null is returned only when fetching or formatting the status threw.
            return null;
        }
        /// <summary>
        /// Every Add*Status helper follows the same rule: a count of 1 uses the singular resource
        /// text, a count above 1 formats the plural resource with the number, and zero or a
        /// negative count appends nothing. The caller checks for a count above zero before calling.
        /// </summary>
        private void AddCompChangeStatusStatus(StringBuilder status, int compChanges)
        {
            if (compChanges == 1)
            {
                status.Append(FilesystemClientResources.ONE_COMPONENT_CHANGE);
            }
            else if (compChanges > 1)
            {
                status.Append(String.Format(FilesystemClientResources.COMPONENT_CHANGES, compChanges));
            }
        }
        /// <summary>
        /// Uses the same one-or-many rule for conflicts. The caller places it after local changes
        /// on the first line, or alone on that line.
        /// </summary>
        private void AddConflictStatus(StringBuilder status, int conflicts)
        {
            if (conflicts == 1)
            {
                status.Append(FilesystemClientResources.ONE_CONFLICT);
            }
            else if (conflicts > 1)
            {
                status.Append(String.Format(FilesystemClientResources.CONFLICTS, conflicts));
            }
        }
        /// <summary>
        /// Collisions are shown with the potential-conflict resource texts, not the conflict ones.
        /// </summary>
        private void AddCollisionStatus(StringBuilder status, int collisions)
        {
            if (collisions == 1)
            {
                status.Append(FilesystemClientResources.ONE_POTENTIAL_CONFLICT);
            }
            else if (collisions > 1)
            {
                status.Append(String.Format(FilesystemClientResources.POTENTIAL_CONFLICTS, collisions));
            }
        }
        /// <summary>
        /// Used on the outgoing line, either after the outgoing change count or alone.
        /// </summary>
        private void AddOutgoingBaselineStatus(StringBuilder status, int outgoingBaseines)
        {
            if (outgoingBaseines == 1)
            {
                status.Append(FilesystemClientResources.ONE_OUTGOING_BASELINE);
            }
            else if (outgoingBaseines > 1)
            {
                status.Append(String.Format(FilesystemClientResources.OUTGOING_BASELINES, outgoingBaseines));
            }
        }
        /// <summary>
        /// Starts the outgoing line whenever there is at least one outgoing change set.
        /// </summary>
        private void AddOutgoingStatus(StringBuilder status, int outgoing)
        {
            if (outgoing == 1)
            {
                status.Append(FilesystemClientResources.ONE_OUTGOING_CHANGE);
            }
            else if (outgoing > 1)
            {
                status.Append(String.Format(FilesystemClientResources.OUTGOING_CHANGES, outgoing));
            }
        }
        /// <summary>
        /// Unlike its siblings, this helper takes the count before the builder. Keep the argument
        /// order in mind when calling it.
        /// </summary>
        private void AddUnresolvedStatus(int unresolved, StringBuilder status)
        {
            if (unresolved == 1)
            {
                status.Append(FilesystemClientResources.ONE_LOCAL);
            }
            else if (unresolved > 1)
            {
                status.Append(String.Format(FilesystemClientResources.LOCAL, unresolved));
            }
        }
        /// <summary>
        /// Always the last item on the incoming line when present.
        /// </summary>
        private void AddIncomingBaselineStatus(StringBuilder status, int incomingBaselines)
        {
            if (incomingBaselines == 1)
            {
                status.Append(FilesystemClientResources.ONE_INCOMING_BASELINE);
            }
            else if (incomingBaselines > 1)
            {
                status.Append(String.Format(FilesystemClientResources.INCOMING_BASELINES, incomingBaselines));
            }
        }
        /// <summary>
        /// Starts the incoming line whenever there is at least one incoming change.
        /// </summary>
        private void AddIncomingStatus(StringBuilder status, int incoming)
        {
            if (incoming == 1)
            {
                status.Append(FilesystemClientResources.ONE_INCOMING_CHANGE);
            }
            else if (incoming > 1)
            {
                status.Append(String.Format(FilesystemClientResources.INCOMING_CHANGES, incoming));
            }
        }


        /// <summary>
        /// Returns the current sandbox path, which is null while no sandbox is set.
        /// </summary>
        public String GetCopyFileArea()
        {
            return Sandbox;
        }

        public ITeamRepository Get_LCSDefaultRepository()
        {
            return LCS_DefaultRepository;
        }

        /// <summary>
        /// Looks up the repository through TeamRepositoryClient.DefaultInstance and stores whatever
        /// that returns, replacing any earlier default.
        /// </summary>
        public void Set_LCSDefaultRepository(string repositoryUrl)
        {
            repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUrl);
        }
        /// <summary>
        /// Connects the cache to a sandbox. It unsets any different current sandbox, stores the new
        /// path, registers the channel listeners and the corruption listener, refreshes the
        /// projects already known, raises the connected event, and queues a first refresh of
        /// ignores, locks and the sync view. Calling it again with the same path, ignoring case,
        /// does nothing. The progress work is 5 units.
        /// </summary>
        public void SetCurrentCopyFileArea(String copyFileArea, IProgressMonitor monitor)
        {

            String opString;

            // The mode only chooses the progress label text; both branches go through the same
            // steps.
            if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.CLIENT_SCM))
            {
                opString = FilesystemClientResources.SyncCache_operation_set_workarea;
            }
            else
            {
                opString = FilesystemClientResources.SyncCache_operation_set_cfa;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, opString, 5);
            try
            {
                //if itisthesamesandbox donothing
                if (String.Equals(copyFileArea, Sandbox, StringComparison.OrdinalIgnoreCase))
                {
                    //he sandboxisalreadyset
                    return;
                }
                LOG("SyncCache_Common.SetCurrentCopyFileArea - switching from " + Sandbox + " to " + copyFileArea, TRACING.all);
                // A different sandbox is fully disconnected first. That includes waiting for any
                // running refresh, so this call can block for at least one polling interval.
                if (Sandbox != null)
                {
                    UnsetCurrentCopyFileArea(new SubProgressMonitor(monitor, 1));
                }
                else
                {
                    monitor.Worked(1);
                }

                lock (this)
                {
                    // This is checked again under the lock after the unset above. Another caller
                    // that set a sandbox in between causes this to throw.
                    if (Sandbox != null)
                    {
                        throw new ArgumentException("Sandbox already set to " + Sandbox);
                    }
                    if (copyFileArea == null)
                    {
                        throw new ArgumentException("Sandbox must not be null");
                    }

                    // The Sandbox setter also copies the value to
                    // FilesystemClient.DefaultInstance.CurrentSandbox.
                    Sandbox = copyFileArea;
                    // Each listener added here has a matching RemoveListener in
                    // UnsetCurrentCopyFileArea, passed the same method group. A new notification
                    // added here must also be removed there, or it keeps firing after disconnect.
                    IClientNotificationChannel channel = FSServiceInterfaceManager.DefaultInstance.GetNotificationChannel(copyFileArea, new SubProgressMonitor(monitor, 1));
                    channel.AddListener("SyncViewDTORefreshNotification", OnRefreshSyncViewEvent);
                    channel.AddListener("NewChangeSetDTORefreshNotification", OnNewChangeSetCreatedEvent);
                    channel.AddListener("IgnoredResourcesDTORefreshNotification", OnRefreshIgnoredResourcesEvent);
                    channel.AddListener("LockedResourcesDTORefreshNotification", OnLockedResourcesEvent);
                    channel.AddListener("AcceptQueueDTORefreshNotification", OnUpdatePortsEvent);
                    channel.AddListener("SandboxCorruptionNotification", OnSandboxCorruptionEvent);

                    // This has to follow the Sandbox assignment above, because the helper
                    // registers against the Sandbox property.
                    AddSandboxCorruptionListener(true, new SubProgressMonitor(monitor, 1));

                    try
                    {
                        var contributeLogPaths = ContributeLogPaths.Instance;
                        // The event-listener registration for log paths uses the backing field,
                        // which has just been set through the property. A failure is traced and
                        // does not stop the connect.
                        ContributeLogPaths.registerEventListener(sandbox);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "Unable to register the event listener " + e);
                    }
                }

                // A sync view event with a null DTO is sent for the new sandbox before any view
                // has been fetched. The cached description is cleared only when the mediator's
                // call returns true.
                if (SyncEventsMediator.DefaultInstance.RaiseSyncViewEvent(this, Sandbox, null))
                {
                    syncViewDescription = null;
                }
                //reset to empty it is not forsync since no sync view exists at this point

                List<Object> projectList = null;
                // The project list is copied under the lock so that the status event below is
                // raised without holding it.
                lock (this)
                {
                    projectList = new List<Object>();
                    foreach (HashSet<Object> projects in path2Projects.Values)
                    {
                        projectList.AddRange(projects);
                    }
                }
                //update all existing projects in the workspace if projectList is not empty, else wait for sync view to be received
                if (projectList.Count > 0)
                {
                    LOG("SyncCache_Common.SetCurrentCopyFileArea - Sending SyncStatusEvent to refresh " + projectList.Count + " project(s)", TRACING.events);
                    SyncEventsMediator.DefaultInstance.RaiseSyncStatusEvent(this, null, projectList, true);
                }

                // The cancellation check comes after the listeners are registered and the sandbox
                // is stored, so a cancel at this point leaves the cache connected.
                ProgressMonitorUtil.CheckCancel(monitor);
                monitor.Worked(1);
                // CurrentSandbox is replaced only on this path. After a later unset, the old
                // instance stays here until the next connect or Initialize.
                CurrentSandbox = new SandboxWorkingCopy(Sandbox);
                // notify listeners that we have come active
                FilesystemEventMediator.DefaultInstance.OnSandboxConnected(CurrentSandbox);
                // The ignore, lock, and view refreshes are all queued into one delayed run, rather
                // than three separate ones.
                ScheduleUpdate(new JobKind[] { JobKind.IgnoredResourcesDTO, JobKind.LockedResourcesDTO, JobKind.SyncViewDTO });
            }
            finally
            {
                monitor.Done();
            }
        }
        /// <summary>
        /// Searches the cached sync view, not a fresh one, for a local change in the given
        /// workspace and component whose sandbox path plus change path equals the argument. For
        /// example, SandboxPath "C:\sb" and change Path "/proj/a.cs" give "C:\sb\proj\a.cs" on
        /// Windows, because only '/' is replaced and no separator is inserted between the two
        /// parts. The result is the change's target versionable id.
        /// </summary>
        public String GetItemId(String workspaceId, String componentId, String path)
        {
            String defaultValue = string.Empty;
            // Before the first refresh, or after an unset, the cached view is null and the empty
            // string comes back.
            if (syncViewDTO != null && syncViewDTO.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO wDTO in syncViewDTO.Workspaces)
                {
                    // Workspace and component ids are compared with ==, an ordinal, case-sensitive
                    // string comparison.
                    if (wDTO.WorkspaceItemId == workspaceId && wDTO.Components != null)
                    {
                        foreach (ComponentSyncDTO cDTO in wDTO.Components)
                        {
                            if (cDTO.ComponentItemId == componentId && cDTO.Unresolved != null)
                            {
                                foreach (UnresolvedFolderSyncDTO fDTO in cDTO.Unresolved)
                                {
                                    // Folders with no local changes are skipped, so only local
                                    // changes, not conflicts, can supply an id.
                                    if (fDTO.LocalChanges == null)
                                    {
                                        continue;
                                    }
                                    foreach (LocalChangeSyncDTO cfDTO in fDTO.LocalChanges)
                                    {
                                        // The path matches only when the sandbox path plus the
                                        // change path, with separators normalized, equals the
                                        // argument exactly. The comparison is case-sensitive and
                                        // ordinal.
                                        if (path == (cfDTO.SandboxPath + cfDTO.Path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar)))// equals folder path + change path -> just path , no ignore
                                        {
                                            return cfDTO.TargetVersionableItemId;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // An empty string, not null, means no local change was found.
            return defaultValue;
        }
        /// <summary>
        /// Disconnects from the current sandbox. It removes every listener registered at connect,
        /// waits for any scheduled refresh to end, resets the caches, tells listeners that the view
        /// is empty and that nothing is loaded, and disconnects the daemon channel. With no sandbox
        /// set it returns at once. The progress work is 7 units.
        /// </summary>
        public void UnsetCurrentCopyFileArea(IProgressMonitor monitor)
        {
            String opString;
            if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.CLIENT_SCM))
            {
                opString = FilesystemClientResources.SyncCache_operation_disconnect_workarea;
            }
            else
            {
                opString = FilesystemClientResources.SyncCache_operation_disconnect_cfa;
            }
            monitor = ProgressMonitorUtil.BeginWork(monitor, opString, 7);
            try
            {
                LOG("SyncCache_Common.UnsetCurrentCopyFileArea " + Sandbox, TRACING.all);
                // The null check, the job-set clear and the listener removal run together under
                // the lock. ScheduleUpdate cannot queue new kinds partway through teardown.
                lock (this)
                {
                    if (String.IsNullOrEmpty(Sandbox))
                    {
                        return; //ignore
                    }

                    // Pending kinds are dropped so that a runner already scheduled finds an empty
                    // job set.
                    queue.Clear();

                    // The channel is fetched for the sandbox being left, so the listeners are
                    // removed from the same channel they were added to.
                    IClientNotificationChannel channel = FSServiceInterfaceManager.DefaultInstance.GetNotificationChannel(Sandbox, new SubProgressMonitor(monitor, 1));
                    channel.RemoveListener("SyncViewDTORefreshNotification", OnRefreshSyncViewEvent);
                    channel.RemoveListener("IgnoredResourcesDTORefreshNotification", OnRefreshIgnoredResourcesEvent);
                    channel.RemoveListener("LockedResourcesDTORefreshNotification", OnLockedResourcesEvent);
                    channel.RemoveListener("AcceptQueueDTORefreshNotification", OnUpdatePortsEvent);
                    channel.RemoveListener("NewChangeSetDTORefreshNotification", OnNewChangeSetCreatedEvent);

                    // The corruption registration is dropped through the filesystem client while
                    // Sandbox still names this sandbox. After that, the channel-level handler is
                    // removed.
                    AddSandboxCorruptionListener(false, new SubProgressMonitor(monitor, 1));
                    channel.RemoveListener("SandboxCorruptionNotification", OnSandboxCorruptionEvent);
                }

                // This waits for any scheduled runner to finish, because Callback clears
                // operationRunner in its finally block. It runs outside the lock because Callback
                // needs the lock to clear the field.
                while (operationRunner != null)
                {
                    Thread.Sleep(1000);
                }

                // After the wait, no runner is active. Any Callback that ran did so against an
                // emptied job set, so Update made no daemon calls.
                ProgressMonitorUtil.CheckCancel(monitor);
                monitor.Worked(1);
                // notify listeners that we are about to deactivate

                String location = Sandbox;
                // Going through the property also clears
                // FilesystemClient.DefaultInstance.CurrentSandbox, and it makes every listener
                // method and GetSyncStatus treat the cache as disconnected.
                Sandbox = null;

                // The solution path is dropped, but isSolutionShared keeps its value until
                // Initialize.
                relativeSolutionPathName = null;
                syncViewDTO = null;
                // These are new instances rather than Clear(), so a reader holding the old
                // dictionaries is not mutated under it.
                path2SyncData = new Dictionary<string, SyncInfo>(StringComparer.OrdinalIgnoreCase);
                // The project map is replaced too. Projects registered for the old sandbox are
                // forgotten and must be supplied again for the next one.
                path2Projects = new Dictionary<string, HashSet<Object>>(StringComparer.OrdinalIgnoreCase);

                //reset the ignores
                ignoredFiles = new HashSet<string>();
                // Fresh ignore sets mean IsIgnored reports false for everything until the next
                // ignore refresh.
                ignoredFolders = new HashSet<string>();

                // loadedComponents and componentId2DTOMap are reset here. dirtyComponents and
                // targetWorkspaces keep their old contents until the next sync-view refresh
                // replaces them.
                loadedComponents = new HashSet<LoadedComponent>();
                componentId2DTOMap = new Dictionary<string, ComponentSyncDTO>();

                //reset to empty it is not forsync since no sync view exists at this point
                if (SyncEventsMediator.DefaultInstance.RaiseSyncViewEvent(this, location, null))
                {
                    LOG("SyncCache_Common.UnsetCurrentCopyFileArea - Sending SyncViewEvent with empty dto", TRACING.events);
                    //reset only as syncViewEvents are some times sent with no sync data
                    syncViewDescription = null;
                }
                //ensure ui does not waste any time further making any results calls to daemon service
                LOG("SyncCache_Common.UnsetCurrentCopyFileArea - Sending LoadedComponentsEvent with empty list", TRACING.events);
                // GetLoadedComponents returns the newly emptied set here, telling listeners that
                // nothing is loaded.
                SyncEventsMediator.DefaultInstance.RaiseLoadedComponentsEvent(this, location, GetLoadedComponents());
                // The cancellation check comes after the empty-state events. The cache is already
                // cleared when a cancel stops the daemon disconnect.
                ProgressMonitorUtil.CheckCancel(monitor);
                monitor.Worked(1);

                // The daemon disconnect gets 3 of the 7 progress units and uses the captured path,
                // since Sandbox is already null.
                FSServiceInterfaceManager.DefaultInstance.Disconnect(location, new SubProgressMonitor(monitor, 3));

                // notify listeners that we are now inactive
                FilesystemEventMediator.DefaultInstance.OnSandboxDisconnected(location);
            }
            finally
            {              
                monitor.Done();
            }
        }
        /// <summary>
        /// Reconnects the same sandbox by a full unset followed by a set. This re-registers every
        /// listener and queues fresh refreshes of ignores, locks and the view. Each half gets 5 of
        /// the 10 progress units.
        /// </summary>
        public void ResetCurrentCopyFileArea(IProgressMonitor monitor)
        {
            String opString;
            if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.CLIENT_SCM))
            {
                opString = FilesystemClientResources.SyncCache_operation_set_workarea;
            }
            else
            {
                opString = FilesystemClientResources.SyncCache_operation_set_cfa;
            }
            monitor = ProgressMonitorUtil.BeginWork(monitor, opString, 10);
            try
            {
                // The current area is captured first, because the unset sets Sandbox to null. If
                // no area is set, the later Set throws on null.
                String area = Sandbox;
                UnsetCurrentCopyFileArea(new SubProgressMonitor(monitor, 5));
                SetCurrentCopyFileArea(area, new SubProgressMonitor(monitor, 5));

            }
            catch (com.ibm.team.repository.TeamRepositoryException e)
            {
                // Only TeamRepositoryException is traced before being rethrown. Other exceptions,
                // such as the ArgumentException from a null area, pass up untraced.
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                throw;
            }
            finally
            {
                monitor.Done();
            }
        }
        /// <summary>
        /// Always disconnects first, even when the new path equals the current one. The set step
        /// then finds Sandbox null and reconnects. This differs from calling SetCurrentCopyFileArea
        /// directly, which returns early when the path is the same, ignoring case.
        /// </summary>
        public void UnsetCurrentAndSetCopyFileArea(String copyFileArea, IProgressMonitor monitor)
        {
            String opString;
            if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.CLIENT_SCM))
            {
                opString = FilesystemClientResources.SyncCache_operation_set_workarea;
            }
            else
            {
                opString = FilesystemClientResources.SyncCache_operation_set_cfa;
            }
            monitor = ProgressMonitorUtil.BeginWork(monitor, opString, 10);
            try
            {
                UnsetCurrentCopyFileArea(new SubProgressMonitor(monitor, 5));
                SetCurrentCopyFileArea(copyFileArea, new SubProgressMonitor(monitor, 5));

            }
            catch (com.ibm.team.repository.TeamRepositoryException e)
            {
                // Works like ResetCurrentCopyFileArea: a TeamRepositoryException is traced as a
                // warning and rethrown, and other exceptions pass through untraced.
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                throw;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Holds the solution path made relative to the sandbox by SetSolutionPathName.
        /// GetSyncStatus compares it with == against the relative lookup path. That comparison is
        /// case-sensitive, unlike the case-insensitive path2SyncData keys.
        /// </summary>
        protected string relativeSolutionPathName;
        /// <summary>
        /// Set to true each time SetSolutionPathName stores a path. Only Initialize sets it back to
        /// false; an unset leaves it alone.
        /// </summary>
        protected bool isSolutionShared;
        /// <summary>
        /// Records the solution file for the current sandbox and asks listeners to refresh its
        /// node. It does nothing while no sandbox is set. For example, a first call with a solution
        /// under the sandbox stores its relative path, raises a status event for that one path, and
        /// queues an ignore refresh unless switchedSandbox is true. A repeated identical call
        /// returns early. A null solution path stores null and raises no event.
        /// </summary>
        public void SetSolutionPathName(string solutionPathName, bool switchedSandbox)
        {
            lock (this)
            {
                if (Sandbox == null)
                {
                    return;
                }
                String newRelativeSolutionPathName;
                if (solutionPathName == null)
                {
                    newRelativeSolutionPathName = null;
                }
                else
                {
                    // GetRelativePath converts the absolute solution path into the form that
                    // GetSyncStatus later compares against. Both places must use the same
                    // conversion for the solution entry to be found.
                    newRelativeSolutionPathName = FilesystemClient.DefaultInstance.GetRelativePath(solutionPathName, Sandbox);
                }
                // This returns early only when nothing changed since an earlier share. Otherwise
                // the path is stored and marked shared.
                if (isSolutionShared && String.Equals(relativeSolutionPathName, newRelativeSolutionPathName))
                {
                    return;
                }
                relativeSolutionPathName = newRelativeSolutionPathName;
                isSolutionShared = true;
            }
            if (relativeSolutionPathName != null)
            {
                //update only the project explorer node corresponding to the solution path name. 
                //with xpaths resolved from ContributeLogPaths, the below list will not be empty
                List<String> pathList = new List<String>();
                // The status event names only the solution path and no projects, so just that node
                // is refreshed.
                pathList.Add(relativeSolutionPathName);
                SyncEventsMediator.DefaultInstance.RaiseSyncStatusEvent(this, pathList, null, true);
                // After a sandbox switch, SetCurrentCopyFileArea has already queued the ignore
                // refresh, so it is not queued again.
                if (!switchedSandbox)
                {
                    ScheduleUpdate(new JobKind[] { JobKind.IgnoredResourcesDTO });
                }
            }

        }
        #region FS EventListeners
        /// <summary>
        /// This method is invoked when any sync view refresh event like local changes, staging, accept or outgoing events are
        /// to be handled. This is invoked when connections are established and the daemon is running
        /// </summary>
        /// <param name="sender"> Event sender</param>
        /// <param name="args"> Event arguments</param>
        private void OnRefreshSyncViewEvent(Object sender, NotificationEventArgs args)
        {
            // Notifications that arrive after an unset are dropped. ScheduleUpdate is not called,
            // so no runner starts for a disconnected cache.
            if (Sandbox == null)
            {
                return;
            }
            LOG("SyncCache_Common.OnRefreshSyncViewEvent - raw sync view refresh event received from daemon", TRACING.events);
            // Only a sync-view refresh is requested. Several such notifications within
            // DelayMilliseconds merge into one fetch.
            ScheduleUpdate(new JobKind[] { JobKind.SyncViewDTO });
        }
        /// <summary>
        /// This method is invoked when changes to the ignored resources, whether by a Teared clinet or CLI, need to be handled
        /// </summary>
        /// <param name="sender"> Event sender</param>
        /// <param name="args">Event arguments</param>
        private void OnRefreshIgnoredResourcesEvent(Object sender, NotificationEventArgs args)
        {
            // Like the sync-view handler, this drops notices that arrive while no sandbox is set.
            if (Sandbox == null)
            {
                return;
            }
            LOG("SyncCache_Common.OnRefreshIgnoredResourcesEvent - raw ignored resources refresh event received from daemon", TRACING.events);
            // Queues only the ignore refresh. Update then requests ignored resources for every
            // known project root.
            ScheduleUpdate(new JobKind[] { JobKind.IgnoredResourcesDTO });
        }
        /// <summary>
        /// This method is invoked when changes to the locked resources, whether by a Teared clinet or CLI, need to be handled
        /// </summary>
        /// <param name="sender"> Event sender</param>
        /// <param name="args">Event arguments</param>
        private void OnLockedResourcesEvent(Object sender, NotificationEventArgs args)
        {
            // A locked-resources notice is dropped while disconnected.
            if (Sandbox == null)
            {
                return;
            }
            LOG("SyncCache_Common.OnLockedResourcesEvent - raw locked resources refresh event received from daemon", TRACING.events);
            // Queues only the lock refresh. It reaches LockedResourcesCache and ends in a status
            // event for every known project.
            ScheduleUpdate(new JobKind[] { JobKind.LockedResourcesDTO });
        }

        /// <summary>
        /// This method is invoked if Update Ports Events are to be handled
        /// </summary>
        /// <param name="sender"> Event sender</param>
        /// <param name="args"> Event arguments</param>
        private void OnUpdatePortsEvent(Object sender, NotificationEventArgs args)
        {
            // Turns an accept-queue notice into a background refresh of the ports cache for the
            // named workspace. It needs the cached sync view for the workspace's repository URL,
            // name and component names. Notices of any other payload type only reach the trace
            // line at the end.
            if (Sandbox == null)
            {
                return;
            }

            AcceptQueueDTORefreshEvent refreshEvent = args.notification as AcceptQueueDTORefreshEvent;
            if (refreshEvent != null)
            {
                String workspaceId = refreshEvent.workspaceId;

                // The two id lists from the event are merged into this list in order, keeping the
                // first occurrence of each id. For example, patch ids [c1, c2] and queue ids [c2,
                // c3] give [c1, c2, c3].
                List<String> allChangedComponentsIds = new List<string>();

                // merge two component ids lists
                if (refreshEvent.componentIdsWithCurrentPatchChanges != null)
                {
                    foreach (string compId in refreshEvent.componentIdsWithCurrentPatchChanges)
                    {
                        if(!allChangedComponentsIds.Contains(compId))
                        {
                            allChangedComponentsIds.Add(compId);
                        }
                    }
                }
                if (refreshEvent.componentIdsWithAcceptQueueChanges != null)
                {
                    foreach (string compId in refreshEvent.componentIdsWithAcceptQueueChanges)
                    {
                        if (!allChangedComponentsIds.Contains(compId))
                        {
                            allChangedComponentsIds.Add(compId);
                        }
                    }
                }

                // Ids that appear in both lists are kept once, and an event with no ids is
                // ignored.
                if (allChangedComponentsIds.Count == 0)
                {
                    return;
                }

                // The workspace is looked up in the cached view. A notice for a workspace not in
                // that view, or one arriving before the first view refresh, is dropped.
                WorkspaceSyncDTO workspaceSyncDTO = GetWorkspaceDtoFromId(refreshEvent.workspaceId);
                if (workspaceSyncDTO == null)
                {
                    return;
                }
                String repoURL = workspaceSyncDTO.RepositoryUrl;
                String worksapceName = workspaceSyncDTO.WorkspaceName;
                // A workspace without a repository URL cannot be refreshed in the ports cache, so
                // the notice stops here.
                if (String.IsNullOrEmpty(repoURL))
                {
                    return;
                }

                // compNames is built in the same order as allChangedComponentsIds, so the two
                // lists passed below line up by index.
                List<String> compNames = new List<string>(allChangedComponentsIds.Count);

                foreach (string compId in allChangedComponentsIds)
                {
                    Boolean isCompNameFound = false;
                    foreach (ComponentSyncDTO compDto in workspaceSyncDTO.Components)
                    {
                        if (compDto.ComponentItemId.Equals(compId))
                        {
                            compNames.Add(compDto.ComponentName);
                            isCompNameFound = true;
                        }
                    }
                    // When a component has no name in the sync view, its id is used in its place,
                    // so compNames stays aligned with the id list.
                    if (!isCompNameFound)
                    {
                        //this should not happen
                        compNames.Add(compId);
                    }
                }
                // This cache is passed along with both lists. The refresh runs in the background,
                // so this handler returns without waiting for it.
                PortsDataCache.Instance.RefreshCacheInBackground(repoURL, workspaceId, worksapceName, allChangedComponentsIds, compNames, this);

            }

            LOG("SyncCache_Common.OnUpdatePortsEvent - Update ports refresh event received from daemon", TRACING.events);
        }
        /// <summary>
        /// Clears the whole ports cache, for every workspace, whichever notice triggered it.
        /// </summary>
        private void OnRemovePortListenerEvent(Object sender, NotificationEventArgs e)
        {
            //clear all existing ports data
            PortsDataCache.Instance.ClearAllPortsData();
        }
        /// <summary>
        /// Reports a new change set to FilesystemEventMediator, but only for notices in the RUNNING
        /// state that carry both a change set id and a component id. The repository URL comes from
        /// the cached view. If the workspace is not in that view, nothing is raised.
        /// </summary>
        private void OnNewChangeSetCreatedEvent(Object sender, NotificationEventArgs e)
        {
            if (Sandbox == null)
            {
                return;
            }

            LOG("SyncCache_Common.OnNewChangeSetCreatedEvent -new change set refresh event received from daemon", TRACING.events);

            NewChangeSetInSyncViewEvent newChangeSetRefreshEvent = e.notification as NewChangeSetInSyncViewEvent;
            if (newChangeSetRefreshEvent != null)
            {
                if (newChangeSetRefreshEvent.state.Equals(IFilesystemRestClientConsts.NewChangeSetInSyncViewState_RUNNING))
                {
                    if (!String.IsNullOrEmpty(newChangeSetRefreshEvent.changeSetId) && !String.IsNullOrEmpty(newChangeSetRefreshEvent.componentId))
                    {
                        // The URL lookup is by workspace id, using the cached sync view.
                        String repositoryUrl = GetRepoURLForComponent(newChangeSetRefreshEvent.componentId, newChangeSetRefreshEvent.workspaceId);
                        if (!String.IsNullOrEmpty(repositoryUrl))
                        {
                            FilesystemEventMediator.DefaultInstance.OnNewChangeSetAdded(this, repositoryUrl, newChangeSetRefreshEvent.changeSetId, newChangeSetRefreshEvent.componentId, newChangeSetRefreshEvent.workspaceId);
                        }
                    }
                }
            }

        }
        #endregion
        #region Status covertors

        /// <summary>
        /// Returns the repository URL of the first workspace in the cached view with the given id.
        /// The componentId argument plays no part in the match, and the result is null when the
        /// view is missing or has no such workspace.
        /// </summary>
        private String GetRepoURLForComponent(String componentId, String workspspaceId)
        {
            if (syncViewDTO != null && syncViewDTO.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO workspaceSyncDTO in syncViewDTO.Workspaces)
                {
                    if (workspaceSyncDTO.WorkspaceItemId.Equals(workspspaceId))
                    {
                        return workspaceSyncDTO.RepositoryUrl;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Returns the first workspace in the cached view whose id matches, compared with Equals.
        /// The result is null when there is no view or no match.
        /// </summary>
        private WorkspaceSyncDTO GetWorkspaceDtoFromId(String workspaceId)
        {
            if (syncViewDTO != null && syncViewDTO.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO workspaceSyncDTO in syncViewDTO.Workspaces)
                {
                    if (workspaceSyncDTO.WorkspaceItemId.Equals(workspaceId))
                    {
                        return workspaceSyncDTO;
                    }
                }
            }

            return null;
        }
        #endregion

        #region Refresh sync data
        //in order to call refresh from outside the sync cache #153663
        public Boolean IsScheduledUpdateSyncView()
        {
            // True only between the moment ScheduleUpdate adds the kind and the moment Callback
            // takes its snapshot. While Update is running, the job set is usually empty, so this
            // returns false even though a refresh is in progress.
            lock (this)
            {
                return queue.Contains(JobKind.SyncViewDTO);
            }
        }

        /// <summary>
        /// Has the same window as IsScheduledUpdateSyncView, for the ignored-resources kind.
        /// </summary>
        public Boolean IsScheduledUpdateIgnoredResources()
        {
            lock (this)
            {
                return queue.Contains(JobKind.IgnoredResourcesDTO);
            }
        }
        /// <summary>
        /// Has the same window as the other two checks, for the locked-resources kind.
        /// </summary>
        public Boolean IsScheduledUpdateLockedResources()
        {
            lock (this)
            {
                return queue.Contains(JobKind.LockedResourcesDTO);
            }
        }
        /// <summary>
        /// Reads the job set without taking the lock itself, so callers must hold lock(this); both
        /// call sites do. When called from Update's finally block, after Callback has emptied the
        /// set, it usually reports all three flags false, which tells listeners the queued work has
        /// finished.
        /// </summary>
        private void SendScheduledUpdatesEvent()
        {
            Boolean isSyncViewDTO = queue.Contains(JobKind.SyncViewDTO);
            Boolean isIgnoredResourcesDTO = queue.Contains(JobKind.IgnoredResourcesDTO);
            Boolean isLockedResourcesDTO = queue.Contains(JobKind.LockedResourcesDTO);
            // Sends one flag per job kind along with the sandbox path, so listeners can show which
            // refreshes are pending.
            SyncEventsMediator.DefaultInstance.RaiseScheduledUpdatesEvent(this, Sandbox, isSyncViewDTO, isIgnoredResourcesDTO, isLockedResourcesDTO);
        }
        /// <summary>
        /// The single entry point for queuing refresh work. For example, a sync-view notice
        /// followed half a second later by a lock notice puts both kinds in the set before the
        /// runner fires, and one Update then handles both. Passing null queues nothing new but
        /// still raises the scheduled-updates event and starts a runner if none exists.
        /// </summary>
        public void ScheduleUpdate(JobKind[] kinds)
        {
            LOG("SyncCache_Common.ScheduleUpdate", TRACING.all);
            lock (this)
            {
                // Null kinds are allowed. Callback uses that to reschedule leftover work without
                // adding any.
                if (kinds != null)
                {
                    foreach (JobKind kind in kinds)
                    {
                        queue.Add(kind);
                    }
                }
                SendScheduledUpdatesEvent();

                if (operationRunner == null)
                {
                    // A new OperationRunner is made for each scheduled run. The field is cleared
                    // again in Callback's finally block.
                    operationRunner = new OperationRunner<Object, Object>(null);
                    // The first request starts a single delayed runner; later calls only add kinds
                    // to the set. With DelayMilliseconds at 1000, a burst of notices within one
                    // second is handled by one Update.
                    operationRunner.Schedule(DelayMilliseconds, Callback, null, null);
                }
            }
        }
        /// <summary>
        /// Runs on the runner after the delay. It takes a snapshot of the job set, runs Update
        /// outside the lock, then under the lock clears the runner and reschedules if new kinds
        /// arrived during the run. The lock is not held during Update, because the notification
        /// listeners must stay free to call ScheduleUpdate while the daemon calls are in progress.
        /// </summary>
        private Object Callback(Object obj, IProgressMonitor monitor)
        {
            HashSet<JobKind> jobs;
            lock (this)
            {
                // The queue is copied and cleared under the lock, so kinds scheduled while Update
                // runs land in the fresh queue and are not lost.
                jobs = new HashSet<JobKind>(queue);
                queue.Clear();
            }
            try
            {
                // Update receives its own copy of the kinds, so later ScheduleUpdate calls cannot
                // change the set it is working through.
                Update(jobs, monitor);
            }
            catch (Exception e)
            {
                // Any failure in the refresh is only traced as a warning. The finally block still
                // runs, so a failed refresh never leaves operationRunner set and blocks later
                // scheduling or an unset.
                RTCTrace.Msg(TraceLevel.Warning, "Exception while updating Sync cache: " + e);
            }
            finally
            {
                lock (this)
                {
                    // The runner is cleared before the queue is checked. ScheduleUpdate then sees
                    // null and starts a new runner for any leftover kinds. This is the only place
                    // operationRunner becomes null again after a run.
                    operationRunner = null;
                    if (queue.Count > 0)
                    {
                        // This is a re-entrant call on the same monitor lock, which C# allows.
                        // Passing null adds no kinds and only reschedules what is already queued.
                        ScheduleUpdate(null);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the cached flags for a file or folder. Absolute paths are first made relative to
        /// the sandbox so they match the daemon's keys, and lookup ignores case. For the solution
        /// path only, the Solution, Shared, Ignored and Locked flags are filled in on each read.
        /// While no sandbox is set, a new default info is returned.
        /// </summary>
        public virtual SyncInfo GetSyncStatus(String resourcePath)
        {
            if (Sandbox == null)
            {
                LOG("SyncCache_Common.GetSyncStatus " + resourcePath + ": no cfa/daemon running yet ", TRACING.all);
                return CreateSyncInfo();
            }
            String path;
            // An absolute path is converted with GetRelativePath. A relative path is used as it
            // is, so it must already be in the daemon's relative form to match a key.
            if (ResilientPath.IsPathRooted(resourcePath) == true)
            {
                path = FilesystemClient.DefaultInstance.GetRelativePath(resourcePath, Sandbox);
            }
            else
            {
                path = resourcePath;
            }

            SyncInfo result;
            // A path with no entry gets a fresh SyncInfo that is not stored, so repeated misses
            // each allocate a new one.
            if (!path2SyncData.TryGetValue(path, out result))
            {
                // CreateSyncInfo is virtual, so a subclass decides what a miss returns.
                result = CreateSyncInfo();
            }
            try
            {
                // A relative path is made absolute for the lock lookup. The cache key above stays
                // the relative path.
                if (ResilientPath.IsPathRooted(resourcePath) != true)
                {
                    resourcePath = FilesystemClient.DefaultInstance.GetOSPath(Sandbox, resourcePath, null);
                }
                // Only the solution entry gets solution, ignore, and lock data filled in on read.
                // Other paths return the cached info as it is.
                if (relativeSolutionPathName == path)
                {
                    // These four fields are recomputed on every read of the solution entry, so
                    // they follow the latest ignore sets and lock cache without a sync-view
                    // refresh.
                    result.Solution = true;
                    result.Shared = isSolutionShared;
                    result.Ignored = IsIgnored(relativeSolutionPathName);
                    // IsLocked needs the absolute path, which is why the relative path was
                    // converted back above. It also copies the lock decoration into the info.
                    result.Locked = IsLocked(result, resourcePath);
                }
                LOG("SyncCache_Common.GetSyncStatus " + resourcePath + ": " + result, TRACING.all);
            }
            catch (Exception e)
            {
                LOG("SyncCache_Common.GetSyncStatus Exception " + e, TRACING.events);
            }
            
            // Failures while filling in the solution fields are logged. The info is then returned
            // with whatever fields were set before the exception.
            return result;
        }
        /// <summary>
        /// Runs the refresh for each requested kind in a fixed order: ignored resources, locked
        /// resources, then the sync view and the sets derived from it. The parameter named queue is
        /// the caller's snapshot and hides the field of the same name. With no sandbox set it
        /// returns before any monitor work or event.
        /// </summary>
        public void Update(HashSet<JobKind> queue, IProgressMonitor monitor)
        {
            LOG("SyncCache_Common.Update", TRACING.all);
            if (Sandbox == null)
            {
                return;
            }
            try
            {
                monitor.BeginWork(FilesystemClientResources.SyncCache_operation_update_pending_changes, 90);
                // Membership is tested once here. Kinds that ScheduleUpdate adds while this runs
                // are left for the next Callback cycle.
                Boolean syncIgnored = queue.Contains(JobKind.IgnoredResourcesDTO);
                Boolean syncLocked = queue.Contains(JobKind.LockedResourcesDTO);
                Boolean syncView = queue.Contains(JobKind.SyncViewDTO);
                // The 90 progress units are split evenly among the jobs present. Two jobs get 45
                // units each.
                int segments = 0;
                if (syncIgnored)
                {
                    segments++;
                }
                if (syncLocked)
                {
                    segments++;
                }
                if (syncView)
                {
                    segments++;
                }
                if (segments == 0)
                {
                    // This avoids dividing by zero below. With one job the segment is 90, and with
                    // three jobs it is 30 each.
                    segments++; // wouldn't have gotten here unless there was something to do
                }
                int segmentTime = 90 / segments;
                // Ignored resources are refreshed first, then locks. Both use the current project
                // map and lock cache, not the sync view.
                if (syncIgnored)
                {
                    UpdateIgnoredResourcesDTO(new SubProgressMonitor(monitor, segmentTime));
                }
                if (syncLocked)
                {
                    UpdateLockedResourcesDTO(new SubProgressMonitor(monitor, segmentTime));
                }
                if (syncView)
                {
                    // The loaded, target, and dirty updates read syncViewDTO, so they must run
                    // after it has been refreshed.
                    UpdateSyncViewDTO(new SubProgressMonitor(monitor, segmentTime));
                    // Loaded components are computed before target workspaces, and target
                    // workspaces before dirty components. The dirty-components event includes
                    // GetTargetWorkspaces(), so this order makes it carry the targets from this
                    // same refresh.
                    UpdateLoadedComponents();
                    UpdateTargetWorkspaces();
                    UpdateDirtyComponents();
                }
            }
            finally
            {
                lock (this)
                {
                    // The scheduled-updates event is raised on every exit from the try block,
                    // including after an exception. Listeners see the pending flags reset even
                    // when a refresh failed.
                    SendScheduledUpdatesEvent();
                }
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches a fresh joined sync view rather than using the cache, then sorts the given
        /// versionable ids into local-change matches and conflict matches. This costs a daemon
        /// round trip on each call.
        /// </summary>
        public void GetUnresolvedChangesDataById(IEnumerable<String> versionableIds, out List<String> bLocalChanges, out List<String> bConflictChanges, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);

            try
            {
                // it is outdated
                SyncViewDTO tempSyncViewDTO = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1)).getJoinSyncView(new SubProgressMonitor(monitor, 1));
                GetUnresolvedChangesDataById(versionableIds, out bLocalChanges, out bConflictChanges, tempSyncViewDTO);
            }
            finally
            {
                monitor.Done();
            }
        }
        /// <summary>
        /// Walks every workspace, component and unresolved folder, testing each local change,
        /// conflict and local conflict against every requested id with ==. For example, ids {A, B}
        /// with a local change on A and a local conflict on B give bLocalChanges [A] and
        /// bConflictChanges [B]. Both output lists are created before the first early return, so
        /// they are empty, not null, when nothing matches.
        /// </summary>
        private void GetUnresolvedChangesDataById(IEnumerable<String> versionableIds, out List<String> bLocalChanges, out List<String> bConflictChanges, SyncViewDTO syncView)
        {
            //this method is only called to determine in a file is local changed or unresolved
            //it should just return the versionableId ids that match. in both conflict and local adjust UI 
            bLocalChanges = new List<String>();
            bConflictChanges = new List<String>();

            // An empty or missing workspace array ends the search with both lists empty.
            if (syncView.Workspaces == null || syncView.Workspaces.Length == 0)
            {
                return;
            }
            foreach (WorkspaceSyncDTO workspaceSyncDTO in syncView.Workspaces)
            {
                if (workspaceSyncDTO.Components == null || workspaceSyncDTO.Components.Length == 0)
                {
                    continue;
                }
                // Each component is scanned three times: once for local changes, once for
                // conflicts, and once for local conflicts.
                foreach (ComponentSyncDTO componentSyncDTO in workspaceSyncDTO.Components)
                {
                    if (componentSyncDTO.Unresolved == null || componentSyncDTO.Unresolved.Length == 0)
                    {
                        continue;
                    }
                    foreach (UnresolvedFolderSyncDTO unresolvedDTO in componentSyncDTO.Unresolved)
                    {
                        if (unresolvedDTO.LocalChanges == null || unresolvedDTO.LocalChanges.Length == 0)
                        {
                            continue;
                        }
                        //adjust local changes 
                        foreach (LocalChangeSyncDTO localChangeDTO in unresolvedDTO.LocalChanges)
                        {
                            // A versionable present in several components is added once per match,
                            // so duplicates are possible.
                            foreach (string curVersionId in versionableIds)
                            {
                                //chances are files will not repeat in another parts of the sync view #assumption
                                //if it should be i.e. versionId exists in both 2 local changes lists (other comps/workspaces) dups will occur.
                                if (localChangeDTO.TargetVersionableItemId == curVersionId)
                                {
                                    bLocalChanges.Add(localChangeDTO.TargetVersionableItemId);
                                }
                            }
                        }
                    }
                    //adjust conflicts
                    foreach (UnresolvedFolderSyncDTO unresolvedDTO in componentSyncDTO.Unresolved)
                    {
                        // Conflicts and local conflicts both add to bConflictChanges. An id with
                        // both kinds appears twice in that list.
                        if (unresolvedDTO.Conflicts == null || unresolvedDTO.Conflicts.Length == 0)
                        {
                            continue;
                        }
                        foreach (ConflictSyncDTO conflictDTO in unresolvedDTO.Conflicts)
                        {
                            foreach (string curVersionId in versionableIds)
                            {
                                if (conflictDTO.VersionableItemId == curVersionId)
                                {
                                    bConflictChanges.Add(conflictDTO.VersionableItemId);
                                }
                            }
                        }
                    }
                    //adjust local conflicts
                    foreach (UnresolvedFolderSyncDTO unresolvedDTO in componentSyncDTO.Unresolved)
                    {
                        if (unresolvedDTO.LocalConflicts == null || unresolvedDTO.LocalConflicts.Length == 0)
                        {
                            continue;
                        }
                        foreach (LocalConflictSyncDTO localConflictDTO in unresolvedDTO.LocalConflicts)
                        {
                            foreach (string curVersionId in versionableIds)
                            {
                                if (localConflictDTO.VersionableItemId == curVersionId)
                                {
                                    // Local conflicts match on VersionableItemId, as conflicts do,
                                    // whereas local changes match on TargetVersionableItemId.
                                    bConflictChanges.Add(localConflictDTO.VersionableItemId);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches a fresh joined view and returns the requested paths that have a local change.
        /// Matching compares LocalChangeSyncDTO.Path with == on each given string, so the paths
        /// must be in the daemon's relative form and letter case. For example, a change at
        /// "/proj/a.cs" matches only the string "/proj/a.cs".
        /// </summary>
        public void GetUnresolvedLocalChangesDataByPath(IEnumerable<String> localFullPaths, out List<String> localChanges, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);

            try
            {
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));
                // The output list is created before the view is fetched. The early return for a
                // view without workspaces still leaves it assigned and empty.
                localChanges = new List<String>();
                //get latest syncview
                SyncViewDTO tempSyncViewDTO = fsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));
                if (tempSyncViewDTO.Workspaces == null || tempSyncViewDTO.Workspaces.Length == 0)
                {
                    return;
                }
                foreach (WorkspaceSyncDTO workspaceSyncDTO in tempSyncViewDTO.Workspaces)
                {
                    if (workspaceSyncDTO.Components == null || workspaceSyncDTO.Components.Length == 0)
                    {
                        continue;
                    }
                    foreach (ComponentSyncDTO componentSyncDTO in workspaceSyncDTO.Components)
                    {
                        if (componentSyncDTO.Unresolved == null || componentSyncDTO.Unresolved.Length == 0)
                        {
                            continue;
                        }
                        foreach (UnresolvedFolderSyncDTO unresolvedDTO in componentSyncDTO.Unresolved)
                        {
                            if (unresolvedDTO.LocalChanges == null || unresolvedDTO.LocalChanges.Length == 0)
                            {
                                continue;
                            }
                            //adjust local changes 
                            foreach (LocalChangeSyncDTO localChangeDTO in unresolvedDTO.LocalChanges)
                            {
                                // Every local change is tested against every requested path. The
                                // cost grows with the number of changes times the number of paths.
                                foreach (string curPath in localFullPaths)
                                {
                                    //chances are files will not repeat in another parts of the sync view #assumption
                                    //if it should be i.e. versionId exists in both 2 local changes lists (other comps/workspaces) dups will occur.
                                    if (localChangeDTO.Path == curPath)
                                    {
                                        localChanges.Add(localChangeDTO.Path);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Lists the paths of all local changes in the fresh joined view, keeping additions only
        /// when includeAdd is true and deletions only when includeDelete is true. No loaded-state
        /// check is made, so every workspace and component in the view contributes.
        /// </summary>
        public void GetUnresolvedChangesForLoadedWorkspaces(bool includeAdd, bool includeDelete, out List<String> localChanges, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 100);

            try
            {
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));
                localChanges = new List<String>();
                //get latest syncview
                SyncViewDTO tempSyncViewDTO = fsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));
                // Unlike the neighbouring methods, only null arrays are skipped here. Empty arrays
                // simply produce no loop iterations.
                if (tempSyncViewDTO.Workspaces == null)
                {
                    return;
                }
                foreach (WorkspaceSyncDTO workspaceSyncDTO in tempSyncViewDTO.Workspaces)
                {
                    if (workspaceSyncDTO.Components == null)
                    {
                        continue;
                    }
                    foreach (ComponentSyncDTO componentSyncDTO in workspaceSyncDTO.Components)
                    {
                        if (componentSyncDTO.Unresolved == null)
                        {
                            continue;
                        }
                        foreach (UnresolvedFolderSyncDTO unresolvedDTO in componentSyncDTO.Unresolved)
                        {
                            if (unresolvedDTO.LocalChanges == null)
                            {
                                continue;
                            }
                            //adjust local changes 
                            foreach (LocalChangeSyncDTO localChangeDTO in unresolvedDTO.LocalChanges)
                            {
                                // Additions and deletions are kept only when asked for. Every
                                // other change kind is always kept.
                                if (localChangeDTO.AdditionType)
                                {
                                    // A change flagged as both an addition and a deletion is
                                    // handled as an addition, because that branch is tested first.
                                    if (includeAdd)
                                    {
                                        localChanges.Add(localChangeDTO.Path);
                                    }
                                }
                                else if (localChangeDTO.DeletionType)
                                {
                                    if (includeDelete)
                                    {
                                        localChanges.Add(localChangeDTO.Path);
                                    }
                                }
                                else
                                {
                                    localChanges.Add(localChangeDTO.Path);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }
        //this is for the UI to check if there are any additions currently unresolved under the specified folder
        public Boolean AreThereAdditionsUnderFolderPath(String parentFolderFullPath, IProgressMonitor monitor)
        {
            // Reports whether any local change in the fresh joined view is an addition sitting
            // directly below the given folder, as decided by ResilientPath.IsDirectChildOf. Each
            // change path has '/' replaced with the platform separator, then is passed through
            // GetResilientPath and combined with the sandbox root before the test.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);
            Boolean result = false;
            try
            {
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));
                //get latest syncview
                SyncViewDTO tempSyncViewDTO = fsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));
                if (tempSyncViewDTO.Workspaces == null || tempSyncViewDTO.Workspaces.Length == 0)
                {
                    return result;
                }
                foreach (WorkspaceSyncDTO workspaceSyncDTO in tempSyncViewDTO.Workspaces)
                {
                    if (workspaceSyncDTO.Components == null || workspaceSyncDTO.Components.Length == 0)
                    {
                        continue;
                    }
                    foreach (ComponentSyncDTO componentSyncDTO in workspaceSyncDTO.Components)
                    {
                        if (componentSyncDTO.Unresolved == null || componentSyncDTO.Unresolved.Length == 0)
                        {
                            continue;
                        }
                        foreach (UnresolvedFolderSyncDTO unresolvedDTO in componentSyncDTO.Unresolved)
                        {
                            if (unresolvedDTO.LocalChanges == null || unresolvedDTO.LocalChanges.Length == 0)
                            {
                                continue;
                            }

                            //adjust local changes 
                            foreach (LocalChangeSyncDTO localChangeDTO in unresolvedDTO.LocalChanges)
                            {
                                String localChangeFullPath = ResilientPath.GetResilientPath(localChangeDTO.Path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));//relative to sandbox
                                // The sandbox backing field is used here, so the result depends on
                                // the sandbox current at the moment of the call.
                                String localChangeFileSytemFullPath = ResilientPath.Combine(sandbox, localChangeFullPath);
                                //does the path have the specified folder as parent
                                if (ResilientPath.IsDirectChildOf(localChangeFileSytemFullPath, parentFolderFullPath))
                                {
                                    //if type is addition return
                                    if (localChangeDTO.AdditionType)
                                    {
                                        result = true;
                                        // This break leaves only the innermost loop. The outer
                                        // loops keep scanning, but result stays true and is
                                        // returned once they finish.
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }
                return result;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Collects target versionable ids from the fresh joined view for a path. A change exactly
        /// at the path always adds its id. A change anywhere below the path adds its id only if it
        /// is an addition or deletion. For example, a folder path with a child that has a content
        /// change and another child that is an addition returns only the addition's id. When
        /// workspaces exist but nothing matches, an empty array comes back.
        /// </summary>
        public String[] GetTargetVersionableIdsForLocalChange(String path, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);
            try
            {
                List<String> versionableIds = new List<String>();
                //get latest syncview
                SyncViewDTO tempSyncViewDTO = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1)).getJoinSyncView(new SubProgressMonitor(monitor, 1));

                if (tempSyncViewDTO.Workspaces == null || tempSyncViewDTO.Workspaces.Length == 0)
                {
                    // With no workspaces the result is null, not an empty array.
                    return null;
                }
                foreach (WorkspaceSyncDTO workspaceSyncDTO in tempSyncViewDTO.Workspaces)
                {
                    if (workspaceSyncDTO.Components == null || workspaceSyncDTO.Components.Length == 0)
                    {
                        continue;
                    }
                    foreach (ComponentSyncDTO componentSyncDTO in workspaceSyncDTO.Components)
                    {
                        if (componentSyncDTO.Unresolved == null || componentSyncDTO.Unresolved.Length == 0)
                        {
                            continue;
                        }
                        foreach (UnresolvedFolderSyncDTO unresolvedDTO in componentSyncDTO.Unresolved)
                        {
                            if (unresolvedDTO.LocalChanges == null || unresolvedDTO.LocalChanges.Length == 0)
                            {
                                continue;
                            }
                            //adjust local changes 
                            foreach (LocalChangeSyncDTO localChangeDTO in unresolvedDTO.LocalChanges)
                            {
                                // The change path is made absolute the same way as in
                                // AreThereAdditionsUnderFolderPath, so both methods compare like
                                // with like against caller-supplied full paths.
                                String localChangeFullPath = ResilientPath.GetResilientPath(localChangeDTO.Path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));//relative to sandbox
                                String localChangeFileSytemFullPath = ResilientPath.Combine(sandbox, localChangeFullPath);
                                // An exact match always adds the id. Children of a folder add
                                // theirs only when they are additions or deletions.
                                if (ResilientPath.Equals(localChangeFileSytemFullPath, path))//exact match
                                {
                                    versionableIds.Add(localChangeDTO.TargetVersionableItemId);
                                }
                                else //this is a folder and hence check the children of this path - any change to any of the paths under this passed path
                                //for which there are changes is decorated with target folder icon , so when the handler for connect if there are changes per 
                                //the table, get the target versionable ids, i.e. these children changes and perform connect for those.
                                if (ResilientPath.IsChildOf(localChangeFileSytemFullPath, path))
                                {
                                    // Content-only changes under the folder are left out. Only
                                    // additions and deletions below the given path add their id.
                                    if (localChangeDTO.AdditionType || localChangeDTO.DeletionType)  // only for files which appear added or deleted
                                    {
                                        versionableIds.Add(localChangeDTO.TargetVersionableItemId);
                                    }
                                }
                            }
                        }

                    }
                }
                return versionableIds.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }
        /// <summary>
        /// Looks up a display name in the cached sync view for a versionable within the given
        /// component, in every workspace that has that component. Local changes, conflicts and
        /// local conflicts are searched before outgoing, incoming and suspended change sets. A
        /// component listed in several workspaces is searched again in each, in view order, until a
        /// match is found.
        /// </summary>
        public String GetVersionableName(String componentId, string versionableId)
        {
            if (syncViewDTO != null && syncViewDTO.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO wsDTO in syncViewDTO.Workspaces)
                {
                    if (wsDTO.Components != null)
                    {
                        foreach (ComponentSyncDTO cDTO in wsDTO.Components)
                        {
                            // Components are matched with ==. Only the requested component's
                            // unresolved and change-set lists are searched.
                            if (cDTO.ComponentItemId == componentId)
                            {
                                if (cDTO.Unresolved != null)
                                {
                                    foreach (UnresolvedFolderSyncDTO fDTO in cDTO.Unresolved)
                                    {
                                        if (fDTO.LocalChanges != null)
                                        {
                                            foreach (LocalChangeSyncDTO cfDTO in fDTO.LocalChanges)
                                            {
                                                // Local changes, conflicts, and local conflicts are
                                                // searched before outgoing, incoming, and suspended
                                                // change sets, and the first hit wins.
                                                if (cfDTO.TargetVersionableItemId.Equals(versionableId))
                                                {
                                                    return cfDTO.Name;
                                                }
                                            }
                                        }
                                        if (fDTO.Conflicts != null)
                                        {
                                            foreach (ConflictSyncDTO confDTO in fDTO.Conflicts)
                                            {
                                                if (confDTO.VersionableItemId.Equals(versionableId))
                                                {
                                                    return confDTO.Name;
                                                }
                                            }
                                        }
                                        if (fDTO.LocalConflicts != null)
                                        {
                                            foreach (LocalConflictSyncDTO confDTO in fDTO.LocalConflicts)
                                            {
                                                if (confDTO.VersionableItemId.Equals(versionableId))
                                                {
                                                    return confDTO.Name;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Change-set entries return VersionableName, whereas unresolved
                                // entries return Name. The two kinds of DTO name their fields
                                // differently.
                                if (cDTO.OutgoingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO csDTO in cDTO.OutgoingChangeSetsAfterBasis)
                                    {
                                        if (csDTO.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO cfDTO in csDTO.Changes)
                                            {
                                                if (cfDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO cDTO1 in cfDTO.Changes)
                                                    {
                                                        if (cDTO1.VersionableItemId.Equals(versionableId))
                                                        {
                                                            return cDTO1.VersionableName;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                                // Incoming change sets are searched only when neither the
                                // unresolved lists nor the outgoing change sets held the id.
                                if (cDTO.IncomingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO csDTO in cDTO.IncomingChangeSetsAfterBasis)
                                    {
                                        if (csDTO.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO cfDTO in csDTO.Changes)
                                            {
                                                if (cfDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO cDTO1 in cfDTO.Changes)
                                                    {
                                                        if (cDTO1.VersionableItemId.Equals(versionableId))
                                                        {
                                                            return cDTO1.VersionableName;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                                // Suspended change sets are searched last.
                                if (cDTO.Suspended != null)
                                {
                                    foreach (ChangeSetSyncDTO csDTO in cDTO.Suspended)
                                    {
                                        if (csDTO.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO cfDTO in csDTO.Changes)
                                            {
                                                if (cfDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO cDTO1 in cfDTO.Changes)
                                                    {
                                                        if (cDTO1.VersionableItemId.Equals(versionableId))
                                                        {
                                                            return cDTO1.VersionableName;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
            // When the id is not found, the id itself is returned as the name.
            return versionableId;
        }
        /// <summary>
        /// Fetches a fresh joined view and returns the requested paths that have a conflict. It
        /// compares ConflictSyncDTO.PathHint with == and does not look at local conflicts. A path
        /// listed twice in relativePaths is added twice when it matches.
        /// </summary>
        public void GetUnresolvedConflictChangesDataByPath(IEnumerable<String> relativePaths, out List<String> conflictChanges, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);

            try
            {
                // The output list is created before the daemon call. A failure while getting the
                // client leaves the out value unassigned, and the exception propagates to the
                // caller.
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));
                conflictChanges = new List<String>();
                //get latest syncview
                SyncViewDTO tempSyncViewDTO = fsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));
                if (tempSyncViewDTO.Workspaces == null || tempSyncViewDTO.Workspaces.Length == 0)
                {
                    return;
                }
                foreach (WorkspaceSyncDTO workspaceSyncDTO in tempSyncViewDTO.Workspaces)
                {
                    if (workspaceSyncDTO.Components == null || workspaceSyncDTO.Components.Length == 0)
                    {
                        continue;
                    }
                    foreach (ComponentSyncDTO componentSyncDTO in workspaceSyncDTO.Components)
                    {
                        if (componentSyncDTO.Unresolved == null || componentSyncDTO.Unresolved.Length == 0)
                        {
                            continue;
                        }
                        foreach (UnresolvedFolderSyncDTO unresolvedDTO in componentSyncDTO.Unresolved)
                        {
                            if (unresolvedDTO.Conflicts == null || unresolvedDTO.Conflicts.Length == 0)
                            {
                                continue;
                            }
                            foreach (ConflictSyncDTO conflictDTO in unresolvedDTO.Conflicts)
                            {
                                foreach (string curPath in relativePaths)
                                {
                                    if (conflictDTO.PathHint == curPath)
                                    {
                                        conflictChanges.Add(conflictDTO.PathHint);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds one UnresolvedFileSyncInfo for each local change in components that the last
        /// refresh recorded as loaded. The loaded test uses loadedComponents, not the Loaded flag
        /// of the freshly fetched view, so before the first sync-view refresh nothing is returned.
        /// Conflicts are not included.
        /// </summary>
        public void GetUnresolvedChangesDataForLoadedWorkspaces(out UnresolvedFileSyncInfo[] unresolvedSyncInfos, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.Fetching_unresolvedchanges_Progress, 100);
            try
            {
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 10));

                List<UnresolvedFileSyncInfo> unresolvedList = new List<UnresolvedFileSyncInfo>();
                SyncViewDTO tempSyncViewDTO = fsClient.getJoinSyncView(new SubProgressMonitor(monitor, 10));
                if (tempSyncViewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDTO in tempSyncViewDTO.Workspaces)
                    {
                        // A workspace counts as loaded when any of its components is. The check
                        // then narrows to each component's (repository URL, workspace id,
                        // component id) entry.
                        if (!IsWorkspaceLoaded(wsDTO.RepositoryUrl, wsDTO.WorkspaceItemId) || wsDTO.Components == null)
                        {
                            //skip configurations from non-loaded workspaces
                            continue;
                        }
                        foreach (ComponentSyncDTO csDTO in wsDTO.Components)
                        {
                            if (!IsLoadedComponent(wsDTO.RepositoryUrl, wsDTO.WorkspaceItemId, csDTO.ComponentItemId) || csDTO.Unresolved == null)
                            {
                                //skip configurations from non-loaded workspaces
                                continue;
                            }
                            foreach (UnresolvedFolderSyncDTO unresFDTO in csDTO.Unresolved)
                            {
                                if (unresFDTO.LocalChanges != null)
                                {
                                    foreach (LocalChangeSyncDTO unresDTO in unresFDTO.LocalChanges)
                                    {
                                        // Each info records the workspace and component ids
                                        // alongside the local change's path, type flags and target
                                        // versionable id.
                                        UnresolvedFileSyncInfo unresInfo = CreateUnresolvedFileSyncInfo(wsDTO, csDTO, unresDTO);
                                        unresolvedList.Add(unresInfo);
                                    }
                                }
                            }
                        }
                    }
                }
                unresolvedSyncInfos = unresolvedList.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds unresolved-change infos for exactly the components the caller names. The
        /// dictionary maps a workspace id to its component ids, with no loaded-state check. For
        /// example, {ws1: [c1]} returns the local changes of c1 in ws1 and ignores every other
        /// component and workspace.
        /// </summary>
        public void GetUnresolvedChangesDataForComponents(Dictionary<String, IList<String>> workspaceComponentsDict, out UnresolvedFileSyncInfo[] unresolvedFileSyncInfos, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.Fetching_unresolvedchanges_Progress, 100);

                // The client is requested for the current Sandbox. The dictionary only filters
                // what that sandbox's joined view reports.
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 10));

                List<UnresolvedFileSyncInfo> unresolvedList = new List<UnresolvedFileSyncInfo>();
                // The out value is set to empty early, so the early returns below still leave it
                // assigned.
                unresolvedFileSyncInfos = unresolvedList.ToArray();

                // Unlike most of the fetchers here, this one tolerates a null view and returns the
                // empty array set above.
                SyncViewDTO tempSyncViewDTO = fsClient.getJoinSyncView(new SubProgressMonitor(monitor, 10));
                if (tempSyncViewDTO == null)
                {
                    return;
                }
                if (tempSyncViewDTO.Workspaces == null)
                {
                    return;
                }

                foreach (WorkspaceSyncDTO wsDTO in tempSyncViewDTO.Workspaces)
                {
                    // Workspace ids are matched by dictionary key lookup, and component ids by
                    // IList.Contains, so both use the collections' own equality.
                    if (!workspaceComponentsDict.ContainsKey(wsDTO.WorkspaceItemId) || wsDTO.Components == null)
                    {
                        //skip configurations from non-loaded workspaces
                        continue;
                    }

                    IList<String> componentIds = workspaceComponentsDict[wsDTO.WorkspaceItemId];
                    // A workspace listed with no component ids contributes nothing.
                    if (componentIds.Count == 0)
                    {
                        continue;
                    }

                    foreach (ComponentSyncDTO csDTO in wsDTO.Components)
                    {
                        if (!componentIds.Contains(csDTO.ComponentItemId) || csDTO.Unresolved == null)
                        {
                            //skip configurations from non-loaded workspaces
                            continue;
                        }
                        foreach (UnresolvedFolderSyncDTO unresFDTO in csDTO.Unresolved)
                        {
                            if (unresFDTO.LocalChanges != null)
                            {
                                foreach (LocalChangeSyncDTO unresDTO in unresFDTO.LocalChanges)
                                {
                                    UnresolvedFileSyncInfo unresInfo = CreateUnresolvedFileSyncInfo(wsDTO, csDTO, unresDTO);
                                    if (unresInfo != null)
                                    {
                                        unresolvedList.Add(unresInfo);
                                    }
                                }
                            }
                        }
                    }
                }
                unresolvedFileSyncInfos = unresolvedList.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds a ConflictFileSyncInfo for each conflict whose versionable id is in the list. The
        /// view comes from FilesystemClient's GetJoinSyncView for the client's CurrentSandbox, not
        /// from this cache's REST client. Local conflicts are not searched, and an id listed twice
        /// yields two infos for the same conflict.
        /// </summary>
        public void GetConflictChangesDataById(IEnumerable<String> versionableIds, out List<ConflictFileSyncInfo> conflictChanges, IProgressMonitor monitor)
        {
            conflictChanges = new List<ConflictFileSyncInfo>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.Fetching_unresolvedchanges_Progress, 100);

            // the daemon sandbox status will be out of sync, since the connect is done on the lscm command sandbox, 
            // thefore use the joint sync view
            SyncViewDTO joinSyncView = FilesystemClient.DefaultInstance.GetJoinSyncView(FilesystemClient.DefaultInstance.CurrentSandbox, new SubProgressMonitor(monitor, 20));
            {
                // A view without workspaces returns the empty list created at the start of the
                // method.
                if (joinSyncView.Workspaces == null)
                {
                    return;
                }

                foreach (WorkspaceSyncDTO workspaceSyncDTO in joinSyncView.Workspaces)
                {
                    if (workspaceSyncDTO.Components == null)
                    {
                        continue;
                    }
                    foreach (ComponentSyncDTO componentSyncDTO in workspaceSyncDTO.Components)
                    {
                        if (componentSyncDTO.Unresolved == null)
                        {
                            continue;
                        }

                        foreach (UnresolvedFolderSyncDTO unresDTO in componentSyncDTO.Unresolved)
                        {
                            if (unresDTO.Conflicts == null)
                            {
                                continue;
                            }
                            foreach (ConflictSyncDTO fileDTO in unresDTO.Conflicts)
                            {
                                foreach (String curVersionId in versionableIds)
                                {
                                    // The comparison is written as curVersionId.Equals(...), so
                                    // each requested id must be non-null.
                                    if (curVersionId.Equals(fileDTO.VersionableItemId))
                                    {
                                        //all in left pane applicable
                                        ConflictFileSyncInfo conflictFileSyncInfo = CreateConflictFileSyncInfo(workspaceSyncDTO, componentSyncDTO, fileDTO);

                                        conflictChanges.Add(conflictFileSyncInfo);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Groups outgoing change sets that touch the requested ids, one info per change set id. A
        /// change matches when it is the item itself or its parent before or after. Each matching
        /// change set is then filled with all of its changes. For example, with ids [F] and change
        /// set S holding X (parent F) and Y, the first pass adds F and X's name and path hint. The
        /// fill-in pass then adds X's id, Y's id and Y's name, giving ids [F, X, Y].
        /// </summary>
        public void GetChangesetDataForOutgoingFiles(String[] versionableIds, Boolean shouldRefresh, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);
            try
            {
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                List<OutgoingFileSyncInformation> outgoingFileSyncInfos = new List<OutgoingFileSyncInformation>();
                // Without shouldRefresh, the cached sync view is searched. It comes from
                // getSyncView, whereas a refresh fetches the joined view, so the two modes can see
                // different data.
                SyncViewDTO tempSyncviewDTO = syncViewDTO;
                
                if (shouldRefresh)
                {
                    tempSyncviewDTO = fsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1)); //rest call
                }
            
                // With no cached view and no refresh requested, the result is an empty array.
                if (tempSyncviewDTO != null && tempSyncviewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDTO in tempSyncviewDTO.Workspaces)
                    {
                        if (wsDTO.Components != null)
                        {
                            foreach (ComponentSyncDTO cSyncDTO in wsDTO.Components)
                            {
                                if (cSyncDTO.OutgoingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO csDTO in cSyncDTO.OutgoingChangeSetsAfterBasis)
                                    {
                                        if (csDTO.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO cfDTO in csDTO.Changes)
                                            {
                                                if (cfDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO cDTO in cfDTO.Changes)
                                                    {
                                                        foreach (String curVersionId in versionableIds)
                                                        {
                                                            // A change matches when the id is the item itself or
                                                            // its parent before or after the change, so a folder
                                                            // id picks up changes to its children.
                                                            if (IsChangedFileOrFolder(cDTO, curVersionId))
                                                            {
                                                                // The list is scanned for an info already made for
                                                                // this change set. This scan keeps one info per
                                                                // change set id, even across components and
                                                                // workspaces.
                                                                OutgoingFileSyncInformation outSyncInfo = null;
                                                                foreach (OutgoingFileSyncInformation outInfo in outgoingFileSyncInfos)
                                                                {
                                                                    if (outInfo.changesetId.Equals(csDTO.ChangeSetItemId))
                                                                    {
                                                                        outSyncInfo = outInfo;
                                                                    }
                                                                }
                                                                if (outSyncInfo == null)
                                                                {
                                                                    outSyncInfo = CreateOutgoingFileSyncInformation(wsDTO, cSyncDTO, csDTO);
                                                                    outgoingFileSyncInfos.Add(outSyncInfo);
                                                                }
                                                                // The requested id is recorded, not the changed
                                                                // item's own id. For a folder match this adds the
                                                                // folder id, paired with the child's name and path
                                                                // hint.
                                                                outSyncInfo.versionableIds.Add(curVersionId);
                                                                outSyncInfo.versionableNames.Add(cDTO.VersionableName);
                                                                outSyncInfo.pathHints.Add(cDTO.PathHint);

                                                                //one shot: do not fetch the cset again if there are more changes with this versionableId
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }


                                            //make sure that the above loops have filled the data for any change sets, so that we can
                                            //add all the changes that came along with the change set - not need to have changed the
                                            //boolean file/folder in this change set earlier #153663

                                            OutgoingFileSyncInformation outSyncInfo1 = null;
                                            // This runs for every outgoing change set with
                                            // changes. Sets that matched nothing have no info and
                                            // are skipped.
                                            foreach (OutgoingFileSyncInformation outInfo in outgoingFileSyncInfos)
                                            {
                                                if (outInfo.changesetId.Equals(csDTO.ChangeSetItemId))
                                                {
                                                    outSyncInfo1 = outInfo;
                                                }
                                            }
                                            //if a changeset is being displayed, fill all its changes into the sync class as well
                                            //without needing any filtering for the versiondableIds
                                            if (outSyncInfo1 != null)
                                            {
                                                // Once a change set is listed, all its changes are
                                                // added without filtering, skipping ids and names
                                                // already present. Path hints are not added here.
                                                foreach (ChangeFolderSyncDTO cfDTO in csDTO.Changes)
                                                {
                                                    if (cfDTO.Changes != null)
                                                    {
                                                        foreach (ChangeSyncDTO cDTO in cfDTO.Changes)
                                                        {
                                                            if (!(outSyncInfo1.versionableIds.Contains(cDTO.VersionableItemId)))
                                                            {
                                                                outSyncInfo1.versionableIds.Add(cDTO.VersionableItemId);
                                                            }
                                                            if (!(outSyncInfo1.versionableNames.Contains(cDTO.VersionableName)))
                                                            {
                                                                outSyncInfo1.versionableNames.Add(cDTO.VersionableName);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The order follows the view's workspaces, components and change sets, in the
                // order each change set first matched.
                fileSyncData = outgoingFileSyncInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }
        /// <summary>
        /// True when the change is the given item, or when its parent before or after the change is
        /// that item. For example, moving file X from folder A to folder B matches ids X, A and B.
        /// Null parent ids never match, because they are checked before comparing.
        /// </summary>
        public static Boolean IsChangedFileOrFolder(ChangeSyncDTO changeDTO, String versionableId)
        {
            if (changeDTO.VersionableItemId.Equals(versionableId) || ((changeDTO.AfterParentItemId != null) && String.Equals(changeDTO.AfterParentItemId, versionableId)) || ((changeDTO.BeforeParentItemId != null) && String.Equals(changeDTO.BeforeParentItemId, versionableId)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Like GetChangesetDataForOutgoingFiles but matches on exact PathHint strings from a fresh
        /// joined view. Only the matching changes are recorded, with their own ids, names and path
        /// hints. There is no fill-in pass with the rest of the change set.
        /// </summary>
        public void GetChangesetDataForOutgoingFilesByPath(IEnumerable<String> relativePaths, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);
            try
            {
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                List<OutgoingFileSyncInformation> outgoingFileSyncInfos = new List<OutgoingFileSyncInformation>();
                SyncViewDTO tempSyncviewDTO = fsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));
                if (tempSyncviewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDTO in tempSyncviewDTO.Workspaces)
                    {
                        if (wsDTO.Components != null)
                        {
                            foreach (ComponentSyncDTO cSyncDTO in wsDTO.Components)
                            {
                                if (cSyncDTO.OutgoingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO csDTO in cSyncDTO.OutgoingChangeSetsAfterBasis)
                                    {
                                        if (csDTO.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO cfDTO in csDTO.Changes)
                                            {
                                                if (cfDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO cDTO in cfDTO.Changes)
                                                    {
                                                        foreach (String curPath in relativePaths)
                                                        {
                                                            // PathHint is compared with ==, so the paths must be
                                                            // in the daemon's relative form and letter case.
                                                            if (cDTO.PathHint == curPath)
                                                            {
                                                                OutgoingFileSyncInformation outSyncInfo = null;
                                                                foreach (OutgoingFileSyncInformation outInfo in outgoingFileSyncInfos)
                                                                {
                                                                    if (outInfo.changesetId.Equals(csDTO.ChangeSetItemId))
                                                                    {
                                                                        outSyncInfo = outInfo;
                                                                    }
                                                                }
                                                                if (outSyncInfo == null)
                                                                {
                                                                    outSyncInfo = CreateOutgoingFileSyncInformation(wsDTO, cSyncDTO, csDTO);
                                                                    outgoingFileSyncInfos.Add(outSyncInfo);
                                                                }
                                                                // The change's own versionable id is recorded here,
                                                                // unlike the id-based lookup, which records the
                                                                // requested id.
                                                                outSyncInfo.versionableIds.Add(cDTO.VersionableItemId);
                                                                outSyncInfo.versionableNames.Add(cDTO.VersionableName);
                                                                outSyncInfo.pathHints.Add(cDTO.PathHint);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                fileSyncData = outgoingFileSyncInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns one info for each outgoing change set whose id is in changeSetIds, taken from a
        /// fresh joined view. The infos carry the change set, source and target details and work
        /// items, but their versionable id, name and path lists stay empty because nothing is added
        /// to them.
        /// </summary>
        public void GetChangeSetDataForChangeSetIds(String[] changeSetIds,
                    out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);
            try
            {
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                List<OutgoingFileSyncInformation> outgoingFileSyncInfos = new List<OutgoingFileSyncInformation>();
                // The array is copied into a list to get a Contains check.
                List<string> changeIdsList = new List<string>();
                foreach (string changeSetId in changeSetIds)
                {
                    changeIdsList.Add(changeSetId);
                }
                SyncViewDTO tempSyncviewDTO = fsClient.getJoinSyncView(new SubProgressMonitor(monitor, 1));

                if (tempSyncviewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDTO in tempSyncviewDTO.Workspaces)
                    {
                        if (wsDTO.Components != null)
                        {
                            foreach (ComponentSyncDTO cSyncDTO in wsDTO.Components)
                            {
                                if (cSyncDTO.OutgoingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO csDTO in cSyncDTO.OutgoingChangeSetsAfterBasis)
                                    {
                                        // Change sets with a null id are skipped before the
                                        // membership test.
                                        if (csDTO.ChangeSetItemId != null && changeIdsList.Contains(csDTO.ChangeSetItemId))
                                        {
                                            OutgoingFileSyncInformation outSyncInfo = null;
                                            foreach (OutgoingFileSyncInformation outInfo in outgoingFileSyncInfos)
                                            {
                                                if (outInfo.changesetId.Equals(csDTO.ChangeSetItemId))
                                                {
                                                    outSyncInfo = outInfo;
                                                    // Unlike the other grouping loops, this scan stops
                                                    // at the first info with the same change set id. A
                                                    // change set listed under two components yields one
                                                    // info, built from the first component where it was
                                                    // found.
                                                    break;
                                                }
                                            }
                                            if (outSyncInfo == null)
                                            {
                                                outSyncInfo = CreateOutgoingFileSyncInformation(wsDTO, cSyncDTO, csDTO);
                                                outgoingFileSyncInfos.Add(outSyncInfo);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                fileSyncData = outgoingFileSyncInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Runs GetChangesetDataForOutgoingFiles with the same arguments and monitor, then keeps
        /// only the infos whose change set is active. The caller's refresh flag therefore still
        /// decides between the cached and joined views.
        /// </summary>
        public void GetActiveChangesetDataForOutgoingFiles(String[] versionableIds, Boolean shouldRefresh, out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            try
            {
                OutgoingFileSyncInformation[] outData = null;

                // The inner call begins and completes work on the monitor passed in. This method
                // then calls Done on that same monitor again in its finally block.
                GetChangesetDataForOutgoingFiles(versionableIds, shouldRefresh, out outData, monitor);

                List<OutgoingFileSyncInformation> activeOutgoingList = new List<OutgoingFileSyncInformation>();
                if (outData != null)
                {
                    foreach (OutgoingFileSyncInformation outInfo in outData)
                    {
                        if (outInfo.isActive)
                        {
                            activeOutgoingList.Add(outInfo);
                        }
                    }
                }
                fileSyncData = activeOutgoingList.ToArray();

            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns one info for every outgoing change set of every component in a fresh joined
        /// view, with no filtering. The versionable lists on each info are left empty.
        /// </summary>
        public void GetOutgoingChangesetDataForAllWorkspaces(out OutgoingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 100);

                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 10));

                SyncViewDTO tempSyncviewDTO = fsClient.getJoinSyncView(new SubProgressMonitor(monitor, 10));

                List<OutgoingFileSyncInformation> outgoingFileSyncInfos = new List<OutgoingFileSyncInformation>();
                // A null view, missing workspaces or an empty workspace array each give an empty
                // result.
                if (tempSyncviewDTO != null && tempSyncviewDTO.Workspaces != null && tempSyncviewDTO.Workspaces.Length > 0)
                {
                    foreach (WorkspaceSyncDTO wsDTO in tempSyncviewDTO.Workspaces)
                    {
                        if (wsDTO.Components != null)
                        {
                            foreach (ComponentSyncDTO cSyncDTO in wsDTO.Components)
                            {
                                if (cSyncDTO.OutgoingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO csDTO in cSyncDTO.OutgoingChangeSetsAfterBasis)
                                    {
                                        // Each info takes its target from the component when the
                                        // component sets one, otherwise from the workspace, as
                                        // CreateOutgoingFileSyncInformation decides.
                                        OutgoingFileSyncInformation outSyncInfo = CreateOutgoingFileSyncInformation(wsDTO, cSyncDTO, csDTO);
                                        outgoingFileSyncInfos.Add(outSyncInfo);
                                    }
                                }
                            }
                        }

                    }
                }
                fileSyncData = outgoingFileSyncInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Queries the sandbox named by pSandbox rather than the cached Sandbox, so it can report
        /// on a sandbox other than the connected one. Each component with at least one outgoing
        /// baseline adds one BaselineSyncInformation built from its first baseline.
        /// </summary>
        public void GetOutgoingBaselineInformationForAllWorkspaces(String pSandbox, out BaselineSyncInformation[] baselineInfos, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 100);

                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(pSandbox, new SubProgressMonitor(monitor, 10));

                SyncViewDTO tempSyncviewDTO = fsClient.getJoinSyncView(new SubProgressMonitor(monitor, 10));

                List<BaselineSyncInformation> outgoingBaselineInfos = new List<BaselineSyncInformation>();

                if (tempSyncviewDTO != null && tempSyncviewDTO.Workspaces != null && tempSyncviewDTO.Workspaces.Length > 0)
                {
                    foreach (WorkspaceSyncDTO wsDTO in tempSyncviewDTO.Workspaces)
                    {
                        if (wsDTO.Components != null)
                        {
                            foreach (ComponentSyncDTO cSyncDTO in wsDTO.Components)
                            {
                                // Only the first outgoing baseline of each component is reported.
                                if (cSyncDTO.OutgoingBaselines != null && cSyncDTO.OutgoingBaselines.Length > 0 && cSyncDTO.OutgoingBaselines[0] != null)
                                {
                                    BaselineSyncDTO baselineSyncDTO = cSyncDTO.OutgoingBaselines[0];
                                    BaselineSyncInformation baselineSyncInfo = CreateBaselineSyncInformation(wsDTO, cSyncDTO, baselineSyncDTO, false);
                                    outgoingBaselineInfos.Add(baselineSyncInfo);
                                }
                            }
                        }

                    }
                }
                baselineInfos = outgoingBaselineInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Groups incoming change sets that touch the requested relative paths, one info per source
        /// change set id. The data comes from getSyncView rather than the joined view. Only the
        /// matching changes are recorded, with their own ids, names and path hints.
        /// </summary>
        public void GetChangesetDataForIncomingFilesByPath(IEnumerable<String> relativePaths, out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);

            try
            {
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                List<IncomingFileSyncInformation> incomingFileSyncInfos = new List<IncomingFileSyncInformation>();
                // This method uses getSyncView rather than the joined view used by the outgoing
                // lookups.
                SyncViewDTO tempSyncviewDTO = fsClient.getSyncView(new SubProgressMonitor(monitor, 1));
                if (tempSyncviewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDTO in tempSyncviewDTO.Workspaces)
                    {
                        if (wsDTO.Components != null)
                        {
                            foreach (ComponentSyncDTO cSyncDTO in wsDTO.Components)
                            {
                                if (cSyncDTO.IncomingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO csDTO in cSyncDTO.IncomingChangeSetsAfterBasis)
                                    {
                                        if (csDTO.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO cfDTO in csDTO.Changes)
                                            {
                                                if (cfDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO cDTO in cfDTO.Changes)
                                                    {
                                                        foreach (String curPath in relativePaths)
                                                        {
                                                            // Path hints are compared with ==, so the paths must
                                                            // match the daemon's form and letter case exactly.
                                                            if (cDTO.PathHint == curPath)
                                                            {
                                                                IncomingFileSyncInformation inSyncInfo = null;
                                                                foreach (IncomingFileSyncInformation inInfo in incomingFileSyncInfos)
                                                                {
                                                                    // The scan keeps the last info whose source change
                                                                    // set id matches. Since infos are only added when
                                                                    // none exists for that id, there is at most one per
                                                                    // id.
                                                                    if (inInfo.sourceChangesetId.Equals(csDTO.ChangeSetItemId))
                                                                    {
                                                                        inSyncInfo = inInfo;
                                                                    }
                                                                }
                                                                if (inSyncInfo == null)
                                                                {
                                                                    inSyncInfo = CreateIncomingFileSyncInformation(wsDTO, cSyncDTO, csDTO);
                                                                    incomingFileSyncInfos.Add(inSyncInfo);
                                                                }
                                                                inSyncInfo.versionableIds.Add(cDTO.VersionableItemId);
                                                                inSyncInfo.versionableNames.Add(cDTO.VersionableName);
                                                                inSyncInfo.pathHints.Add(cDTO.PathHint);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                fileSyncData = incomingFileSyncInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// The incoming counterpart of GetChangesetDataForOutgoingFiles. It matches changes by item
        /// or parent id against versionableIds, records the requested id, then fills each matched
        /// change set with all its ids, names and non-empty old and new path hints, skipping
        /// duplicates. The data always comes from a fresh getSyncView.
        /// </summary>
        public void GetChangesetDataForIncomingFiles(IList<String> versionables, String[] versionableIds, out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 3);
            try
            {
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                List<IncomingFileSyncInformation> incomingFileSyncInfos = new List<IncomingFileSyncInformation>();
                SyncViewDTO tempSyncviewDTO = fsClient.getSyncView(new SubProgressMonitor(monitor, 1));

                if (tempSyncviewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDTO in tempSyncviewDTO.Workspaces)
                    {
                        if (wsDTO.Components != null)
                        {
                        foreach (ComponentSyncDTO cSyncDTO in wsDTO.Components)
                        {
                                if (cSyncDTO.IncomingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO csDTO in cSyncDTO.IncomingChangeSetsAfterBasis)
                                    {
                                        if (csDTO.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO cfDTO in csDTO.Changes)
                                            {
                                                if (cfDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO cDTO in cfDTO.Changes)
                                                    {
                                                        // Each change is tested against every requested id.
                                                        // At most one id is recorded per change, because of
                                                        // the break below.
                                                        foreach (String curVersionId in versionableIds)
                                                        {
                                                            // String.Equals accepts null parent ids here, unlike
                                                            // the null checks in IsChangedFileOrFolder.
                                                            if (cDTO.VersionableItemId.Equals(curVersionId) || String.Equals(cDTO.AfterParentItemId, curVersionId) || String.Equals(cDTO.BeforeParentItemId, curVersionId))
                                                            {
                                                                IncomingFileSyncInformation inSyncInfo = null;
                                                                foreach (IncomingFileSyncInformation inInfo in incomingFileSyncInfos)
                                                                {
                                                                    if (inInfo.sourceChangesetId.Equals(csDTO.ChangeSetItemId))
                                                                    {
                                                                        inSyncInfo = inInfo;
                                                                    }
                                                                }
                                                                if (inSyncInfo == null)
                                                                {
                                                                    inSyncInfo = CreateIncomingFileSyncInformation(wsDTO, cSyncDTO, csDTO);
                                                                    incomingFileSyncInfos.Add(inSyncInfo);
                                                                }
                                                                inSyncInfo.versionableIds.Add(curVersionId);
                                                                inSyncInfo.versionableNames.Add(cDTO.VersionableName);
                                                                // Empty or null path hints are not recorded, so
                                                                // pathHints can be shorter than versionableIds.
                                                                if (!String.IsNullOrEmpty(cDTO.PathHint))
                                                                {
                                                                    inSyncInfo.pathHints.Add(cDTO.PathHint);
                                                                }
                                                                if (!String.IsNullOrEmpty(cDTO.NewPathHint))
                                                                {
                                                                    inSyncInfo.newPathHints.Add(cDTO.NewPathHint);
                                                                }
                                                                //a file is added again for a new ITS 
                                                                //one shot: do not fetch the cset again for a new ITS if there are more changes with this versionableId
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            //make sure that the above loops have filled the data for any change sets, so that we can
                                            //add all the changes that came along with the change set - not need to have changed the
                                            //boolean file/folder in this change set earlier #153663 - logic is similar to outgoing.
                                            IncomingFileSyncInformation inSyncInfo1 = null;
                                            foreach (IncomingFileSyncInformation inInfo in incomingFileSyncInfos)
                                            {
                                                if (inInfo.sourceChangesetId.Equals(csDTO.ChangeSetItemId))
                                                {
                                                    inSyncInfo1 = inInfo;
                                                }
                                            }
                                            //if a changeset is being displayed, fill all its changes into the sync class as well
                                            //without needing any filtering for the versiondable ids
                                            if (inSyncInfo1 != null)
                                            {
                                                // This fill-in pass runs inside the csDTO.Changes
                                                // null check, so csDTO.Changes is non-null here.
                                                foreach (ChangeFolderSyncDTO cfDTO in csDTO.Changes)
                                                {
                                                    if (cfDTO.Changes != null)
                                                    {
                                                        foreach (ChangeSyncDTO cDTO in cfDTO.Changes)
                                                        {
                                                            if (!(inSyncInfo1.versionableIds.Contains(cDTO.VersionableItemId)))
                                                            {
                                                                inSyncInfo1.versionableIds.Add(cDTO.VersionableItemId);
                                                            }
                                                            if (!(inSyncInfo1.versionableNames.Contains(cDTO.VersionableName)))
                                                            {
                                                                inSyncInfo1.versionableNames.Add(cDTO.VersionableName);
                                                            }
                                                            // Path hints and new path hints are also
                                                            // de-duplicated in this pass. The outgoing version
                                                            // does not add path hints in its fill-in pass.
                                                            if (!String.IsNullOrEmpty(cDTO.PathHint) && !(inSyncInfo1.pathHints.Contains(cDTO.PathHint)))
                                                            {
                                                                inSyncInfo1.pathHints.Add(cDTO.PathHint);
                                                            }
                                                            if (!String.IsNullOrEmpty(cDTO.NewPathHint) && !(inSyncInfo1.newPathHints.Contains(cDTO.NewPathHint)))
                                                            {
                                                                inSyncInfo1.newPathHints.Add(cDTO.NewPathHint);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                fileSyncData = incomingFileSyncInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns one info for every incoming change set in a fresh joined view, each filled with
        /// every change it holds. Names are not de-duplicated, and empty path hints are skipped.
        /// </summary>
        public void GetIncomingChangesetDataForAllWorkspaces(out IncomingFileSyncInformation[] fileSyncData, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 100);

                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 10));

                List<IncomingFileSyncInformation> incomingFileSyncInfos = new List<IncomingFileSyncInformation>();
                // A null view or one with no workspaces gives an empty array.
                SyncViewDTO tempSyncViewDTO = fsClient.getJoinSyncView(new SubProgressMonitor(monitor, 10));
                if (tempSyncViewDTO != null && tempSyncViewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDTO in tempSyncViewDTO.Workspaces)
                    {
                        if (wsDTO.Components != null)
                        {
                            foreach (ComponentSyncDTO cSyncDTO in wsDTO.Components)
                            {
                                if (cSyncDTO.IncomingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO csDTO in cSyncDTO.IncomingChangeSetsAfterBasis)
                                    {
                                        // The info is added to the list before its changes are
                                        // filled in. A change set with no changes still appears,
                                        // with empty lists.
                                        IncomingFileSyncInformation inInfo = CreateIncomingFileSyncInformation(wsDTO, cSyncDTO, csDTO);
                                        incomingFileSyncInfos.Add(inInfo);
                                        if (csDTO.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO cfDTO in csDTO.Changes)
                                            {
                                                if (cfDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO cDTO in cfDTO.Changes)
                                                    {
                                                        inInfo.versionableIds.Add(cDTO.VersionableItemId);
                                                        inInfo.versionableNames.Add(cDTO.VersionableName);
                                                        if (!String.IsNullOrEmpty(cDTO.PathHint))
                                                        {
                                                            inInfo.pathHints.Add(cDTO.PathHint);
                                                        }
                                                        if (!String.IsNullOrEmpty(cDTO.NewPathHint))
                                                        {
                                                            inInfo.newPathHints.Add(cDTO.NewPathHint);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                fileSyncData = incomingFileSyncInfos.ToArray();
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns one BaselineSyncInformation for each component whose first incoming baseline
        /// exists, taken from a fresh joined view. The target is resolved from the component's
        /// incoming target first, then the workspace's.
        /// </summary>
        public void GetIncomingBaselineDataForAllWorkspaces(out BaselineSyncInformation[] incomingBaselineInfos, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingBaselineInformationInProgress, 100);

                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 10));

                List<BaselineSyncInformation> incomingBaselineInfoslist = new List<BaselineSyncInformation>();

                // The view fetch gets 40 of the 100 units, and the loop then reports 5 per
                // component with baselines and 5 per workspace with components.
                SyncViewDTO tempSyncViewDTO = fsClient.getJoinSyncView(new SubProgressMonitor(monitor, 40));
                if (tempSyncViewDTO.Workspaces != null && tempSyncViewDTO.Workspaces.Length > 0)
                {
                    foreach (WorkspaceSyncDTO wsDTO in tempSyncViewDTO.Workspaces)
                    {
                        if (wsDTO.Components != null)
                        {
                            foreach (ComponentSyncDTO cSyncDTO in wsDTO.Components)
                            {
                                if (cSyncDTO.IncomingBaselines != null)
                                {
                                    // Only the first incoming baseline is used. Compare
                                    // GetIncomingBaselinesInformation, which takes all of them.
                                    if (cSyncDTO.IncomingBaselines.Length > 0 && cSyncDTO.IncomingBaselines[0] != null)
                                    {
                                        //always 1 in the incoming set
                                        BaselineSyncDTO baselineSyncDTO = cSyncDTO.IncomingBaselines[0];
                                        BaselineSyncInformation baselineSyncInfo = CreateBaselineSyncInformation(wsDTO, cSyncDTO, baselineSyncDTO, true);
                                        incomingBaselineInfoslist.Add(baselineSyncInfo);
                                    }
                                    monitor.Worked(5);
                                }
                            }
                            monitor.Worked(5);
                        }
                    }
                }
                incomingBaselineInfos = incomingBaselineInfoslist.ToArray();
            }
            finally
            {
                monitor.Done();
            }

        }

        /// <summary>
        /// Returns every incoming baseline, not just the first, for the listed component ids. The
        /// data comes from a fresh getSyncView. The result array is built after the finally block,
        /// so a failed fetch leaves it unassigned and the exception propagates.
        /// </summary>
        public void GetIncomingBaselinesInformation(System.Collections.Generic.List<String> componentIds, out BaselineSyncInformation[] baselineInformation, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingBaselineInformationInProgress, 3);
            List<BaselineSyncInformation> resultList = new List<BaselineSyncInformation>();
            try
            {
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                SyncViewDTO tempSyncviewDTO = fsClient.getSyncView(new SubProgressMonitor(monitor, 1));
                if (tempSyncviewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsDTO in tempSyncviewDTO.Workspaces)
                    {
                        if (wsDTO.Components != null)
                        {
                            foreach (ComponentSyncDTO cSyncDTO in wsDTO.Components)
                            {
                                // Components are matched with List.Contains. A component listed
                                // under two workspaces yields baselines from each.
                                if (componentIds.Contains(cSyncDTO.ComponentItemId) && cSyncDTO.IncomingBaselines != null)
                                {
                                    foreach (BaselineSyncDTO baselineSyncDTO in cSyncDTO.IncomingBaselines)
                                    {
                                        BaselineSyncInformation baselineSyncInfo = CreateBaselineSyncInformation(wsDTO, cSyncDTO, baselineSyncDTO, true);
                                        resultList.Add(baselineSyncInfo);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
            baselineInformation = resultList.ToArray();
        }
        /// <summary>
        /// Returns one WorkspaceSyncInformation for each workspace in the sync view of the sandbox
        /// named by pSandbox. Nothing is filtered and no loaded state is checked.
        /// </summary>
        public void GetWorkspaceSyncInformation(String pSandbox, out WorkspaceSyncInformation[] workspaceSyncInfos, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingWorkspaceDetailsProgress, 100);

            List<WorkspaceSyncInformation> wsSyncInfos = new List<WorkspaceSyncInformation>();
            try
            {
                // The fetch takes 50 of the 100 units. The loop reports none, and Done completes
                // the rest.
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(pSandbox, new SubProgressMonitor(monitor, 20));
                SyncViewDTO tempSyncviewDTO = fsClient.getSyncView(new SubProgressMonitor(monitor, 30));
                if (tempSyncviewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsSyncDTO in tempSyncviewDTO.Workspaces)
                    {
                        wsSyncInfos.Add(CreateWorkspaceSyncInfo(wsSyncDTO));
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
            workspaceSyncInfos = wsSyncInfos.ToArray();

        }
        /// <summary>
        /// Returns one ComponentSyncInformation for every component of every workspace in
        /// pSandbox's sync view, loaded or not.
        /// </summary>
        public void GetComponentSyncInformation(String pSandbox, out ComponentSyncInformation[] componentSyncInfos, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingComponentDetailsProgress, 100);

            List<ComponentSyncInformation> cmpSyncInfos = new List<ComponentSyncInformation>();
            try
            {
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(pSandbox, new SubProgressMonitor(monitor, 20));

                SyncViewDTO tempSyncviewDTO = fsClient.getSyncView(new SubProgressMonitor(monitor, 30));

                if (tempSyncviewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsSyncDTO in tempSyncviewDTO.Workspaces)
                    {
                        if (wsSyncDTO.Components != null)
                        {
                            foreach (ComponentSyncDTO csSyncDTO in wsSyncDTO.Components)
                            {
                                cmpSyncInfos.Add(CreateComponentSyncInfo(wsSyncDTO, csSyncDTO));
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
            componentSyncInfos = cmpSyncInfos.ToArray();
        }
        /// <summary>
        /// Reads only the cached view. It returns true as soon as any workspace has an incoming or
        /// outgoing target that is set and is not the workspace itself. For example, a workspace W
        /// whose incoming target is W and whose outgoing target is S returns true because of S. The
        /// sandboxPath argument plays no part.
        /// </summary>
        public bool AnyWorkspaceHasCurrentFlowTarget(String sandboxPath)
        {
            if (syncViewDTO == null)
            {
                return false;
            }
            
            if (syncViewDTO.Workspaces == null)
            {
                return false;
            }
            
            bool targetIncomingIsNotTheSameAsCurrentWorkspace;
            bool targetOutgoingIsNotTheSameAsCurrentWorkspace;
            // Workspaces are checked in view order, and the first one with an outside target ends
            // the scan.
            foreach (WorkspaceSyncDTO workspaceSyncInfo in syncViewDTO.Workspaces)
            {
                targetIncomingIsNotTheSameAsCurrentWorkspace = false;
                targetOutgoingIsNotTheSameAsCurrentWorkspace = false;
                // A target that points at the workspace itself does not count as a flow target.
                targetIncomingIsNotTheSameAsCurrentWorkspace = (!String.IsNullOrEmpty(workspaceSyncInfo.TargetIncomingWorkspaceItemId)) && (!(workspaceSyncInfo.WorkspaceItemId.Equals(workspaceSyncInfo.TargetIncomingWorkspaceItemId)));
                targetOutgoingIsNotTheSameAsCurrentWorkspace = (!String.IsNullOrEmpty(workspaceSyncInfo.TargetOutgoingWorkspaceItemId)) && (!(workspaceSyncInfo.WorkspaceItemId.Equals(workspaceSyncInfo.TargetOutgoingWorkspaceItemId)));
                if (targetIncomingIsNotTheSameAsCurrentWorkspace || targetOutgoingIsNotTheSameAsCurrentWorkspace)
                {
                    return true;
                }
                else
                {
                    continue;
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves the flow target for one baseline: the workspace's incoming or outgoing target
        /// by default, replaced by the component's own target when that is non-empty. The id and
        /// the URL are overridden separately, so a component with only a target id keeps the
        /// workspace's URL.
        /// </summary>
        private BaselineSyncInformation CreateBaselineSyncInformation(WorkspaceSyncDTO wkspSyncDTO, ComponentSyncDTO compSyncDTO, BaselineSyncDTO baselineSyncDTO, bool incoming)
        {
            // The workspace-level flow target is the default. A non-empty component-level target
            // overrides it.
            String targetWorkspaceItemId = incoming ? wkspSyncDTO.TargetIncomingWorkspaceItemId : wkspSyncDTO.TargetOutgoingWorkspaceItemId;
            String targetRepositoryUrl = incoming ? wkspSyncDTO.TargetIncomingRepositoryUrl : wkspSyncDTO.TargetOutgoingRepositoryUrl;

            // For example, incoming=true, workspace target T1, component target T2 gives T2; an
            // empty component target keeps T1.
            targetWorkspaceItemId = incoming ? (!string.IsNullOrEmpty(compSyncDTO.TargetIncomingWorkspaceItemId) ? compSyncDTO.TargetIncomingWorkspaceItemId : targetWorkspaceItemId) : (!string.IsNullOrEmpty(compSyncDTO.TargetOutgoingWorkspaceItemId) ? compSyncDTO.TargetOutgoingWorkspaceItemId : targetWorkspaceItemId);
            targetRepositoryUrl = incoming ? (!string.IsNullOrEmpty(compSyncDTO.TargetIncomingRepositoryUrl) ? compSyncDTO.TargetIncomingRepositoryUrl : targetRepositoryUrl) : (!string.IsNullOrEmpty(compSyncDTO.TargetOutgoingRepositoryUrl) ? compSyncDTO.TargetOutgoingRepositoryUrl : targetRepositoryUrl);

            // The source is always the workspace's own repository and id. The three DTOs are kept
            // on the result for callers that need more detail.
            return CreateBaselineSyncInformation(compSyncDTO.ComponentItemId, baselineSyncDTO.BaselineItemId, wkspSyncDTO.RepositoryUrl, wkspSyncDTO.WorkspaceItemId, targetRepositoryUrl, targetWorkspaceItemId, wkspSyncDTO, compSyncDTO, baselineSyncDTO);
        }
        /// <summary>
        /// Copies its arguments into a new BaselineSyncInformation with no further logic.
        /// </summary>
        private BaselineSyncInformation CreateBaselineSyncInformation(String componentItemId, String baselineItemId, String sourceRepositoryURI, String sourceWorkspaceId,
                                            String targetRepositoryURI, String targetWorkspaceId,
                                            WorkspaceSyncDTO wkspSyncDTO,
                                            ComponentSyncDTO compSyncDTO,
                                            BaselineSyncDTO baselineSyncDTO)
        {
            BaselineSyncInformation baselineSyncInfo = new BaselineSyncInformation();
            baselineSyncInfo.componentItemId = componentItemId;
            baselineSyncInfo.baselineItemId = baselineItemId;
            baselineSyncInfo.sourceRepositoryURI = sourceRepositoryURI;
            baselineSyncInfo.sourceWorkspaceId = sourceWorkspaceId;
            baselineSyncInfo.targetRepositoryURI = targetRepositoryURI;
            baselineSyncInfo.targetWorkspaceId = targetWorkspaceId;
            baselineSyncInfo.wkspSyncDTO = wkspSyncDTO;
            baselineSyncInfo.compSyncDTO = compSyncDTO;
            baselineSyncInfo.baselineSyncDTO = baselineSyncDTO;
            return baselineSyncInfo;
        }
        /// <summary>
        /// Resolves the outgoing target like the baseline helper, with the component's values
        /// overriding the workspace's. It also resolves the change set's work items against the
        /// source repository URL. Being public and static, it is also used by other classes with
        /// DTOs they hold.
        /// </summary>
        public static OutgoingFileSyncInformation CreateOutgoingFileSyncInformation(WorkspaceSyncDTO wkspSyncDTO, ComponentSyncDTO compSyncDTO, ChangeSetSyncDTO changeSetSyncDTO)
        {
            //repository url, workspaceid
            String targetRepoURL = wkspSyncDTO.TargetOutgoingRepositoryUrl;
            String taregetWorkspaceId = wkspSyncDTO.TargetOutgoingWorkspaceItemId;


            // As with baselines, a component's own outgoing target, when set, replaces the
            // workspace's target.
            if (!String.IsNullOrEmpty(compSyncDTO.TargetOutgoingRepositoryUrl))
            {
                targetRepoURL = compSyncDTO.TargetOutgoingRepositoryUrl;
            }
            if (!String.IsNullOrEmpty(compSyncDTO.TargetOutgoingWorkspaceItemId))
            {
                taregetWorkspaceId = compSyncDTO.TargetOutgoingWorkspaceItemId;
            }

            // Work items are resolved against the source workspace's repository, not the target's.
            WorkItemInfo[] wItemInfos = WorkItemInfo.GetWorkItemInfo(wkspSyncDTO.RepositoryUrl, changeSetSyncDTO.WorkItems);

            return CreateOutgoingFileSyncInformation(changeSetSyncDTO.ChangeSetItemId, wkspSyncDTO.RepositoryUrl, wkspSyncDTO.WorkspaceItemId, targetRepoURL, taregetWorkspaceId, wItemInfos, changeSetSyncDTO.IsActive, changeSetSyncDTO.ChangeSetComment, wkspSyncDTO, compSyncDTO, changeSetSyncDTO);
        }
        /// <summary>
        /// Starts every info with empty versionable id, name and path-hint lists, which the callers
        /// then fill. A null change set comment is stored as an empty string.
        /// </summary>
        private static OutgoingFileSyncInformation CreateOutgoingFileSyncInformation(String changeSetItemId, String sourceRepositoryURI, String sourceWorkspaceId,
            String targetRepositoryURI, String targetWorkspaceId,
            WorkItemInfo[] workItemInfos,
            bool isActive, String changeSetComment,
            WorkspaceSyncDTO wkspSyncDTO,
            ComponentSyncDTO compSyncDTO,
            ChangeSetSyncDTO changeSetSyncDTO)
        {
            OutgoingFileSyncInformation outgoingFileSyncInfo = new OutgoingFileSyncInformation();
            outgoingFileSyncInfo.versionableIds = new List<String>();
            outgoingFileSyncInfo.versionableNames = new List<String>();
            outgoingFileSyncInfo.pathHints = new List<String>();
            outgoingFileSyncInfo.changesetId = changeSetItemId;
            outgoingFileSyncInfo.sourceRepositoryURI = sourceRepositoryURI;
            outgoingFileSyncInfo.targetRepositoryURI = targetRepositoryURI;
            outgoingFileSyncInfo.sourceWorkspaceId = sourceWorkspaceId;
            outgoingFileSyncInfo.targetWorkspaceId = targetWorkspaceId;
            outgoingFileSyncInfo.workItemInfos = workItemInfos;
            outgoingFileSyncInfo.isActive = isActive;
            outgoingFileSyncInfo.changeSetComment = (changeSetComment == null) ? "" : changeSetComment;
            outgoingFileSyncInfo.wkspSyncDTO = wkspSyncDTO;
            outgoingFileSyncInfo.compSyncDTO = compSyncDTO;
            outgoingFileSyncInfo.changeSetSyncDTO = changeSetSyncDTO;
            return outgoingFileSyncInfo;
        }

        /// <summary>
        /// Resolves the incoming target the same way as the outgoing one, with the component's
        /// values overriding the workspace's. Unlike the outgoing version, it records no work
        /// items, comment or active flag.
        /// </summary>
        public static IncomingFileSyncInformation CreateIncomingFileSyncInformation(WorkspaceSyncDTO wkspSyncDTO, ComponentSyncDTO compSyncDTO, ChangeSetSyncDTO changeSetSyncDTO)
        {
            //repository url, workspace id
            String targetRepoURL = wkspSyncDTO.TargetIncomingRepositoryUrl;
            String taregetWorkspaceId = wkspSyncDTO.TargetIncomingWorkspaceItemId;

            if (!String.IsNullOrEmpty(compSyncDTO.TargetIncomingWorkspaceItemId))
            {
                taregetWorkspaceId = compSyncDTO.TargetIncomingWorkspaceItemId;
            }
            if (!String.IsNullOrEmpty(compSyncDTO.TargetIncomingRepositoryUrl))
            {
                targetRepoURL = compSyncDTO.TargetIncomingRepositoryUrl;
            }
            return CreateIncomingFileSyncInformation(changeSetSyncDTO.ChangeSetItemId, wkspSyncDTO.RepositoryUrl, wkspSyncDTO.WorkspaceItemId, targetRepoURL, taregetWorkspaceId, wkspSyncDTO, compSyncDTO, changeSetSyncDTO);
        }
        /// <summary>
        /// Starts empty id, name, path-hint and new-path-hint lists, then copies the source and
        /// target ids and the three DTOs.
        /// </summary>
        private static IncomingFileSyncInformation CreateIncomingFileSyncInformation(String changeSetItemId, String sourceRepositoryURI, String sourceWorkspaceId,
            String targetRepositoryURI, String targetWorkspaceId,
            WorkspaceSyncDTO wkspSyncDTO,
            ComponentSyncDTO compSyncDTO,
            ChangeSetSyncDTO changeSetSyncDTO)
        {
            IncomingFileSyncInformation incomingFileSyncInfo = new IncomingFileSyncInformation();
            incomingFileSyncInfo.versionableIds = new List<String>();
            incomingFileSyncInfo.versionableNames = new List<String>();
            incomingFileSyncInfo.pathHints = new List<String>();
            incomingFileSyncInfo.newPathHints = new List<String>();
            incomingFileSyncInfo.sourceChangesetId = changeSetItemId;
            incomingFileSyncInfo.sourceRepositoryURI = sourceRepositoryURI;
            incomingFileSyncInfo.sourceWorkspaceId = sourceWorkspaceId;
            incomingFileSyncInfo.targetRepositoryURI = targetRepositoryURI;
            incomingFileSyncInfo.targetWorkspaceId = targetWorkspaceId;
            incomingFileSyncInfo.changeSetSyncDTO = changeSetSyncDTO;
            incomingFileSyncInfo.compSyncDTO = compSyncDTO;
            incomingFileSyncInfo.wkspSyncDTO = wkspSyncDTO;
            return incomingFileSyncInfo;
        }

        /// <summary>
        /// Copies a local change's type flags, its paths, its target versionable id and its item
        /// type, then adds the workspace and component ids that locate it in the view.
        /// </summary>
        private UnresolvedFileSyncInfo CreateUnresolvedFileSyncInfo(WorkspaceSyncDTO wsDto, ComponentSyncDTO csDto, LocalChangeSyncDTO localChangeSyncDTO)
        {
            UnresolvedFileSyncInfo info = new UnresolvedFileSyncInfo();
            info.added = localChangeSyncDTO.AdditionType;
            info.deleted = localChangeSyncDTO.DeletionType;
            info.moved = localChangeSyncDTO.MoveType;
            info.path = localChangeSyncDTO.Path;
            info.originalPath = localChangeSyncDTO.OriginalPath;
            info.resultingPath = localChangeSyncDTO.ResultingPath;
            info.versionId = localChangeSyncDTO.TargetVersionableItemId;
            info.sandboxPath = localChangeSyncDTO.SandboxPath;
            info.versionableItemType = localChangeSyncDTO.VersionableItemType;
            info.workspaceItemId = wsDto.WorkspaceItemId;
            info.componentItemId = csDto.ComponentItemId;
            return info;
        }
        /// <summary>
        /// Records the conflict id, versionable id and old and new path hints, and keeps the three
        /// DTOs for later use.
        /// </summary>
        private ConflictFileSyncInfo CreateConflictFileSyncInfo(WorkspaceSyncDTO wsDTO, ComponentSyncDTO csDTO, ConflictSyncDTO cfsDTO)
        {
            ConflictFileSyncInfo conflictInfo = new ConflictFileSyncInfo();
            conflictInfo.conflictId = cfsDTO.Id;
            conflictInfo.versionableItemid = cfsDTO.VersionableItemId;
            conflictInfo.pathHint = cfsDTO.PathHint;
            conflictInfo.newPathHint = cfsDTO.NewPathHint;
            conflictInfo.wsDTO = wsDTO;
            conflictInfo.csDTO = csDTO;
            conflictInfo.cfsDTO = cfsDTO;
            return conflictInfo;
        }

        /// <summary>
        /// The targets come from the workspace DTO only; component-level target fields are not read
        /// here.
        /// </summary>
        private WorkspaceSyncInformation CreateWorkspaceSyncInfo(WorkspaceSyncDTO wsDto)
        {
            WorkspaceSyncInformation wInfo = new WorkspaceSyncInformation();
            wInfo.sourceRepositoryURI = wsDto.RepositoryUrl;
            wInfo.workspaceItemId = wsDto.WorkspaceItemId;
            wInfo.targetIncomingRepositoryURI = wsDto.TargetIncomingRepositoryUrl;
            wInfo.targetIncomingWorkspaceId = wsDto.TargetIncomingWorkspaceItemId;
            wInfo.targetOutgoingRepositoryURI = wsDto.TargetOutgoingRepositoryUrl;
            wInfo.targetOutgoingWorkspaceId = wsDto.TargetOutgoingWorkspaceItemId;
            wInfo.wkspSyncDTO = wsDto;
            return wInfo;
        }
        /// <summary>
        /// As with workspaces, the targets here come from the workspace DTO only, even though each
        /// component DTO has target fields of its own.
        /// </summary>
        private ComponentSyncInformation CreateComponentSyncInfo(WorkspaceSyncDTO wsDto, ComponentSyncDTO csDto)
        {
            ComponentSyncInformation cInfo = new ComponentSyncInformation();
            cInfo.sourceRepositoryURI = wsDto.RepositoryUrl;
            cInfo.sourceWorkspaceId = wsDto.WorkspaceItemId;
            cInfo.targetIncomingRepositoryURI = wsDto.TargetIncomingRepositoryUrl;
            cInfo.targetIncomingWorkspaceId = wsDto.TargetIncomingWorkspaceItemId;
            cInfo.targetOutgoingRepositoryURI = wsDto.TargetOutgoingRepositoryUrl;
            cInfo.targetOutgoingWorkspaceId = wsDto.TargetOutgoingWorkspaceItemId;
            cInfo.componentItemId = csDto.ComponentItemId;
            cInfo.wkspSyncDTO = wsDto;
            cInfo.compSyncDTO = csDto;
            return cInfo;
        }

        /**
         * This one has to happen BEFORE anything else can be done.
         */

        private void UpdateSyncViewDTO(IProgressMonitor monitor)
        {
            try
            {
                // Refreshes the cached view from getSyncView and fetches its description. It then
                // rebuilds the path-to-flags map from the loaded components' local changes,
                // conflicts, local conflicts, incoming changes and outgoing changes. After that it
                // records each component's DTO, compares the old and new maps, swaps in the new
                // map, and raises the view event and a status event for the paths that changed.
                monitor.BeginWork(FilesystemClientResources.SyncCache_operation_update_pending_changes, 3);
                LOG("SyncCache_Common.UpdateSyncViewDTO", TRACING.all);
                // The client and the view are fetched for Sandbox as it is at this moment. If an
                // unset ran in between, this call gets a null sandbox.
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));
                SyncViewDTO tempSyncViewDTO = fsClient.getSyncView(new SubProgressMonitor(monitor, 1));
                // The field is set before the description call, so a failure below still leaves
                // the new view cached.
                syncViewDTO = tempSyncViewDTO;//assign to avoid readonly cache effects

                // do another call to get the description according to the syncView
                com.ibm.team.filesystem.client.rest.parameters.ParmsSyncDescription parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsSyncDescription();
                // The description is requested by the id of the view just fetched, so it describes
                // that view and not an older one.
                parms.id = tempSyncViewDTO.Id;
                DescriptionSyncDTO description = fsClient.getSyncDescription(parms, new SubProgressMonitor(monitor, 1));
                // A description is kept only when exactly one item comes back. Zero or several
                // items clear it.
                if (description.Items != null && description.Items.Length == 1)
                {
                    syncViewDescription = description.Items[0].Value;
                }
                else
                {
                    syncViewDescription = null;
                }
                //prepare arrays for lookup - initalize and fill
                Dictionary<String, SyncInfo> new_path2SyncData = new Dictionary<string, SyncInfo>(StringComparer.OrdinalIgnoreCase);
                // This set makes sure only the first appearance of each component id in this
                // refresh writes to componentId2DTOMap.
                HashSet<string> seenComponentIds = new HashSet<string>();
                if (tempSyncViewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO workspaceDTO in tempSyncViewDTO.Workspaces)
                    {
                        if (workspaceDTO.Components != null)
                        {
                            foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                            {
                                //process only components from loaded workspaces - to avoid making any unnecessary cache lookups
                                if (componentDTO.Loaded && componentDTO.Unresolved != null)
                                {
                                    // Only components with Loaded set add path entries. Components
                                    // that are not loaded still reach componentId2DTOMap below.
                                    foreach (UnresolvedFolderSyncDTO unresolvedFolderDTO in componentDTO.Unresolved)
                                    {
                                        if (unresolvedFolderDTO.LocalChanges != null)
                                        {
                                            foreach (LocalChangeSyncDTO unresolvedDTO in unresolvedFolderDTO.LocalChanges)
                                            {
                                                LOG("SyncCache_Common.Update - Local change: " + unresolvedDTO.Path + " - " + unresolvedDTO.ResultingPath, TRACING.all);
                                                SyncInfo info;
                                                // One SyncInfo is shared by every kind of entry at
                                                // the same path. A path that has a local change and
                                                // an incoming change ends up with both Unresolved
                                                // and Incoming set.
                                                if (!new_path2SyncData.TryGetValue(unresolvedDTO.Path, out info))
                                                {
                                                    info = CreateSyncInfo();
                                                    new_path2SyncData.Add(unresolvedDTO.Path, info);
                                                }
                                                info.Unresolved = true;
                                                // Addition is overwritten each time. With two local
                                                // changes at one path, the last one seen decides the
                                                // flag.
                                                info.Addition = unresolvedDTO.AdditionType;
                                            }
                                        }
                                        if (unresolvedFolderDTO.Conflicts != null)
                                        {
                                            foreach (ConflictSyncDTO conflictDTO in unresolvedFolderDTO.Conflicts)
                                            {
                                                SyncInfo info;
                                                // Conflicts are keyed by PathHint, as are incoming
                                                // and outgoing changes, whereas local changes are
                                                // keyed by Path.
                                                if (!new_path2SyncData.TryGetValue(conflictDTO.PathHint, out info))
                                                {
                                                    info = CreateSyncInfo();
                                                    new_path2SyncData.Add(conflictDTO.PathHint, info);
                                                }
                                                // Conflict and LocalConflict are separate flags, so
                                                // a path can carry both.
                                                info.Conflict = true;
                                            }
                                        }
                                        if (unresolvedFolderDTO.LocalConflicts != null)
                                        {
                                            foreach (LocalConflictSyncDTO conflictDTO in unresolvedFolderDTO.LocalConflicts)
                                            {
                                                SyncInfo info;
                                                if (!new_path2SyncData.TryGetValue(conflictDTO.PathHint, out info))
                                                {
                                                    info = CreateSyncInfo();
                                                    new_path2SyncData.Add(conflictDTO.PathHint, info);
                                                }
                                                info.LocalConflict = true;
                                            }
                                        }
                                    }
                                }
                                if (componentDTO.Loaded && componentDTO.IncomingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO changeSetDTO in componentDTO.IncomingChangeSetsAfterBasis)
                                    {
                                        if (changeSetDTO.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO changeFolderDTO in changeSetDTO.Changes)
                                            {
                                                if (changeFolderDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO changeDTO in changeFolderDTO.Changes)
                                                    {
                                                        SyncInfo info;
                                                        // Incoming changes mark only their old path.
                                                        // NewPathHint is not recorded for incoming changes.
                                                        if (!new_path2SyncData.TryGetValue(changeDTO.PathHint, out info))
                                                        {
                                                            info = CreateSyncInfo();
                                                            new_path2SyncData.Add(changeDTO.PathHint, info);
                                                        }
                                                        info.Incoming = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                //no UI associated with flow targets
                                if (componentDTO.Loaded && componentDTO.OutgoingChangeSetsAfterBasis != null)
                                {
                                    foreach (ChangeSetSyncDTO changeSetDTO in componentDTO.OutgoingChangeSetsAfterBasis)
                                    {
                                        if (changeSetDTO.Changes != null)
                                        {
                                            foreach (ChangeFolderSyncDTO changeFolderDTO in changeSetDTO.Changes)
                                            {
                                                if (changeFolderDTO.Changes != null)
                                                {
                                                    foreach (ChangeSyncDTO changeDTO in changeFolderDTO.Changes)
                                                    {
                                                        SyncInfo info;
                                                        if (!new_path2SyncData.TryGetValue(changeDTO.PathHint, out info))
                                                        {
                                                            info = CreateSyncInfo();
                                                            new_path2SyncData.Add(changeDTO.PathHint, info);
                                                            // The rename target is only marked when the old path
                                                            // is seen for the first time. A later change with
                                                            // the same PathHint does not mark its NewPathHint.
                                                            if (!String.IsNullOrEmpty(changeDTO.NewPathHint))
                                                            {
                                                                SyncInfo newInfo;
                                                                if (!new_path2SyncData.TryGetValue(changeDTO.NewPathHint, out newInfo))
                                                                {
                                                                    newInfo = CreateSyncInfo();
                                                                    new_path2SyncData.Add(changeDTO.NewPathHint, newInfo);
                                                                }
                                                                newInfo.Outgoing = true;
                                                            }
                                                        }
                                                        // Outgoing is set on every change's old path,
                                                        // whether or not this is the path's first entry.
                                                        info.Outgoing = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                //update component id to DTO map
                                // An entry is set the first time a component id is seen in each
                                // refresh. A component listed under two workspaces keeps
                                // the DTO from the first one seen.
                                if (seenComponentIds.Add(componentDTO.ComponentItemId))
                                {
                                    componentId2DTOMap[componentDTO.ComponentItemId] = componentDTO;
                                }
                            }
                        }
                    }
                }
                // These are paths whose state is new, gone, or different between the old and new
                // maps. Only these get a status refresh. For example, with old {a:Incoming,
                // b:Conflict} and new {a:Incoming, c:Outgoing}, the refresh covers b and c.
                HashSet<String> listOfPaths = new HashSet<String>();
                foreach (KeyValuePair<String, SyncInfo> newEntry in new_path2SyncData)
                {
                    SyncInfo oldInfo;
                    if (!path2SyncData.TryGetValue(newEntry.Key, out oldInfo) || !SyncInfo.Match(newEntry.Value, oldInfo))
                    {
                        listOfPaths.Add(newEntry.Key);
                        continue;
                    }
                }
                foreach (KeyValuePair<String, SyncInfo> oldEntry in path2SyncData)
                {
                    SyncInfo newInfo;
                    if (!new_path2SyncData.TryGetValue(oldEntry.Key, out newInfo) || !SyncInfo.Match(oldEntry.Value, newInfo))
                    {
                        listOfPaths.Add(oldEntry.Key);
                        continue;
                    }
                }
                // The whole map is replaced by reference rather than edited in place, so readers
                // in GetSyncStatus see either the old map or the new one.
                path2SyncData = new_path2SyncData;
                LOG("SyncCache_Common.SyncViewEvent", TRACING.events);
                // The view event is raised with the new DTO on every successful refresh, even when
                // no path flags changed.
                SyncEventsMediator.DefaultInstance.RaiseSyncViewEvent(this, Sandbox, tempSyncViewDTO);
                // The status event is raised only when some path differs, and it lists every
                // changed path, not just files.
                if (listOfPaths.Count > 0)
                {
                    LOG("SyncCache.SyncStatusEvent - " + listOfPaths.Count, TRACING.events);
                    foreach (String path in listOfPaths)
                    {
                        LOG(path, TRACING.all);
                    }
                    // The set is copied into a list for the mediator. No projects are named, so
                    // listeners refresh by path.
                    SyncEventsMediator.DefaultInstance.RaiseSyncStatusEvent(this, new List<String>(listOfPaths), null, false);
                }
                monitor.Worked(1);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Asks the daemon which files and folders are ignored under every known project root,
        /// replaces both ignore sets, and raises a status event for every known project. The event
        /// lists every ignored path as changed. When the service call fails, the method returns
        /// early, keeping the old sets and raising no event.
        /// </summary>
        private void UpdateIgnoredResourcesDTO(IProgressMonitor monitor)
        {
            try
            {
                monitor.BeginWork(FilesystemClientResources.SyncCache_operation_update_ignored_resources, 3);
                LOG("SyncCache_Common.UpdateIgnoredResourcesDTO", TRACING.all);


                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 1));

                //fetch all updated project paths and recook projects
                List<String> updatedPaths = new List<string>();
                lock (this)
                {
                    // The project paths are copied under the lock. The daemon call that follows
                    // works on this copy, so projects added meanwhile wait for the next refresh.
                    updatedPaths = new List<String>(path2Projects.Keys);
                }
                // These locals have the same names as the fields and are built in full before the
                // fields are replaced below.
                HashSet<String> ignoredFiles = new HashSet<String>();
                HashSet<String> ignoredFolders = new HashSet<String>();

                // update Ignore DTO according to new parameter
                ParmsGetIgnoredResourcesPaths getIgnoreResourcesParm = new ParmsGetIgnoredResourcesPaths();
                getIgnoreResourcesParm.sandboxRoot = Sandbox;
                // A depth of -1 is passed through to the service with every project path as a
                // root.
                getIgnoreResourcesParm.depth = -1;
                // There is one root slot per project path. With no projects, the array is empty
                // and the query is sent with no roots.
                getIgnoreResourcesParm.roots = new String[updatedPaths.Count];
                SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 1);
                try
                {
                    subMonitor.BeginWork(FilesystemClientResources.SyncCache_operation_fetching_ignore_resources, updatedPaths.Count);
                    for (int i = 0; i < updatedPaths.Count; i++)
                    {
                        // Each project path is made relative to the sandbox, the form the ignore
                        // service and IsIgnored both use.
                        String relativePath = FilesystemClient.DefaultInstance.GetRelativePath(updatedPaths[i], Sandbox);
                        getIgnoreResourcesParm.roots[i] = relativePath;
                    }
                    IgnoredResourcesDTO ignores = null;
                    try
                    {
                        // Only TeamRepositoryException is caught here. Other failures leave the
                        // method and are caught and traced by Callback.
                        ignores = fsClient.getIgnoredResources(getIgnoreResourcesParm, new SubProgressMonitor(subMonitor, updatedPaths.Count));
                    }
                    catch (com.ibm.team.repository.TeamRepositoryException e)
                    {
                        LOG("SyncCache_Common.UpdateIgnoredResourcesDTO Exception " + e, TRACING.events);
                        // When the service call fails, the old ignore sets stay in place and no
                        // status event is raised.
                        return;
                    }

                    if (ignores.IgnoredFiles != null)
                    {
                        foreach (PathDTO pathDTO in ignores.IgnoredFiles)
                        {
                            ignoredFiles.Add(PathUtil.GetResourcePath(pathDTO));
                        }
                    }
                    if (ignores.IgnoredFolders != null)
                    {
                        foreach (PathDTO pathDTO in ignores.IgnoredFolders)
                        {
                            ignoredFolders.Add(PathUtil.GetResourcePath(pathDTO));
                        }
                    }
                }
                finally
                {
                    subMonitor.Done();
                }
                // These are new sets swapped in whole, not edited in place. The public
                // IgnoredFiles/IgnoredFolders properties give callers the old instance after a
                // refresh.
                this.ignoredFiles = ignoredFiles;
                // This assignment is not under the lock. IsIgnored copies both fields into locals
                // before using them.
                this.ignoredFolders = ignoredFolders;

                // Every ignored path is listed, not only those that changed since the last
                // refresh.
                List<String> updatedPaths1 = new List<string>();
                updatedPaths1.AddRange(this.ignoredFiles);
                updatedPaths1.AddRange(this.ignoredFolders);
                List<Object> projectList = new List<Object>();
                lock (this)
                {
                    foreach (HashSet<Object> projects in path2Projects.Values)
                    {
                        projectList.AddRange(projects);
                    }
                }
                if (projectList.Count > 0)
                {
                    LOG("SyncCache_Common.UpdateIgnoredResourcesDTO - Sending SyncStatusEvent to refresh " + projectList.Count + " project(s)", TRACING.events);
                    // The five-argument overload carries the project list together with the
                    // ignored paths, and the false flag differs from the true passed on connect
                    // and after a lock refresh.
                    SyncEventsMediator.DefaultInstance.RaiseSyncStatusEvent(this, null, projectList, updatedPaths1, false);
                }
                monitor.Worked(1);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches the locked resources from the daemon, passes them to LockedResourcesCache,
        /// raises a scheduled-updates event with only the lock flag set, and then raises a status
        /// event for every known project. The progress units add up to 100: 5 at start, 10 for the
        /// client, 70 for the fetch and cache update, 10 after the events, and 5 in the finally
        /// block.
        /// </summary>
        private void UpdateLockedResourcesDTO(IProgressMonitor monitor)
        {
            monitor.BeginWork(FilesystemClientResources.SyncCache_operation_update_locked_resources1, 100);
            monitor.Worked(5);
            try
            {
                LOG("SyncCache_Common.UpdateLockedResourcesDTO", TRACING.all);
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(Sandbox, new SubProgressMonitor(monitor, 10));

                SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 70);
                try
                {
                    subMonitor.BeginWork(FilesystemClientResources.SyncCache_operation_fetching_locked_resources1, 70);
                    LockedResourcesDTO lockedResources = null;
                    try
                    {
                        // The fetch takes 50 of the sub-monitor's 70 units, and the cache update
                        // takes the other 20.
                        lockedResources = fsClient.getLockedResources(new SubProgressMonitor(subMonitor, 50));

                    }
                    catch (com.ibm.team.repository.TeamRepositoryException e)
                    {
                        LOG("SyncCache_Common.UpdateLockedResourcesDTO Exception " + e, TRACING.events);
                        // On failure, the locked-resources cache is not updated and no events are
                        // raised. The finally blocks still complete the monitor.
                        return;
                    }

                    // LockedResourcesCache is a shared instance. IsLocked reads it through
                    // GetLockDecoration, so GetSyncStatus sees the new locks as soon as this
                    // update returns.
                    LockedResourcesCache.Instance.Update(lockedResources, new SubProgressMonitor(subMonitor, 20));
                }
                finally
                {
                    subMonitor.Done();
                }
                LOG("SyncCache_Common.UpdateLockedResourcesDTO - Sending ScheduledUpdatesEvent", TRACING.events);
                // This event reports only the lock refresh. The later event from Update's finally
                // block reports the actual pending job set.
                SyncEventsMediator.DefaultInstance.RaiseScheduledUpdatesEvent(this, Sandbox, false, false, true);
                List<Object> projectList = new List<Object>();
                lock (this)
                {
                    foreach (HashSet<Object> projects in path2Projects.Values)
                    {
                        projectList.AddRange(projects);
                    }
                }
                LOG("SyncCache_Common.UpdateLockedResourcesDTO - Sending SyncStatusEvent to refresh " + projectList.Count + " project(s)", TRACING.events);
                // The true flag here matches the one used on connect, and unlike the ignore
                // refresh it passes no path list.
                SyncEventsMediator.DefaultInstance.RaiseSyncStatusEvent(this, null, projectList, null, true);
                monitor.Worked(10);
            }
            finally
            {
                monitor.Worked(5);
                monitor.Done();
            }
        }
        #endregion
        #region is resource in cache
        /// <summary>
        /// Uses the sandbox backing field, so with no sandbox set the answer depends on how
        /// ResilientPath.IsChildOf handles a null parent.
        /// </summary>
        public Boolean IsShared(String resourcePath)
        {
            return ResilientPath.IsChildOf(resourcePath, this.sandbox);
        }

        /// <summary>
        /// A path is ignored when it exactly matches an ignored file, or sits at or below an
        /// ignored folder. For example, with ignored folder "bin", "bin\x.dll" is ignored and
        /// "binary.txt" is not. Absolute paths are first made relative to the sandbox, the form in
        /// which the ignore sets are stored.
        /// </summary>
        public Boolean IsIgnored(String resourcePath)
        {
            // Local copies are taken because UpdateIgnoredResourcesDTO swaps these fields by
            // reference. The checks below then see one consistent pair.
            HashSet<String> ignFiles = ignoredFiles;
            HashSet<String> ignFolders = ignoredFolders;
            //check if equals ignored file
            String relativePath;
            if (ResilientPath.IsPathRooted(resourcePath) == true)
            {
                relativePath = FilesystemClient.DefaultInstance.GetRelativePath(resourcePath, Sandbox);
            }
            else
            {
                relativePath = resourcePath;
            }
            // The file check is an exact HashSet lookup using the set's default case-sensitive
            // string comparison.
            if (ignFiles.Contains(relativePath))
            {
                return true;
            }
            Boolean isParentIgnored = false;
            foreach (String folder in ignFolders)
            {
                // The relative path is compared against the folder and the paths beneath it.
                if (IsUnderFolder(relativePath, folder))
                {
                    isParentIgnored = true;
                    break;
                }
            }
            return isParentIgnored;
        }

        /// <summary>
        /// Decides whether path equals folder or lies under it, without being fooled by shared name
        /// prefixes. StartsWith(string) here is the culture-sensitive, case-sensitive .NET
        /// overload. For example, folder "bin" gives true for "bin" and "bin\a", and false for
        /// "binx". A folder ending in a separator, such as "bin\", gives true for anything starting
        /// with it. An empty folder gives true for every path.
        /// </summary>
        private static Boolean IsUnderFolder(String path, String folder)
        {
            if (!path.StartsWith(folder))
            {
                return false;
            }
            if (path.Length == folder.Length || folder.Length == 0)
            {
                return true;
            }
            // When the folder already ends in a separator, the prefix match alone proves
            // containment. Otherwise the next character in the path must be a separator.
            char last = folder[folder.Length - 1];
            char next = path[folder.Length];
            return last == Path.DirectorySeparatorChar || last == Path.AltDirectorySeparatorChar
                || next == Path.DirectorySeparatorChar || next == Path.AltDirectorySeparatorChar;
        }

        /// <summary>
        /// Reads the lock decoration for an absolute path from the shared lock cache. When the
        /// decoration is non-empty, it is stored on the info and true is returned. When the path is
        /// not locked, any earlier LockInfo on the info is left as it was.
        /// </summary>
        protected Boolean IsLocked(SyncInfo syncInfo, String resourceFullPath)
        {
            String result = LockedResourcesCache.Instance.GetLockDecoration(resourceFullPath);
            if (!String.IsNullOrEmpty(result))
            {
                syncInfo.LockInfo = result;
                return true;
            }
            return false;
        }
        #endregion

        #region model getters

        /// <summary>
        /// Checks the loaded set under the lock by building an entry from the three parts. The
        /// answer reflects the last sync-view refresh.
        /// </summary>
        public Boolean IsLoadedComponent(String repositoryUrl, String workspaceItemId, String componentItemId)
        {
            lock (this)
            {
                return loadedComponents.Contains(new LoadedComponent(repositoryUrl, workspaceItemId, componentItemId));
            }
        }

        /// <summary>
        /// Returns a wrapper for a component only when it is both in componentId2DTOMap and in the
        /// loaded set. The repository URL comes from the first loaded entry with that component id,
        /// in the copied set's order, which is unspecified when the component is loaded in several
        /// workspaces.
        /// </summary>
        public ComponentWrapper GetLoadedComponent(String componentItemId)
        {
            ComponentSyncDTO dto;
            if (!componentId2DTOMap.TryGetValue(componentItemId, out dto))
            {
                return null;
            }
            String repositoryUrl = null;
            // GetLoadedComponents takes the lock and returns a copy, so the search below runs
            // without holding it.
            List<LoadedComponent> loadedComps = GetLoadedComponents();
            foreach (LoadedComponent loadedComp in loadedComps)
            {
                if (loadedComp.componentItemId.Equals(componentItemId))
                {
                    repositoryUrl = loadedComp.repositoryUrl;
                    break;
                }
            }
            if (repositoryUrl != null)
            {
                // create componentWrapper object
                return new ComponentWrapper(repositoryUrl, componentItemId, dto.ComponentName, dto);
            }
            return null;
        }
        /// <summary>
        /// Returns true when any loaded component belongs to the given workspace id.
        /// </summary>
        public bool IsWorkspaceLoaded(string repositoryUrl, string workspaceItemId)
        {
            bool mIsLoaded = false;
            lock (this)
            {
                foreach (LoadedComponent comp in loadedComponents)
                {
                    // Only the workspace id is compared, and the repository URL argument is
                    // ignored.
                    if (comp.workspaceItemId.Equals(workspaceItemId))
                    {
                        mIsLoaded = true;
                        break;
                    }
                }
            }
            return mIsLoaded;
        }
        /// <summary>
        /// True when at least one listed component is not loaded in the given repository and
        /// workspace. For example, ids [c1, c2] with only c1 loaded gives true, and with both
        /// loaded gives false.
        /// </summary>
        public bool IsWorkspacePartiallyLoaded(string repositoryUrl, string workspaceItemId, List<String> componentItemIds)
        {
            bool isPartiallyLoaded = false;
            lock (this)
            {
                // This is true when at least one listed component is not loaded. An empty list
                // gives false.
                if (componentItemIds.Count > 0)
                {
                    bool[] isComponentLoaded = new bool[componentItemIds.Count];
                    for (int i = 0; i < componentItemIds.Count; i++)
                    {
                        isComponentLoaded[i] = loadedComponents.Contains(new LoadedComponent(repositoryUrl, workspaceItemId, componentItemIds[i]));
                    }
                    foreach (bool compIsLoaded in isComponentLoaded)
                    {
                        if (!compIsLoaded)
                        {
                            isPartiallyLoaded = true;
                            break;
                        }
                    }
                }
            }
            return isPartiallyLoaded;
        }

        /// <summary>
        /// Maps workspace id to workspace name for every workspace in the cached view where the
        /// component is loaded, with the repository URL supplied by the caller. The result is empty
        /// before the first refresh.
        /// </summary>
        public Dictionary<String, String> GetLoadedWorkspacesForComponent(String repositoryUrl, string componentItemId)
        {
            Dictionary<String, String> result = new Dictionary<String, String>();
            lock (this)
            {
                if (syncViewDTO != null && syncViewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO workspaceDTO in syncViewDTO.Workspaces)
                    {
                        if (!loadedComponents.Contains(new LoadedComponent(repositoryUrl, workspaceDTO.WorkspaceItemId, componentItemId)))
                        {
                            continue;
                        }
                        result.Add(workspaceDTO.WorkspaceItemId, workspaceDTO.WorkspaceName);
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Maps workspace id to name for every workspace in the cached view that contains the
        /// component, whether or not it is loaded. Components are matched by id alone.
        /// </summary>
        public Dictionary<String, String> GetTrackedWorkspacesForComponent(string repositoryUrl, string componentItemId)
        {
            Dictionary<String, String> result = new Dictionary<String, String>();
            lock (this)
            {
                if (syncViewDTO != null && syncViewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO workspaceDTO in syncViewDTO.Workspaces)
                    {
                        if (workspaceDTO.Components == null)
                        {
                            continue;
                        }
                        foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                        {
                            if (!componentDTO.ComponentItemId.Equals(componentItemId))
                            {
                                continue;
                            }
                            result.Add(workspaceDTO.WorkspaceItemId, workspaceDTO.WorkspaceName);
                        }
                    }
                }
                return result;
            }
        }

        //this is to find whether a workspace plays the role of a flow target to any loaded workspace and if it does
        //then is the above flow target already loaded as well or not ?
        public WorkspaceSyncDTO GetLoadedWorkspaceForStream(String streamId, String componentId, Boolean matchIncoming, Boolean matchOutgoing)
        {
            // Finds the first workspace in the cached view that has the given component loaded
            // and, when asked, uses the stream as its incoming and/or outgoing target. With both
            // flags false, any workspace where the component is loaded matches. For example,
            // matchIncoming true and matchOutgoing false returns a workspace whose incoming target
            // is the stream, whatever its outgoing target is.
            if (syncViewDTO != null && syncViewDTO.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO workspaceDTO in syncViewDTO.Workspaces)
                {
                    if (workspaceDTO.Components != null)
                    {
                        // When matchIncoming is false, this condition is true at once and the
                        // incoming target is not compared.
                        if (!matchIncoming || streamId.Equals(workspaceDTO.TargetIncomingWorkspaceItemId))//stream match on incoming
                        {
                            // When both flags are set, the workspace must target the stream both
                            // ways.
                            if (matchOutgoing && (!streamId.Equals(workspaceDTO.TargetOutgoingWorkspaceItemId)))//stream match on outgoing
                            {
                                continue;
                            }

                            foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                            {
                                if (!componentDTO.Loaded)
                                {
                                    continue;
                                }
                                // Only loaded components count. A workspace that lists the
                                // component but has not loaded it is passed over.
                                if (componentId.Equals(componentDTO.ComponentItemId))
                                {
                                    return workspaceDTO;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can iterate while a refresh swaps the
        /// set.
        /// </summary>
        public List<LoadedComponent> GetLoadedComponents()
        {
            lock (this)
            {
                return new List<LoadedComponent>(loadedComponents);
            }
        }
        /// <summary>
        /// Wraps every workspace in the cached view, loaded or not, in view order. The result is
        /// empty before the first sync-view refresh.
        /// </summary>
        public List<WorkspaceWrapper> GetLoadedWorkspaces()
        {
            lock (this)
            {
                List<WorkspaceWrapper> wkList = new List<WorkspaceWrapper>();
                //update loaded workspaces
                if (syncViewDTO != null && syncViewDTO.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO workspaceDTO in syncViewDTO.Workspaces)
                    {
                        WorkspaceWrapper temp = new WorkspaceWrapper(workspaceDTO.RepositoryUrl, workspaceDTO.WorkspaceItemId, workspaceDTO.WorkspaceName, null, workspaceDTO, false);
                        wkList.Add(temp);
                    }
                }
                return wkList;
            }
        }
        /// <summary>
        /// Rebuilds the loaded set from the freshly cached view and replaces it only when its
        /// contents differ, raising LoadedComponentsEvent in that case. The view is read into a
        /// local once, so one consistent view is used throughout.
        /// </summary>
        private void UpdateLoadedComponents()
        {
            SyncViewDTO tempSyncviewDTO = syncViewDTO;
            HashSet<LoadedComponent> newLoadedComponents = new HashSet<LoadedComponent>();
            if (tempSyncviewDTO != null && tempSyncviewDTO.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO workspaceDTO in tempSyncviewDTO.Workspaces)
                {
                    if (workspaceDTO.Components == null)
                    {
                        continue;
                    }
                    foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                    {
                        if (!componentDTO.Loaded)
                        {
                            continue;
                        }
                        // Each entry pairs the workspace's repository URL and id with the
                        // component id. The same component loaded in two workspaces gives two
                        // entries.
                        newLoadedComponents.Add(new LoadedComponent(workspaceDTO.RepositoryUrl, workspaceDTO.WorkspaceItemId, componentDTO.ComponentItemId));
                    }
                }
            }
            Boolean hasChanged;
            lock (this)
            {
                // hasChanged is true when the sets are equal. The update and the event therefore
                // happen only under !hasChanged, meaning the loaded set really differs.
                hasChanged = loadedComponents.SetEquals(newLoadedComponents);
            }

            if (!hasChanged)
            {
                loadedComponents = newLoadedComponents;
                // The event carries a copy of the new set, taken under the lock.
                SyncEventsMediator.DefaultInstance.RaiseLoadedComponentsEvent(this, Sandbox, GetLoadedComponents());
            }
        }

        /// <summary>
        /// Rebuilds the dirty set from the freshly cached view and raises DirtyComponentsEvent only
        /// when it differs. Every component is considered, loaded or not. For example, component C
        /// in workspace W that is not at its local baseline adds (W's URL, W, C). If it is also not
        /// at the incoming baseline, it adds (target URL, target id, C).
        /// </summary>
        private void UpdateDirtyComponents()
        {
            SyncViewDTO tempSyncviewDTO = syncViewDTO;
            HashSet<LoadedComponent> newDirtyComponents = new HashSet<LoadedComponent>();
            if (tempSyncviewDTO != null && tempSyncviewDTO.Workspaces != null)
            {
                // Workspaces with no component list are skipped by the filter.
                foreach (WorkspaceSyncDTO wsDto in tempSyncviewDTO.Workspaces.Where(wsDto => wsDto.Components != null))
                {
                    foreach (ComponentSyncDTO csDto in wsDto.Components)
                    {
                        if (!csDto.AtLocalBaseline)
                        {
                            newDirtyComponents.Add(new LoadedComponent(wsDto.RepositoryUrl, wsDto.WorkspaceItemId, csDto.ComponentItemId));
                        }
                        if (!csDto.IncomingTargetAtIncomingBaseline)
                        {
                            // The incoming target's repository and id may be null here when a
                            // workspace has no flow target.
                            newDirtyComponents.Add(new LoadedComponent(wsDto.TargetIncomingRepositoryUrl, wsDto.TargetIncomingWorkspaceItemId, csDto.ComponentItemId));
                        }
                    }
                }
            }
            Boolean hasChanged;
            lock (this)
            {
                // As with loaded components, this is true when the sets match. The event fires
                // only when the dirty set differs.
                hasChanged = dirtyComponents.SetEquals(newDirtyComponents);
            }
            if (!hasChanged)
            {
                dirtyComponents = newDirtyComponents;
                // Along with the dirty set, the event carries every workspace in the view and the
                // target set, which UpdateTargetWorkspaces has just refreshed.
                SyncEventsMediator.DefaultInstance.RaiseDirtyComponentsEvent(this, Sandbox, GetDirtyComponents(), GetLoadedWorkspaces(), GetTargetWorkspaces());
            }
        }

        private List<LoadedComponent> GetDirtyComponents()
        {
            lock (this)
            {
                return new List<LoadedComponent>(dirtyComponents);
            }
        }

        /// <summary>
        /// Collects every distinct incoming and outgoing target named by a workspace or one of its
        /// components, and raises SyncTargetsChangedEvent only when the set differs from the last
        /// one. For example, two workspaces both flowing to stream S in one repository give a
        /// single S entry, if TargetWorkspace compares by its contents.
        /// </summary>
        private void UpdateTargetWorkspaces()
        {
            SyncViewDTO tempSyncviewDTO = syncViewDTO;
            HashSet<TargetWorkspace> newTargetWorkspaces = new HashSet<TargetWorkspace>();
            if (tempSyncviewDTO != null && tempSyncviewDTO.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO workspaceDTO in tempSyncviewDTO.Workspaces)
                {
                    // Only null ids are skipped. Empty ids still produce a target entry.
                    if (workspaceDTO.TargetIncomingWorkspaceItemId != null)
                    {
                        // The repository URL paired with each target is the one given for that
                        // direction at the same level, workspace or component.
                        TargetWorkspace t = new TargetWorkspace(workspaceDTO.TargetIncomingRepositoryUrl, workspaceDTO.TargetIncomingWorkspaceItemId);
                        if (!newTargetWorkspaces.Contains(t))
                        {
                            newTargetWorkspaces.Add(t);
                        }
                    }
                    if (workspaceDTO.TargetOutgoingWorkspaceItemId != null)
                    {
                        TargetWorkspace t = new TargetWorkspace(workspaceDTO.TargetOutgoingRepositoryUrl, workspaceDTO.TargetOutgoingWorkspaceItemId);
                        if (!newTargetWorkspaces.Contains(t))
                        {
                            newTargetWorkspaces.Add(t);
                        }
                    }
                    if (workspaceDTO.Components != null)
                    {
                        foreach (ComponentSyncDTO componentDTO in workspaceDTO.Components)
                        {
                            // Component targets are collected the same way, so a component that
                            // flows somewhere other than its workspace adds its own entry.
                            if (componentDTO.TargetIncomingWorkspaceItemId != null)
                            {
                                TargetWorkspace t = new TargetWorkspace(componentDTO.TargetIncomingRepositoryUrl, componentDTO.TargetIncomingWorkspaceItemId);
                                if (!newTargetWorkspaces.Contains(t))
                                {
                                    newTargetWorkspaces.Add(t);
                                }
                            }
                            if (componentDTO.TargetOutgoingWorkspaceItemId != null)
                            {
                                TargetWorkspace t = new TargetWorkspace(componentDTO.TargetOutgoingRepositoryUrl, componentDTO.TargetOutgoingWorkspaceItemId);
                                if (!newTargetWorkspaces.Contains(t))
                                {
                                    newTargetWorkspaces.Add(t);
                                }
                            }
                        }
                    }
                }
            }
            Boolean hasChanged;
            lock (this)
            {
                // This is true when the targets are unchanged. The event below is raised only when
                // they differ.
                hasChanged = targetWorkspaces.SetEquals(newTargetWorkspaces);
            }
            if (!hasChanged)
            {
                targetWorkspaces = newTargetWorkspaces;
                // Unlike the other mediator calls here, this one does not pass the cache itself as
                // the first argument.
                SyncEventsMediator.DefaultInstance.RaiseSyncTargetsChangedEvent(Sandbox, GetTargetWorkspaces());
            }
        }
        /// <summary>
        /// Returns a copy taken under the lock.
        /// </summary>
        public List<TargetWorkspace> GetTargetWorkspaces()
        {
            lock (this)
            {
                return new List<TargetWorkspace>(targetWorkspaces);
            }
        }
        /// <summary>
        /// Looks the name up in the map filled during sync-view refreshes. For an id never seen, it
        /// returns the unknown-contributor text.
        /// </summary>
        public String GetComponentName(String componentId)
        {
            ComponentSyncDTO componentSyncDTO;
            if (!componentId2DTOMap.TryGetValue(componentId, out componentSyncDTO))
            {
                // When the component is unknown, the same name text used for unknown lock owners
                // is returned.
                return FilesystemClientResources.LockInfoContributorName_Unknown;
            }
            return componentSyncDTO.ComponentName;
        }
        public Boolean IsComponentNotLocal(String componentId)
        {
            //find if component exists in this workspace
            ComponentSyncDTO componentSyncDTO;
            // Reads the map filled by sync-view refreshes without taking the lock.
            if (!componentId2DTOMap.TryGetValue(componentId, out componentSyncDTO))
            {
                // A component missing from the map counts as not local.
                return true;
            }
            //only check for target added and delered because its not local
            return (componentSyncDTO.TargetAddedType || componentSyncDTO.LocalRemovedType);
        }
        #endregion

        #region Protected Factory methods
        /// <summary>
        /// Every SyncInfo in this class is created here, for cache misses in GetSyncStatus and for
        /// map entries in UpdateSyncViewDTO. A subclass can override this to supply its own
        /// subtype.
        /// </summary>
        public virtual SyncInfo CreateSyncInfo()
        {
            return new SyncInfo();
        }

        #endregion

        #region Public API methods

        /// <summary>
        /// Despite its name, this schedules a sync-view refresh rather than raising an event
        /// itself. The SyncViewEvent comes later, from UpdateSyncViewDTO. Unlike the daemon
        /// listener, it does not check for a sandbox first, and Update returns early when none is
        /// set.
        /// </summary>
        public void RaiseSyncViewEvent()
        {
            LOG("SyncCache_Common.OnRefreshSyncViewEvent - sync view refresh event received from outside daemon", TRACING.events);
            ScheduleUpdate(new JobKind[] { JobKind.SyncViewDTO });
        }

        #endregion

    }
}
