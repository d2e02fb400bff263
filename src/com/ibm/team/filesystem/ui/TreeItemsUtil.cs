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
        /// <summary>True when one of the nodes is a change set without a comment.</summary>
        public static bool AreThereChangeSetsWithNoComment(IEnumerable<PCTreeItem> treeItems)
        {
            foreach (PCTreeItem item in treeItems)
            {
                ChangeSetSyncDTO changeSet = item.Handle as ChangeSetSyncDTO;
                if (changeSet != null && string.IsNullOrEmpty(changeSet.ChangeSetComment))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when a workspace that one of the nodes lies under shows a conflict anywhere below
        /// it in the tree.
        /// </summary>
        public static bool AreThereConflicts(IEnumerable<PCTreeItem> treeItems)
        {
            foreach (PCTreeItem item in treeItems)
            {
                PCTreeItem workspace = item;
                while (workspace != null && !(workspace.Handle is WorkspaceSyncDTO))
                {
                    workspace = workspace.Parent;
                }
                if (workspace != null && HasConflict(workspace))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool HasConflict(TreeItem node)
        {
            foreach (TreeItem child in node)
            {
                PCTreeItem pcChild = child as PCTreeItem;
                if (pcChild != null && IsConflict(pcChild.Type))
                {
                    return true;
                }
                if (HasConflict(child))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsConflict(PCTreeItemType type)
        {
            switch (type)
            {
                case PCTreeItemType.Conflict:
                case PCTreeItemType.ConflictedChange:
                case PCTreeItemType.CompletedConflictedResource:
                case PCTreeItemType.IncomingConfigurationConflictItem:
                case PCTreeItemType.IncomingConflictedResource:
                case PCTreeItemType.IncomingConflictedResourceAdvanced:
                case PCTreeItemType.OutgoingConflictedResource:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The paths (the new one for a move) of the repository changes under the nodes: the files
        /// an accept of them writes into the sandbox. Empty for no nodes.
        /// </summary>
        public static IList<string> GetIncomingFileList(IEnumerable<PCTreeItem> treeItems)
        {
            List<string> files = new List<string>();
            if (treeItems != null)
            {
                foreach (PCTreeItem item in treeItems)
                {
                    AddChangePaths(item, files);
                }
            }
            return files;
        }

        private static void AddChangePaths(PCTreeItem item, List<string> files)
        {
            if (item == null)
            {
                return;
            }
            ChangeSyncDTO change = item.Handle as ChangeSyncDTO;
            if (change != null)
            {
                string path = string.IsNullOrEmpty(change.NewPathHint) ? change.PathHint : change.NewPathHint;
                if (!string.IsNullOrEmpty(path) && !files.Contains(path))
                {
                    files.Add(path);
                }
            }
            foreach (TreeItem child in item)
            {
                AddChangePaths(child as PCTreeItem, files);
            }
        }

        /// <summary>
        /// Whether the component (every component of the workspace when none is given) flows to the
        /// workspace's own incoming and outgoing targets, so a hierarchy can be delivered or accepted
        /// as one.
        /// </summary>
        public static bool AreHierarchicalChildrenFlowingHomogenously(WorkspaceSyncDTO workspace, ComponentSyncDTO component)
        {
            foreach (ComponentSyncDTO each in ComponentsOf(workspace, component))
            {
                if ((each.TargetOutgoingWorkspaceItemId != null && each.TargetOutgoingWorkspaceItemId != workspace.TargetOutgoingWorkspaceItemId)
                    || (each.TargetIncomingWorkspaceItemId != null && each.TargetIncomingWorkspaceItemId != workspace.TargetIncomingWorkspaceItemId))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Whether an outgoing change set of the component(s) adds or removes subcomponents.</summary>
        public static bool HasOutgoingHierarchy(WorkspaceSyncDTO workspace, ComponentSyncDTO component)
        {
            foreach (ComponentSyncDTO each in ComponentsOf(workspace, component))
            {
                if (ChangesHierarchy(each.OutgoingChangeSetsAfterBasis))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Whether an incoming change set of the component(s) adds or removes subcomponents.</summary>
        public static bool HasIncomingHierarchy(WorkspaceSyncDTO workspace, ComponentSyncDTO component)
        {
            foreach (ComponentSyncDTO each in ComponentsOf(workspace, component))
            {
                if (ChangesHierarchy(each.IncomingChangeSetsAfterBasis))
                {
                    return true;
                }
            }
            return false;
        }

        private static IEnumerable<ComponentSyncDTO> ComponentsOf(WorkspaceSyncDTO workspace, ComponentSyncDTO component)
        {
            if (component != null)
            {
                return new[] { component };
            }
            return workspace == null || workspace.Components == null ? new ComponentSyncDTO[0] : workspace.Components;
        }

        private static bool ChangesHierarchy(ChangeSetSyncDTO[] changeSets)
        {
            if (changeSets != null)
            {
                foreach (ChangeSetSyncDTO changeSet in changeSets)
                {
                    if (changeSet != null && ((changeSet.SubComponentsAdded != null && changeSet.SubComponentsAdded.Length > 0)
                        || (changeSet.SubComponentsRemoved != null && changeSet.SubComponentsRemoved.Length > 0)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>True when one of the nodes is a completed (no longer active) change set.</summary>
        public static bool AreThereCompleteChangeSets(IEnumerable<PCTreeItem> treeItems)
        {
            foreach (PCTreeItem item in treeItems)
            {
                ChangeSetSyncDTO changeSet = item.Handle as ChangeSetSyncDTO;
                if (changeSet != null && !changeSet.IsActive)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>True when all the nodes lie under one workspace of the tree.</summary>
        public static bool AreUnderOneWorkspace(IEnumerable<PCTreeItem> treeItems)
        {
            return AreUnderOne(treeItems, item =>
            {
                WorkspaceSyncDTO workspace = item.FindHandleOfType<WorkspaceSyncDTO>();
                return workspace == null ? null : workspace.WorkspaceItemId;
            });
        }

        /// <summary>True when all the nodes lie under one component of one workspace.</summary>
        public static bool AreUnderOneComponent(IEnumerable<PCTreeItem> treeItems)
        {
            return AreUnderOneWorkspace(treeItems) && AreUnderOne(treeItems, item =>
            {
                ComponentSyncDTO component = item.FindHandleOfType<ComponentSyncDTO>();
                return component == null ? null : component.ComponentItemId;
            });
        }

        private static bool AreUnderOne(IEnumerable<PCTreeItem> treeItems, System.Func<PCTreeItem, string> idOf)
        {
            string first = null;
            foreach (PCTreeItem item in treeItems)
            {
                string id = idOf(item);
                if (id == null || (first != null && id != first))
                {
                    return false;
                }
                first = id;
            }
            return first != null;
        }
    }
}
