/*
 * Builds the context menu for individual saved SCM query nodes. ExportScmQueryContextMenu follows
 * the same pattern as the all-queries menu, collecting ScmQueryItemWrapper handles into a
 * Selection. CreateMenuItems then adds Run and Edit only when exactly one query is selected. For
 * any non-empty selection made up only of queries, it adds refresh, rename, a folder submenu and
 * delete. The submenu always holds "add to container" and gains move and remove entries depending
 * on the parent of the first selected tree item. Run and Edit use handler objects built around the
 * single query and the search view provider. The other items get the tree view as CommandParameter
 * and bindings from SCMUILibraryCommandHandlers factories.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.teamartifact.scmQuery
{
	internal class ScmQueryContextMenu : MenuContribution
    {
        /// <summary>
        /// Used only by the run and edit handlers created for a single-query selection.
        /// </summary>
        private ISearchViewProvider searchViewProvider;

        public ScmQueryContextMenu(ISearchViewProvider searchViewProvider) : base()
        {
            this.searchViewProvider = searchViewProvider;
        }

        /// <summary>
        /// The same shape as the all-queries export, differing only in the automation ID and in
        /// casting handles to ScmQueryItemWrapper.
        /// </summary>
        internal static void ExportScmQueryContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            ContextMenu contextMenu = new ContextMenu();
            AutomationProperties.SetAutomationId(contextMenu, "RtcNetSCM_ContextMenuID");
            // Opens the popup immediately, since the menu is not attached to any element's
            // ContextMenu property.
            contextMenu.IsOpen = true;
            contextMenu.IsEnabled = true;

            List<object> handleList = selectedTreeView.GetSelectedItems();
            List<ScmQueryItemWrapper> queryItemWrapperList = new List<ScmQueryItemWrapper>();
            foreach (object handle in handleList)
            {
                ScmTreeItem selectedItem = handle as ScmTreeItem;
                if (selectedItem != null)
                {
                    ScmQueryItemWrapper hndl = selectedItem.Handle as ScmQueryItemWrapper;
                    queryItemWrapperList.Add(hndl);
                }
            }

            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, queryItemWrapperList), contextMenu);

            // Handling the event keeps WPF from also opening the element's default ContextMenu.
            e.Handled = true;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // The tree view serves as CommandParameter for most items below and is read again
            // later to find the first selected item's parent.
            CustomTreeView selectedTreeView = (object)selection.ParentView as CustomTreeView;
            // The cast works only when SelectedElements is an ScmQueryItemWrapper array; any other
            // element array yields null here, and the check below then contributes nothing.
            ICollection<ScmQueryItemWrapper> queries = selection.SelectedElements as ScmQueryItemWrapper[];

            if (queries == null || queries.Count == 0)
            {
                return;
            }

            // Even with a non-empty wrapper array, the selection must report every element as an
            // ScmQueryItemWrapper before any item is added.
            if (!selection.AreAllOfType(typeof(ScmQueryItemWrapper)))
            {
                return;
            }

            // Run and Edit need one target query. Selecting three queries, for example, yields
            // refresh, rename, folder and delete, but neither Run nor Edit.
            if (queries.Count == 1)
            {
		        ContributedMenuItem runScmQueryMenuItem = new ContributedMenuItem();
		        runScmQueryMenuItem.Command = SCMUILibraryCommands.RunScmQuery;
		        runScmQueryMenuItem.Header = ScmUIResources.RUN_SCM_QUERY;
		        // The bold header and relevance 100, the highest in this menu, set Run apart from
		        // the other items.
		        runScmQueryMenuItem.FontWeight = FontWeights.Bold;
		        runScmQueryMenuItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
		        runScmQueryMenuItem.Relevance = 100;

                // With Count equal to 1, element 0 is the only selected query, and it is bound
                // into the handler when the menu is built.
                var runScmQueryHandler = new RunScmQueryHandler(selection.SelectedElements[0] as ScmQueryItemWrapper, searchViewProvider);
                runScmQueryMenuItem.CommandBindings.Add(runScmQueryHandler.Binding);

                AutomationProperties.SetAutomationId(runScmQueryMenuItem, "RtcNetSCM_runScmQueryMenu");

                result.Add(runScmQueryMenuItem);

		        ContributedMenuItem editScmQueryMenuItem = new ContributedMenuItem();
		        editScmQueryMenuItem.Command = SCMUILibraryCommands.EditScmQuery;
		        editScmQueryMenuItem.Header = ScmUIResources.EDIT_SCM_QUERY;
		        editScmQueryMenuItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
		        editScmQueryMenuItem.Relevance = 90;

                // Unlike Run, Edit also receives the tree view, together with the query and the
                // search view provider.
                var editScmQueryHandler = new EditScmQueryHandler(selectedTreeView, selection.SelectedElements[0] as ScmQueryItemWrapper, searchViewProvider);
                editScmQueryMenuItem.CommandBindings.Add(editScmQueryHandler.Binding);

                AutomationProperties.SetAutomationId(editScmQueryMenuItem, "RtcNetSCM_editScmQueryMenu");

                result.Add(editScmQueryMenuItem);
            }

            // Refresh, rename, folder and delete are added for any selection size that passed the
            // checks above.
            ContributedMenuItem scmRefreshQueryMenuItem = new ContributedMenuItem();
            scmRefreshQueryMenuItem.Command = SCMUILibraryCommands.RefreshScmQuery;
            scmRefreshQueryMenuItem.CommandParameter = selectedTreeView;
            scmRefreshQueryMenuItem.Header = ScmUIResources.REFRESH_MENU;
            scmRefreshQueryMenuItem.MenuGroup = MenuGroup.ACTIONS;
            scmRefreshQueryMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRefreshScmQueryCommandBinding());
            scmRefreshQueryMenuItem.Icon = SCMImageCollection.GetImage("refresh_co.gif");

            AutomationProperties.SetAutomationId(scmRefreshQueryMenuItem, "RtcNetSCM_refreshQueryMenu");

            result.Add(scmRefreshQueryMenuItem);

            // Rename takes the tree view rather than a query as CommandParameter, so its binding
            // works from the view and not from a captured element.
            ContributedMenuItem scmRenameQueryMenuItem = new ContributedMenuItem();
            scmRenameQueryMenuItem.Command = SCMUILibraryCommands.RenameScmQuery;
            scmRenameQueryMenuItem.CommandParameter = selectedTreeView;
            scmRenameQueryMenuItem.Header = ScmUIResources.RENAME_MENU;
            scmRenameQueryMenuItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            scmRenameQueryMenuItem.Relevance = 80;
            scmRenameQueryMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRenameScmQueryCommandBinding());
            scmRenameQueryMenuItem.Icon = SCMImageCollection.GetImage(SCMImageCollection.RENAME_OVR);

            AutomationProperties.SetAutomationId(scmRenameQueryMenuItem, "RtcNetSCM_renameQueryMenu");

            result.Add(scmRenameQueryMenuItem);

            // This item has no Command; it acts as a parent whose Items hold the container entries
            // added below. It sits in the Manage group with relevance 85.
            ContributedMenuItem scmFolderMenuItem = new ContributedMenuItem();
            scmFolderMenuItem.Header = ScmUIResources.FOLDER_MENU_ITEM;
            scmFolderMenuItem.MenuGroup = MenuGroup.Manage;
            scmFolderMenuItem.Relevance = 85;
            scmFolderMenuItem.IsEnabled = true;
            result.Add(scmFolderMenuItem);

            ContributedMenuItem scmFolderSubMenuItem = new ContributedMenuItem();
            scmFolderSubMenuItem.Command = SCMUILibraryCommands.AddToContainer;
            scmFolderSubMenuItem.Header = ScmUIResources.ADD_TO_CONTAINER;
            scmFolderSubMenuItem.CommandParameter = selectedTreeView;
            scmFolderSubMenuItem.Icon = SCMImageCollection.GetImage("Folder_add_to_folder.gif");
            // ToList copies the selected elements into a new list, so the add binding keeps the
            // selection as it was when the menu was built.
            scmFolderSubMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateAddToContainerCommandBinding(selection.ParentView, selection.SelectedElements.ToList()));

            AutomationProperties.SetAutomationId(scmFolderSubMenuItem, "RtcNetSCM_addToFolderMenu");

            scmFolderMenuItem.Items.Add(scmFolderSubMenuItem);
            // Only the first selected tree item is inspected. If it is not an ScmTreeItem, the
            // submenu holds just the add entry.
            List<object> handleList = selectedTreeView.GetSelectedItems();
            if (handleList[0] is ScmTreeItem)
            {
                object parentHandle = ((ScmTreeItem)handleList[0]).Parent.Handle;

                // The dummy-handle test uses reference equality on object. A query whose parent is
                // a repository, a container wrapper or the streams dummy handle gets both move and
                // remove; any other parent gets neither.
                if (parentHandle == ScmTreeItem.StreamsDummyHandle ||
                    parentHandle is ITeamRepository ||
                    parentHandle is ContainerWrapper)
                {
                    ContributedMenuItem scmMoveToFolderMenuItem = new ContributedMenuItem();
                    scmMoveToFolderMenuItem.Command = SCMUILibraryCommands.MoveToContainer;
                    scmMoveToFolderMenuItem.Header = ScmUIResources.MOVE_TO_CONTAINER;
                    scmMoveToFolderMenuItem.CommandParameter = selectedTreeView;
                    scmMoveToFolderMenuItem.Icon = SCMImageCollection.GetImage("Folder_move_to_folder.gif");
                    scmMoveToFolderMenuItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
                    scmMoveToFolderMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateMoveToContainerCommandBinding());

                    AutomationProperties.SetAutomationId(scmMoveToFolderMenuItem, "RtcNetSCM_moveToFolderMenu");

                    scmFolderMenuItem.Items.Add(scmMoveToFolderMenuItem);

                    ContributedMenuItem scmRemoveFromFolderMenuItem = new ContributedMenuItem();
                    scmRemoveFromFolderMenuItem.Command = SCMUILibraryCommands.RemoveFromContainer;
                    scmRemoveFromFolderMenuItem.Header = ScmUIResources.REMOVE_FROM_CONTAINER;
                    scmRemoveFromFolderMenuItem.CommandParameter = selectedTreeView;
                    scmRemoveFromFolderMenuItem.Icon = SCMImageCollection.GetImage("Folder_remove_from_folder.gif");
                    scmRemoveFromFolderMenuItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
                    scmRemoveFromFolderMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRemoveFromContainerCommandBinding());

                    AutomationProperties.SetAutomationId(scmRemoveFromFolderMenuItem, "RtcNetSCM_removeFromFolderMenu");

                    scmFolderMenuItem.Items.Add(scmRemoveFromFolderMenuItem);
                }
            }

            // Delete is added last in the ACTIONS group with relevance 80, whatever the selection
            // size, and its binding comes from a shared factory.
            ContributedMenuItem scmDeleteQueryMenuItem = new ContributedMenuItem();
            scmDeleteQueryMenuItem.Command = SCMUILibraryCommands.DeleteScmQuery;
            scmDeleteQueryMenuItem.Header = ScmUIResources.DELETE_MENU;
            scmDeleteQueryMenuItem.Icon = SCMImageCollection.GetImage("delete_edit.gif");
            scmDeleteQueryMenuItem.MenuGroup = MenuGroup.ACTIONS;
            scmDeleteQueryMenuItem.Relevance = 80;
            scmDeleteQueryMenuItem.CommandParameter = selectedTreeView;
            scmDeleteQueryMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateDeleteScmQueryCommandBinding());

            AutomationProperties.SetAutomationId(scmDeleteQueryMenuItem, "RtcNetSCM_deleteScmQueryMenu");

            result.Add(scmDeleteQueryMenuItem);

        }
    }
}
