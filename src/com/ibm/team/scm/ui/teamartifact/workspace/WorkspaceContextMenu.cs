/*
 * Supplies the context menu for workspace nodes, in two steps. ExportWorkspaceContextMenu wraps
 * each selected workspace working copy as a WorkspaceWrapper marked TanView and passes them as a
 * Selection to ContextMenuHelper, which collects the contributed items. CreateMenuItems is the
 * MenuContribution hook. It adds items only when the selection comes from a CustomTreeView and
 * consists only of non-stream TanView wrappers, the shape the export step produces. It then adds
 * delete, refresh and a folder submenu for container actions, plus rename, lock and unlock when
 * exactly one workspace is selected.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using System.Windows.Controls;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.teamartifact.workspace {
    public class WorkspaceContextMenu : MenuContribution {

        /// <summary>
        /// The menu is created and opened here. It is not attached to a tree item, and its entries
        /// come only from the contributions gathered for the wrapped selection.
        /// </summary>
        internal static void ExportWorkspaceContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            ContextMenu parentContextMenu = new ContextMenu();
            AutomationProperties.SetAutomationId(parentContextMenu, "RtcNetSCM_ContextMenuID");
            parentContextMenu.IsOpen = true;
            parentContextMenu.IsEnabled = true;
            // Only ScmTreeItem entries whose handle is a WorkspaceWorkingCopy are wrapped; anything
            // else in the selection is skipped.
            List<object> selectedItems = selectedTreeView.GetSelectedItems();
            List<WorkspaceWrapper> selectedWorkspaces = new List<WorkspaceWrapper>();
            foreach (object selectedItem in selectedItems) {
                ScmTreeItem scmItem = selectedItem as ScmTreeItem;
                if (scmItem != null && scmItem.Handle is WorkspaceWorkingCopy) {
                    WorkspaceWorkingCopy treeItem = scmItem.Handle as WorkspaceWorkingCopy;
                    // The wrapper is keyed by the repository URI of the working copy's parent
                    // connection plus the item id, and carries the name, the DTO and its Stream
                    // value.
                    WorkspaceWrapper w = new WorkspaceWrapper(treeItem.Parent.ConnectionInfo.RepositoryURI, treeItem.DTO.ItemId, treeItem.DTO.Name, treeItem.DTO, null, treeItem.DTO.Stream);
                    // CreateMenuItems contributes only for wrappers with the TanView hint, so
                    // without this line these workspaces would get none of its items.
                    w.ViewHint = WrapperViewContext.TanView;
                    selectedWorkspaces.Add(w);
                }
            }
            // An empty list is still passed on. CreateMenuItems then adds nothing, because
            // AllAreTanWorkspaceObjects rejects an empty set.
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, selectedWorkspaces), parentContextMenu);
            e.Handled = true;
        }
        /// <summary>
        /// Three gates must all hold. For example, selecting two workspaces where one wrapper is a
        /// stream makes AllAreTanWorkspaceObjects false, so no items are added.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {
            if (selection.ParentView is CustomTreeView
                && selection.AreAllOfType(typeof(WorkspaceWrapper)) 
                && AllAreTanWorkspaceObjects(selection.SelectedElements as WorkspaceWrapper[])) {
                CreateWorksapceContextMenu(selection, result);
            }
        }

        /// <summary>
        /// Returns false for null or empty input. Otherwise it returns true only if every wrapper
        /// is a non-stream with the TanView hint: two TanView workspaces give true, and adding one
        /// stream turns it false.
        /// </summary>
        private static bool AllAreTanWorkspaceObjects(ICollection<WorkspaceWrapper> wrappers) {
            if (wrappers == null || wrappers.Count == 0) {
                return false;
            }
            bool result = true;
            foreach (WorkspaceWrapper wrapper in wrappers) {
                // The &= visits every wrapper without stopping early, and a single failure keeps
                // the result false.
                result &= !wrapper.IsStream && wrapper.ViewHint.Equals(WrapperViewContext.TanView);
            }
            return result;
        }

        private static void CreateWorksapceContextMenu(Selection selection, ICollection<ContributedMenuItem> result) {
            CustomTreeView parentTreeView = selection.ParentView as CustomTreeView;
            ICollection<WorkspaceWrapper> selectedItems = selection.SelectedElements as WorkspaceWrapper[];

            // No selection means no items, so result is left untouched.
            if (selectedItems.Count == 0) {
                return;
            }

            // Rename, lock and unlock further down are offered only when this is true.
            bool isSingleSelect = selectedItems.Count == 1;

            // Collects the underlying Handle objects of the tree's selected nodes for the
            // add-to-container binding; every selected item is assumed to be an ScmTreeItem.
            List<object> selectedTreeViewItems = new List<object>();
            if (parentTreeView != null) {
                foreach (object selectedTreeViewItem in parentTreeView.GetSelectedItems()) {
                    selectedTreeViewItems.Add((selectedTreeViewItem as ScmTreeItem).Handle);
                }
            }



            ContributedMenuItem menuItem = new ContributedMenuItem();
            menuItem.Command = SCMUILibraryCommands.DeleteWorkspace;
            menuItem.CommandParameter = parentTreeView;
            menuItem.Header = ScmUIResources.DELETE_MENU;
            // The delete binding is built with the tree view, so the handler can work on that
            // tree's current selection.
            menuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateDeleteWorkspaceCommandBinding(parentTreeView));
            menuItem.Icon = SCMImageCollection.GetImage("delete_edit.gif");
            menuItem.MenuGroup = MenuGroup.EDITING;
            menuItem.Relevance = 90;
            AutomationProperties.SetAutomationId(menuItem, "RtcNetSCM_DeleteWorkspaceMenu");
            result.Add(menuItem);

            ContributedMenuItem menuItem2 = new ContributedMenuItem();
			menuItem2.Command = SCMUILibraryCommands.RefreshWorkspace;
			menuItem2.CommandParameter = parentTreeView;
			menuItem2.Header = ScmUIResources.REFRESH_MENU;
			menuItem2.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRefreshWorkspaceCommandBinding());
			menuItem2.Icon = SCMImageCollection.GetImage("refresh_co.gif");
			menuItem2.MenuGroup = MenuGroup.OPEN;
			menuItem2.Relevance = 100;
			AutomationProperties.SetAutomationId(menuItem2, "RtcNetSCM_RefreshWorkspaceMenu");
			result.Add(menuItem2);

		    // Has no command of its own: it only holds the container actions as a submenu, and
		    // stays enabled even when just the add action is inside.
		    ContributedMenuItem folderMenu = new ContributedMenuItem() {
			    Header = ScmUIResources.FOLDER_MENU_ITEM,
			    MenuGroup = MenuGroup.NEW,
			    Relevance = 80,
			    IsEnabled = true
		    };
		    result.Add(folderMenu);

            ContributedMenuItem menuItem3 = new ContributedMenuItem();
            menuItem3.Command = SCMUILibraryCommands.AddToContainer;
            menuItem3.Header = ScmUIResources.ADD_TO_CONTAINER;
            menuItem3.CommandParameter = parentTreeView;
            menuItem3.Icon = SCMImageCollection.GetImage("Folder_add_to_folder.gif");
            menuItem3.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            // Unlike the other bindings here, add-to-container gets both the parent view and the
            // selected handles gathered above.
            menuItem3.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateAddToContainerCommandBinding(selection.ParentView, selectedTreeViewItems));
            AutomationProperties.SetAutomationId(menuItem3, "RtcNetSCM_addToFolderMenu");
            folderMenu.Items.Add(menuItem3);

            // Only the first selected node is checked to decide whether the move and remove
            // actions appear.
            List<object> treeSelectedItems = parentTreeView.GetSelectedItems();
            if (treeSelectedItems[0] is ScmTreeItem) {
                ScmTreeItem s_parent = treeSelectedItems[0] as ScmTreeItem;
                object parentRepo = s_parent.Parent.Handle;
                // Move and remove are offered only when that node's parent handle is a repository
                // or a container. For example, a workspace directly under a repository gets all
                // three folder actions, while a workspace under any other parent gets only add.
                if (parentRepo is ITeamRepository || parentRepo is ContainerWrapper) {
                    ContributedMenuItem menuItem4 = new ContributedMenuItem();
                	menuItem4.Command = SCMUILibraryCommands.MoveToContainer;
                    menuItem4.Header = ScmUIResources.MOVE_TO_CONTAINER;
                    menuItem4.CommandParameter = parentTreeView;
                    menuItem4.Icon = SCMImageCollection.GetImage("Folder_move_to_folder.gif");                    
                    menuItem4.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
                    menuItem4.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateMoveToContainerCommandBinding());
                    AutomationProperties.SetAutomationId(menuItem4, "RtcNetSCM_addToFolderMenu");
                    folderMenu.Items.Add(menuItem4);
                
                    ContributedMenuItem menuItem5 = new ContributedMenuItem();
                    menuItem5.Command = SCMUILibraryCommands.RemoveFromContainer;
                    menuItem5.Header = ScmUIResources.REMOVE_FROM_CONTAINER;
                    menuItem5.CommandParameter = parentTreeView;
                    menuItem5.Icon = SCMImageCollection.GetImage("Folder_remove_from_folder.gif");
                    menuItem5.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
                    menuItem5.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRemoveFromContainerCommandBinding());
                    AutomationProperties.SetAutomationId(menuItem5, "RtcNetSCM_addToFolderMenu");
                    folderMenu.Items.Add(menuItem5);
                }
            }
            
            // With one workspace selected, rename, lock and unlock are added; with several, none
            // of the three appear.
            if (isSingleSelect) {
                ContributedMenuItem menuItem6 = new ContributedMenuItem();
				menuItem6.Command = SCMUILibraryCommands.RenameWorkspace;
				menuItem6.Header = ScmUIResources.RENAME_MENU;
				menuItem6.CommandParameter = parentTreeView;
				menuItem6.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRenameWorkspaceCommandBinding(parentTreeView));
				menuItem6.MenuGroup = MenuGroup.LOWEST_LEVEL;
				menuItem6.Relevance = 101;
                AutomationProperties.SetAutomationId(menuItem6, "RtcNetSCM_RenameWorkspaceMenu");
                result.Add(menuItem6);
                
				ContributedMenuItem menuItem7 = new ContributedMenuItem();
				// Uses the stream lock command, but its binding comes from the workspace-specific
				// factory, which is given the tree view.
				menuItem7.Command = SCMUILibraryCommands.LockStream;
				menuItem7.Header = ScmUIResources.LOCK_MENU;
				menuItem7.CommandParameter = parentTreeView;
				menuItem7.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
				menuItem7.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateLockStreamOfWorkspaceCommandBinding(parentTreeView));
				menuItem7.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
				menuItem7.Relevance = 21;
                AutomationProperties.SetAutomationId(menuItem7, "RtcNetSCM_StreamLockStreamMenu");
                result.Add(menuItem7);

				ContributedMenuItem menuItem8 = new ContributedMenuItem();
				menuItem8.Command = SCMUILibraryCommands.UnlockStream;
				menuItem8.Header = ScmUIResources.UNLOCK_MENU;
				menuItem8.CommandParameter = parentTreeView;
				menuItem8.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
				menuItem8.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateUnlockStreamOfWorkspaceCommandBinding(parentTreeView));
				menuItem8.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
				menuItem8.Relevance = 20;
                AutomationProperties.SetAutomationId(menuItem8, "RtcNetSCM_StreamUnlockStreamMenu");
                result.Add(menuItem8);
            }
        }
    }
}
