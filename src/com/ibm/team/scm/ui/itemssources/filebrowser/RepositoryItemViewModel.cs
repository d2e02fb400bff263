/*
 * Models one node of a repository file-browser tree and loads that node's children in the
 * background. The node may be a workspace, a snapshot, a component, a baseline, a folder, a file
 * or a symbolic link. PopulateChildren picks one of three loaders from ItemType, and each runs on
 * an OperationRunner with a hidden progress viewer. Workspaces list their components, snapshots
 * list their baselines, and every other type lists the versionables under its Path. Each loader
 * returns a list of new child nodes, and WorkerLoadCompleted swaps the pending placeholder for
 * that list or for an error node. Every node shares the ParmsRepositoryFileBrowser input of its
 * parent, except baseline nodes, which get their own; the input supplies the repository, the
 * context and the lock cache behind lock decorations.
 */
using com.ibm.team.foundation.core;
using com.ibm.team.filesystem.common.wrappers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using COMP = com.ibm.team.scm;
using workspace = com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.scm.ui.itemssources.filebrowser
{
    /// <summary>
    /// The ItemType of a node decides which loader fills its children and which wrapper the Wrapper
    /// property builds for it.
    /// </summary>
    public class RepositoryItemViewModel : TreeItemViewModel
    {
        /// <summary>
        /// LoadChildItems compares these three type names with Versionable.TypeName to choose the
        /// child's ItemType and icon; a child with any other type name becomes UNKNOWN.
        /// </summary>
        private const string FILE_TYPE = "com.ibm.team.filesystem.FileItem";
        private const string FOLDER_TYPE = "com.ibm.team.scm.Folder";
        private const string SYMLINK_TYPE = "com.ibm.team.filesystem.SymbolicLink";

        // these constants are used to get access permissions
        private const string VERSIONABLE_FILE_ITEM_TYPE = "FileItem";
        private const string VERSIONABLE_FILE_ITEM_NAMESPACE = "com.ibm.team.filesystem";

        /// <summary>
        /// SetReadAccessPermission compares these three values with the ReadContext.ItemType of a
        /// permission report to choose which label format describes who may read the item.
        /// </summary>
        private const string PROJECTAREA_SCOPE_ITEM_TYPE = "ProjectArea";

        private const string ACCESS_GROUP_ITEM_TYPE = "AccessGroup";

        private const string PRIVATE_SCOPE_ITEM_TYPE = "Contributor";

        /// <summary>
        /// Repository path of the item inside its component: "/" for component and baseline nodes,
        /// and the parent path plus the child name below them.
        /// </summary>
        private string _path;
        /// <summary>
        /// Assign this only through the ItemType property so that GroupAndName is recomputed.
        /// </summary>
        private RepositoryItemType _itemType;

        // this will be have the parms used to kick off the file browser
        private ParmsRepositoryFileBrowser input;

        /// <summary>
        /// Component item id; LoadChildItems copies it from the parent to each child, and
        /// permission lookups, lock lookups and GetComponentWrapper all use it.
        /// </summary>
        private string _componentId;

        /// <summary>
        /// Raised at the end of WorkerLoadCompleted after children or an error node have been
        /// added, including when a load ends with no result.
        /// </summary>
        public EventHandler ChildLoaded;

        /// <summary>
        /// For component and baseline nodes this is a synthetic Versionable that carries only a
        /// Name; for items under them it is the server's versionable.
        /// </summary>
        private COMP.Versionable _versionableItem;

        private string _displayName;

        /// <summary>
        /// The Wrapper getter fills these lazily; the component, baseline, folder and file wrappers
        /// are then reused, while the symbolic-link wrapper is rebuilt on every read.
        /// </summary>
        private FileItemWrapper _fileItemWrapper;
        private FolderWrapper _folderWrapper;
        private ComponentWrapper _componentWrapper;
        private BaselineWrapper _baselineWrapper;
        private SymbolicLinkItemWrapper _symlinkWrapper;
        private string icon;
        /// <summary>
        /// Used as the workspace name when GetWorkspaceWrapper has to build a wrapper because the
        /// input carries none.
        /// </summary>
        public const string DUMMY = "dummy";

        // used for group sort order
        private string folderIndicator = "1";
        private string fileIndicator = "2";

        /// <summary>
        /// Sort key built from one of the indicators above plus the display name.
        /// </summary>
        private string groupAndName;
        /// <summary>
        /// Filled only when a permission report names this item; otherwise it stays null.
        /// </summary>
        private string readAccessPermission;
        private bool isLoaded = false;
        /// <summary>
        /// Set by UpdateLockDetailsForFile to the cache entry when the item is locked, and to null
        /// when it is not.
        /// </summary>
        public LockedResourcesCache.LockedResourcesInfo lockInfo;

        /// <summary>
        /// Leaves ItemType at its default, so the component and baseline loaders set Path,
        /// ItemType, ComponentId and Name after construction. Passes true for the base flag that
        /// the four-argument constructor exposes as addDummyItem.
        /// </summary>
        public RepositoryItemViewModel(ParmsRepositoryFileBrowser input, TreeItemViewModel parent) : base(parent, true)
        {
            this.input = input;
        }

        /// <summary>
        /// LoadChildItems uses this constructor for versionable children, passing true only for
        /// folders. Name is still null at this point, so GroupAndName is incomplete until Name is
        /// assigned.
        /// </summary>
        public RepositoryItemViewModel(ParmsRepositoryFileBrowser input, TreeItemViewModel parent, RepositoryItemType itemType, bool addDummyItem) : base(parent, addDummyItem)
        {
            this.input = input;
            this.ItemType = itemType;
        }

        // this constructor is called to create item node which is not repository resource
        // for example, snapshot containing components...
        private RepositoryItemViewModel(ParmsRepositoryFileBrowser input, TreeItemViewModel parent, string displayName, RepositoryItemType itemType, bool addDummyItem) : base(parent, addDummyItem)
        {
            this.input = input;
            // Name is assigned before ItemType here, but the ItemType setter recomputes
            // GroupAndName from the stored name, so the key still ends up consistent.
            this.Name = displayName;
            this.ItemType = itemType;
        }

        /// <summary>
        /// display name of the item
        /// </summary>
        public string Name
        {
            get
            {
                return _displayName;
            }
            private set
            {
                _displayName = value;
                // GroupAndName depends on both Name and ItemType, and each setter recomputes it.
                // Whichever of the two is assigned last leaves the correct key.
                if (this.ItemType == RepositoryItemType.FOLDER)
                {
                    this.GroupAndName = folderIndicator + _displayName;
                }
                else
                {
                    this.GroupAndName = fileIndicator + _displayName;
                }
            }
        }

        public string GroupAndName
        {
            get
            {
                return groupAndName;
            }
            set
            {
                groupAndName = value;
                // Raises a change notification so that views bound to the sort key pick up the new
                // value.
                this.OnPropertyChanged("GroupAndName");
            }
        }

        /// <summary>
        /// A plain field with no change notification; the loaders set it before the node is added
        /// to the tree.
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }

        public string ReadAccessPermission
        {
            get
            {
                return readAccessPermission;
            }
            set
            {
                readAccessPermission = value;
            }
        }

        public RepositoryItemType ItemType
        {
            get
            {
                return _itemType;
            }
            set
            {
                _itemType = value;
                if (_itemType == RepositoryItemType.FOLDER)
                {
                    this.GroupAndName = folderIndicator + this.Name;
                }
                else
                {
                    this.GroupAndName = fileIndicator + this.Name;
                }
            }

        }

        /// <summary>
        /// Component nodes take this from the component item id; their descendants inherit it
        /// through LoadChildItems.
        /// </summary>
        public string ComponentId
        {
            get
            {
                return _componentId;
            }
            set
            {
                _componentId = value;
            }
        }

        /// <summary>
        /// Read from the shared input; it throws on the pending and error nodes, whose input is
        /// null.
        /// </summary>
        public string RepositoryUrl
        {
            get
            {
                return this.input.repository.ConnectionInfo.RepositoryURI;
            }
        }

        public string WorkspaceId
        {
            get
            {
                return this.input.WorkspaceId;
            }
        }

        public string StateId
        {
            get
            {
                // Returns an empty string rather than null when no versionable is attached.
                return ResourceHandle == null ? "" : ResourceHandle.StateId;
            }
        }

        public string ItemId
        {
            get
            {
                // Returns an empty string when no handle is attached; the lock refresh and the
                // file and folder wrappers pass this id on.
                return ResourceHandle == null ? "" : ResourceHandle.ItemId;
            }
        }

        public COMP.Versionable ResourceHandle
        {
            get
            {
                return _versionableItem;
            }
            private set
            {
                _versionableItem = value;
            }
        }

        /// <summary>
        /// public access, which exposes the parms used to kick off the file browser.
        /// This object will be read, but not changed 
        /// </summary>

        public ParmsRepositoryFileBrowser Input
        {
            get
            {
                return input;
            }
        }

        public bool IsLoaded
        {
            get
            {
                return this.isLoaded;
            }
            set
            {
                // Only component nodes change their icon in response to this. The loaders set the
                // private icon field directly on new nodes, which skips the Icon notification;
                // those nodes are not yet in the tree at that point.
                this.isLoaded = value;
                this.RefreshIcon();
            }
        }

        /// <summary>
        /// Refreshes the icon based on the value of IsLoaded - if repository item type is a COMPONENT.
        /// For other item types, no operation is done.
        /// </summary>
        private void RefreshIcon()
        {
            if (this.ItemType == RepositoryItemType.COMPONENT)
            {
                // A component shows the loaded icon when IsLoaded is true and the unloaded icon
                // otherwise.
                this.Icon = this.IsLoaded ? "compont_obj.gif" : "compont_unld_obj.gif";
            }
        }

        public string Icon
        {
            get
            {
                return this.icon;
            }
            set
            {
                this.icon = value;
                this.OnPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// Assigned by LoadChildItems only when the server returned one version identifier per
        /// child; otherwise it stays null and VersionId is empty.
        /// </summary>
        public ScmVersionableIdentifier VersionDto { get; set; }

        public string VersionId
        {
            get
            {
                if (VersionDto != null)
                {
                    // The global client option is read on every get, so a change to it takes
                    // effect the next time the value is read.
                    var showFullVersionId = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowFullVersionId;

                    return showFullVersionId ? VersionDto.LongVersionId : VersionDto.ShortVersionId;
                }
                return String.Empty;
            }
        }

        private string lockDecorator;
        /// <summary>
        /// Text naming who holds the lock and in which stream; null when the item is not locked.
        /// </summary>
        public string LockDecorator
        {
            get
            {
                return lockDecorator;
            }
            set
            {
                lockDecorator = value;
                OnPropertyChanged("LockDecorator");
            }
        }

        /// <summary>
        /// Builds the wrapper for this item's type on first use and caches it; other item types get
        /// null. BASELINE nodes return the Baseline that LoadBaselineAsChildItem stored in their
        /// own input.
        /// </summary>
        public Wrapper Wrapper
        {
            get
            {
                switch (this.ItemType)
                {
                    case RepositoryItemType.COMPONENT:
                        return _componentWrapper ?? (_componentWrapper = GetComponentWrapper());
                    case RepositoryItemType.BASELINE:
                        // Only baseline nodes built by LoadBaselineAsChildItem have a Baseline in
                        // their input; on other nodes this can return null.
                        return _baselineWrapper ?? (_baselineWrapper = input.Baseline);
                    case RepositoryItemType.FOLDER:
                        return _folderWrapper ?? (_folderWrapper = GetFolderWrapper());
                    case RepositoryItemType.FILE:
                        if (_fileItemWrapper != null) return _fileItemWrapper;
                        // if type is file item, state can be determined and is needed.
                        // if type is not file item, we leave history context to "null"
                        string state = (ResourceHandle as com.ibm.team.filesystem.FileItem) != null ? ResourceHandle.StateId : null;
                        // GetComponentWrapper may build a workspace-based wrapper, or throw
                        // CoreException when the context type is not one it handles; on a throw
                        // nothing is cached, so the next read tries again.
                        _fileItemWrapper = new FileItemWrapper(GetComponentWrapper(), ItemId, Name, state);
                        _fileItemWrapper.ViewHint = WrapperViewContext.CHANGE_SETS;
                        return _fileItemWrapper;
                    case RepositoryItemType.SYM_LINK:
                        {
                            // Not cached between reads: each get builds a new wrapper and
                            // overwrites _symlinkWrapper.
                            var temp = new SymbolicLinkItemWrapper(GetComponentWrapper(), ItemId, Name,
                                ResourceHandle as com.ibm.team.filesystem.SymbolicLink);
                            temp.ViewHint = WrapperViewContext.CHANGE_SETS;
                            _symlinkWrapper = temp;
                            return _symlinkWrapper;
                        }
                    default:
                        return null;
                }
            }
        }


        /// <summary>
        /// One static placeholder shared by all nodes; RemovePendingItem finds it by reference, so
        /// it must never be replaced by a copy.
        /// </summary>
        private static RepositoryItemViewModel _pendingItemNode = new RepositoryItemViewModel(null, null,
            SCMUILibraryResources.PendingMsg, RepositoryItemType.UNKNOWN, false);

        public static RepositoryItemViewModel PendingNode
        {
            get { return _pendingItemNode; }
        }


        /// <summary>
        /// Builds a new wrapper on each call, passing the handle only when it is a Folder; the
        /// Wrapper getter does the caching.
        /// </summary>
        private FolderWrapper GetFolderWrapper()
        {
            var result = new FolderWrapper(GetComponentWrapper(), ItemId, ResourceHandle as Folder, null);
            result.ViewHint = WrapperViewContext.CHANGE_SETS;
            return result;
        }

        /// <summary>
        /// This function returns a string that represents the type of the item.
        /// This is used when refreshing the lock status of the item.
        /// </summary>
        /// <returns></returns>
        public string GetVersionableItemType()
        {
            switch (this.ItemType)
            {
                case RepositoryItemType.FILE:
                    return VERSIONABLE_FILE_ITEM_TYPE;
                case RepositoryItemType.FOLDER:
                    return "Folder";
                case RepositoryItemType.SYM_LINK:
                    return "SymbolicLink";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Symbolic links share the file namespace, while folders use their own; types other than
        /// FILE, FOLDER and SYM_LINK get an empty string.
        /// </summary>
        public string GetVersionableItemTypeNamespace()
        {
            switch (this.ItemType)
            {
                case RepositoryItemType.FILE:
                    return VERSIONABLE_FILE_ITEM_NAMESPACE;
                case RepositoryItemType.FOLDER:
                    return "com.ibm.team.scm";
                case RepositoryItemType.SYM_LINK:
                    return VERSIONABLE_FILE_ITEM_NAMESPACE;
                default:
                    return string.Empty;
            }
        }



        /// <summary>
        /// Uses the component from the input when there is one. Otherwise it builds a new wrapper
        /// for the mapped context type: Workspace, Baseline or ChangeHistory. Any other context
        /// throws CoreException. The result is not cached here.
        /// </summary>
        private ComponentWrapper GetComponentWrapper()
        {
            if (input.Component != null) return input.Component;

            String contextTypeId = ScmCommonConstants.MapContextTypeId(input.contextTypeId);
            switch (contextTypeId)
            {
                case "Workspace":
                    {
                        // create a component wrapper, based on the workspace.
                        // this allows the file browser to have a component driven history
                        var wr = GetWorkspaceWrapper();
                        // try to get the dto for passing on
                        workspace.WorkspaceSyncDTO wdto = wr.DescribingDTO as workspace.WorkspaceSyncDTO;
                        // Stays null when the workspace wrapper carries no sync DTO or when no
                        // component in it matches.
                        workspace.ComponentSyncDTO ccdto = null;
                        if (wdto != null && wdto.Components != null)
                        {
                            foreach (workspace.ComponentSyncDTO con in wdto.Components)
                            {
                                // ComponentId must be set here: a null id throws as soon as the
                                // workspace DTO has any components.
                                if (this.ComponentId.Equals(con.ComponentItemId))
                                {
                                    ccdto = con;
                                    break;
                                }
                            }
                        }
                        ComponentWrapper comp = new ComponentWrapper(wr, this.ComponentId,Name, ccdto, input.contextTypeId);
                        comp.ViewHint = WrapperViewContext.CHANGE_SETS;
                        return comp;
                    }

                case "Baseline":
                    {
                        // In a baseline context the wrapper takes the baseline id from the input.
                        ComponentWrapper comp = new ComponentWrapper(input.repository.ConnectionInfo.RepositoryURI, this.ComponentId,Name, null, input.BaselineId, input.contextTypeId);
                        comp.ViewHint = WrapperViewContext.CHANGE_SETS;
                        return comp;
                    }
                case "ChangeHistory":
                    {
                        // In a change-history context the context id itself is what the wrapper
                        // receives.
                        ComponentWrapper comp = new ComponentWrapper(input.repository.ConnectionInfo.RepositoryURI, this.ComponentId,Name, null, input.contextId, input.contextTypeId);
                        comp.ViewHint = WrapperViewContext.CHANGE_SETS;
                        return comp;
                    }
                default:
                    throw new CoreException(new Status(Severity.ERROR, "Invalid context type."), null);
            }//end switch
        }

        /// <summary>
        /// Falls back to a new wrapper built from the repository URI and workspace id. That wrapper
        /// is not stored, so each call without an input workspace creates another one.
        /// </summary>
        private WorkspaceWrapper GetWorkspaceWrapper()
        {
            WorkspaceWrapper wr = input.Workspace;
            if (wr == null)
            {
                wr = new WorkspaceWrapper(input.repository.ConnectionInfo.RepositoryURI, input.WorkspaceId, DUMMY, null, null, false);
                wr.ViewHint = WrapperViewContext.CHANGE_SETS;
            }
            return wr;
        }

        /// <summary>
        /// Chooses the loader from ItemType: workspaces load components, snapshots load baselines,
        /// and every other type loads versionables. Only the versionable loader clears Children and
        /// shows the pending node first; the other two append their results to the existing
        /// children.
        /// </summary>
        public void PopulateChildren()
        {

            if (this.ItemType.Equals(RepositoryItemType.WORKSPACE))
            {
                LoadComponentAsChildItem();
            }
            else if (this.ItemType.Equals(RepositoryItemType.SNAPSHOT))
            {
                LoadBaselineAsChildItem();
            }
            else
            {
                LoadChildItems();
            }
        }

        /// <summary>
        /// Replaces the current children with the pending placeholder, then runs the load in the
        /// background and hands the result to WorkerLoadCompleted.
        /// </summary>
        protected override void LoadChildItems()
        {
            AddPendingItem();

            HiddenProgressViewer view = new HiddenProgressViewer();
            OperationRunner<ParmsRepositoryFileBrowser, object> runner = new OperationRunner<ParmsRepositoryFileBrowser, object>(view);
            runner.Run(WorkerLoadChildItems, this.input, WorkerLoadCompleted);
        }

        /// <summary>
        /// Starts the background load of a workspace's components; WorkerLoadCompleted adds the
        /// nodes when it finishes.
        /// </summary>
        private void LoadComponentAsChildItem()
        {
            HiddenProgressViewer view = new HiddenProgressViewer();
            OperationRunner<ParmsRepositoryFileBrowser, object> runner = new OperationRunner<ParmsRepositoryFileBrowser, object>(view);
            runner.Run(WorkerLoadComponentAsChild, this.input, WorkerLoadCompleted);
        }

        /// <summary>
        /// Starts the background load of a snapshot's baselines; WorkerLoadCompleted adds the nodes
        /// when it finishes.
        /// </summary>
        private void LoadBaselineAsChildItem()
        {
            HiddenProgressViewer view = new HiddenProgressViewer();
            OperationRunner<ParmsRepositoryFileBrowser, object> runner = new OperationRunner<ParmsRepositoryFileBrowser, object>(view);
            runner.Run(WorkerLoadBaselineAsChild, this.input, WorkerLoadCompleted);
        }

        /// <summary>
        /// Refresh the lock status decorator for the underlying object.
        /// </summary>
        public void RefreshLockStatus()
        {
            // Works in the background and applies the new decoration to this node once the cache
            // has been refreshed.
            RefreshLockStatusOfVersionableInBackground();
        }

        private void RefreshLockStatusOfVersionableInBackground()
        {
            HiddenProgressViewer view = new HiddenProgressViewer();
            OperationRunner<object, object> runner = new OperationRunner<object, object>(view);
            // Asks the lock cache to reload the state of this single item, identified by
            // component, item id, type and namespace.
            runner.Run((opInput, monitor) =>
            {
                input.LockedItemsCache.RefreshLockStatusForVersionable(
                    ComponentId,
                    ItemId,
                    GetVersionableItemType(),
                    GetVersionableItemTypeNamespace(),
                    monitor);

                return null;
            },
                      null,
                      (opInput, result, cancelled, error) =>
                      {
                          // Runs whether the refresh completed, was cancelled or failed; it
                          // reapplies whatever state the cache now holds.
                          UpdateLockDetailsForFile(this, ComponentId, ItemId);
                      });
        }

        /// <summary>
        /// Drops all loaded children. A node that had any children gets a dummy child back, while a
        /// node that had none stays empty; in both cases the operation is marked complete.
        /// </summary>
        protected override void UnloadChildItems()
        {
            int childrenCount = Children.Count;
            Children.Clear();

            // re-add dummy item
            if (childrenCount > 0)
            {
                AddDummyChild();
            }

            isOpComplete = true;
        }

        /// <summary>
        /// Get the list of child file items for current node 
        /// if currently show all items, then items will be loaded recursively 
        /// for the whole branch.
        /// </summary>
        /// <returns></returns>
        private List<TreeItemViewModel> LoadChildItems(ITeamRepository repository, ScmClient scmclient,
            String workspaceId, String contextTypeId, String componentId,
            IProgressMonitor monitor)
        {
            List<TreeItemViewModel> treeChildNodes = new List<TreeItemViewModel>();

            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LoadingChildren, 100);

                // permissions...
                ScmVersionablePermissionsResult permissionRes = null;
                ParmsGetVersionablePermissions parms = null;

                // Path must be non-null. Paths starting with "/" are escaped segment by segment,
                // keeping the slashes: "/my dir/a#b" becomes "/my%20dir/a%23b". The root "/" and
                // paths that do not start with "/" are sent unchanged.
                string currentPath = Path;
                if (Path.StartsWith("/") && Path.Length > 1)
                {
                    currentPath = Uri.EscapeDataString(Path);
                    currentPath = currentPath.Replace("%2F", "/");
                }

                // cache the locks for this stream for later use
                if (ItemType == RepositoryItemType.COMPONENT && input.showLocks)
                {
                    input.LockedItemsCache.CacheLocksForComponent(componentId, new SubProgressMonitor(monitor, 2));
                }

                contextTypeId = ScmCommonConstants.MapContextTypeId(contextTypeId);
                // The workspaceId parameter carries input.contextId here, because that is what
                // WorkerLoadChildItems passes for it.
                ScmVersionable parent = scmclient.GetVersionableForPath(repository, contextTypeId, workspaceId, componentId, currentPath, input.includeVersionIdentifiers, new SubProgressMonitor(monitor, 1));

                // get the access permissions - get a list of items for which we want the permissions first
                List<string> versionableItems = new List<string>();
                Dictionary<string, ScmVersionablePermissionsReport> reportDictionary = new Dictionary<string, com.ibm.team.scm.rich.rest.dto.ScmVersionablePermissionsReport>();
                COMP.Versionable[] compchildren = parent.Children;
                // A versionable with no children yields an empty list; monitor.Done still runs in
                // the finally block.
                if (compchildren == null)
                {
                    return treeChildNodes;
                }
                foreach (COMP.Versionable data in compchildren)
                {
                    versionableItems.Add(data.ItemId);
                }

                // then call the client to find out the permissions for these items
                if (versionableItems.Count > 0)
                {
                    parms = new ParmsGetVersionablePermissions();
                    parms.versionableItemId = new string[versionableItems.Count];
                    parms.versionableItemType = new string[versionableItems.Count];
                    parms.versionableItemTypeNamespace = new string[versionableItems.Count];

                    for (int i = 0; i < versionableItems.Count; ++i)
                    {
                        parms.componentId = componentId;
                        // A child with a null item id leaves its slot in each of the three arrays
                        // null.
                        if (versionableItems[i] != null)
                        {
                            parms.versionableItemId[i] = versionableItems[i];
                            parms.versionableItemType[i] = VERSIONABLE_FILE_ITEM_TYPE;
                            parms.versionableItemTypeNamespace[i] = VERSIONABLE_FILE_ITEM_NAMESPACE;
                        }
                    }

                    // Makes a single server call for every child; each returned report can cover
                    // several item ids.
                    permissionRes = ScmClient.DefaultInstance.GetVersionablePermissions(repository, parms, new SubProgressMonitor(monitor, 2));

                    // build a dictionary of item->ScmVersionablePermissionsReport objects. This will be used to get the permissions
                    // for an item
                    if (permissionRes.Reports != null)
                    {
                        foreach (ScmVersionablePermissionsReport report in permissionRes.Reports)
                        {
                            if (report.Items != null)
                            {
                                foreach (string s in report.Items)
                                {
                                    // Indexes each report by every item it covers. An item id that
                                    // appears twice across reports makes Add throw, which ends
                                    // this load.
                                    reportDictionary.Add(s, report);
                                }
                            }
                        }
                    }
                }

                // for each child...
                bool verIDSReturn = (parent.ChildrenVersionIdentifiers != null) && (parent.Children.Length == parent.ChildrenVersionIdentifiers.Length);
                for (int i = 0; i < compchildren.Length; ++i)
                {
                    COMP.Versionable data = compchildren[i];

                    // In a move context only folders are listed; files, symbolic links and unknown
                    // items are skipped.
                    if (input.moveInRepositoryContext == false || FOLDER_TYPE.Equals(data.TypeName))
                    {
                        RepositoryItemViewModel node;
                        if (FOLDER_TYPE.Equals(data.TypeName))
                        {
                            node = new RepositoryItemViewModel(input, this, RepositoryItemType.FOLDER, true);
                            node.icon = "folder_obj.gif";
                        }
                        else if (FILE_TYPE.Equals(data.TypeName))
                        {
                            node = new RepositoryItemViewModel(input, this, RepositoryItemType.FILE, false);
                            node.icon = "file_obj.gif";
                        }
                        else if (SYMLINK_TYPE.Equals(data.TypeName))
                        {
                            node = new RepositoryItemViewModel(input, this, RepositoryItemType.SYM_LINK, false);
                            node.icon = SCMImageCollection.SYM_LINK_ICON;
                        }
                        else
                        {
                            // Unknown types get no icon.
                            node = new RepositoryItemViewModel(input, this, RepositoryItemType.UNKNOWN, false);
                        }

                        if (verIDSReturn)
                        {
                            node.VersionDto = parent.ChildrenVersionIdentifiers[i];
                        }

                        // Reads from the lock cache; if the component locks were never cached, the
                        // node ends up with its lock decoration cleared.
                        UpdateLockDetailsForFile(node, componentId, data.ItemId);

                        node.ComponentId = componentId;

                        // set the read access permissions 
                        if (reportDictionary.ContainsKey(data.ItemId))
                        {
                            ScmVersionablePermissionsReport report = reportDictionary[data.ItemId];
                            SetReadAccessPermission(report, node);
                        }

                        // Avoids a double slash under the root: "/" plus "src" gives "/src", while
                        // "/src" plus "/" and "a.txt" gives "/src/a.txt".
                        if (Path.Equals("/"))
                        {
                            node.Path = Path + data.Name;
                        }
                        else
                        {
                            node.Path = Path + "/" + data.Name;
                        }
                        // Name is set after ItemType, so GroupAndName ends up as, for example,
                        // "1src" for a folder.
                        node.Name = data.Name;
                        node.ResourceHandle = data;
                        treeChildNodes.Add(node);
                    }
                }
                
                // clean up the items in the dictionary
                reportDictionary.Clear();
            }
            finally
            {
                // Closes the monitor on every exit path, including the early return for an empty
                // folder.
                monitor.Done();
            }

            return treeChildNodes;

        }

        /// <summary>
        /// A ReadContext item type other than the three known ones leaves the node's permission
        /// unchanged; the report's ReadContext must be non-null.
        /// </summary>
        private void SetReadAccessPermission(ScmVersionablePermissionsReport report, RepositoryItemViewModel node)
        {
            // set the permission string based on the type
            if (report.ReadContext.ItemType == ACCESS_GROUP_ITEM_TYPE)
            {
                node.ReadAccessPermission = String.Format(SCMUILibraryResources.REPO_VIEW_ACCESS_GROUP_AND_NAME, report.ReadContextLabel);
            }
            else if (report.ReadContext.ItemType == PROJECTAREA_SCOPE_ITEM_TYPE)
            {
                node.ReadAccessPermission = String.Format(SCMUILibraryResources.REPO_VIEW_PROJECT_AREA_AND_NAME, report.ReadContextLabel);
            }
            else if (report.ReadContext.ItemType == PRIVATE_SCOPE_ITEM_TYPE)
            {
                node.ReadAccessPermission = String.Format(SCMUILibraryResources.REPO_VIEW_CONTRIBUTOR_AND_NAME, report.ReadContextLabel);
            }
        }

        /// <summary>
        /// Copies lock state from the cache onto the node: the decorator text, a blue overlay and
        /// user color for the current user's lock, an orange overlay and team color otherwise. All
        /// four fields are cleared when the item is not locked.
        /// </summary>
        private void UpdateLockDetailsForFile(RepositoryItemViewModel node, string componentId, string versionableId)
        {
            LockedResourcesCache.LockedResourcesInfo info;

            if (input.LockedItemsCache.IsResourceLocked(componentId, versionableId, out info))
            {
                // see if it is locked
                node.lockInfo = info;
                node.LockDecorator = GetFileLockDecorator(info);
                node.Overlay3 = info.IsUserLock ? "lock_blue_ovr.gif" : "lock_orange_ovr.gif";
                node.LockColor = info.IsUserLock ? COLOR_USERLOCK : COLOR_TEAMLOCK;
            }
            else
            {
                node.lockInfo = null;
                node.LockDecorator = null;
                node.Overlay3 = null;
                node.LockColor = null;
            }
        }

        /// <summary>
        /// Leaves the node untouched when either the component id or the stream is missing.
        /// Otherwise it sets the decorator from the stream's properties and picks the overlay and
        /// color from who holds the lock.
        /// </summary>
        private void UpdateLockDetailsForComponent(RepositoryItemViewModel node,
            ITeamRepository repository,
            String componentId,
            WorkspaceDTO targetStreamDto)
        {
            if (componentId == null || targetStreamDto == null)
            {
                return;
            }
            String sname = targetStreamDto.Workspace.Name;
            bool? isUserLock;
            node.LockDecorator = GetComponentLockDecorator(repository, targetStreamDto, componentId, sname, out isUserLock);

            // GetComponentLockDecorator sets isUserLock to true or false whenever it returns text,
            // so a non-null decorator always gets an overlay here.
            if (node.LockDecorator != null)
            {
                if (isUserLock != null && isUserLock == true)
                {
                    node.Overlay3 = "lock_blue_ovr.gif";
                    node.LockColor = COLOR_USERLOCK;
                }
                else if (isUserLock != null && isUserLock == false)
                {
                    node.Overlay3 = "lock_orange_ovr.gif";
                    node.LockColor = COLOR_TEAMLOCK;
                }
            }
            else
            {
                node.Overlay3 = null;
                node.LockColor = null;
            }
        }


        /// <summary>
        /// Takes the sync DTO path when the input describes a loaded workspace that has a
        /// components list. Otherwise it fetches the workspace from the server and reads lock
        /// holders from the target stream's properties. Both paths create component nodes with Path
        /// "/".
        /// </summary>
        private List<TreeItemViewModel> LoadComponentAsChildItem(ITeamRepository repository, ScmClient scmclient,
            String contextId, bool showLocks,
            IProgressMonitor monitor)
        {
            List<TreeItemViewModel> treeChildNodes = new List<TreeItemViewModel>();

            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LoadingChildren, 100);

            try
            {
                // Reports 20 of the 100 units at once; the server path then adds sub-monitors of
                // 50, 5 and possibly 50.
                monitor.Worked(20);

                workspace.WorkspaceSyncDTO workspaceSyncDto;

                // if we have loaded the workspace, then use the cached information
                if (input.describingDTO != null && input.describingDTO is workspace.WorkspaceSyncDTO)
                {
                    // we do not want to cache the components in the SyncView object, as the user can unload
                    // individual components and the cached information will be stale.
                    workspace.WorkspaceSyncDTO describingDto = LookupForUpdatedSyncDto((workspace.WorkspaceSyncDTO)input.describingDTO);

                    // When this list is null, control falls through to the server lookup below
                    // instead of returning an empty list.
                    if (describingDto.Components != null)
                    {
                        foreach (workspace.ComponentSyncDTO dto in describingDto.Components)
                        {
                            COMP.Versionable data = new COMP.Versionable();
                            data.Name = dto.ComponentName;
                            // Uses the two-argument constructor; ItemType is assigned after Path,
                            // then Name, so GroupAndName is correct by the end.
                            RepositoryItemViewModel node = new RepositoryItemViewModel(input, this);
                            node.Path = "/";
                            node.ItemType = RepositoryItemType.COMPONENT;
                            node.ComponentId = dto.ComponentItemId;
                            node.Name = dto.ComponentName;
                            node.ResourceHandle = data;
                            // The loaded state comes straight from the sync DTO here, rather than
                            // from a separate sync cache lookup.
                            node.icon = dto.Loaded ? "compont_obj.gif" : "compont_unld_obj.gif";
                            if (input.showLocks)
                            {
                                if (dto.TargetOutgoingLockedBy != null)
                                {
                                    String tsname = dto.TargetOutgoingWorkspaceName;
                                    if (dto.TargetOutgoingLockedBy.CurrentUser)
                                    {
                                        node.Overlay3 = "lock_blue_ovr.gif";
                                        node.LockColor = COLOR_USERLOCK;
                                        node.LockDecorator =
                                            String.Format(SCMUILibraryResources.ResourceLockedDecorator,
                                            SCMUILibraryResources.LockInfoContributorName_User, tsname);
                                    }
                                    else
                                    {
                                        node.Overlay3 = "lock_orange_ovr.gif";
                                        node.LockColor = COLOR_TEAMLOCK;
                                        // Falls back to the contributor's item id when no name was
                                        // supplied.
                                        String cname = dto.TargetOutgoingLockedBy.Name ?? dto.TargetOutgoingLockedBy.ContributorItemId;
                                        node.LockDecorator =
                                            String.Format(SCMUILibraryResources.ResourceLockedDecorator,
                                            cname, tsname);
                                    }
                                }
                                else
                                {
                                    node.Overlay3 = null;
                                    node.LockColor = null;
                                    node.LockDecorator = null;
                                }
                            }
                            treeChildNodes.Add(node);
                        }

                        return treeChildNodes;
                    }
                }


                // if we haven't, then look it up server side
                WorkspaceDTO wrkspaceDto = scmclient.GetWorkspace(repository, contextId, new SubProgressMonitor(monitor, 50));

                COMP.Component[] compItems = GetComponents(wrkspaceDto);

                // if we want to look up the locks, then call the repository again to get the target stream
                string cachedComponentName = null;
                WorkspaceDTO targetStreamDto = null;
                if (this.input.showLocks)
                {
                    // The lock target stream may be this same workspace, in which case the DTO
                    // already fetched is reused and only one server call is made.
                    string targetStream = this.input.LockedItemsCache.FindTargetStreamId(new SubProgressMonitor(monitor, 5));

                    if (targetStream != null)
                    {
                        // is this the workspace that we are loading? 
                        if (targetStream.Equals(wrkspaceDto.Workspace.ItemId))
                        {
                            targetStreamDto = wrkspaceDto;
                            cachedComponentName = wrkspaceDto.Workspace.Name;
                        }
                        else
                        {
                            // A different target needs a second fetch, because component locks are
                            // read from that stream's properties.
                            targetStreamDto = scmclient.GetWorkspace(repository, targetStream, new SubProgressMonitor(monitor, 50));
                            cachedComponentName = targetStreamDto.Workspace.Name;
                        }
                    }
                }

                // A component counts as loaded only if this workspace appears in the sync cache
                // and that entry marks the component as loaded.
                bool bisWorkspaceLoaded = IsWorkspaceLoaded(contextId, out workspaceSyncDto);

                foreach (Component comp in compItems)
                {
                    COMP.Versionable data = new COMP.Versionable();
                    data.Name = comp.Name;
                    RepositoryItemViewModel node = new RepositoryItemViewModel(input, this);
                    node.Path = "/";
                    node.ItemType = RepositoryItemType.COMPONENT;
                    node.ComponentId = comp.ItemId;
                    node.Name = comp.Name;
                    if (input.showLocks)
                    {
                        // When showLocks is set but no target stream was found, targetStreamDto is
                        // null and the node is left without a decoration.
                        UpdateLockDetailsForComponent(node, repository, comp.ItemId, targetStreamDto);
                    }
                    node.ResourceHandle = data;
                    bool isComponentLoaded = bisWorkspaceLoaded && IsComponentLoaded(workspaceSyncDto, node.ComponentId);
                    node.icon = isComponentLoaded ? "compont_obj.gif" : "compont_unld_obj.gif";
                    treeChildNodes.Add(node);
                }
            }
            finally
            {
                monitor.Done();
            }

            return treeChildNodes;
        }

        /// <summary>
        /// Reads the snapshot's baseline ids and fetches the baselines, asking for a refresh. Each
        /// baseline becomes a node with its own browser parameters in "Baseline" context, so
        /// expanding it browses that baseline's files. With no snapshot or no ids, the list is
        /// empty.
        /// </summary>
        private List<TreeItemViewModel> LoadBaselineAsChildItem(ITeamRepository repository, ScmClient scmclient,
            String contextId, String contextType,
            IProgressMonitor monitor)
        {
            List<TreeItemViewModel> treeChildNodes = new List<TreeItemViewModel>();

            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LoadingChildren, 100);

            try
            {
                monitor.Worked(20);

                if (this.input.Snapshot != null && this.input.Snapshot.BaselineIds != null)
                {
                    ParmsGetBaselines parms = new ParmsGetBaselines();
                    parms.repositoryUrl = input.RepositoryUri;
                    parms.baselineItemIds = input.Snapshot.BaselineIds;
                    parms.refresh = true;
                    var getBaselinesDTO = FilesystemClient.DefaultInstance.GetBaselines(parms, new SubProgressMonitor(monitor, 10));
                    if (getBaselinesDTO != null && getBaselinesDTO.BaselinesInRepository != null)
                    {
                        foreach (var baseline in getBaselinesDTO.BaselinesInRepository)
                        {
                            COMP.Versionable data = new COMP.Versionable() { Name = baseline.ComponentName };

                            // Gives each baseline its own parameters rather than the snapshot's
                            // input, carrying the baseline id, its component id and the Baseline
                            // context.
                            ParmsRepositoryFileBrowser parmsBaseline = new ParmsRepositoryFileBrowser(repository, baseline.ItemId,
                                baseline.ComponentItemId,
                                RepositoryItemType.BASELINE, false, monitor, "Baseline");

                            var componentWrapper = new ComponentWrapper(input.RepositoryUri, baseline.ComponentItemId,
                                baseline.ComponentName,
                           input.WorkspaceId, null);

                            componentWrapper.ViewHint = WrapperViewContext.CHANGE_SETS;
                            // Stored on the new parameters so that the Wrapper property of this
                            // baseline node can return it.
                            parmsBaseline.Baseline = new BaselineWrapper(componentWrapper, baseline.Id, baseline.ItemId, baseline.Name,null, baseline);

                            // ItemType is assigned before Name in the initializer, so the label
                            // gets the non-folder sort prefix "2".
                            RepositoryItemViewModel node = new RepositoryItemViewModel(parmsBaseline, this) 
                            { 
                                Path = "/", 
                                ItemType = RepositoryItemType.BASELINE, 
                                ComponentId = baseline.ComponentItemId,
                                Name = string.Format(SCMUILibraryResources.BaselineItem_Label_Format, baseline.ComponentName, baseline.Id, baseline.Name), 
                                ResourceHandle = data,
                                icon = "baseline_obj.gif",
                            };
                            treeChildNodes.Add(node);
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }

            return treeChildNodes;
        }

        private object WorkerLoadChildItems(ParmsRepositoryFileBrowser input, IProgressMonitor monitor)
        {
            ScmClient scmclient = ScmClient.DefaultInstance;
            // Runs on the operation runner with the input the runner was given. input.contextId is
            // passed as the workspace id, and the node's own ComponentId as the component.
            return LoadChildItems(input.repository, scmclient, input.contextId, input.contextTypeId, ComponentId,
                monitor);
        }

        private object WorkerLoadComponentAsChild(ParmsRepositoryFileBrowser input, IProgressMonitor monitor)
        {
            ScmClient scmclient = ScmClient.DefaultInstance;
            // Runs in the background and returns a list of component nodes for
            // WorkerLoadCompleted.
            return LoadComponentAsChildItem(input.repository, scmclient, input.contextId, input.showLocks, monitor);
        }

        private object WorkerLoadBaselineAsChild(ParmsRepositoryFileBrowser input, IProgressMonitor monitor)
        {
            ScmClient scmclient = ScmClient.DefaultInstance;
            // Runs in the background and returns a list of baseline nodes for WorkerLoadCompleted.
            return LoadBaselineAsChildItem(input.repository, scmclient, input.contextId, input.contextTypeId, monitor); 
        }

        /// <summary>
        /// Completion callback shared by all three loaders. It removes the placeholder, then adds
        /// either an error node or the loaded nodes, raises ChildLoaded and marks the operation
        /// complete. The cancellation flag is not read, so a null result without an error simply
        /// adds nothing.
        /// </summary>
        private void WorkerLoadCompleted(ParmsRepositoryFileBrowser input, object result, bool isCancelled, Exception error)
        {
            try
            {
                RemovePendingItem();

                if (error != null)
                {
                    // Logs the error text; the visible effect is the error node added below.
                    RTCTrace.Msg(TraceLevel.Warning, "Failed to retrieve child items: "+ error.ToString());
                    // Built with null input, like the pending node.
                    RepositoryItemViewModel errorItem = new RepositoryItemViewModel(null, this, SCMUILibraryResources.ProblemFetchingChildren, RepositoryItemType.UNKNOWN, false);
                    AddErrorItem(errorItem);
                }
                else if (result != null)
                {
                    // Each worker returns a List<TreeItemViewModel>, so this cast holds for every
                    // loader.
                    IEnumerable<TreeItemViewModel> fileItems = (IEnumerable<TreeItemViewModel>)result;
                    foreach (TreeItemViewModel item in fileItems)
                    {
                        Children.Add(item);
                    }
                }

                if (ChildLoaded != null)
                {
                    ChildLoaded(this, new EventArgs());
                }

                isOpComplete = true;
            }
            catch (Exception e) 
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "RepositoryItemViewModel::WorkerLoadCompleted: error "+e);
            }
        }


        /// <summary>
        /// Reports whether the workspace appears in the local sync view and returns its entry when
        /// it does; the id is matched by exact Equals against WorkspaceItemId.
        /// </summary>
        private bool IsWorkspaceLoaded(String workspaceId, out workspace.WorkspaceSyncDTO workspaceDto)
        {
            workspaceDto = null;
            workspace.SyncViewDTO syncViewDto = com.ibm.team.filesystem.client.SyncCache.Instance.GetSyncView();
            if (syncViewDto != null && syncViewDto != null && syncViewDto.Workspaces != null)
            {
                foreach (workspace.WorkspaceSyncDTO dto in syncViewDto.Workspaces)
                {
                    if (dto.WorkspaceItemId.Equals(workspaceId))
                    {
                        workspaceDto = dto;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// False when the DTO or its component list is null, or when the matching component is not
        /// loaded.
        /// </summary>
        private bool IsComponentLoaded(workspace.WorkspaceSyncDTO workspaceSyncDto, String componentId)
        {
            if (workspaceSyncDto != null && workspaceSyncDto.Components != null)
            {
                foreach (workspace.ComponentSyncDTO dto in workspaceSyncDto.Components)
                {
                    if (dto.ComponentItemId.Equals(componentId) && dto.Loaded)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// Check if the passed in workspaceSyncDto (for the snapshot being uploaded to)
        /// is the same as the latest workspaceSyncDTO from the backend, and if not then use that one.
        /// this is need so that we can detect component loading state changes etc
        private workspace.WorkspaceSyncDTO LookupForUpdatedSyncDto(workspace.WorkspaceSyncDTO existingDescribingDto)
        {
            if (existingDescribingDto.RepositoryId != null && existingDescribingDto.WorkspaceItemId != null)
            {
                // try to find in SyncCaches, and use that
                workspace.SyncViewDTO syncViewDto = com.ibm.team.filesystem.client.SyncCache.Instance.GetSyncView();
                if (syncViewDto != null && syncViewDto.Workspaces != null)
                {
                    foreach (workspace.WorkspaceSyncDTO dto in syncViewDto.Workspaces)
                    {
                        if (existingDescribingDto.RepositoryId.Equals(dto.RepositoryId) && existingDescribingDto.WorkspaceItemId.Equals(dto.WorkspaceItemId))
                        {
                            // found. use this one.
                            return dto;
                        }
                    }
                }
            }
            // existing is the current one now
            return existingDescribingDto;
        }

        /// <summary>
        /// Returns an empty array in place of null so the caller's foreach never fails.
        /// </summary>
        private COMP.Component[] GetComponents(WorkspaceDTO workspaceDto)
        {
            if (workspaceDto.Components == null)
            {
                return new COMP.Component[0];
            }
            else
            {
                return workspaceDto.Components;
            }
        }

        /// <summary>
        /// Looks up the lock target stream in the background and, when one exists, reapplies this
        /// component node's lock decoration from that stream. With no target, the callback receives
        /// null and nothing changes.
        /// </summary>
        public void UpdateLockStatus()
        {
            HiddenProgressViewer view = new HiddenProgressViewer();
            OperationRunner<object, WorkspaceDTO> runner = new OperationRunner<object, WorkspaceDTO>(view);
            runner.Run((parms, monitor) =>
            {
                // 3 of the 10 units go to finding the target and 5 to fetching it.
                monitor.BeginWork(SCMUILibraryResources.FetchingLockTarget, 10);
                try
                {
                    string target = input.LockedItemsCache.FindTargetStreamId(new SubProgressMonitor(monitor, 3));

                    if (target != null)
                    {
                        return ScmClient.DefaultInstance.GetWorkspace(input.repository, target, new SubProgressMonitor(monitor, 5));
                    }
                    return null;
                }
                finally
                {
                    monitor.Done();
                }
            },
                 null,
                (parms, result, cancelled, error) =>
                {
                    if (result != null)
                    {
                        UpdateLockDetailsForComponent(this, input.repository, ComponentId, result);
                    }
                });
        }

        /// <summary>
        /// For the current user's lock, the decorator uses the user label; otherwise it uses the
        /// holder's name from the cache, looked up by contributor id. Both include the stream name,
        /// and a null lock gives null.
        /// </summary>
        private string GetFileLockDecorator(LockedResourcesCache.LockedResourcesInfo lockInfo)
        {
            if (lockInfo != null)
            {
                if (lockInfo.IsUserLock == true)
                {
                    return String.Format(SCMUILibraryResources.ResourceLockedDecorator,
                                SCMUILibraryResources.LockInfoContributorName_User,
                                lockInfo.StreamName);
                }
                else
                {
                    // The name to show for a team lock is the contributor name, looked up from
                    // the cache by id.
                    String contributorName = this.input.LockedItemsCache.GetContributorName(lockInfo.ContributorId);

                    return String.Format(SCMUILibraryResources.ResourceLockedDecorator,
                        contributorName, lockInfo.StreamName);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null and leaves the flag null when the DTO, its workspace, the stream name or
        /// the properties are missing, or when no user holds the lock on this component. Otherwise
        /// it returns the decorator and sets the flag to whether the current user holds the lock.
        /// </summary>
        private string GetComponentLockDecorator(ITeamRepository repository,
            WorkspaceDTO workspaceDto,
            String componentId,
            String targetStreamName,
            out bool? isLockedByCurrentUser)
        {
            isLockedByCurrentUser = null;
            if (workspaceDto == null || workspaceDto.Workspace == null || String.IsNullOrEmpty(targetStreamName))
            {
                return null;
            }
            COMP.Property[] properties = workspaceDto.Workspace.Properties;
            if (properties == null || properties.Length == 0)
            {
                return null;
            }

            // is this component locked?
            String userName = ComponentLockDetailsFromScmPropertiesUtil.GetComponentLockedByUserName(properties,
                componentId);
            if (userName != null)
            {
                if (IsComponentLockedByCurrentUser(repository, properties, componentId))
                {
                    isLockedByCurrentUser = true;
                    return String.Format(SCMUILibraryResources.ResourceLockedDecorator,
                            SCMUILibraryResources.LockInfoContributorName_User,
                            targetStreamName);
                }
                else
                {
                    isLockedByCurrentUser = false;
                    return String.Format(SCMUILibraryResources.ResourceLockedDecorator,
                            userName, targetStreamName);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets whether the lock is held by the username associated with the supplied repository connection
        /// </summary>
        /// <param name="repository">identifies the current repository.  Mat be null. </param>
        /// <param name="properties"> the flat list of ianm-scm-scm-properties, on a stream dto.</param>
        /// <param name="componentId"> the component id to find inside the properties. </param>
        /// <returns>true if the current connected user is the current lock, false otherwise</returns>
        private bool IsComponentLockedByCurrentUser(ITeamRepository repository,
            COMP.Property[] properties,
            String componentId)
        {
            // Does an exact, case-sensitive comparison of the connection's login display name with
            // the value this utility returns for the lock holder.
            String lockedByUserId = ComponentLockDetailsFromScmPropertiesUtil.GetComponentLockedByUserId(properties,
                componentId);

            if (lockedByUserId == null || repository == null || repository.ConnectionInfo == null || repository.ConnectionInfo.LoginDisplayName == null)
            {
                return false;
            }

            return repository.ConnectionInfo.LoginDisplayName.Equals(lockedByUserId);
        }

        /// <summary>
        /// Synchronized locks this node instance for the call, so the three helpers that change the
        /// child list do not interleave on one node.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void AddPendingItem()
        {
            // Removes the dummy child or any earlier children, so the placeholder is the only
            // child while loading.
            Children.Clear();
            Children.Add(PendingNode);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void RemovePendingItem()
        {
            if (Children == null || Children.Count < 1) return;
            // Removes the placeholder only while it is still the first child, matched by reference
            // against the shared instance.
            if (Children[0] == PendingNode)
            {
                Children.RemoveAt(0);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void AddErrorItem(RepositoryItemViewModel errorItem)
        {
            // An error replaces all children, leaving a single error node.
            Children.Clear();
            Children.Add(errorItem);
        }

    }
}
