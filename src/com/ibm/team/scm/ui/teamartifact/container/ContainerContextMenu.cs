/*
 * Builds the right-click menu for container nodes in an SCM tree view. ExportContainerContextMenu
 * opens a WPF ContextMenu, collects the ContainerWrapper handles behind the selected ScmTreeItem
 * nodes, wraps them in a Selection and passes it to ContextMenuHelper to fill the menu.
 * CreateMenuItems receives such a Selection and adds items to the result. With exactly one
 * container selected it adds a New submenu and a rename item, and for any nonempty selection of
 * containers it adds move, remove and refresh. Most commands take the parent tree view as their
 * parameter, while the three query handlers get the view, the selected item and the search view
 * provider kept from construction.
 */
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections;
using System.ComponentModel.Design;
using System.IO;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.common;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using com.ibm.team.foundation.common.services;
using System.Windows.Automation;
using com.ibm.team.foundation.common.util;
using com.ibm.team.scm.client;
using ITeamRepository = com.ibm.team.repository.common.ITeamRepository;

namespace com.ibm.team.scm.ui.teamartifact.Container
{
    public class ContainerContextMenu : MenuContribution
    {
        /// <summary>
        /// Kept only so it can be passed to the workspace, snapshot and baseline query handlers
        /// built in CreateMenuItems.
        /// </summary>
        private com.ibm.team.foundation.ui.search.ISearchViewProvider searchViewProvider;

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ContainerContextMenu(com.ibm.team.foundation.ui.search.ISearchViewProvider searchViewProvider)
        {

            this.searchViewProvider = searchViewProvider;
        }
        #endregion

        

        /// <summary>
        /// Static, so the tree view's context-menu event can call it without an instance of this
        /// class.
        /// </summary>
        internal static void ExportContainerContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            ContextMenu contextMenu = new ContextMenu();
            // Gives UI automation a fixed id to locate the menu by.
            AutomationProperties.SetAutomationId(contextMenu, "RtcNetSCM_ContextMenuID");
            // The menu is opened before any items are contributed, so the items appear in a menu
            // that is already showing.
            contextMenu.IsOpen = true;
            contextMenu.IsEnabled = true;
            
            // Selected objects that are not ScmTreeItem nodes are skipped, so containerList can be
            // shorter than objs.
            List<Object> objs = selectedTreeView.GetSelectedItems();
            List<ContainerWrapper> containerList = new List<ContainerWrapper>();
            foreach (Object obj in objs)
            {
                ScmTreeItem item = obj as ScmTreeItem;
                if (item != null)
                {                    
                    ContainerWrapper wrapper = (item).Handle as ContainerWrapper;
                    containerList.Add(wrapper);
                }
            }

            // The Selection is typed as ContainerWrapper and carries the tree view as its parent
            // view, which CreateMenuItems reads back through ParentView.
            com.ibm.team.foundation.ui.registry.Selection selection = com.ibm.team.foundation.ui.registry.Selection.Create<ContainerWrapper>(selectedTreeView, containerList);
            ContextMenuHelper.ContributeItemsToContextMenu(selection, contextMenu);
            // Marks the event handled so the control's own default context menu does not open as
            // well.
            e.Handled = true;
        }

        #region Register Menu Items
        public override void CreateMenuItems(com.ibm.team.foundation.ui.registry.Selection selection, ICollection<ContributedMenuItem> result)
        {
            // The parent view is expected to be a TreeView, and the commands below receive it as
            // their CommandParameter.
            TreeView parent = selection.ParentView as TreeView;
            // The tree's current SelectedItem, passed only to the query handlers. With several
            // nodes selected, it may be just one of them.
            TreeItem selItem = (TreeItem)parent.SelectedItem;
            // `as ContainerWrapper[]` gives null when the selected elements are not stored as a
            // ContainerWrapper array, and the check below then contributes nothing.
            ICollection<ContainerWrapper> elements = selection.SelectedElements as ContainerWrapper[];
            
            // An empty or non-array selection returns here, so no items at all are contributed.
            if (elements == null || elements.Count == 0)
            {
                return;
            }
            // Mixed selections are rejected, so every item below can assume that every element is
            // a container.
            if (!selection.AreAllOfType(typeof(ContainerWrapper)))
            {
                return;
            }

            // The New submenu and rename are offered only for a single container, because their
            // commands act on one target.
            if (elements.Count == 1)
            {
                //create sub menu item
                ContributedMenuItem newItem = new ContributedMenuItem { Header = ScmUIResources.NEW_MENU, MenuGroup = MenuGroup.TOP_LEVEL, Relevance = 100, IsEnabled = true };
                result.Add(newItem);
                // ICollection has no indexer, so the one element is read by moving an enumerator
                // to the first position.
                System.Collections.IEnumerator it = elements.GetEnumerator();
                it.MoveNext();

                ContainerWrapper containerWrapper = it.Current as ContainerWrapper;

                ContributedMenuItem subnewItem = new ContributedMenuItem();
                subnewItem.Command = SCMUILibraryCommands.NewContainer;
                subnewItem.Header = ScmUIResources.FOLDER_MENU_ITEM;
                subnewItem.CommandParameter = parent;
                subnewItem.Icon = SCMImageCollection.GetImage("Folder_create_folder.gif");
                subnewItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewContainerCommandBinding());
                AutomationProperties.SetAutomationId(subnewItem, "RtcNetSCM_newFolderMenu");
                // Folder creation is the only New entry offered for every owner type. Workspace
                // and stream entries depend on the owner type checked next.
                newItem.Items.Add(subnewItem);

                // The owner type string decides the extra entry. A container owned by
                // "Contributor" gets a repository workspace entry, one owned by "ProjectArea" gets
                // a stream entry, and any other owner gets neither.
                if (containerWrapper.OwnerItemType == "Contributor")
                {                 
                    ContributedMenuItem wsNewItem = new ContributedMenuItem();
                    wsNewItem.Command = SCMUILibraryCommands.NewRepositoryWorkspace;
                    wsNewItem.Header = ScmUIResources.REPOSITORY_WORKSPACE_MENU;
                    wsNewItem.CommandParameter = parent;
                    wsNewItem.Icon = SCMImageCollection.GetImage("new_wrksp_pal16.gif");
                    wsNewItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewWorkspaceCommandBinding());
                    AutomationProperties.SetAutomationId(wsNewItem, "RtcNetSCM_CreateNewWorkspaceMenu");
                    newItem.Items.Add(wsNewItem);
                }

                if (containerWrapper.OwnerItemType == "ProjectArea")
                { 
                    ContributedMenuItem streamNewItem = new ContributedMenuItem();
                    streamNewItem.Command = SCMUILibraryCommands.NewStream;
                    streamNewItem.Header = ScmUIResources.STREAM_MENU;
                    streamNewItem.CommandParameter = parent;
                    streamNewItem.Icon = SCMImageCollection.GetImage("new_strm_pal16.gif");
                    streamNewItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewStreamCommandBinding());
                    AutomationProperties.SetAutomationId(streamNewItem, "RtcNetSCM_newStreamMenu");
                    newItem.Items.Add(streamNewItem);
                }

                // Unlike the snapshot and baseline entries, this item sets no MenuGroup, Relevance
                // or CommandParameter. Its handler is given the tree, selected item and search
                // provider through its constructor instead.
                ContributedMenuItem newWorkspaceQueryItem = new ContributedMenuItem();
                newWorkspaceQueryItem.Command = SCMUILibraryCommands.NewWorkspaceQuery;
                newWorkspaceQueryItem.Header = ScmUIResources.NEW_WORKSPACE_QUERY_MENU;
                newWorkspaceQueryItem.Icon = SCMImageCollection.GetImage("scm_query_stream_obj.gif");
                // The handler object supplies its own Binding. The folder, workspace and stream
                // items above get their bindings from static factory methods instead.
                NewScmWorkspaceQueryHandler newScmWorkspaceQueryHandler = new NewScmWorkspaceQueryHandler(parent, selItem,searchViewProvider);
                newWorkspaceQueryItem.CommandBindings.Add(newScmWorkspaceQueryHandler.Binding);
                AutomationProperties.SetAutomationId(newWorkspaceQueryItem, "RtcNetSCM_newScmQueryMenu");
                newItem.Items.Add(newWorkspaceQueryItem);

                ContributedMenuItem newSnapshotQueryItem = new ContributedMenuItem();
                newSnapshotQueryItem.Command = SCMUILibraryCommands.NewSnapshotQuery;
                newSnapshotQueryItem.Header = ScmUIResources.NEW_SNAPSHOT_QUERY_MENU;
                // Snapshot (Relevance 80) and baseline (70) carry Utility group settings even
                // though they sit inside the New submenu.
                newSnapshotQueryItem.MenuGroup = MenuGroup.Utility;
                newSnapshotQueryItem.Relevance = 80;
                newSnapshotQueryItem.Icon = SCMImageCollection.GetImage("scm_query_snapshot_obj.gif");
                NewScmSnapshotQueryHandler newScmSnapshotQueryHandler = new NewScmSnapshotQueryHandler(parent, selItem,searchViewProvider);
                newSnapshotQueryItem.CommandBindings.Add(newScmSnapshotQueryHandler.Binding);
                AutomationProperties.SetAutomationId(newSnapshotQueryItem, "RtcNetSCM_newScmSnapshotQueryMenu");
                newItem.Items.Add(newSnapshotQueryItem);

                ContributedMenuItem newBaselineQueryItem = new ContributedMenuItem();
                newBaselineQueryItem.Command = SCMUILibraryCommands.NewBaselineQuery;
                newBaselineQueryItem.Header = ScmUIResources.NEW_BASELINE_QUERY_MENU;
                newBaselineQueryItem.MenuGroup = MenuGroup.Utility;
                newBaselineQueryItem.Relevance = 70;
                newBaselineQueryItem.Icon = SCMImageCollection.GetImage("scm_query_baseline_obj.gif");
                NewScmBaselineQueryHandler newScmBaselineQueryHandler = new NewScmBaselineQueryHandler(parent, selItem, searchViewProvider);
                newBaselineQueryItem.CommandBindings.Add(newScmBaselineQueryHandler.Binding);
                AutomationProperties.SetAutomationId(newBaselineQueryItem, "RtcNetSCM_newScmBaselineQueryMenu");
                newItem.Items.Add(newBaselineQueryItem);

                // Rename stays in the single-selection branch but is added to result, not newItem,
                // so it appears beside New at the top level.
                ContributedMenuItem newRenameContainerItem = new ContributedMenuItem();
                newRenameContainerItem.Command = SCMUILibraryCommands.RenameContainer;
                newRenameContainerItem.Header = ScmUIResources.RENAME_MENU;
                newRenameContainerItem.CommandParameter = parent;
                newRenameContainerItem.MenuGroup = MenuGroup.Utility;
                newRenameContainerItem.Relevance = 90;                
                newRenameContainerItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRenameContainerCommandBinding());
                AutomationProperties.SetAutomationId(newRenameContainerItem, "RtcNetSCM_renameFolderMenu");
                result.Add(newRenameContainerItem);
            }

            // Move, remove and refresh are added for any selection size that passed the checks
            // above, for example three containers.
            ContributedMenuItem moveToItem = new ContributedMenuItem();
            moveToItem.Command = SCMUILibraryCommands.MoveToContainer;
            moveToItem.Header = ScmUIResources.MOVE_MENU_ITEM;
            moveToItem.CommandParameter = parent;
            moveToItem.MenuGroup = MenuGroup.Utility;
            // Top-level Utility relevances are move 100, rename 90, remove 85 and refresh 80. How
            // these values order the entries is decided by the menu framework.
            moveToItem.Relevance = 100;
            moveToItem.Icon = SCMImageCollection.GetImage("Folder_move_to_folder.gif");
            moveToItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateMoveToContainerCommandBinding());
            AutomationProperties.SetAutomationId(moveToItem, "RtcNetSCM_moveToFolderMenu");
            result.Add(moveToItem);

            ContributedMenuItem deleteItem = new ContributedMenuItem();
            // Although the item is labelled with the delete header, it is bound to
            // RemoveFromContainer, the same action named by its icon and automation id.
            deleteItem.Command = SCMUILibraryCommands.RemoveFromContainer;
            deleteItem.Header = ScmUIResources.DELETE_MENU;
            deleteItem.CommandParameter = parent;
            deleteItem.MenuGroup = MenuGroup.Utility;
            deleteItem.Relevance = 85;
            deleteItem.Icon = SCMImageCollection.GetImage("Folder_remove_from_folder.gif");
            deleteItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRemoveFromContainerCommandBinding());
            AutomationProperties.SetAutomationId(deleteItem, "RtcNetSCM_removeFromFolderMenu");
            result.Add(deleteItem);

            ContributedMenuItem refreshItem = new ContributedMenuItem();
            refreshItem.Command = SCMUILibraryCommands.RefreshContainer;
            refreshItem.CommandParameter = parent;
            refreshItem.Header = ScmUIResources.REFRESH_MENU;
            refreshItem.MenuGroup = MenuGroup.Utility;
            refreshItem.Relevance = 80;
            // As with the other top-level items, the command binding travels with the menu item,
            // so the command works wherever the item is shown.
            refreshItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRefreshContainerCommandBinding());            
            refreshItem.Icon = SCMImageCollection.GetImage("refresh_co.gif");
            AutomationProperties.SetAutomationId(refreshItem, "RtcNetSCM_refreshFolderMenu");
            result.Add(refreshItem);
        }

        #endregion
    }
}
