/*
 * Builds the Unload menu item for a selection of components. CreateMenuItems checks that every
 * element is a ComponentWrapper before isSubComponentChangePresent casts them. It then collects
 * the component ids from one shared workspace and passes them to an
 * UnloadWorkspaceAndComponentHandler, whose command and binding drive the item.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.menucontributions
{

    /// <summary>
    /// Provides an "Unload..." menu contribution in the shape of a menu item.
    /// </summary>
    public class UnloadComponentsMenuContribution : MenuContribution
    {

        /// <summary>
        /// Passed on unchanged to each UnloadWorkspaceAndComponentHandler this contribution
        /// creates.
        /// </summary>
        private readonly IScmFunctions scmFunctions;

        public UnloadComponentsMenuContribution(IScmFunctions scmFunctions)
        {
            this.scmFunctions = scmFunctions;
        }

        /// <summary>
        /// Casts each element to ComponentWrapper, so it is only called after the AreAllOfType
        /// check in CreateMenuItems; a single sub-component change returns true.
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

        /// <summary>
        /// Requires that all selected components share one workspace; a sub-component change, a
        /// component with no workspace or a second workspace yields no item.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(ComponentWrapper)))
                return;

            if (isSubComponentChangePresent(selection))
            {
                return;
            }

            // Determine the workspace of the selected components
            WorkspaceWrapper     workspaceWrapper = null;
            bool isStream = false;
            List<string>  componentIdList  = new List<string>(selection.Count);
            // The first component fixes the workspace. For example, with components A and B in
            // workspace W and C in workspace X, A sets W and C's mismatch returns before any item
            // is built.
            foreach (ComponentWrapper componentWrapper in selection.SelectedElements){
                if (workspaceWrapper == null) {
                    workspaceWrapper = componentWrapper.WorkspaceWrapper;
                    if (workspaceWrapper == null) return;
                } else {
                    if (workspaceWrapper.ItemId != componentWrapper.WorkspaceId)
                        return;
                }
                // Components in a stream add no Unload item at all, rather than a disabled one.
                if (workspaceWrapper.IsStream) isStream = true;
                // Ids keep selection order and are not de-duplicated.
                componentIdList.Add(componentWrapper.ComponentId);
            }

            // bug 207725: don't create unload command with streams
            if (isStream)
                return;
            
            // Takes the id list itself rather than an array copy.
            UnloadWorkspaceAndComponentHandler unloadComponentHandler = new UnloadWorkspaceAndComponentHandler(
                    selection.ParentView, workspaceWrapper, componentIdList, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.UnloadWorkspaceCommand, scmFunctions);

            ContributedMenuItem unloadMenuItem = new ContributedMenuItem();
            unloadMenuItem.Command = unloadComponentHandler.Command;
            unloadMenuItem.Header = FilesystemUIResources.Unload_Menu;
            unloadMenuItem.CommandBindings.Add(unloadComponentHandler.Binding);
            unloadMenuItem.MenuGroup = MenuGroup.EDITING;
            // Relevance 7 places Unload below Load (9) and Load As (8) in the EDITING group.
            unloadMenuItem.Relevance = 7;
            unloadMenuItem.Icon = FilesystemImageCollection.GetImage(FilesystemImageCollection.ACTION_UNLOAD_WS);
            unloadMenuItem.SnapsToDevicePixels = true;

            // Gives UI automation a fixed id for finding this item.
            AutomationProperties.SetAutomationId(unloadMenuItem, "RtcNetFS_UnloadComponentsMenu");
            result.Add(unloadMenuItem);
            return;
        }

    }
}
