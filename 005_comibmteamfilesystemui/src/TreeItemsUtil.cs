using System.Collections.Generic;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// Reads the pending changes tree: the files a selection of change sets changes.
    /// </summary>
    public static class TreeItemsUtil
    {
        /// <summary>
        /// Adds to the dilemma the path of every change under the given nodes (a moved item by
        /// its new path); additions and deletions are also listed apart.
        /// </summary>
        public static void GetOutgoingChanges(PartialDeliverDilemma dilemma, IEnumerable<PCTreeItem> treeItems)
        {
            if (treeItems == null)
            {
                return;
            }
            foreach (PCTreeItem item in treeItems)
            {
                GetOutgoingChanges(dilemma, item);
            }
        }

        public static void GetOutgoingChanges(PartialDeliverDilemma dilemma, PCTreeItem treeItem)
        {
            if (treeItem == null)
            {
                return;
            }
            ChangeSyncDTO change = treeItem.Handle as ChangeSyncDTO;
            if (change != null)
            {
                string path = string.IsNullOrEmpty(change.NewPathHint) ? change.PathHint : change.NewPathHint;
                if (!string.IsNullOrEmpty(path))
                {
                    dilemma.FileList.Add(path);
                    if (change.AddType)
                    {
                        dilemma.AdditionList.Add(path);
                    }
                    if (change.DeleteType)
                    {
                        dilemma.DeletionList.Add(path);
                    }
                }
            }
            foreach (TreeItem child in treeItem)
            {
                GetOutgoingChanges(dilemma, child as PCTreeItem);
            }
        }
    }
}
