/*
 * Contributes the right-click menu items for streams shown in a CustomTreeView.
 * ExportWorkspaceContextMenu turns each selected tree item whose handle is a StreamWorkingCopy
 * into a WorkspaceWrapper tagged with the incoming-pane view hint. It then passes those wrappers
 * with the tree view to ContextMenuHelper, which fills a ContextMenu that is already open.
 * CreateMenuItems acts only when the parent view is a CustomTreeView and AllAreTanStreamObjects
 * confirms that every wrapper is a stream carrying that same hint, so the hint set on the export
 * path is what lets these items appear. CreateStreamContextMenu then adds delete, lock, unlock and
 * rename only for a single selection, and it always adds refresh and a folder submenu.
 */
using System;
using System.Collections.Generic;
using System.Windows.Automation;
using System.Windows.Controls;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.teamartifact.stream
{
    /// <summary>
    /// This class implements the SCM Repository -> right click -> Contextmenu for Streams
    /// </summary>
    public class StreamContextMenu : MenuContribution
    {
        public StreamContextMenu()
            : base()
        {
        }

        internal static void ExportWorkspaceContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            ContextMenu streamContextMenu = new ContextMenu();
            streamContextMenu.IsOpen = true;
            streamContextMenu.IsEnabled = true;
            // Gives UI automation a fixed identifier for finding this menu.
            AutomationProperties.SetAutomationId(streamContextMenu, "RtcNetSCM_StreamContextMenu");

            List<object> treeItemsSelected = selectedTreeView.GetSelectedItems();

            List<WorkspaceWrapper> streamList = new List<WorkspaceWrapper>();

            foreach (object selectedTreeItem in treeItemsSelected)
            {
                ScmTreeItem treeItem = selectedTreeItem as ScmTreeItem;
                // Selected items whose handle is not a StreamWorkingCopy are skipped, so the list
                // can be shorter than the selection or even empty.
                if (treeItem != null && treeItem.Handle is StreamWorkingCopy)
                {
                    StreamWorkingCopy streamWorkingCopy = treeItem.Handle as StreamWorkingCopy;
                    // The wrapper is built from the working copy's repository URI, item id, name
                    // and data object.
                    WorkspaceWrapper wrapper = new WorkspaceWrapper(
                        streamWorkingCopy.Repository.ConnectionInfo.RepositoryURI,
                        streamWorkingCopy.DTO.ItemId,
                        streamWorkingCopy.DTO.Name,
                        streamWorkingCopy.DTO, null, true);
                    // AllAreTanStreamObjects requires this hint, so without it CreateMenuItems
                    // would contribute nothing for these wrappers.
                    wrapper.ViewHint = WrapperViewContext.HISTORY_VIEW_INCOMING_PANE;
                    streamList.Add(wrapper);
                }
            }

            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, streamList), streamContextMenu);

            // Marking the routed event handled stops it from bubbling to ancestor elements and
            // opening another context menu.
            e.Handled = true;
        }

        #region Warning: internal hackage
        /// <summary>
        /// This method adds the menu items to the result so that they can be embedded within another
        /// menu hierarchy.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.ParentView is CustomTreeView)
            {
                if (selection.AreAllOfType(typeof(WorkspaceWrapper)))
                {
                    // The as cast gives null unless SelectedElements is a WorkspaceWrapper array,
                    // and AllAreTanStreamObjects returns false for null.
                    if (AllAreTanStreamObjects(selection.SelectedElements as WorkspaceWrapper[]))
                    {
                        CreateStreamContextMenu(selection, selection.SelectedElements as WorkspaceWrapper[], result);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for a null or empty collection. Otherwise it ANDs the test across all
        /// wrappers without stopping early. For example, with three wrappers where only the second
        /// is not a stream, the result becomes false at the second and stays false.
        /// </summary>
        private static bool AllAreTanStreamObjects(ICollection<WorkspaceWrapper> wrappers)
        {
            if (wrappers == null || wrappers.Count == 0)
            {
                return false;
            }
            bool returnValue = true;
            foreach (WorkspaceWrapper wrapper in wrappers)
            {
                // Each wrapper must report IsStream and carry exactly the incoming-pane hint that
                // ExportWorkspaceContextMenu assigns.
                returnValue &= wrapper.IsStream && wrapper.ViewHint.Equals(WrapperViewContext.HISTORY_VIEW_INCOMING_PANE);
            }

            return returnValue;
        }

        private static void CreateStreamContextMenu(Selection selection, ICollection<WorkspaceWrapper> wrappers, ICollection<ContributedMenuItem> result)
        {
            if (wrappers.Count == 0)
            {
                return;
            }

            // True only when exactly one stream is selected. With two selected, the value is
            // false, and only refresh and the folder submenu are added.
            bool canPerformWriteOperation = (wrappers.Count == 1) ? true : false;

            CustomTreeView selectedTreeView = selection.ParentView as CustomTreeView;

            // Holds the raw handle of every selected tree item, not the wrappers. Only the
            // add-to-container binding below uses it.
            List<object> handles = new List<object>();
            List<object> treeItemsSelected = selectedTreeView.GetSelectedItems();
            foreach (object selectedTreeItem in treeItemsSelected)
            {
                handles.Add((selectedTreeItem as ScmTreeItem).Handle);
            }

            // Delete, lock and unlock act on a single stream, so they are added only in the
            // single-selection case.
            if (canPerformWriteOperation)
            {
                // ========== Edit Menu Group Items ==========

                ContributedMenuItem deleteFromRepositoryMenuItem = new ContributedMenuItem();
                deleteFromRepositoryMenuItem.Command = SCMUILibraryCommands.DeleteStream;
                deleteFromRepositoryMenuItem.Header = ScmUIResources.DELETE_MENU;
                deleteFromRepositoryMenuItem.CommandParameter = selectedTreeView;
                deleteFromRepositoryMenuItem.Icon = SCMImageCollection.GetImage("delete_edit.gif");
                deleteFromRepositoryMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateDeleteStreamCommandBinding(selectedTreeView));
                deleteFromRepositoryMenuItem.MenuGroup = MenuGroup.EDITING;
                // The relevances 90, 89 and 88 give delete, lock and unlock distinct values within
                // their entries.
                deleteFromRepositoryMenuItem.Relevance = 90;
                AutomationProperties.SetAutomationId(deleteFromRepositoryMenuItem, "RtcNetSCM_StreamDeleteStreamMenu");

                result.Add(deleteFromRepositoryMenuItem);

                // ========== Lock/Unlock Menu Group Items ==========

                ContributedMenuItem lockStreamMenuItem = new ContributedMenuItem();
                lockStreamMenuItem.Command = SCMUILibraryCommands.LockStream;
                lockStreamMenuItem.Header = ScmUIResources.LOCK_MENU;
                lockStreamMenuItem.CommandParameter = selectedTreeView;
                lockStreamMenuItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_LOCK_RESOURCE);
                lockStreamMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateLockStreamCommandBinding(selectedTreeView));
                lockStreamMenuItem.MenuGroup = MenuGroup.Manage;
                lockStreamMenuItem.Relevance = 89;
                AutomationProperties.SetAutomationId(lockStreamMenuItem, "RtcNetSCM_StreamLockStreamMenu");

                result.Add(lockStreamMenuItem);

                ContributedMenuItem unlockStreamMenuItem = new ContributedMenuItem();
                unlockStreamMenuItem.Command = SCMUILibraryCommands.UnlockStream;
                unlockStreamMenuItem.Header = ScmUIResources.UNLOCK_MENU;
                unlockStreamMenuItem.CommandParameter = selectedTreeView;
                unlockStreamMenuItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.ACTION_UNLOCK_RESOURCE);
                unlockStreamMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateUnlockStreamCommandBinding(selectedTreeView));
                unlockStreamMenuItem.MenuGroup = MenuGroup.Manage;
                unlockStreamMenuItem.Relevance = 88;
                AutomationProperties.SetAutomationId(unlockStreamMenuItem, "RtcNetSCM_StreamUnlockStreamMenu");

                result.Add(unlockStreamMenuItem);
            }

            // ========== Manipulation Menu Group Items ==========
            ContributedMenuItem refreshMenuItem = new ContributedMenuItem();
            // Refresh is added for any number of selected streams and gets relevance 100 in its
            // group.
            refreshMenuItem.Command = SCMUILibraryCommands.RefreshStream;
            refreshMenuItem.CommandParameter = selectedTreeView;
            refreshMenuItem.Header = ScmUIResources.REFRESH_MENU;
            refreshMenuItem.Icon = SCMImageCollection.GetImage("refresh_co.gif");
            refreshMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRefreshStreamCommandBinding());
            refreshMenuItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            refreshMenuItem.Relevance = 100;
            AutomationProperties.SetAutomationId(refreshMenuItem, "RtcNetSCM_StreamRefreshStreamMenu");

            result.Add(refreshMenuItem);

            // Rename is guarded by the same single-selection flag as delete, lock and unlock.
            if (canPerformWriteOperation)
            {
                ContributedMenuItem renameMenuItem = new ContributedMenuItem();
                renameMenuItem.Command = SCMUILibraryCommands.RenameStream;
                renameMenuItem.Header = ScmUIResources.RENAME_MENU;
                renameMenuItem.CommandParameter = selectedTreeView;
                renameMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRenameStreamCommandBinding(selectedTreeView));
                renameMenuItem.MenuGroup = MenuGroup.LOWEST_LEVEL;
                renameMenuItem.Relevance = 100;
                AutomationProperties.SetAutomationId(renameMenuItem, "RtcNetSCM_StreamRenameStreamMenu");

                result.Add(renameMenuItem);
            }

            // ========== Folder Menu Items ==========

            ContributedMenuItem folderMenuItem = new ContributedMenuItem();
            folderMenuItem.Header = ScmUIResources.FOLDER_MENU_ITEM;
            folderMenuItem.MenuGroup = MenuGroup.Utility;
            folderMenuItem.Relevance = 80;
            // The folder entry has no command of its own. It only carries the add, move and remove
            // subitems.
            folderMenuItem.IsEnabled = true;

            result.Add(folderMenuItem);

            ContributedMenuItem addToContainerMenuItem = new ContributedMenuItem();
            addToContainerMenuItem.Command = SCMUILibraryCommands.AddToContainer;
            addToContainerMenuItem.Header = ScmUIResources.ADD_TO_CONTAINER;
            addToContainerMenuItem.CommandParameter = selectedTreeView;
            addToContainerMenuItem.Icon = SCMImageCollection.GetImage("Folder_add_to_folder.gif");
            addToContainerMenuItem.MenuGroup = MenuGroup.Manage;
            // Unlike the snapshot menu, this binding receives the tree items' handles rather than
            // the selected wrappers.
            addToContainerMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateAddToContainerCommandBinding(selection.ParentView, handles));
            AutomationProperties.SetAutomationId(addToContainerMenuItem, "RtcNetSCM_addToFolderMenu");

            folderMenuItem.Items.Add(addToContainerMenuItem);

            List<object> selectedTreeItems = selectedTreeView.GetSelectedItems();

            // Only the first selected tree item's parent is checked, so a multi-selection is
            // judged by its first item.
            if ((selectedTreeItems[0] as ScmTreeItem) is ScmTreeItem)
            {
                object parentOfSelectedTreeItems = (selectedTreeItems[0] as ScmTreeItem).Parent.Handle;

                // The streams node is matched by reference against a shared dummy handle, while
                // containers and repositories are matched by type.
                if (parentOfSelectedTreeItems == ScmTreeItem.StreamsDummyHandle ||
                    parentOfSelectedTreeItems is ContainerWrapper ||
                    parentOfSelectedTreeItems is ITeamRepository)
                {
                    ContributedMenuItem moveToContainerMenuItem = new ContributedMenuItem();
                    moveToContainerMenuItem.Command = SCMUILibraryCommands.MoveToContainer;
                    moveToContainerMenuItem.Header = ScmUIResources.MOVE_TO_CONTAINER;
                    moveToContainerMenuItem.CommandParameter = selectedTreeView;
                    moveToContainerMenuItem.Icon = SCMImageCollection.GetImage("Folder_move_to_folder.gif");
                    moveToContainerMenuItem.MenuGroup = MenuGroup.Manage;
                    moveToContainerMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateMoveToContainerCommandBinding());
                    AutomationProperties.SetAutomationId(moveToContainerMenuItem, "RtcNetSCM_addToFolderMenu");

                    folderMenuItem.Items.Add(moveToContainerMenuItem);

                    ContributedMenuItem removeFromContainerMenuItem = new ContributedMenuItem();
                    removeFromContainerMenuItem.Command = SCMUILibraryCommands.RemoveFromContainer;
                    removeFromContainerMenuItem.Header = ScmUIResources.REMOVE_FROM_CONTAINER;
                    removeFromContainerMenuItem.CommandParameter = selectedTreeView;
                    removeFromContainerMenuItem.Icon = SCMImageCollection.GetImage("Folder_remove_from_folder.gif");
                    removeFromContainerMenuItem.MenuGroup = MenuGroup.Manage;
                    removeFromContainerMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRemoveFromContainerCommandBinding());
                    AutomationProperties.SetAutomationId(removeFromContainerMenuItem, "RtcNetSCM_addToFolderMenu");

                    folderMenuItem.Items.Add(removeFromContainerMenuItem);
                }
            }
        }
        #endregion
    }
}
