using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// A node of the pending changes tree: its kind, the sync DTO it shows (Handle), the wrapper
    /// the menus act on, and the decoration the view draws (colour, overlay, build error count).
    /// Its children are the node's own items.
    /// </summary>
    public class PCTreeItem : TreeItem
    {
        private bool expanded;
        private bool selected;
        private int buildErrorCount;
        private string displayNameColor;
        private string overlay1;
        private string overlay2;
        private string overlay4;

        public PCTreeItem(string name, PCTreeItemType type, PCTreeItem parent, object handle)
            : base(name, null, parent, handle)
        {
            Type = type;
        }

        public PCTreeItemType Type { get; set; }

        public Wrapper Wrapper { get; set; }

        /// <summary>The copy file area (sandbox) the node's changes live in.</summary>
        public string CFA { get; set; }

        public new PCTreeItem Parent
        {
            get { return base.Parent as PCTreeItem; }
            set { base.Parent = value; }
        }

        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; OnPropertyChanged("Expanded"); }
        }

        public bool Selected
        {
            get { return selected; }
            set { selected = value; OnPropertyChanged("Selected"); }
        }

        public int BuildErrorCount
        {
            get { return buildErrorCount; }
            set { buildErrorCount = value; OnPropertyChanged("BuildErrorCount"); }
        }

        public string DefaultDisplayNameColor { get; set; }

        public string DisplayNameColor
        {
            get { return displayNameColor; }
            set { displayNameColor = value; OnPropertyChanged("DisplayNameColor"); }
        }

        /// <summary>The overlay image drawn at the top left (its path, e.g. "images\\chng-plus_ovr.gif").</summary>
        public string Overlay1
        {
            get { return overlay1; }
            set { overlay1 = value; OnPropertyChanged("Overlay1"); }
        }

        /// <summary>The overlay image drawn at the bottom left (e.g. "images\\current_ovr.gif").</summary>
        public string Overlay2
        {
            get { return overlay2; }
            set { overlay2 = value; OnPropertyChanged("Overlay2"); }
        }

        public string Overlay4
        {
            get { return overlay4; }
            set { overlay4 = value; OnPropertyChanged("Overlay4"); }
        }

        /// <summary>
        /// Whether the node is a file change as the tree builder makes it (unresolved, in an outgoing
        /// or an incoming change set, a conflict): the nodes Enter and a double-click compare.
        /// </summary>
        public bool IsFileChange
        {
            get
            {
                return Type == PCTreeItemType.IncomingChangeResource || Type == PCTreeItemType.ChangeResource ||
                    Type == PCTreeItemType.Conflict || Type == PCTreeItemType.PatchResource;
            }
        }

        /// <summary>
        /// Opens the compare of a change node: a checked-in change against its before state, a local
        /// change (not checked in) against its state in the workspace, the file in the sandbox.
        /// </summary>
        public void OpenCompare(bool externalTool, IProgressMonitor monitor)
        {
            string repositoryUrl = FindHandleOfType<WorkspaceSyncDTO>().RepositoryUrl;
            string cfa = GetSandbox();
            ChangeSyncDTO change = Handle as ChangeSyncDTO;
            if (change != null)
            {
                OpenCompareEditor.OpenOnChangeSync(repositoryUrl, cfa, change, externalTool, monitor);
                return;
            }
            LocalChangeSyncDTO local = (LocalChangeSyncDTO)Handle;
            OpenCompareEditor.OpenOnChangeAndLocal(repositoryUrl, cfa, local.TargetVersionableItemId, local.TargetVersionableStateId,
                local.ResultingPath ?? local.Path ?? local.OriginalPath, externalTool, monitor);
        }

        /// <summary>
        /// The operation artifact of the node, built up its ancestry: a workspace node gives a
        /// WorkspaceArtifact in its sandbox, a component node a ComponentArtifact of its workspace, a
        /// baseline or change set node a BaselineArtifact/ChangeSetArtifact of its component (incoming,
        /// suspended or outgoing as the component lists it). Null for any other node, or when an
        /// ancestor is missing.
        /// </summary>
        public PendingChangesArtifact ToArtifact()
        {
            string cfa = GetSandbox();
            WorkspaceSyncDTO workspace = Handle as WorkspaceSyncDTO;
            if (workspace != null)
            {
                return cfa == null ? null : new WorkspaceArtifact(cfa, workspace);
            }
            PCTreeItem componentNode = FindNodeWithHandle<ComponentSyncDTO>();
            if (componentNode == null)
            {
                return null;
            }
            ComponentSyncDTO component = (ComponentSyncDTO)componentNode.Handle;
            WorkspaceSyncDTO contextWorkspace = componentNode.FindHandleOfType<WorkspaceSyncDTO>();
            if (contextWorkspace == null || cfa == null)
            {
                return null;
            }
            ComponentArtifact componentArtifact = new ComponentArtifact(new WorkspaceArtifact(cfa, contextWorkspace), component);
            if (componentNode == this)
            {
                return componentArtifact;
            }
            BaselineSyncDTO baseline = Handle as BaselineSyncDTO;
            if (baseline != null)
            {
                ArtifactStatus status = Contains(component.IncomingBaselines, baseline) ? ArtifactStatus.Incoming : ArtifactStatus.Outgoing;
                return new BaselineArtifact(componentArtifact, baseline, status);
            }
            ChangeSetSyncDTO changeSet = Handle as ChangeSetSyncDTO;
            if (changeSet != null)
            {
                ArtifactStatus status = ArtifactStatus.Outgoing;
                if (Contains(component.IncomingChangeSetsAfterBasis, changeSet))
                {
                    status = ArtifactStatus.Incoming;
                }
                else if (Contains(component.Suspended, changeSet))
                {
                    status = ArtifactStatus.Suspended;
                }
                return new ChangeSetArtifact(componentArtifact, changeSet, status);
            }
            return null;
        }

        /// <summary>The copy file area of this node or of its nearest ancestor that has one; null when none has.</summary>
        public string GetSandbox()
        {
            for (PCTreeItem node = this; node != null; node = node.Parent)
            {
                if (!string.IsNullOrEmpty(node.CFA))
                {
                    return node.CFA;
                }
            }
            return null;
        }

        private static bool Contains<T>(T[] array, T item) where T : class
        {
            return array != null && System.Array.IndexOf(array, item) >= 0;
        }

        /// <summary>The nearest node, this one or an ancestor, whose handle is a T.</summary>
        private PCTreeItem FindNodeWithHandle<T>() where T : class
        {
            for (PCTreeItem item = this; item != null; item = item.Parent)
            {
                if (item.Handle is T)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The handle of the nearest node, this one or an ancestor, whose handle is a T; null when
        /// there is none.
        /// </summary>
        public T FindHandleOfType<T>() where T : class
        {
            for (PCTreeItem item = this; item != null; item = item.Parent)
            {
                T handle = item.Handle as T;
                if (handle != null)
                {
                    return handle;
                }
            }
            return null;
        }
    }
}
