/*
 * Builds the list of context-menu entries for the pending changes tree. GetMenuItems is the entry
 * point: a selection with exactly one distinct node type goes through a large switch that appends
 * handler-built entries for that type, and any other selection goes through a filter that yields
 * at most Expand Children. Every handler is created on demand and bound to the single control
 * passed to the constructor, which is also queried for the current grouping mode. Port editor
 * entries come from ShowGapEditorMenu and work-item entries from
 * GetContributedMenuOnWorkitemGroup. Both are called only from the homogeneous switch.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client.operations;
using Microsoft.VisualStudio.Shell.Interop;
using com.ibm.team.foundation.ui.registry;
using System.Linq;
using com.ibm.team.filesystem.ui.handlers;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// Builds the context menu for the pending changes tree from the node types in the current
    /// selection.
    /// </summary>
    public class VisualStudioPendingChangesMenuItemManager
    {

        /// <summary>
        /// The control is shared with every handler created here and is queried for the work-item
        /// grouping state. It is typed to the abstract base, although the constructor only accepts
        /// the concrete PendingChangesControl.
        /// </summary>
        private AbstractPendingChangesControl control;

        /// <summary>
        /// No null check is made here. A null control would surface later, at the first member
        /// access such as IsGroupByWorkitemContext, as a NullReferenceException.
        /// </summary>
        public VisualStudioPendingChangesMenuItemManager(PendingChangesControl pcControl)
        {
            control = pcControl;
        }

        #region Menu Items
        /// <summary>
        /// A selection of a single node type gets that type's full menu; a mixed selection gets at
        /// most Expand Children. Returns null rather than an empty list when nothing applies.
        /// </summary>
        public List<ContributedMenuItem> GetMenuItems(HashSet<PCTreeItemType> types, List<PCTreeItem> selectedTreeItems)
        {
            // A fresh list is built on every call, so the caller owns the result and it never
            // aliases an earlier menu.
            List<ContributedMenuItem> newCollection = new List<ContributedMenuItem>();
            // Exactly one distinct type selects the homogeneous path. For example, {ChangeSet}
            // gets the full change set menu, while {ChangeSet, Change} gets only Expand Children.
            // An empty set also takes the else branch, where the filter loop does nothing, so it
            // yields Expand Children. A null set throws here before either branch runs.
            if (types.Count == 1)
            {
                // With Count equal to 1, First() returns the only type in the set.
                AddMenuItemsForHomogeneous(types.First(), newCollection, selectedTreeItems);
            }
            else
            {
                AddMenuItemsForNonhomogeneous(types, newCollection);
            }
            // Callers must test for null, not for an empty list. This happens, for example, for a
            // mixed selection containing an IncomingConflictedResource, or for a type that falls
            // to the default case.
            if (newCollection.Count == 0) newCollection = null;
            return newCollection;
        }
        /// <summary>
        /// Expand Children sits in the last group with relevance 0, and nearly every branch below
        /// ends with it.
        /// </summary>
        private ContributedMenuItem GetExpandChildrenMenu()
        {
            ContributedMenuItem item = new ContributedMenuItem();
            // Each call creates a new handler and item, so one Expand Children instance is never
            // shared between menus.
            ExpandChildrenHandler expandChildren = new ExpandChildrenHandler(control);
            item.Command = expandChildren.Command;
            // The handler's binding is attached to this item's own CommandBindings, next to the
            // command it executes.
            item.CommandBindings.Add(expandChildren.Binding);
            item.MenuGroup = MenuGroup.LOWEST_LEVEL;
            item.Relevance = 0;
            return item;
        }

        /// <summary>
        /// Entries are appended in the order of the Add calls. A type with no case here falls to
        /// default and adds nothing, which makes GetMenuItems return null.
        /// </summary>
        private void AddMenuItemsForHomogeneous(PCTreeItemType type, List<ContributedMenuItem> collection, List<PCTreeItem> selectedTreeItems)
        {
            switch (type)
            {
                case PCTreeItemType.PendingChange:
                    // For a plain pending change, removing the pending patch and expanding are the
                    // only actions.
                    collection.Add(new RemovePendingPatchesHandler(control).GetContributedMenuItem());
                    collection.Add(GetExpandChildrenMenu());
                    break;
                case PCTreeItemType.ConflictedChange:
                    // A conflicted change gets Merge ahead of the same Remove entry that a plain
                    // pending change gets.
                    collection.Add(new MergePatchHandler(control).GetContributedMenuItem());
                    collection.Add(new RemovePendingPatchesHandler(control).GetContributedMenuItem());
                    collection.Add(GetExpandChildrenMenu());
                    break;
                case PCTreeItemType.SandboxDomain:
                case PCTreeItemType.Workspace:
                    {
                        // The stream-level Deliver and Accept entries are offered only for
                        // Workspace nodes, and only when every selected item passes all of the
                        // checks below.
                        if (type == PCTreeItemType.Workspace)
                        {
                            // enableMenu is cleared only by a repository with component hierarchy
                            // disabled. flowsHomogenously is cleared by a missing workspace handle
                            // or by non-homogeneous flow. The two show flags record per-item
                            // hierarchy direction.
                            bool enableMenu = true;
                            bool flowsHomogenously = true;
                            bool showDeliverFromStream = true;
                            bool showAcceptIntoStream = true;

                            // Each check that fails ends the loop early: a missing workspace
                            // handle or non-homogeneous hierarchical flow hides both entries, and
                            // so does a repository with component hierarchy disabled.
                            foreach (PCTreeItem treeItem in selectedTreeItems)
                            {
                                // component is null when the item's own handle is not a component.
                                // It is passed on as is to the TreeItemsUtil checks.
                                ComponentSyncDTO component = treeItem.Handle as ComponentSyncDTO;
                                // A null result is handled immediately below by hiding both stream
                                // entries.
                                WorkspaceSyncDTO workspace = treeItem.FindHandleOfType<WorkspaceSyncDTO>();
                                if (null == workspace)
                                {
                                    flowsHomogenously = false;
                                    break;
                                }

                                // When RepositoryUrl is null the hierarchy check is skipped and
                                // the item is still evaluated.
                                if (null != workspace.RepositoryUrl)
                                {
                                    // Hierarchy support is looked up per item by its own
                                    // repository URL, so a selection spanning repositories is
                                    // checked for each one.
                                    bool isHierarchyEnabled = ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(workspace.RepositoryUrl);
                                    if (!isHierarchyEnabled)
                                    {
                                        enableMenu = false;
                                        break;
                                    }
                                }

                                if (!TreeItemsUtil.AreHierarchicalChildrenFlowingHomogenously(workspace, component))
                                {
                                    flowsHomogenously = false;
                                    break;
                                }

                                // The flags are AND-ed across the selection. For example, two
                                // items where only one has outgoing hierarchy leave
                                // showDeliverFromStream false. Once both flags are false, further
                                // items cannot change the result.
                                showDeliverFromStream &= TreeItemsUtil.HasOutgoingHierarchy(workspace, component);
                                showAcceptIntoStream &= TreeItemsUtil.HasIncomingHierarchy(workspace, component);
                                // Both flags are already false at this point, and AND-ing can
                                // never turn them back on.
                                if (!showAcceptIntoStream && !showDeliverFromStream) break;
                            }

                            // With an empty selection the loop never runs, so all four flags stay
                            // true and both stream-level entries are added.
                            if (enableMenu && flowsHomogenously)
                            {
                                if (showDeliverFromStream)
                                {
                                    // The true argument distinguishes this stream-level Deliver
                                    // from the plain Deliver that is added unconditionally below.
                                    collection.Add(new DeliverHandler(control, true).GetContributedMenuItem());
                                }
                                if (showAcceptIntoStream)
                                {
                                    // Like the Deliver above, the extra true argument marks the
                                    // stream-level Accept. It is added only when every evaluated
                                    // item had incoming hierarchy.
                                    collection.Add(new AcceptHandler(control, FilesystemOperationInVSContextManager.DefaultInstance, true).GetContributedMenuItem());
                                }
                            }
                        }

                        // The plain Deliver, Accept and Change Flow Target entries are always
                        // added for SandboxDomain and Workspace, whatever the hierarchy checks
                        // found.
                        collection.Add(new DeliverHandler(control).GetContributedMenuItem());
                        collection.Add(new AcceptHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                        collection.Add(new ChangeFlowTargetHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());

                        // ShowGapEditorMenu always assigns this out value, and it is null whenever
                        // the call returns false.
                        ContributedMenuItem menuItem;
                        // Adds Open Port Editor only for a single selected workspace component
                        // that has ports.
                        if (ShowGapEditorMenu(control, type, selectedTreeItems, out menuItem))
                        {
                            collection.Add(menuItem);
                        }
                        // The second switch on the same type adds the one entry that differs
                        // between the two node kinds. It runs after the shared entries, so those
                        // stay ahead of it in the list.
                        switch (type)
                        {
                            case PCTreeItemType.SandboxDomain:
                                // Replace Workspace is offered for sandbox domain nodes only,
                                // never for workspace nodes.
                                collection.Add(new ReplaceWorkspaceHandler(control).GetContributedMenuItem());
                                break;
                            case PCTreeItemType.Workspace:
                                // The "New" submenu (change set, baseline) goes into the first
                                // group with relevance 9.
                                ContributedMenuItem newSubmenu = new ContributedMenuItem();
                                newSubmenu.Header = FilesystemUIResources.NewMenuItem;
                                newSubmenu.MenuGroup = MenuGroup.TOP_LEVEL;
                                newSubmenu.Relevance = 9;
                                newSubmenu.Items.Add(new NewChangeSetHandler(control).GetContributedMenuItem());
                                newSubmenu.Items.Add(new NewBaselineHandler(control).GetContributedMenuItem());
                                collection.Add(newSubmenu);
                                break;
                            default:
                                break;
                        }
                        // Expand Children closes both the SandboxDomain and Workspace menus, after
                        // the type-specific entry.
                        collection.Add(GetExpandChildrenMenu());
                        break;
                    }
                case PCTreeItemType.ReleaseLineStream:
                case PCTreeItemType.ReleaseLineOpen:
                case PCTreeItemType.ReleaseLineClosed:
                case PCTreeItemType.ReleaseLineStreamGroup:
                case PCTreeItemType.ReleaseLineStreamsProjectArea:
                case PCTreeItemType.ReleaseLineStreamTeam:
                case PCTreeItemType.StreamParentMember:
                case PCTreeItemType.StreamParentNonMember:
                case PCTreeItemType.ProjectFragment:
                case PCTreeItemType.TeamAreaFragment:
                case PCTreeItemType.ProcessAreaFragment:
                    {
                        // Port actions for stream and process-area nodes come from PortsUtil,
                        // which may return null.
                        List<ContributedMenuItem> portMenuItems =
                            PortsUtil.GetContributedMenuItems(type, selectedTreeItems, this.control);

                        // A null result from PortsUtil simply contributes nothing. Expand Children
                        // is still added, so these stream and process-area nodes never produce a
                        // null menu.
                        if (portMenuItems != null)
                        {
                            collection.AddRange(portMenuItems);
                        }

                        collection.Add(GetExpandChildrenMenu());
                        break;
                    }
                // Both incoming change kinds share the undo, check-in and four resolve entries.
                // Only the change set kind adds Check In All after them.
                case PCTreeItemType.IncomingChangeResource:
                case PCTreeItemType.IncomingChangeSet:
                    collection.Add(new UndoLocalChangesHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                    collection.Add(new CheckInHandler(control).GetContributedMenuItem());
                    collection.Add(new AutoResolveHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveWithProposedHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveWithMineHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveAsMergedHandler(control).GetContributedMenuItem());
                    if (type == PCTreeItemType.IncomingChangeSet)
                    {
                        collection.Add(new CheckInAllHandler(control).GetContributedMenuItem());
                    }
                    collection.Add(GetExpandChildrenMenu());
                    break;
                // Conflicted incoming resources get compare and resolve-style entries but no
                // Expand Children. The same types also suppress Expand Children in mixed
                // selections.
                case PCTreeItemType.IncomingConflictedResource:
                    collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
                    collection.Add(new UndoLocalChangesHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                    collection.Add(new CheckInHandler(control).GetContributedMenuItem());
                    collection.Add(new OpenInExternalCompareToolHandler(control).GetContributedMenuItem());
                    collection.Add(new CompareFileWithRemoteHandler(control).GetContributedMenuItem());
                    break;
                // The advanced conflict variant adds Move Conflicts and the resolve entries but
                // omits Undo and Check In.
                case PCTreeItemType.IncomingConflictedResourceAdvanced:
                    collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
                    collection.Add(new OpenInExternalCompareToolHandler(control).GetContributedMenuItem());
                    collection.Add(new AutoResolveHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveWithProposedHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveWithMineHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveAsMergedHandler(control).GetContributedMenuItem());
                    collection.Add(new MoveConflictsHandler(control).GetContributedMenuItem());
                    collection.Add(new CompareFileWithRemoteHandler(control).GetContributedMenuItem());
                    break;
                // This differs from the advanced variant only in dropping Move Conflicts and
                // ordering Resolve As Merged before Resolve With Mine.
                case PCTreeItemType.IncomingConfigurationConflictItem:
                    collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
                    collection.Add(new OpenInExternalCompareToolHandler(control).GetContributedMenuItem());
                    collection.Add(new AutoResolveHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveWithProposedHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveAsMergedHandler(control).GetContributedMenuItem());
                    collection.Add(new ResolveWithMineHandler(control).GetContributedMenuItem());
                    collection.Add(new CompareFileWithRemoteHandler(control).GetContributedMenuItem());
                    break;
                // All four outgoing-side node kinds get Deliver first and Expand Children last.
                case PCTreeItemType.ChangeSet:
                case PCTreeItemType.Change:
                case PCTreeItemType.Suspended:
                case PCTreeItemType.Outgoing:
                    {
                        collection.Add(new DeliverHandler(control).GetContributedMenuItem());
                        // Suspend, Complete, Set Current and the port editor entry apply only to
                        // change set nodes.
                        if (type == PCTreeItemType.ChangeSet)
                        {
                            collection.Add(new SuspendChangeSetHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                            collection.Add(new CompleteChangeSetHandler(control).GetContributedMenuItem());
                            collection.Add(new SetCurrentChangeSetHandler(control).GetContributedMenuItem());

                            ContributedMenuItem gapMenuItem;
                            // For change sets, the port editor entry appears only under the
                            // ShowGapEditorMenu conditions: a single active change set that its
                            // component's current patch targets.
                            if (ShowGapEditorMenu(control, type, selectedTreeItems, out gapMenuItem))
                            {
                                collection.Add(gapMenuItem);
                            }
                        }
                        collection.Add(GetExpandChildrenMenu());
                        break;
                    }
                // The incoming-side counterpart offers only Accept plus Expand Children.
                case PCTreeItemType.Incoming:
                case PCTreeItemType.Completed:
                case PCTreeItemType.Default:
                    {
                        collection.Add(new AcceptHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                        collection.Add(GetExpandChildrenMenu());
                        break;
                    }
                // Change set groups on both sides offer only Complete Change Set plus Expand
                // Children.
                case PCTreeItemType.IncomingChangeSetGroup:
                case PCTreeItemType.OutgoingChangeSetGroup:
                    {
                        collection.Add(new CompleteChangeSetHandler(control).GetContributedMenuItem());
                        collection.Add(GetExpandChildrenMenu());
                        break;
                    }
                // Conflicts and change resources share Undo Checked-In Changes and Relocate.
                // Conflicts then add Undo Merges and the compare entries.
                case PCTreeItemType.Conflict:
                case PCTreeItemType.ChangeResource:
                    {
                        collection.Add(new UndoCheckedInChangesHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                        collection.Add(new RelocateHandler(control).GetContributedMenuItem());
                        if (type == PCTreeItemType.Conflict)
                        {
                            // The flag starts true, so an empty selection keeps Undo Merges
                            // visible. Any single item with no LastMergeState clears it.
                            bool isConflictInFlowTarget = true;

                            // Every selected conflict must have a LastMergeState for Undo Merges
                            // to appear; a single item without one hides it. The code casts each
                            // Handle to ChangeSyncDTO and dereferences it directly.
                            foreach (PCTreeItem treeItem in selectedTreeItems)
                            {
                                ChangeSyncDTO change = (treeItem.Handle as ChangeSyncDTO);

                                if (change.LastMergeState == null)
                                    isConflictInFlowTarget = false;
                            }

                            if (isConflictInFlowTarget)
                                collection.Add(new UndoMergesHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());

                            collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
                            collection.Add(new OpenInExternalCompareToolHandler(control).GetContributedMenuItem());
                            collection.Add(new CompareFileWithRemoteHandler(control).GetContributedMenuItem());
                        }
                        collection.Add(GetExpandChildrenMenu());
                        break;
                    }
                // These container nodes offer nothing but Expand Children.
                case PCTreeItemType.Repository:
                case PCTreeItemType.CompletedChangeSetGroup:
                case PCTreeItemType.Link:
                    collection.Add(GetExpandChildrenMenu());
                    break;
                // Resource nodes on the outgoing, completed and patch sides get the three compare
                // actions and Expand Children.
                case PCTreeItemType.PatchResource:
                case PCTreeItemType.OutgoingConflictedResource:
                case PCTreeItemType.CompletedConflictedResource:
                    collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
                    collection.Add(new OpenInExternalCompareToolHandler(control).GetContributedMenuItem());
                    collection.Add(new CompareFileWithRemoteHandler(control).GetContributedMenuItem());
                    collection.Add(GetExpandChildrenMenu());
                    break;
                // No Expand Children is added here. Outside the work-item grouping, a homogeneous
                // selection of these nodes therefore yields a null menu.
                case PCTreeItemType.RepoHandle:
                case PCTreeItemType.WorkItem:
                    // These nodes get entries only in the group-by-work-item view; otherwise the
                    // menu for them stays empty.
                    if (control.IsGroupByWorkitemContext())
                    {
                        // The helper may return an empty list, for example in an incoming
                        // work-item grouping, and then nothing is added.
                        collection.AddRange(GetContributedMenuOnWorkitemGroup(type, selectedTreeItems));
                    }
                    break;
                // Multi-repository baseline set elements get only Remove and Open, with no Expand
                // Children.
                case PCTreeItemType.BaselineSetMultiRepoElement:
                    {
                        collection.Add(new RemoveChangeRequest(control).GetContributedMenuItem());
                        collection.Add(new OpenChangeRequest(control).GetContributedMenuItem());
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Any of these types in a mixed selection suppresses even Expand Children, so the whole
        /// menu becomes null.
        /// </summary>
        private void AddMenuItemsForNonhomogeneous(HashSet<PCTreeItemType> types, List<ContributedMenuItem> collection)
        {
            if (types != null)
            {
                // One blocking type anywhere in the set is enough to suppress Expand Children.
                bool addMenuItems = true;
                foreach (PCTreeItemType type in types)
                {
                    switch (type)
                    {
                        case PCTreeItemType.IncomingConflictedResource:
                        case PCTreeItemType.IncomingConflictedResourceAdvanced:
                        case PCTreeItemType.IncomingConfigurationConflictItem:
                        case PCTreeItemType.RepoHandle:
                        case PCTreeItemType.BaselineSetMultiRepoElement:
                            addMenuItems = false;
                            // This break only leaves the switch statement. The check on the next
                            // line is what actually stops the foreach.
                            break;
                    }
                    if (!addMenuItems) break;
                }
                if (addMenuItems)
                {
                    collection.Add(GetExpandChildrenMenu());
                }
            }
        }

        /// <summary>
        /// Returns true and sets menuItem only when a port editor entry applies. This requires
        /// exactly one selected item, either a Workspace node that resolves to a component artifact
        /// with ports, or a ChangeSet node. For a ChangeSet, it must be active and be the target of
        /// the component's current patch.
        /// </summary>
        private bool ShowGapEditorMenu(
            AbstractPendingChangesControl control,
            PCTreeItemType type,
            List<PCTreeItem> selectedTreeItems,
            out ContributedMenuItem menuItem)
        {
            // The out value is reset first, so every return false leaves it null.
            menuItem = null;

            // The port editor entry is never offered for multi-selections. Workspace nodes qualify
            // only when the single item maps to a component artifact.
            if (type == PCTreeItemType.Workspace && selectedTreeItems.Count == 1)
            {
                PCTreeItem treeItem = selectedTreeItems[0];
                // Items whose artifact is not a ComponentArtifact skip the port check entirely and
                // fall through to return false.
                ComponentArtifact componentArtifact = treeItem.ToArtifact() as ComponentArtifact;

                if (componentArtifact != null)
                {
                    // The repository and workspace ids come from the artifact's context workspace,
                    // and the component id from its component. These three ids drive both the
                    // HasPorts query and the editor input.
                    string repoUri = componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    string workspaceItemId =
                        componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    string componentItemId = componentArtifact.component.ComponentItemId;

                    // A component with no ports gets no entry, even when the node is a single
                    // workspace component.
                    if (PortsUtil.HasPorts(repoUri, workspaceItemId, componentItemId))
                    {
                        // The editor input pairs each id with its display name and carries the
                        // tree item's CFA along. The ChangeSet branch builds the same shape of
                        // input.
                        PortEditorInput openPortEditorInput =
                            new PortEditorInput(
                                repoUri,
                                workspaceItemId,
                                componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceName,
                                componentItemId,
                                componentArtifact.component.ComponentName,
                                treeItem.CFA);

                        // The command comes from the current pending changes commands provider, so
                        // it depends on the provider set in the UI environment when the menu is
                        // built.
                        OpenPortEditorHandler openPortEditorHandler = new OpenPortEditorHandler(
                            control,
                            FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenPortEditor,
                            openPortEditorInput);

                        menuItem = openPortEditorHandler.GetContributedMenuItem();

                        // The caller adds menuItem only on true.
                        return true;
                    }
                }
            }
            else if (type == PCTreeItemType.ChangeSet && selectedTreeItems.Count == 1)
            {
                // The branch is guarded by Count == 1, so index 0 is the whole selection.
                PCTreeItem treeItem = selectedTreeItems[0];
                ChangeSetArtifact changeSetArtifact = treeItem.ToArtifact() as ChangeSetArtifact;
                if (changeSetArtifact != null)
                {
                    // The change set comes from the artifact rather than from the tree item's
                    // handle.
                    ChangeSetSyncDTO changeSet = changeSetArtifact.changeSet;

                    // An inactive change set never gets the port editor entry.
                    if (!changeSet.IsActive)
                    {
                        return false;
                    }

                    // The component is reached through the change set's own component artifact.
                    // Repository and workspace ids are then read through that component's
                    // workspace artifact.
                    ComponentArtifact componentArtifact = changeSetArtifact.componentArtifact;
                    ComponentSyncDTO componentSync = componentArtifact.component;
                    // Only the change set that the component's current patch targets opens the
                    // editor; the comparison is case-sensitive Equals on the item ids.
                    if (null != componentSync.CurrentPatch)
                    {
                        // For example, if the current patch targets change set A, only A gets the
                        // entry. Another active change set B in the same component returns false.
                        string patchTargetChangeSetItemId = componentSync.CurrentPatch.TargetChangeSetId;
                        // A null target id makes Equals return false, so no entry is shown.
                        if (changeSet.ChangeSetItemId.Equals(patchTargetChangeSetItemId))
                        {
                            string repoUri = componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                            string workspaceItemId =
                                componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                            string componentItemId = componentArtifact.component.ComponentItemId;

                            PortEditorInput openPortEditorInput = new PortEditorInput(
                                repoUri,
                                workspaceItemId,
                                componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceName,
                                componentItemId,
                                componentArtifact.component.ComponentName,
                                treeItem.CFA);

                            OpenPortEditorHandler openPortEditorHandler = new OpenPortEditorHandler(
                                control,
                                FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenPortEditor,
                                openPortEditorInput);

                            menuItem = openPortEditorHandler.GetContributedMenuItem();

                            return true;
                        }
                    }
                }
            }
            // This line is reached when any check fails, or when the type is neither Workspace nor
            // ChangeSet. menuItem is still null.
            return false;
        }

        /// <summary>
        /// Deliver and Suspend are offered only in the outgoing work-item grouping and only for a
        /// non-empty selection; otherwise the list returned is empty, never null.
        /// </summary>
        private List<ContributedMenuItem> GetContributedMenuOnWorkitemGroup(PCTreeItemType type, List<PCTreeItem> selectedTreeItems)
        {
            // The capacity of 1 is only an initial size; the list grows when both entries are
            // added.
            List<ContributedMenuItem> items = new List<ContributedMenuItem>(1);

            // This repeats the caller's type filter, so the helper returns an empty list for any
            // other type.
            if (type == PCTreeItemType.RepoHandle || type == PCTreeItemType.WorkItem)
            {
                // The outgoing-grouping check is narrower than the caller's
                // IsGroupByWorkitemContext test. In an incoming work-item grouping the list stays
                // empty, and the homogeneous menu then becomes null.
                if (selectedTreeItems.Count > 0 && control.IsGroupByOutgoingWorkitemContext())
                {
                    items.Add(new DeliverHandler(control).GetContributedMenuItem());
                    // Suspend uses the same default operation context manager as the other
                    // operation-backed handlers in this class.
                    items.Add(new SuspendChangeSetHandler(control, FilesystemOperationInVSContextManager.DefaultInstance).GetContributedMenuItem());
                }
            }

            // The list is never null, so the caller can pass it straight to AddRange.
            return items;
        }
        #endregion

    }
}
