/*
 * Defines the data passed between sync code, its dialogs and its listeners. It has identity types
 * with value equality (LoadedComponent, TargetWorkspace, WorkItemInfo), plain field holders that
 * gather ids and sync DTOs for each kind of sync dialog, and a per-resource SyncInfo flag set.
 * SyncEventsMediator is a lazily created singleton that exposes one event per kind of change. Each
 * Raise method checks for subscribers and, if there are any, builds the matching EventArgs and
 * invokes them synchronously on the caller's thread. Raisers and listeners meet only through the
 * shared DefaultInstance.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Identifies a loaded component by its repository, workspace and component.
    /// </summary>
    public class LoadedComponent
    {
        /// <summary>
        /// Nothing is checked here, but Equals and GetHashCode call into all three strings, so each
        /// must be non-null for those to work.
        /// </summary>
        public LoadedComponent(string repositoryUrl, string workspaceItemId, string componentItemId)
        {
            this.repositoryUrl = repositoryUrl;
            this.workspaceItemId = workspaceItemId;
            this.componentItemId = componentItemId;
        }

        /// <summary>
        /// These fields are public and mutable, so changing one after the object is used as a
        /// dictionary key or set member changes its hash and the lookup no longer finds it.
        /// </summary>
        public string repositoryUrl;
        public string workspaceItemId;
        public string componentItemId;

        /// <summary>
        /// Requires the exact same runtime type, so a subclass instance never equals a base
        /// instance. The ids are compared with string.Equals, which is ordinal and case-sensitive.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null || GetType() != obj.GetType()) {
                return false;
            }

            LoadedComponent other = (LoadedComponent)obj;
            return repositoryUrl.Equals(other.repositoryUrl) && workspaceItemId.Equals(other.workspaceItemId) && componentItemId.Equals(other.componentItemId);
          }    

        /// <summary>
        /// XOR of the three string hashes; components that are equal have equal ids, so they always
        /// hash alike, as hashed collections require.
        /// </summary>
        public override int GetHashCode() {
            return this.repositoryUrl.GetHashCode() ^ this.workspaceItemId.GetHashCode() ^ this.componentItemId.GetHashCode();
        }
    }

    /// <summary>
    /// Represents a target workspace (a repo and workspace id)
    /// </summary>
    public class TargetWorkspace
    {
        public string RepositoryUrl { get; set; }

        public string WorkspaceItemId { get; set; }

        public TargetWorkspace(string repositoryUrl, string workspaceItemId)
        {
            RepositoryUrl = repositoryUrl;
            WorkspaceItemId = workspaceItemId;
        }

        /// <summary>
        /// Same rule as LoadedComponent: the runtime types must match exactly and both ids are
        /// compared case-sensitively, so both properties must be non-null.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var other = (TargetWorkspace)obj;
            return RepositoryUrl.Equals(other.RepositoryUrl) && WorkspaceItemId.Equals(other.WorkspaceItemId);
        }

        public override int GetHashCode()
        {
            return RepositoryUrl.GetHashCode() ^ WorkspaceItemId.GetHashCode();
        }
    }

    /// <summary>
    /// Holds zipped up information for an outgoing file sync.  Used when launching the file sync dialog
    /// </summary>
    public class OutgoingFileSyncInformation
    {
        public string sourceRepositoryURI;
        public string sourceWorkspaceId;
        public string targetRepositoryURI;
        public string targetWorkspaceId;
        public List<string> versionableIds;
        public List<string> versionableNames;
        public List<string> pathHints;
        public string changesetId;
        public bool isActive;
        public string changeSetComment;
        public WorkItemInfo[] workItemInfos;

        /// <summary>
        /// The sync DTOs are carried alongside the extracted id and name strings, so whoever
        /// receives the object gets both forms together.
        /// </summary>
        public WorkspaceSyncDTO wkspSyncDTO;
        public ComponentSyncDTO compSyncDTO;
        public ChangeSetSyncDTO changeSetSyncDTO;
    }

    /// <summary>
    /// Holds zipped up information for an incoming file sync.  Used when launching the file sync dialog
    /// </summary>
    public class IncomingFileSyncInformation
    {
        public string sourceRepositoryURI;
        public string sourceWorkspaceId;
        public string sourceChangesetId;
        public string targetRepositoryURI;
        public string targetWorkspaceId;
        public List<string> versionableIds;
        public List<string> versionableNames;
        public List<string> pathHints;
        public List<string> newPathHints;

        public WorkspaceSyncDTO wkspSyncDTO;
        public ComponentSyncDTO compSyncDTO;
        public ChangeSetSyncDTO changeSetSyncDTO;
    }

    /// <summary>
    /// Holds zipped up information for an incoming file change.
    /// Used when accepting an incoming file changeset.
    /// </summary>
    public class IncomingFileChangeInformation
    {
        public string versionableId;
        public string versionableName;
        public string pathHint;
        public string newPathHint;
        public string versionableItemType;
    }

    /// <summary>
    /// Holds zipped up information for a baseline sync.  Used when launching the baseline sync dialog 
    /// </summary>
    public class BaselineSyncInformation
    {
        public string componentItemId;
        public string baselineItemId;
        public string sourceRepositoryURI;
        public string sourceWorkspaceId;
        public string targetRepositoryURI;
        public string targetWorkspaceId;

        public WorkspaceSyncDTO wkspSyncDTO;
        public ComponentSyncDTO compSyncDTO;
        public BaselineSyncDTO baselineSyncDTO;
    }

    /// <summary>
    /// Holds zipped up information for a component sync.  Used when launching the component sync dialog 
    /// </summary>
    public class ComponentSyncInformation
    {
        public string componentItemId;
        public string sourceRepositoryURI;
        public string sourceWorkspaceId;
        /// <summary>
        /// Incoming and outgoing targets are stored separately, so they can name different
        /// repositories or workspaces for the same component.
        /// </summary>
        public string targetIncomingRepositoryURI;
        public string targetIncomingWorkspaceId;
        public string targetOutgoingRepositoryURI;
        public string targetOutgoingWorkspaceId;

        public WorkspaceSyncDTO wkspSyncDTO;
        public ComponentSyncDTO compSyncDTO;
    }

    /// <summary>
    /// Holds zipped up information for a workspace sync.  Used when launching the workspace sync dialog 
    /// </summary>
    public class WorkspaceSyncInformation
    {
        public string workspaceItemId;
        public string sourceRepositoryURI;
        public string targetIncomingRepositoryURI;
        public string targetIncomingWorkspaceId;
        public string targetOutgoingRepositoryURI;
        public string targetOutgoingWorkspaceId;

        public WorkspaceSyncDTO wkspSyncDTO;
    }

    /// <summary>
    /// Information to populate the Unresolved Dlg
    /// </summary>
    public class UnresolvedFileSyncInfo
    {
        public string sandboxPath;
        public string versionId;
        public string versionableItemType;
        public string path;
        public string originalPath;
        public string resultingPath;
        /// <summary>
        /// added, deleted and moved are independent flags; nothing in this class keeps them
        /// mutually exclusive.
        /// </summary>
        public bool added;
        public bool deleted;
        public bool moved;
        public string componentItemId;
        public string workspaceItemId;
        public string repositoryUrl;
    }

    /// <summary>
    /// Information to populate the Conflict Dlg
    /// </summary>
    public class ConflictFileSyncInfo
    {
        public int conflictId;
        public string versionablePath;
        public string versionableItemid;
        public string pathHint;
        public string newPathHint;

        public ConflictSyncDTO cfsDTO;
        public ComponentSyncDTO csDTO;
        public WorkspaceSyncDTO wsDTO;
    }

    /// <summary>
    /// Object to hold info for a work item
    /// </summary>
    public class WorkItemInfo
    {
        /// <summary>
        /// The private setters are used only by the constructor, and the repository URL is
        /// readonly, so an instance does not change after it is built.
        /// </summary>
        public string WorkItemId
        {
            get { return _workItemId; }
            private set { _workItemId = value; }
        }

        public string Label
        {
            get { return _label; }
            private set { _label = value; }
        }

        public string RepoUrl
        {
            get { return _repoUrl; }
        }

        private string _workItemId;
        private string _label;
        private readonly string _repoUrl;

        public WorkItemInfo(string workItemId, string label, string repoUrl)
        {
            WorkItemId = workItemId;
            Label = label;
            _repoUrl = repoUrl;
        }

        /// <summary>
        /// Converts an array of work item sync objects into work item info objects
        /// </summary>
        public static WorkItemInfo[] GetWorkItemInfo(string repoUrl, WorkItemSyncDTO[] syncDtos)
        {
            List<WorkItemInfo> retVal = new List<WorkItemInfo>();
            if (syncDtos == null)
            {
                return retVal.ToArray();
            }

            foreach (WorkItemSyncDTO syncDto in syncDtos)
            {
                WorkItemInfo info = new WorkItemInfo(syncDto.WorkItemItemId, syncDto.Label, repoUrl);
                retVal.Add(info);
            }
            return retVal.ToArray();
        }

        public override bool Equals(object obj)
        {
            // Equality uses only the repository URL and work item id. Label is ignored, so two
            // infos for the same item with different labels compare equal.
            if (this == obj)
            {
                return true;
            }
            if (obj == null)
            {
                return false;
            }

            // The as cast accepts subclasses, unlike the exact type check used by LoadedComponent
            // and TargetWorkspace.
            WorkItemInfo other = obj as WorkItemInfo;
            if (other == null)
            {
                return false;
            }

            return this.RepoUrl.Equals(other.RepoUrl) && this.WorkItemId.Equals(other.WorkItemId);
        }

        /// <summary>
        /// Hashes only the id; equal infos share their id, so this agrees with Equals, while the
        /// same id in two repositories only lands in the same bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return this.WorkItemId.GetHashCode();
        }

    }

    /// <summary>
    /// Mediator which is used to notify listeners of sync related changes, such as a change in the sync status of a file.
    /// </summary>
    public class SyncEventsMediator
    {
        public const String CORRUPTION_NOTIFICATION_KEY = "SandboxCorruptionNotification";
        private static SyncEventsMediator instance = null;
        private static object lockInstance = new object();

        private SyncEventsMediator()
        {
        }

        /// <summary>
        /// Creation happens under lockInstance, so concurrent first calls share one mediator; the
        /// read after the lock returns the instance already assigned.
        /// </summary>
        public static SyncEventsMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new SyncEventsMediator();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// The sender argument is not forwarded: handlers receive the mediator itself as the
        /// sender.
        /// </summary>
        public void RaiseSyncStatusEvent(object sender, List<string> newPaths, List<object> projects, List<string> ignoredResources, bool updateLocks)
        {
            if (SyncStatusEvent != null)
            {
                SyncStatusEvent(this, new SyncStatusEventArgs(newPaths, projects, ignoredResources, updateLocks));
            }
        }

        /// <summary>
        /// Overload without ignoredResources; the args then leave that list null, so handlers must
        /// allow for it.
        /// </summary>
        public void RaiseSyncStatusEvent(object sender, List<String> newPaths, List<object> projects, bool updateLocks)
        {
            if (SyncStatusEvent != null)
            {
                SyncStatusEvent(this, new SyncStatusEventArgs(newPaths, projects, updateLocks));
            }
        }

        public class SyncStatusEventArgs
            : EventArgs
        {
            /// <summary>
            /// The fields are readonly, but the lists are the caller's own objects as passed in, so
            /// later changes the caller makes show through to handlers.
            /// </summary>
            public readonly List<string> resourcePaths;
            public readonly List<string> ignoredResources;
            public readonly List<object> pscp2Projects;
            public readonly bool updateLocks;

            public SyncStatusEventArgs(List<string> newPaths, List<object> newPscp2Projects, bool updateLocks)
            {
                this.resourcePaths = newPaths;
                this.pscp2Projects = newPscp2Projects;
                this.updateLocks = updateLocks;
            }

            public SyncStatusEventArgs(List<string> newPaths, List<object> newPscp2Projects, List<string> ignoredResources, bool updateLocks)
            {
                this.resourcePaths = newPaths;
                this.pscp2Projects = newPscp2Projects;
                this.ignoredResources = ignoredResources;
                this.updateLocks = updateLocks;
            }
        }

        /// <summary>
        /// A custom delegate rather than EventHandler&lt;T&gt;, so handlers receive
        /// SyncStatusEventArgs directly typed.
        /// </summary>
        public delegate void SyncStatusHandler(object o, SyncStatusEventArgs e);
        public event SyncStatusHandler SyncStatusEvent;

        /// <summary>
        /// Unlike most Raise methods, this one returns true only when a handler was subscribed and
        /// called, and false when the view went undelivered. It also forwards the caller's sender.
        /// </summary>
        public bool RaiseSyncViewEvent(object sender, string cfa, SyncViewDTO syncView)
        {
            if (SyncViewEvent != null)
            {
                SyncViewEvent(sender, new SyncViewEventArgs(cfa, syncView));
                return true;
            }
            return false;

        }
        public class SyncViewEventArgs
            : EventArgs
        {
            private readonly string cfa;
            private readonly SyncViewDTO syncViewDTO;

            public SyncViewEventArgs(String cfa, SyncViewDTO syncViewDTO)
            {
                this.cfa = cfa;
                this.syncViewDTO = syncViewDTO;
            }

            public string CFA { get { return cfa; } }
            public SyncViewDTO SyncViewDTO { get { return syncViewDTO; } }
        }
        public delegate void SyncViewHandler(object o, SyncViewEventArgs e);
        public event SyncViewHandler SyncViewEvent;

        /// <summary>
        /// Forwards the caller's sender and passes the three flags through unchanged in the args.
        /// </summary>
        public void RaiseScheduledUpdatesEvent(object sender, String cfa, bool syncView, bool ignoredResources, bool lockedResources)
        {
            if (ScheduledUpdatesEvent != null)
            {
                ScheduledUpdatesEvent(sender, new ScheduledUpdatesEventArgs(cfa, syncView, ignoredResources, lockedResources));
            }
        }
        public class ScheduledUpdatesEventArgs
            : EventArgs
        {
            private readonly string cfa;
            private readonly bool syncView;
            private readonly bool ignoredResources;
            private readonly bool lockedResources;

            public ScheduledUpdatesEventArgs(string cfa, bool syncView, bool ignoredResources, bool lockedResources)
            {
                this.cfa = cfa;
                this.syncView = syncView;
                this.ignoredResources = ignoredResources;
                this.lockedResources = lockedResources;
            }

            public string CFA { get { return cfa; } }
            public bool SyncView { get { return syncView; } }
            public bool IgnoredResources { get { return ignoredResources; } }
            public bool LockedResources { get { return lockedResources; } }
        }
        public delegate void ScheduledUpdatesHandler(object o, ScheduledUpdatesEventArgs e);
        public event ScheduledUpdatesHandler ScheduledUpdatesEvent;

        /// <summary>
        /// Handlers receive the mediator as sender, not the sender argument.
        /// </summary>
        public void RaiseSandboxCorruptionEvent(object sender, String sandbox)
        {
            if (SandboxCorruptionEvent != null)
            {
                SandboxCorruptionEvent(this, new SandboxCorruptionEventArgs(sandbox));
            }
        }

        /// <summary>
        /// Reuses SandboxCorruptionEventArgs, so migration handlers read the sandbox from the same
        /// Sandbox property as corruption handlers.
        /// </summary>
        public void RaiseSandboxMigrationEvent(object sender, string sandbox)
        {
            if (SandboxMigrationEvent != null)
            {
                SandboxMigrationEvent(this, new SandboxCorruptionEventArgs(sandbox));
            }
        }

        public class SandboxCorruptionEventArgs
            : EventArgs
        {
            private String sandbox;

            public SandboxCorruptionEventArgs(String sandbox)
            {
                this.sandbox = sandbox;
            }

            public string Sandbox
            {
                get { return sandbox; }
            }
        }
        /// <summary>
        /// These two events use the standard EventHandler&lt;T&gt;, unlike the custom delegates
        /// used by the other events.
        /// </summary>
        public event EventHandler<SandboxCorruptionEventArgs> SandboxCorruptionEvent;
        public event EventHandler<SandboxCorruptionEventArgs> SandboxMigrationEvent;

        public void RaiseLoadedComponentsEvent(object sender, String cfa, List<LoadedComponent> loadedComponents)
        {
            if (LoadedComponentsEvent != null)
            {
                LoadedComponentsEvent(this, new LoadedComponentsEventArgs(cfa, loadedComponents));
            }
        }

        public class LoadedComponentsEventArgs
            : EventArgs
        {
            private readonly string cfa;
            private readonly List<LoadedComponent> loadedComponents;

            public LoadedComponentsEventArgs(String cfa, List<LoadedComponent> loadedComponents)
            {
                this.cfa = cfa;
                this.loadedComponents = loadedComponents;
            }

            public string CFA { get { return cfa; } }
            public List<LoadedComponent> LoadedComponents { get { return loadedComponents; } }
        }
        public delegate void LoadedComponentsHandler(object o, LoadedComponentsEventArgs e);
        public event LoadedComponentsHandler LoadedComponentsEvent;

        /// <summary>
        /// Takes no sender; handlers always receive the mediator.
        /// </summary>
        public void RaiseSyncTargetsChangedEvent(String cfa, List<TargetWorkspace> targetWorkspaces)
        {
            if (SyncTargetsChangedEvent != null)
            {
                SyncTargetsChangedEvent(this, new SyncTargetsChangedEventArgs(cfa, targetWorkspaces));
            }
        }

        public class SyncTargetsChangedEventArgs
            : EventArgs
        {
            private readonly string cfa;
            private readonly List<TargetWorkspace> targetWorkspaces;

            public SyncTargetsChangedEventArgs(String cfa, List<TargetWorkspace> targetWorkspaces)
            {
                this.cfa = cfa;
                this.targetWorkspaces = targetWorkspaces;
            }

            public string CFA { get { return cfa; } }
            public List<TargetWorkspace> TargetWorkspaces { get { return targetWorkspaces; } }
        }
        public delegate void SyncTargetsChangedHandler(object o, SyncTargetsChangedEventArgs e);
        public event SyncTargetsChangedHandler SyncTargetsChangedEvent;

        /// <summary>
        /// In the args, workspaces becomes ComponentSourceList and targets becomes
        /// ComponentTargetList; the mediator, not sender, is passed as the event source.
        /// </summary>
        public void RaiseDirtyComponentsEvent(object sender, string cfa, List<LoadedComponent> dirtyComponents, List<WorkspaceWrapper> workspaces, List<TargetWorkspace> targets)
        {
            if (DirtyComponentsEvent != null)
            {
                DirtyComponentsEvent(this, new DirtyComponentsEventArgs(cfa, dirtyComponents, workspaces, targets));
            }
        }

        public class DirtyComponentsEventArgs
            : EventArgs
        {
            /// <summary>
            /// The private setters keep handlers from reassigning these properties, but the lists
            /// themselves can still be changed.
            /// </summary>
            public string CFA { get; private set; }
            public List<LoadedComponent> DirtyComponents { get; private set; }
            public List<WorkspaceWrapper> ComponentSourceList { get; private set; }
            public List<TargetWorkspace> ComponentTargetList { get; private set; }

            public DirtyComponentsEventArgs(string cfa, List<LoadedComponent> dirtyComponents, List<WorkspaceWrapper> dirtyWorkspaces, List<TargetWorkspace> dirtyTargetWorkspaces)
            {
                CFA = cfa;
                DirtyComponents = dirtyComponents;
                ComponentSourceList = dirtyWorkspaces;
                ComponentTargetList = dirtyTargetWorkspaces;
            }
        }
        public delegate void DirtyComponentsHandler(object o, DirtyComponentsEventArgs e);
        public event DirtyComponentsHandler DirtyComponentsEvent;
    }


    /// <summary>
    /// A SyncInfo data structure that holds the sync state of a resource.
    /// </summary>
    public class SyncInfo
    {
        public bool Unresolved;
        public bool Addition;
        public bool Conflict;
        public bool LocalConflict;
        public bool Outgoing;
        public bool Incoming;
        public bool Ignored;
        public bool Locked;
        public string LockInfo { get; set; }
        public bool Shared;
        public bool Solution;

        public SyncInfo()
        {
        }

        /// <summary>
        /// Compares only six state flags. Ignored, Locked, Shared, Solution and LockInfo are left
        /// out, so two resources that differ only in those still match. Neither argument may be
        /// null.
        /// </summary>
        public static bool Match(SyncInfo element, SyncInfo other)
        {
            return
                element.Conflict == other.Conflict &&
                element.LocalConflict == other.LocalConflict &&
                element.Incoming == other.Incoming &&
                element.Outgoing == other.Outgoing &&
                element.Unresolved == other.Unresolved &&
                element.Addition == other.Addition;
        }

        /// <summary>
        /// Appends the set flags in a fixed order, each followed by a space; for example, Conflict
        /// plus Outgoing gives "{Conflict Outgoing }" and no flags gives "{}". Solution and
        /// LockInfo are not included.
        /// </summary>
        public override string ToString()
        {
            string retval = "{";
            if (Conflict) retval += "Conflict ";
            if (LocalConflict) retval += "LocalConflict ";
            if (Outgoing) retval += "Outgoing ";
            if (Incoming) retval += "Incoming ";
            if (Unresolved) retval += "Unresolved ";
            if (Addition) retval += "Addition ";
            if (Ignored) retval += "Ignored ";
            if (Locked) retval += "Locked ";
            if (Shared) retval += "Shared ";
            retval += "}";
            return retval;
        }
    }

}
