/*
 * Builds the right-click menu for snapshot nodes in a tree view. ExportSnapshotContextMenu
 * collects the handles of the selected ScmTreeItems, wraps them with the tree view in a Selection,
 * and passes that to ContextMenuHelper, which fills a ContextMenu that is already open.
 * CreateMenuItems is the MenuContribution override: when every selected element is a
 * SnapshotWrapper, it adds a folder submenu. That submenu always offers add-to-container, and it
 * offers move and remove only when the first selected item's parent is the streams node, a
 * repository or a container.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Controls;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.teamartifact.snapshot
{
    public class SnapshotContextMenu : MenuContribution
    {
        /// <summary>
        /// Set once by the constructor; nothing in this class reads it afterwards.
        /// </summary>
        private ISearchViewProvider searchViewProvider;

        public SnapshotContextMenu(ISearchViewProvider searchViewProvider)
            : base()
        {
            this.searchViewProvider = searchViewProvider;
        }

        internal static void ExportSnapshotContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            ContextMenu snapshotContextMenu = new ContextMenu();
            // Gives UI automation a fixed identifier for finding this menu.
            AutomationProperties.SetAutomationId(snapshotContextMenu, "RtcNetSCM_ContextMenuID");

            // The menu opens before any items are contributed, so ContextMenuHelper fills a menu
            // that is already showing.
            snapshotContextMenu.IsOpen = true;
            snapshotContextMenu.IsEnabled = true;

            List<object> treeItemsSelected = selectedTreeView.GetSelectedItems();

            List<SnapshotWrapper> snapshotList = new List<SnapshotWrapper>();

            foreach (object selectedTreeItem in treeItemsSelected)
            {
                ScmTreeItem treeItem = selectedTreeItem as ScmTreeItem;
                if (treeItem != null)
                {
                    // The as cast yields null when the handle is not a SnapshotWrapper, and that
                    // null is still added, so the list has one entry per ScmTreeItem in the
                    // selection.
                    SnapshotWrapper snapshot = treeItem.Handle as SnapshotWrapper;
                    snapshotList.Add(snapshot);
                }
            }

            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, snapshotList), snapshotContextMenu);

            // Marking the routed event handled stops it from bubbling to ancestor elements and
            // opening another context menu.
            e.Handled = true;
        }

        #region Warning internal hackage
        /// <summary>
        /// This method adds the menu items to the result so that they can be embedded within another
        /// menu hierarchy.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            CustomTreeView selectedTreeView = selection.ParentView as CustomTreeView;

            // The as cast succeeds only when SelectedElements is actually a SnapshotWrapper array;
            // any other collection type leaves this null, and the method contributes nothing.
            ICollection<SnapshotWrapper> snapshots = selection.SelectedElements as SnapshotWrapper[];
            if (snapshots == null || snapshots.Count == 0)
            {
                return;
            }

            // A second guard that checks the element types through the Selection itself; if it
            // fails, no folder items are added.
            if (!selection.AreAllOfType(typeof(SnapshotWrapper)))
            {
                return;
            }

            // ========== Folder Menu Items ==========

            ContributedMenuItem folderMenuItem = new ContributedMenuItem();
            folderMenuItem.Header = ScmUIResources.FOLDER_MENU_ITEM;
            folderMenuItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            folderMenuItem.Relevance = 85;
            folderMenuItem.IsEnabled = true;

            result.Add(folderMenuItem);

            ContributedMenuItem addToContainerMenuItem = new ContributedMenuItem();
            addToContainerMenuItem.Command = SCMUILibraryCommands.AddToContainer;
            addToContainerMenuItem.Header = ScmUIResources.ADD_TO_CONTAINER;
            addToContainerMenuItem.CommandParameter = selectedTreeView;
            addToContainerMenuItem.Icon = SCMImageCollection.GetImage("Folder_add_to_folder.gif");
            // The binding receives the parent view and a new list built from the selected
            // elements, so it works on the selection as it stood when the menu was built.
            addToContainerMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateAddToContainerCommandBinding(selection.ParentView, selection.SelectedElements.ToList()));
            AutomationProperties.SetAutomationId(addToContainerMenuItem, "RtcNetSCM_addToFolderMenu");

            folderMenuItem.Items.Add(addToContainerMenuItem);

            List<object> selectedTreeItems = selectedTreeView.GetSelectedItems();

            // Only the first selected tree item is examined. For a multi-selection, its parent
            // alone decides whether move and remove are offered.
            if ((selectedTreeItems[0] as ScmTreeItem) is ScmTreeItem)
            {
                object parentOfSelectedTreeItems = (selectedTreeItems[0] as ScmTreeItem).Parent.Handle;

                // The streams node is matched by reference against a shared dummy handle, while
                // repositories and containers are matched by type.
                if (parentOfSelectedTreeItems == ScmTreeItem.StreamsDummyHandle ||
                    parentOfSelectedTreeItems is ITeamRepository ||
                    parentOfSelectedTreeItems is ContainerWrapper)
                {
                    ContributedMenuItem moveToContainerMenuItem = new ContributedMenuItem();
                    moveToContainerMenuItem.Command = SCMUILibraryCommands.MoveToContainer;
                    moveToContainerMenuItem.Header = ScmUIResources.MOVE_TO_CONTAINER;
                    moveToContainerMenuItem.CommandParameter = selectedTreeView;
                    moveToContainerMenuItem.Icon = SCMImageCollection.GetImage("Folder_move_to_folder.gif");
                    moveToContainerMenuItem.MenuGroup = MenuGroup.Manage;
                    moveToContainerMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateMoveToContainerCommandBinding());
                    AutomationProperties.SetAutomationId(moveToContainerMenuItem, "RtcNetSCM_moveToFolderMenu");

                    folderMenuItem.Items.Add(moveToContainerMenuItem);

                    ContributedMenuItem removeFromContainerMenuItem = new ContributedMenuItem();
                    removeFromContainerMenuItem.Command = SCMUILibraryCommands.RemoveFromContainer;
                    removeFromContainerMenuItem.Header = ScmUIResources.REMOVE_FROM_CONTAINER;
                    removeFromContainerMenuItem.CommandParameter = selectedTreeView;
                    removeFromContainerMenuItem.Icon = SCMImageCollection.GetImage("Folder_remove_from_folder.gif");
                    removeFromContainerMenuItem.MenuGroup = MenuGroup.Manage;
                    removeFromContainerMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRemoveFromContainerCommandBinding());
                    AutomationProperties.SetAutomationId(removeFromContainerMenuItem, "RtcNetSCM_removeFromFolderMenu");

                    folderMenuItem.Items.Add(removeFromContainerMenuItem);
                }
            }
        }
        #endregion
    }
}
