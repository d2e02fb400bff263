/*
 * Builds a Load menu item from the current selection, plus a Load As item when exactly one
 * component is selected. A single selected workspace supplies the workspace directly. A component
 * selection must resolve to one shared workspace, and the component ids are collected so the load
 * handler targets only those components. Two flags are computed along the way: enabled falls when
 * the workspace is not shown in a list view, and canContributeLoadAs falls when any component is
 * locally removed or target-added. Either flag disables both items, while an unresolved workspace,
 * a stream or a subcomponent change adds nothing at all.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    /// <summary>
    /// Provides a "Load..." menu contribution in the shape of a menu item.
    /// </summary>
    public class LoadMenuContribution : MenuContribution
    {
        public LoadMenuContribution() { }

        /// <summary>
        /// Returns true at the first selected element flagged as a subcomponent change. It casts
        /// every element to ComponentWrapper, so the caller checks the selection type first.
        /// </summary>
        private bool isSubComponentChangePresent(Selection selection)
        {
            foreach (object selectedComponent in selection.SelectedElements)
            {
                if (((ComponentWrapper)selectedComponent).IsSubComponentChange)
                {
                    return true;
                }
            }
            return false;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            WorkspaceWrapper workspaceWrapper = null;
            string[] componentIds = null;
            bool    enabled = true;
            bool    canContributeLoadAs = true;

            // Only a selection of exactly one workspace takes this branch, and componentIds stays
            // null here.
            if (selection.Count == 1 && selection.AreAllOfType(typeof(WorkspaceWrapper)))
            {
                // context menu
                workspaceWrapper = selection.SelectedElements[0] as WorkspaceWrapper;
                // A workspace shown outside a LIST view clears enabled, which disables the Load items.
                if (workspaceWrapper != null
                    && workspaceWrapper.ViewHint != WrapperViewContext.LIST)
                    // not allow load a new workspace based on a stream
                    enabled = false;

                WorkspaceSyncDTO describingDTO = workspaceWrapper.DescribingDTO as WorkspaceSyncDTO;

                // A DTO that is not a WorkspaceSyncDTO, or one with no component list, leaves
                // canContributeLoadAs true.
                if (describingDTO != null && describingDTO.Components != null)
                {
                    // bug 204918: workspace must not have removed components
                    foreach (ComponentSyncDTO component in describingDTO.Components)
                    {
                        // A single removed or target-added component is enough to disable the
                        // items, so the break stops the scan there.
                        if (component.LocalRemovedType || component.TargetAddedType)
                        {
                            canContributeLoadAs = false;
                            break;
                        }                    
                    }
                }
            }
            else if (selection.AreAllOfType(typeof(ComponentWrapper)))
            {
                // A subcomponent change suppresses both items entirely rather than showing them
                // disabled.
                if (isSubComponentChangePresent(selection))
                {
                    return;
                }
                // Determine the workspace of the selected components
                //context menu has multi Selection
                List<string> componentIdList = new List<string>(selection.Count);
                foreach (ComponentWrapper componentWrapper in selection.SelectedElements)
                {
                    // The first component fixes the workspace, and each later one must carry the
                    // same id. For example, with components from workspaces A, A and B, the third
                    // fails the ItemId check and the method returns before adding any item.
                    if (workspaceWrapper == null)
                    {
                        workspaceWrapper = componentWrapper.WorkspaceWrapper;
                        // A component with no workspace ends the method with no items.
                        if (workspaceWrapper == null)
                            return;
                    }
                    else
                        if (workspaceWrapper.ItemId != componentWrapper.WorkspaceId)
                        return;

                    componentIdList.Add(componentWrapper.ComponentId);

                    // The view hint belongs to the shared workspace, so the check gives the same
                    // answer for every component.
                    if (workspaceWrapper.ViewHint != WrapperViewContext.LIST)
                        enabled = false;

                    // Components without a ComponentSyncDTO leave the flag unchanged. Because of
                    // the AND, the flag stays false once any component is removed or target-added.
                    ComponentSyncDTO describingDTO = componentWrapper.DescribingDTO as ComponentSyncDTO;
                    if (describingDTO != null)
                    {
                        // bug 204918: workspace must not have removed components
                        canContributeLoadAs = canContributeLoadAs && !describingDTO.LocalRemovedType && !describingDTO.TargetAddedType;                                                
                    }

                }

                // The ids follow selection order and tell the load handler which components of the
                // workspace to load.
                componentIds = componentIdList.ToArray();
            }

            // bug 207634: must not load streams
            if (workspaceWrapper == null || workspaceWrapper.IsStream)
                return;

            // The handler pairs the workspace and component ids with the shared load command. Its
            // Command and Binding are attached to the item below.
            LoadWorkspaceHandler handler = new LoadWorkspaceHandler(workspaceWrapper, componentIds, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.LoadWorkspaceCommand);
            ContributedMenuItem loadMenuItem = new ContributedMenuItem();
            loadMenuItem.Header = FilesystemUIResources.Load_Menu;
            loadMenuItem.MenuGroup = MenuGroup.EDITING;
            // Relevance 9 here and 8 for Load As gives the two items distinct ranks within the
            // EDITING group.
            loadMenuItem.Relevance = 9;
            loadMenuItem.Command = handler.Command;
            loadMenuItem.CommandBindings.Add(handler.Binding);
            loadMenuItem.Icon = FilesystemImageCollection.GetImage(FilesystemImageCollection.ACTION_LOAD_WS);
            loadMenuItem.SnapsToDevicePixels = true;

            // The item is disabled rather than left out, so it stays visible.
            if (!enabled || !canContributeLoadAs)
                loadMenuItem.IsEnabled = false;
            
            // The fixed automation id lets UI automation locate this item.
            AutomationProperties.SetAutomationId(loadMenuItem, "RtcNetFS_LoadWorkspaceMenu");
            result.Add(loadMenuItem);

            // Load as...
            if (selection.Count == 1 && selection.AreAllOfType(typeof(ComponentWrapper)))
            {
                // This branch is reached only for a single component, so the flags reflect just
                // that component and its workspace.
                LoadComponentAsHandler handler2 = new LoadComponentAsHandler(selection.SelectedElements[0] as ComponentWrapper);
                // The first item is already in result, so reusing the variable does not affect it.
                loadMenuItem = new ContributedMenuItem();
                loadMenuItem.Header = FilesystemUIResources.LoadAs_Menu;
                loadMenuItem.MenuGroup = MenuGroup.EDITING;
                loadMenuItem.Relevance = 8;
                loadMenuItem.Command = handler2.Command;
                loadMenuItem.CommandBindings.Add(handler2.Binding);
                loadMenuItem.Icon = SCMImageCollection.GetImage("load_as.gif");
                loadMenuItem.SnapsToDevicePixels = true;
                if (!enabled || !canContributeLoadAs)
                    loadMenuItem.IsEnabled = false;

                result.Add(loadMenuItem);
            }

        }
    }
}
