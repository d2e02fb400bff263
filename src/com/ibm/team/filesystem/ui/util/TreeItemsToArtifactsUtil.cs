using System.Collections.Generic;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// Turns selected nodes of the pending changes tree into the artifacts operations take.
    /// </summary>
    public static class TreeItemsToArtifactsUtil
    {
        /// <summary>
        /// The check-in of the local changes under the nodes (all of one component) into the
        /// given change set, or a new one when newChangeSet is set; null when the nodes have no
        /// component or no local change.
        /// </summary>
        public static CheckInArtifact TreeItemToCheckInArtifact(List<PCTreeItem> items, ChangeSetSyncDTO changeSet, bool newChangeSet)
        {
            if (items == null || items.Count == 0)
            {
                return null;
            }
            ComponentArtifact componentArtifact = null;
            for (PCTreeItem node = items[0]; node != null && componentArtifact == null; node = node.Parent)
            {
                if (node.Handle is ComponentSyncDTO)
                {
                    componentArtifact = node.ToArtifact() as ComponentArtifact;
                }
            }
            if (componentArtifact == null)
            {
                return null;
            }
            List<LocalChangeSyncDTO> localChanges = new List<LocalChangeSyncDTO>();
            foreach (PCTreeItem item in items)
            {
                CollectLocalChanges(item, localChanges);
            }
            if (localChanges.Count == 0)
            {
                return null;
            }
            return new CheckInArtifact(componentArtifact, localChanges, changeSet, newChangeSet);
        }

        /// <summary>Adds the local changes of the node (a change, or a folder's changes) and of its children, once each.</summary>
        private static void CollectLocalChanges(PCTreeItem item, List<LocalChangeSyncDTO> localChanges)
        {
            if (item == null)
            {
                return;
            }
            LocalChangeSyncDTO change = item.Handle as LocalChangeSyncDTO;
            if (change != null && !localChanges.Contains(change))
            {
                localChanges.Add(change);
            }
            UnresolvedFolderSyncDTO folder = item.Handle as UnresolvedFolderSyncDTO;
            if (folder != null && folder.LocalChanges != null)
            {
                foreach (LocalChangeSyncDTO folderChange in folder.LocalChanges)
                {
                    if (!localChanges.Contains(folderChange))
                    {
                        localChanges.Add(folderChange);
                    }
                }
            }
            foreach (TreeItem child in item)
            {
                CollectLocalChanges(child as PCTreeItem, localChanges);
            }
        }
    }
}
