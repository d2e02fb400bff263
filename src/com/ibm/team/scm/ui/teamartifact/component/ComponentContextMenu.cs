/*
 * Builds the right-click menu for component nodes in the SCM tree. ExportComponentContextMenu
 * turns each selected ScmTreeItem into a ComponentWrapper whose owner (workspace, stream, or only
 * a repository) comes from the parent tree item, and tags each wrapper with the TEAM_SCM view
 * hint. It then either hands the wrappers to ContextMenuHelper as a Selection or, when a missing
 * component is selected, fills the menu itself. CreateMenuItems accepts only a CustomTreeView
 * selection made entirely of such tagged wrappers, and both paths end in
 * CreateComponentContextMenu. That method decides which commands to add by reading both the
 * wrappers and the tree view's raw selected items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.teamartifact.baseline;
using com.ibm.team.scm.ui.util;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.teamartifact.component
{
    /// <summary>
    /// Menu contribution for component nodes: the static entry point is driven by a context-menu
    /// event, and the override answers contribution requests for a Selection.
    /// </summary>
    public class ComponentContextMenu : MenuContribution
    {
        /// <summary>
        /// Collects one wrapper per usable selected node, then fills the menu. Objects that are not
        /// ScmTreeItems, and handles that are neither kind of component working copy, are skipped.
        /// The wrapper list can therefore be shorter than the selection, or empty.
        /// </summary>
        internal static void ExportComponentContextMenu(System.Windows.Controls.ContextMenuEventArgs e,
            CustomTreeView selectedTreeView)
        {
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.IsOpen = true;
            contextMenu.IsEnabled = true;

            List<Object> selectedObjects = selectedTreeView.GetSelectedItems();
            List<ComponentWrapper> wrappers = new List<ComponentWrapper>();
            Boolean hasMissingComponent = false;
            foreach (Object selectedObject in selectedObjects)
            {
                ComponentWrapper wrapper = null;
                ScmTreeItem selectedTreeItem = selectedObject as ScmTreeItem;
                if (selectedTreeItem != null)
                {
                    String id;
                    String name;
                    // The hierarchical interface is tested first. Its Name may be null; the label
                    // then comes from the ComponentUUID resource format filled with the item id,
                    // so an unnamed component still gets a label built from its id.
                    if (selectedTreeItem.Handle is IHierarchicalComponentWorkingCopy)
                    {
                        IHierarchicalComponentWorkingCopy compWc = selectedTreeItem.Handle as IHierarchicalComponentWorkingCopy;
                        id = compWc.ItemId;
                        name = compWc.Name ?? String.Format(ScmUIResources.ComponentUUID, compWc.ItemId);
                        // One missing component anywhere in the selection switches the whole menu
                        // to the locally built path below.
                        if (compWc is MissingComponentWorkingCopy)
                        {
                            hasMissingComponent = true;
                        }
                    }
                    else if (selectedTreeItem.Handle is ComponentWorkingCopy)
                    {
                        ComponentWorkingCopy cwc = selectedTreeItem.Handle as ComponentWorkingCopy;
                        id = cwc.ItemId;
                        name = cwc.Name;
                    }
                    else
                    {
                        // Do not create a ComponentWrapper for an unbaselined component.
                        continue;
                    }
                    // The parent tree item decides what the wrapper hangs on. A workspace gives a
                    // WorkspaceWrapper with isStream false, and a stream gives one with true. A
                    // component folder gives only the repository URI. A parent component gives the
                    // workspace or stream that hosts the hierarchy.
                    if (selectedTreeItem.Parent.Handle is WorkspaceWorkingCopy)
                    {
                        WorkspaceWorkingCopy wsWc = selectedTreeItem.Parent.Handle as WorkspaceWorkingCopy;
                        WorkspaceWrapper wsWrapper = new WorkspaceWrapper(wsWc.Parent.ConnectionInfo.RepositoryURI, wsWc.DTO.ItemId,
                                                             wsWc.DTO.Name, wsWc.DTO, null, false);
                        wrapper = new ComponentWrapper(wsWrapper, id, name, null);
                    }
                    else if (selectedTreeItem.Parent.Handle is StreamWorkingCopy)
                    {
                        StreamWorkingCopy sWc = selectedTreeItem.Parent.Handle as StreamWorkingCopy;
                        WorkspaceWrapper wsWrapper = new WorkspaceWrapper(sWc.Repository.ConnectionInfo.RepositoryURI, sWc.DTO.ItemId,
                                                             sWc.DTO.Name, sWc.DTO, null, true);
                        wrapper = new ComponentWrapper(wsWrapper, id, name, null);
                    }
                    else if (selectedTreeItem.Parent.Handle is ComponentFolderWorkingCopy)
                    {
                        // Built from the repository URI alone, with no WorkspaceWrapper passed in.
                        wrapper = new ComponentWrapper((selectedTreeItem.Parent.Handle as ComponentFolderWorkingCopy).Repository.ConnectionInfo.RepositoryURI, id, name, null);
                    }
                    else if (selectedTreeItem.Parent.Handle is IHierarchicalComponentWorkingCopy)
                    {
                        IHierarchicalComponentWorkingCopy hierarchicalComponentWorkingCopy = selectedTreeItem.Parent.Handle as IHierarchicalComponentWorkingCopy;
                        Workspace parent = hierarchicalComponentWorkingCopy.Parent;
                        Boolean isStream = false;
                        Boolean isWorkspace = false;

                        // A workspace ancestor is looked for before a stream, so the result sets
                        // isStream on the wrapper for the hierarchy's Parent.
                        if (selectedTreeItem.FindParentOfType(ScmTreeItemType.WORKSPACE) != null)
                        {
                            isWorkspace = true;
                        }
                        else if (selectedTreeItem.FindParentOfType(ScmTreeItemType.STREAM) != null)
                        {
                            isStream = true;
                        }
                        else
                        {
                            // this is the case all components hosted under a repo or a component
                            break;
                        }

                        WorkspaceWrapper wsWrapper = new WorkspaceWrapper(hierarchicalComponentWorkingCopy.Repository.ConnectionInfo.RepositoryURI, parent.ItemId,
                                                         parent.Name, parent, null, isStream);
                        wrapper = new ComponentWrapper(wsWrapper, id, name, null);
                    }

                    if (wrapper != null)
                    {
                        // This hint is exactly what AllAreTanComponentObjects tests, so wrappers
                        // built here pass that check when CreateMenuItems is asked for items.
                        wrapper.ViewHint = WrapperViewContext.TEAM_SCM;
                        wrappers.Add(wrapper);
                    }
                }
            }

            if (!hasMissingComponent)
            {
                // The wrappers are wrapped in a Selection tied to this tree view, which is what
                // CreateMenuItems inspects.
                ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, wrappers), contextMenu);
            }
            else
            {
                // build this our ourselves since missing component cannot contribute.
                List<ContributedMenuItem> cItems = new List<ContributedMenuItem>();
                CreateComponentContextMenu(selectedTreeView, wrappers, cItems);
                // The menu is cleared before the locally built items are added, so it holds only
                // them.
                contextMenu.Items.Clear();
                foreach (ContributedMenuItem cItem in cItems)
                {
                    contextMenu.Items.Add(cItem);
                }
            }
            // A menu with no items, for example when every selected node was skipped above, is
            // hidden instead of shown empty.
            if (contextMenu.Items.Count == 0)
            {
                contextMenu.Visibility = System.Windows.Visibility.Hidden;
            }
            
            // make sure no other component can handle this event also.
            // we've finished building up our context menu for our component
            e.Handled = true;
        }

        /// <summary>
        /// Contributes items only for a CustomTreeView selection where every element is a
        /// ComponentWrapper.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.ParentView is CustomTreeView && selection.AreAllOfType(typeof(ComponentWrapper)))
            {
                // SelectedElements is read with an 'as ComponentWrapper[]' cast. If it is any
                // other collection type the result is null, AllAreTanComponentObjects returns
                // false, and nothing is added.
                ICollection<ComponentWrapper> wrappers = selection.SelectedElements as ComponentWrapper[];
                if (AllAreTanComponentObjects(wrappers))
                {
                    CreateComponentContextMenu(selection.ParentView as CustomTreeView, wrappers, result);
                }
            }
        }

        /// <summary>
        /// True only for a non-empty collection in which every wrapper carries the TEAM_SCM hint.
        /// The &amp;= visits every wrapper, and one mismatch makes the result false: hints
        /// TEAM_SCM, TEAM_SCM, other give false.
        /// </summary>
        private static Boolean AllAreTanComponentObjects(ICollection<ComponentWrapper> wrappers)
        {
            if (wrappers == null || wrappers.Count == 0)
            {
                return false;
            }
            Boolean result = true;
            foreach (ComponentWrapper wrapper in wrappers)
            {
                // checks to ensure these are our custom "tan" component objects - not layered on shared components
                result &= wrapper.ViewHint.Equals(WrapperViewContext.TEAM_SCM);
            }
            return result;
        }
        

        /// <summary>
        /// Adds command items to result from the wrappers and from the tree view's selected items.
        /// An empty wrapper list adds nothing, which also protects the First() calls further down.
        /// </summary>
        private static void CreateComponentContextMenu(CustomTreeView selectedTreeView, ICollection<ComponentWrapper> wrappers, ICollection<ContributedMenuItem> result)
        {
            if (wrappers.Count == 0)
            {
                return;
            }

            // True only for exactly one wrapper. This controls whether Rename, Lock and Unlock
            // items are enabled, not whether they appear. With two components selected they show
            // greyed out.
            Boolean okToAddEditMenu = (wrappers.Count == 1) ? true : false;
            List<Object> selectedObjects = selectedTreeView.GetSelectedItems();
            Boolean includesFolders = false;
            Boolean hasMissingComponent = false;
            // True only when no selected item is a HierarchicalComponentWorkingCopy with a parent
            // item, that is, no subcomponent is selected. It controls only the Remove item below.
            Boolean hasHierarchicalComponentSelection = NoSubcomponentInSelection(selectedObjects);
            foreach (Object selectedObject in selectedObjects)
            {
                ScmTreeItem selectedTreeItem;
                // Any selected node whose parent is a component folder sets includesFolders. That
                // adds Change Access Control and leaves out Remove, New Baseline and both
                // subcomponent items.
                if (selectedObject is ScmTreeItem && ((selectedTreeItem = selectedObject as ScmTreeItem).Parent.Handle is ComponentFolderWorkingCopy))
                {
                    includesFolders = true;
                }
            }

            // The raw selection is scanned for a missing component, stopping at the first one.
            // When one is found, the editing, lock, remove and baseline items are all skipped and
            // Add Subcomponent is withheld, leaving at most Remove As Subcomponent.
            foreach (Object selectedObject in selectedObjects)
            {
                if (selectedObject is ScmTreeItem &&
                    ((ScmTreeItem)selectedObject).Handle is MissingComponentWorkingCopy)
                {
                   hasMissingComponent = true;
                   break;
                }
            }

            // The editing and lock items below are only built when no missing component is
            // selected.
            if (!hasMissingComponent)
            {
                ContributedMenuItem cItem;
                cItem = new ContributedMenuItem();
                cItem.Command = SCMUILibraryCommands.RenameComponent;
                cItem.Header = ScmUIResources.RENAME_MENU;
                cItem.CommandParameter = selectedTreeView;
                cItem.MenuGroup = MenuGroup.EDITING;
                cItem.Relevance = 100;
                cItem.IsEnabled = okToAddEditMenu;
                cItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRenameComponentCommandBinding(selectedTreeView));
                AutomationProperties.SetAutomationId(cItem, "RtcNetSCM_renameComponentMenu");
                result.Add(cItem);

                cItem = new ContributedMenuItem();
                cItem.Command = SCMUILibraryCommands.ChangeComponentOwner;
                cItem.Header = ScmUIResources.CHANGE_OWNER_MENU;
                cItem.CommandParameter = selectedTreeView;
                cItem.MenuGroup = MenuGroup.EDITING;
                cItem.Relevance = 101;
                cItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateChangeComponentOwnerCommandBinding(selectedTreeView));
                result.Add(cItem);


                ComponentWrapper first = wrappers.First();
                // Only the first wrapper decides whether a port editor item appears. The handler
                // builds that item itself.
                if (OpenPortEditorCommandHandler.ShouldContributeMenuItem(first))
                {
                    OpenPortEditorCommandHandler c = new OpenPortEditorCommandHandler(selectedTreeView, first);
                    result.Add(c.GetContributedMenuItem());
                }

                if (includesFolders)
                {
                    cItem = new ContributedMenuItem();
                    cItem.Command = SCMUILibraryCommands.ChangeComponentAccessControl;
                    cItem.Header = ScmUIResources.CHANGE_ACCESS_CONTROL_MENU;
                    cItem.CommandParameter = selectedTreeView;
                    cItem.MenuGroup = MenuGroup.EDITING;
                    cItem.Relevance = 103;
                    cItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateChangeComponentAccessCommandBinding(selectedTreeView));
                    result.Add(cItem);
                }

                // Lock items follow the tree view's single SelectedItem, not the whole selection.
                // They appear only when that item's handle is a ComponentWorkingCopy with a
                // non-null Parent. The direct cast throws if SelectedItem is some other type.
                TreeItem selectedItem = (TreeItem)selectedTreeView.SelectedItem;
                ComponentWorkingCopy compWc = selectedItem != null? selectedItem.Handle as ComponentWorkingCopy : null;
                if (compWc != null && compWc.Parent != null)
                {
                    cItem = new ContributedMenuItem();
                    cItem.Command = SCMUILibraryCommands.LockComponent;
                    cItem.Header = ScmUIResources.LOCK_MENU;
                    cItem.CommandParameter = selectedTreeView;
                    cItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
                    cItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateLockComponentCommandBinding(selectedTreeView));
                    cItem.MenuGroup = (MenuGroup.Manage);
                    cItem.Relevance = 6;
                    cItem.IsEnabled = okToAddEditMenu;
                    AutomationProperties.SetAutomationId(cItem, "RtcNetSCM_ComponentLockComponentMenu");
                    result.Add(cItem);

                    cItem = new ContributedMenuItem();
                    cItem.Command = SCMUILibraryCommands.UnlockComponent;
                    cItem.Header = ScmUIResources.UNLOCK_MENU;
                    cItem.CommandParameter = selectedTreeView;
                    cItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
                    cItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateUnlockComponentCommandBinding(selectedTreeView));
                    cItem.MenuGroup = (MenuGroup.Manage);
                    cItem.Relevance = 5;
                    cItem.IsEnabled = okToAddEditMenu;
                    AutomationProperties.SetAutomationId(cItem, "RtcNetSCM_ComponentUnlockComponentMenu");
                    result.Add(cItem);

                    // Hierarchy lock and unlock are added only when every wrapper has a
                    // WorkspaceWrapper that is a stream.
                    if (AreAllSelectedComponentsUnderStream(wrappers))
                    {
                        cItem = new ContributedMenuItem();
                        cItem.Command = SCMUILibraryCommands.LockComponentHierarchy;
                        cItem.Header = ScmUIResources.LOCK_HIERARCHY_MENU;
                        cItem.CommandParameter = selectedTreeView;
                        cItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
                        cItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateLockComponentHierarchyCommandBinding(selectedTreeView));
                        cItem.MenuGroup = (MenuGroup.Manage);
                        cItem.Relevance = 4;
                        cItem.IsEnabled = okToAddEditMenu;
                        AutomationProperties.SetAutomationId(cItem, "RtcNetSCM_ComponentLockComponentHierarchyMenu");
                        result.Add(cItem);

                        cItem = new ContributedMenuItem();
                        cItem.Command = SCMUILibraryCommands.UnlockComponentHierarchy;
                        cItem.Header = ScmUIResources.UNLOCK_HIERARCHY_MENU;
                        cItem.CommandParameter = selectedTreeView;
                        cItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
                        cItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateUnlockComponentHierarchyCommandBinding(selectedTreeView));
                        cItem.MenuGroup = (MenuGroup.Manage);
                        cItem.Relevance = 3;
                        cItem.IsEnabled = okToAddEditMenu;
                        AutomationProperties.SetAutomationId(cItem, "RtcNetSCM_ComponentUnlockComponentHierarchyMenu");
                        result.Add(cItem);
                    }
                }
            }

            // Everything from here on needs a selection with no component-folder children.
            if (!includesFolders)
            {
                if (!hasMissingComponent)
                {
                    // Remove is offered only when no subcomponent is selected.
                    if (hasHierarchicalComponentSelection)
                    {
                        ContributedMenuItem cItem = new ContributedMenuItem();
                        cItem.Command = SCMUILibraryCommands.DeleteComponent;
                        cItem.Header = ScmUIResources.REMOVE_MENU;
                        cItem.CommandParameter = selectedTreeView;
                        cItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
                        cItem.Relevance = 90;
                        cItem.Icon = SCMImageCollection.GetImage("remove_co.gif");
                        cItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateDeleteComponentCommandBinding(selectedTreeView));
                        AutomationProperties.SetAutomationId(cItem, "RtcNetSCM_deleteComponentMenu");
                        result.Add(cItem);
                    }

                    // New Baseline is added for any selection without folders or missing
                    // components, whatever the number of wrappers.
                    ContributedMenuItem cItem2 = new ContributedMenuItem();
                    cItem2.Command = SCMUILibraryCommands.NewComponentBaseline;
                    cItem2.Header = ScmUIResources.NEW_COMPONENT_BASELINE_MENU;
                    cItem2.CommandParameter = selectedTreeView;
                    cItem2.MenuGroup = MenuGroup.NEW;
                    cItem2.Relevance = 90;
                    cItem2.Icon = SCMImageCollection.GetImage("create_baseline.gif");
                    cItem2.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewBaselineCommandBinding(selectedTreeView));
                    result.Add(cItem2);
                }

                // Subcomponent items are considered only when no wrapper is under a stream.
                // Wrappers with no WorkspaceWrapper count as not under a stream.
                if (AreAllSelectedComponentsUnderWorkspace(wrappers))
                {
                    // Server support is checked against the first wrapper's repository only.
                    if (IsComponentHierarchyEnabledOnServer(wrappers) && !hasMissingComponent)
                    {
                        // add subcomponent menu command
                        ContributedMenuItem cItem4 = new ContributedMenuItem();
                        cItem4.Command = SCMUILibraryCommands.AddSubcomponent;
                        cItem4.Header = ScmUIResources.AddSubcomponent;
                        cItem4.CommandParameter = selectedTreeView;
                        cItem4.MenuGroup = MenuGroup.Manage;
                        cItem4.Relevance = 15;
                        cItem4.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateAddSubcomponentCommandBinding(selectedTreeView));
                        result.Add(cItem4);
                    }

                    // Remove As Subcomponent does not depend on hasMissingComponent, so it can be
                    // the only item a missing-component selection gets.
                    if (AreAllSubcomponents(selectedObjects))
                    {
                        // remove as subcomponent menu command
                        ContributedMenuItem cItem5 = new ContributedMenuItem();
                        cItem5.Command = SCMUILibraryCommands.RemoveAsSubcomponent;
                        cItem5.Header = ScmUIResources.RemoveAsSubcomponent;
                        cItem5.CommandParameter = selectedTreeView;
                        cItem5.MenuGroup = MenuGroup.Manage;
                        cItem5.Relevance = 10;
                        cItem5.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRemoveAsSubcomponentCommandBinding(selectedTreeView));
                        result.Add(cItem5);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false at the first wrapper whose WorkspaceWrapper is a stream. Wrappers with a
        /// null WorkspaceWrapper, and an empty sequence, both give true.
        /// </summary>
        private static Boolean AreAllSelectedComponentsUnderWorkspace(IEnumerable<ComponentWrapper> componentWrappers)
        {
            foreach (ComponentWrapper componentWrapper in componentWrappers)
            {
                if (componentWrapper.WorkspaceWrapper != null && componentWrapper.WorkspaceWrapper.IsStream)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Stricter than the workspace test: every wrapper needs a non-null WorkspaceWrapper with
        /// IsStream set. A wrapper built from a repository URI alone therefore makes it false. An
        /// empty sequence gives true.
        /// </summary>
        private static Boolean AreAllSelectedComponentsUnderStream(IEnumerable<ComponentWrapper> componentWrappers)
        {
            foreach (ComponentWrapper componentWrapper in componentWrappers)
            {
                if (componentWrapper.WorkspaceWrapper == null || !componentWrapper.WorkspaceWrapper.IsStream)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only if every selected object is an ScmTreeItem whose handle implements
        /// IHierarchicalComponentWorkingCopy with a non-null ParentItem. Any other object,
        /// including a top-level component, gives false, and an empty selection gives true.
        /// </summary>
        private static Boolean AreAllSubcomponents(IEnumerable<object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                if (selectedObject is ScmTreeItem &&
                    ((ScmTreeItem)selectedObject).Handle is IHierarchicalComponentWorkingCopy &&
                    ((IHierarchicalComponentWorkingCopy)(((ScmTreeItem)selectedObject).Handle))
                        .ParentItem != null)
                {
                    continue;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Tests the concrete HierarchicalComponentWorkingCopy type rather than the interface. It
        /// returns false as soon as one such item has a parent item. Other objects are ignored, and
        /// an empty selection gives true.
        /// </summary>
        private static Boolean NoSubcomponentInSelection(IEnumerable<object> selectedObjects)
        {
            foreach (Object selectedObject in selectedObjects)
            {
                if (selectedObject is ScmTreeItem &&
                    ((ScmTreeItem)selectedObject).Handle is HierarchicalComponentWorkingCopy &&
                    ((HierarchicalComponentWorkingCopy)(((ScmTreeItem)selectedObject).Handle))
                        .ParentItem != null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the first wrapper's RepositoryURL is consulted. First throws on an empty sequence,
        /// which the early return in CreateComponentContextMenu rules out.
        /// </summary>
        private static Boolean IsComponentHierarchyEnabledOnServer(IEnumerable<ComponentWrapper> componentWrappers)
        {
            ComponentWrapper wrapper = componentWrappers.First<ComponentWrapper>();
            return ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(wrapper.RepositoryURL);
        }
    }
}
