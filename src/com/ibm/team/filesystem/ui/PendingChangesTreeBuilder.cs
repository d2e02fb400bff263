/*
 * BuildTree walks the sync view from workspaces to components and gives each component to
 * BuildComponent, which adds the groups the view mode allows. Wrappers are made top-down: a
 * workspace wrapper is needed for a component wrapper, and a component wrapper is needed for any
 * group, change set or file wrapper. A missing id anywhere up the chain leaves every node below it
 * without a wrapper, though the nodes themselves are still built. LastSegment labels change nodes
 * from their paths, and WorkItemsOf feeds change set wrappers. All state lives in the PCTreeItem
 * nodes passed down.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// Builds the Pending Changes tree from a sync view: a node per workspace (in its sandbox), under
    /// it a node per component with changes, and under each component the groups the view mode
    /// shows: Unresolved (local changes and conflicts not checked in), the current patch, Outgoing and Suspended
    /// change sets, and Incoming change sets, each change set with its changes and change-request links. The node types are
    /// those the context menus are chosen by (Workspace, IncomingChangeSet and IncomingChangeResource
    /// for the unresolved ones, Outgoing/ChangeSet/ChangeResource, Incoming, Suspended, and
    /// BaselineSetMultiRepoElement for a change-request link).
    /// </summary>
    public static class PendingChangesTreeBuilder
    {
        /// <summary>Replaces the root's children with the tree of the sync view (none when it is null).</summary>
        public static void BuildTree(PCTreeItem root, SyncViewDTO syncView, string cfa, PendingChangesViewMode mode)
        {
            // Clearing before the null check means a null view leaves an empty tree, not the
            // previous one.
            root.Clear();
            if (syncView == null || syncView.Workspaces == null)
            {
                return;
            }
            foreach (WorkspaceSyncDTO workspace in syncView.Workspaces)
            {
                if (workspace == null)
                {
                    continue;
                }
                PCTreeItem workspaceNode = new PCTreeItem(workspace.WorkspaceName ?? string.Empty, PCTreeItemType.Workspace, root, workspace);
                workspaceNode.CFA = cfa;
                WorkspaceWrapper workspaceWrapper = null;
                // Both the repository URL and the item id are needed. Without them the wrapper
                // stays null, and BuildComponent then makes no component wrapper and no wrappers
                // below it.
                if (!string.IsNullOrEmpty(workspace.RepositoryUrl) && !string.IsNullOrEmpty(workspace.WorkspaceItemId))
                {
                    workspaceWrapper = new WorkspaceWrapper(workspace.RepositoryUrl, workspace.WorkspaceItemId, workspace.WorkspaceName ?? string.Empty, null, workspace, false);
                }
                workspaceNode.Wrapper = workspaceWrapper;
                if (workspace.Components != null)
                {
                    foreach (ComponentSyncDTO component in workspace.Components)
                    {
                        // A component with no group to show comes back null and gets no node. Its
                        // node is built with workspaceNode as parent but is added only here.
                        PCTreeItem componentNode = BuildComponent(workspaceNode, workspaceWrapper, component, cfa, mode);
                        if (componentNode != null)
                        {
                            workspaceNode.Add(componentNode);
                        }
                    }
                }
                // A workspace node is added even when none of its components has anything to show.
                root.Add(workspaceNode);
            }
        }

        /// <summary>The component's node with the groups of the mode; null when it has nothing to show.</summary>
        private static PCTreeItem BuildComponent(PCTreeItem workspaceNode, WorkspaceWrapper workspaceWrapper, ComponentSyncDTO component, string cfa, PendingChangesViewMode mode)
        {
            if (component == null)
            {
                return null;
            }
            PCTreeItem componentNode = new PCTreeItem(component.ComponentName ?? string.Empty, PCTreeItemType.COMPONENT, workspaceNode, component);
            ComponentWrapper componentWrapper = null;
            // A component wrapper needs the workspace wrapper and both the component id and name;
            // otherwise it stays null.
            if (workspaceWrapper != null && !string.IsNullOrEmpty(component.ComponentItemId) && !string.IsNullOrEmpty(component.ComponentName))
            {
                componentWrapper = new ComponentWrapper(workspaceWrapper, component.ComponentItemId, component.ComponentName, component);
            }
            componentNode.Wrapper = componentWrapper;

            // The mode decides which groups appear, always in this order: Unresolved, current
            // patch, Outgoing, Suspended, Incoming. OUTGOING gives the first three, SUSPENDED and
            // INCOMING give only their own group, and FULL gives all five.
            bool outgoing = mode == PendingChangesViewMode.FULL || mode == PendingChangesViewMode.OUTGOING;
            if (outgoing)
            {
                AddUnresolved(componentNode, componentWrapper, component, cfa);
                AddCurrentPatch(componentNode, component);
                AddChangeSets(componentNode, FilesystemUIResources.Outgoing, PCTreeItemType.Outgoing, PCTreeItemType.ChangeSet, component.OutgoingChangeSetsAfterBasis, componentWrapper, cfa, WrapperContext.PC_OUTGOING);
            }
            if (mode == PendingChangesViewMode.FULL || mode == PendingChangesViewMode.SUSPENDED)
            {
                // In the Suspended group both the group node and its change set nodes have type
                // Suspended.
                AddChangeSets(componentNode, FilesystemUIResources.Suspended, PCTreeItemType.Suspended, PCTreeItemType.Suspended, component.Suspended, componentWrapper, cfa, WrapperContext.SUSPENDED);
            }
            if (mode == PendingChangesViewMode.FULL || mode == PendingChangesViewMode.INCOMING)
            {
                AddChangeSets(componentNode, FilesystemUIResources.Incoming, PCTreeItemType.Incoming, PCTreeItemType.Incoming, component.IncomingChangeSetsAfterBasis, componentWrapper, cfa, WrapperContext.INCOMING);
            }
            // A component with no groups gives null and is left out. For example, in INCOMING mode
            // a component with no incoming change sets disappears from the tree.
            return componentNode.Count == 0 ? null : componentNode;
        }

        /// <summary>The Unresolved group: every local change, local conflict and conflict of the component's folders.</summary>
        private static void AddUnresolved(PCTreeItem componentNode, ComponentWrapper componentWrapper, ComponentSyncDTO component, string cfa)
        {
            if (component.Unresolved == null)
            {
                return;
            }
            // The group has no handle, and its type is IncomingChangeSet, so its menu is the one
            // for that type.
            PCTreeItem group = new PCTreeItem(FilesystemUIResources.Unresolved, PCTreeItemType.IncomingChangeSet, componentNode, null);
            if (componentWrapper != null)
            {
                group.Wrapper = new PcUnresolvedNodeWrapper(cfa, componentWrapper);
            }
            foreach (UnresolvedFolderSyncDTO folder in component.Unresolved)
            {
                if (folder == null)
                {
                    continue;
                }
                if (folder.LocalChanges != null)
                {
                    foreach (LocalChangeSyncDTO change in folder.LocalChanges)
                    {
                        // A local change whose path the filter excludes for this cfa gets no node.
                        // Local conflicts and conflicts are not filtered.
                        if (PendingChangesFilterProvider.Excludes(cfa, change.Path))
                        {
                            continue;
                        }
                        // The label is the last path segment, so "/src/a/Foo.cs" shows as
                        // "Foo.cs". The change's Name is used only when the path is null or empty.
                        PCTreeItem node = new PCTreeItem(LastSegment(change.Path) ?? change.Name, PCTreeItemType.IncomingChangeResource, group, change);
                        // A file wrapper needs both the component wrapper and a target versionable
                        // id; otherwise the node has only its DTO handle.
                        if (componentWrapper != null && !string.IsNullOrEmpty(change.TargetVersionableItemId))
                        {
                            node.Wrapper = new FileItemWrapper(componentWrapper, change.TargetVersionableItemId, change.Name, change.TargetVersionableStateId, change);
                        }
                        group.Add(node);
                    }
                }
                if (folder.LocalConflicts != null)
                {
                    foreach (LocalConflictSyncDTO conflict in folder.LocalConflicts)
                    {
                        group.Add(new PCTreeItem(conflict.Name, PCTreeItemType.IncomingConflictedResource, group, conflict));
                    }
                }
                if (folder.Conflicts != null)
                {
                    foreach (ConflictSyncDTO conflict in folder.Conflicts)
                    {
                        // NewPathHint is preferred over PathHint, and Name is the last fallback
                        // for the label.
                        group.Add(new PCTreeItem(LastSegment(conflict.NewPathHint ?? conflict.PathHint) ?? conflict.Name, PCTreeItemType.IncomingConflictedResourceAdvanced, group, conflict));
                    }
                }
            }
            // The group is added only if some node survived. When every local change is filtered
            // out and there are no conflicts, there is no Unresolved group.
            if (group.Count > 0)
            {
                componentNode.Add(group);
            }
        }

        /// <summary>
        /// The component's current patch (none when it has none): a node whose handle is the change
        /// set the patch targets, which Merge patch and Remove pending patches send as the patch's
        /// id; a ConflictedChange while a change of it is unresolved, else a PendingChange.
        /// </summary>
        private static void AddCurrentPatch(PCTreeItem componentNode, ComponentSyncDTO component)
        {
            CurrentPatchDTO patch = component.CurrentPatch;
            // No patch, or a patch with no target change set id, adds nothing.
            if (patch == null || string.IsNullOrEmpty(patch.TargetChangeSetId))
            {
                return;
            }
            bool conflicted = false;
            if (patch.Changes != null)
            {
                foreach (VersionableChangeDTO change in patch.Changes)
                {
                    // The flag is set by any non-null change that is not Resolved, and |= keeps it
                    // set. Three changes with one unresolved give a ConflictedChange node.
                    conflicted |= change != null && !change.Resolved;
                }
            }
            string name = patch.Source != null ? patch.Source.Description : null;
            // The ChangeSetSyncDTO is built here only to be the node's handle. It carries the
            // target id and the source description as its comment.
            ChangeSetSyncDTO target = new ChangeSetSyncDTO { ChangeSetItemId = patch.TargetChangeSetId, ChangeSetComment = name,
                ComponentItemId = component.ComponentItemId, ComponentName = component.ComponentName };
            // The patch node sits directly under the component, not inside a group, and its label
            // is empty when the patch has no source description.
            componentNode.Add(new PCTreeItem(name ?? string.Empty, conflicted ? PCTreeItemType.ConflictedChange : PCTreeItemType.PendingChange, componentNode, target));
        }

        /// <summary>
        /// A group of change sets (none when the list is empty), each with its changes and its
        /// change-request links: nodes of the type the Open / Remove change request menus are on, their
        /// handle the link as those handlers read it.
        /// </summary>
        private static void AddChangeSets(PCTreeItem componentNode, string groupName, PCTreeItemType groupType, PCTreeItemType changeSetType,
            ChangeSetSyncDTO[] changeSets, ComponentWrapper componentWrapper, string cfa, WrapperContext context)
        {
            // A null or empty list adds no group.
            if (changeSets == null || changeSets.Length == 0)
            {
                return;
            }
            PCTreeItem group = new PCTreeItem(groupName, groupType, componentNode, null);
            // Only the Outgoing group gets a group wrapper, and only when the component wrapper
            // exists.
            if (componentWrapper != null && groupType == PCTreeItemType.Outgoing)
            {
                group.Wrapper = new PcOutgoingNodeWrapper(cfa, componentWrapper);
            }
            foreach (ChangeSetSyncDTO changeSet in changeSets)
            {
                if (changeSet == null)
                {
                    continue;
                }
                PCTreeItem changeSetNode = new PCTreeItem(changeSet.ChangeSetComment ?? string.Empty, changeSetType, group, changeSet);
                if (componentWrapper != null && !string.IsNullOrEmpty(changeSet.ChangeSetItemId))
                {
                    // The context tells the change set wrapper which group it belongs to
                    // (outgoing, suspended or incoming).
                    changeSetNode.Wrapper = new ChangeSetWrapper(componentWrapper, changeSet.ChangeSetItemId, changeSet.ChangeSetComment,
                        changeSet.AuthorContributorItemId, changeSet.AuthorContributorName, changeSet.LastChangeFormattedDate, null, changeSet, context, WorkItemsOf(changeSet));
                }
                if (changeSet.Changes != null)
                {
                    foreach (ChangeFolderSyncDTO folder in changeSet.Changes)
                    {
                        if (folder == null || folder.Changes == null)
                        {
                            continue;
                        }
                        foreach (ChangeSyncDTO change in folder.Changes)
                        {
                            // Every change in an Incoming group is a PatchResource. In Outgoing
                            // and Suspended groups, a potential conflict becomes Conflict and any
                            // other change becomes ChangeResource.
                            PCTreeItemType type = groupType == PCTreeItemType.Incoming ? PCTreeItemType.PatchResource
                                : (change.PotentialConflict ? PCTreeItemType.Conflict : PCTreeItemType.ChangeResource);
                            changeSetNode.Add(new PCTreeItem(LastSegment(change.NewPathHint ?? change.PathHint) ?? change.VersionableName, type, changeSetNode, change));
                        }
                    }
                }
                if (changeSet.OslcLinks != null)
                {
                    foreach (OslcLinkDTO link in changeSet.OslcLinks)
                    {
                        if (link == null)
                        {
                            continue;
                        }
                        // The node text falls back from the resolved description to the local
                        // description and then to the URI. The link handle's TargetComment keeps
                        // only the description and may be null.
                        string label = link.ResolvedDescription ?? link.LocalDescription;
                        // Link nodes follow the change nodes under the same change set node.
                        changeSetNode.Add(new PCTreeItem(label ?? link.Uri, PCTreeItemType.BaselineSetMultiRepoElement, changeSetNode, new ScmOslcLink { TargetUri = link.Uri, TargetComment = label }));
                    }
                }
                group.Add(changeSetNode);
            }
            componentNode.Add(group);
        }

        private static List<WorkItemDataInChangeset> WorkItemsOf(ChangeSetSyncDTO changeSet)
        {
            // Always returns a list, empty when the change set has no work items, and never null.
            // Null entries are skipped.
            List<WorkItemDataInChangeset> workItems = new List<WorkItemDataInChangeset>();
            if (changeSet.WorkItems != null)
            {
                foreach (WorkItemSyncDTO workItem in changeSet.WorkItems)
                {
                    if (workItem != null)
                    {
                        workItems.Add(new WorkItemDataInChangeset { Id = workItem.Id, Summary = workItem.Label, WorkItemItemId = workItem.WorkItemItemId });
                    }
                }
            }
            return workItems;
        }

        /// <summary>The last segment of a path ("/" or "\" separated); null for an empty path.</summary>
        private static string LastSegment(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            // Trailing separators are removed first, so "a/b/" gives "b". Mixed separators work
            // too: "a\b/c" gives "c". A path made only of separators gives an empty string, not
            // null, so callers' ?? fallbacks do not apply then.
            string trimmed = path.TrimEnd('/', '\\');
            int slash = trimmed.LastIndexOfAny(new[] { '/', '\\' });
            return slash < 0 ? trimmed : trimmed.Substring(slash + 1);
        }
    }
}
