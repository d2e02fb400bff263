using System;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.data
{
    /// <summary>
    /// The kinds of node in the Change Explorer tree: component, change set, folder (a folder
    /// holding changes), folder change (the folder's own change) and file change.
    /// </summary>
    public enum ChangesetTreeItemType
    {
        Component,
        ChangeSet,
        Folder,
        FolderChange,
        Change
    }

    /// <summary>
    /// A node of the Change Explorer tree; its handle is the daemon's DTO for it
    /// (ChangeSetSyncDTO, ChangeFolderSyncDTO or ChangeSyncDTO; the component id for components).
    /// </summary>
    public class ChangesetTreeItem : TreeItem
    {
        public ChangesetTreeItem(string name, Uri icon, TreeItem parent, ChangesetTreeItemType type, object handle)
            : base(name, icon, parent, handle)
        {
            Type = type;
        }

        public ChangesetTreeItemType Type { get; private set; }

        public string ComponentID { get; set; }

        public string OwningWorkspaceID { get; set; }

        /// <summary>
        /// The id of the change set this node is or lies in.
        /// </summary>
        public string ChangeSetID
        {
            get
            {
                ChangeSetSyncDTO changeSet = FindHandleOfType<ChangeSetSyncDTO>();
                return changeSet != null ? changeSet.ChangeSetItemId : null;
            }
        }

        /// <summary>
        /// This node or the nearest ancestor of the given kind.
        /// </summary>
        public ChangesetTreeItem FindItemOfType(ChangesetTreeItemType type)
        {
            for (TreeItem item = this; item != null; item = item.Parent)
            {
                ChangesetTreeItem node = item as ChangesetTreeItem;
                if (node != null && node.Type == type)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// The handle of this node or of the nearest ancestor whose handle is a T.
        /// </summary>
        public T FindHandleOfType<T>() where T : class
        {
            for (TreeItem item = this; item != null; item = item.Parent)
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

    public class ChangesetTreeItems : TreeItems
    {
    }
}
