/*
 * Builds the context menu for the tree node that stands for the whole set of SCM queries.
 * ExportContextMenu handles the tree view's context-menu event: it opens a new WPF ContextMenu,
 * gathers the AllScmQueriesNode handles behind the selected ScmTreeItems, and passes them as a
 * Selection to ContextMenuHelper to populate. CreateMenuItems is the MenuContribution override for
 * such a selection. When exactly one node is selected, it adds three "new query" items and a
 * refresh item. The search view provider given to the constructor is handed to each of the three
 * new-query handlers.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
namespace com.ibm.team.scm.ui.teamartifact.scmQuery
{
	public class AllScmQueriesContextMenu : MenuContribution
    {

        /// <summary>
        /// Kept only so that CreateMenuItems can pass it to the workspace, snapshot and baseline
        /// query handlers it creates.
        /// </summary>
        private ISearchViewProvider searchViewProvider;

        public AllScmQueriesContextMenu(ISearchViewProvider searchViewProvider) : base()
        {
            this.searchViewProvider = searchViewProvider;
        }

        /// <summary>
        /// Static so it can serve directly as the event handler; a fresh menu is built on every
        /// request rather than reused.
        /// </summary>
        internal static void ExportContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            ContextMenu contextMenu = new ContextMenu();
            AutomationProperties.SetAutomationId(contextMenu, "RtcNetAllScmQueries_ContextMenuID");
            // Setting IsOpen shows the popup at once, because this menu is never assigned to an
            // element's ContextMenu property.
            contextMenu.IsOpen = true;
            contextMenu.IsEnabled = true;

            List<object> handleList = selectedTreeView.GetSelectedItems();
            List<AllScmQueriesNode> queryItemWrapperList = new List<AllScmQueriesNode>();
            // Selected entries that are not ScmTreeItem are skipped, so the list can be shorter
            // than the tree's selection.
            foreach (object handle in handleList)
            {
                ScmTreeItem selectedItem = handle as ScmTreeItem;
                if (selectedItem != null)
                {
                    AllScmQueriesNode hndl = selectedItem.Handle as AllScmQueriesNode;
                    queryItemWrapperList.Add(hndl);
                }
            }

            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, queryItemWrapperList), contextMenu);

            // Marking the event handled stops WPF from going on to open the element's own
            // ContextMenu after this one.
            e.Handled = true;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // The menu is offered only for a single node; selecting two nodes, for example,
            // returns with no items.
            if (selection.SelectedElements.Length != 1)
            {
                return;
            }

            if (!selection.AreAllOfType(typeof(AllScmQueriesNode)))
            {
                return;
            }

            // The tree view and its currently selected TreeItem are passed to each new-query
            // handler as the place where the new query belongs.
            TreeView selectedTreeView = (object)selection.ParentView as TreeView;
            var parentTreeItem = (TreeItem)selectedTreeView.SelectedItem;

            ContributedMenuItem scmWorkspaceQueriesMenuItem = new ContributedMenuItem();
            scmWorkspaceQueriesMenuItem.Command = SCMUILibraryCommands.NewWorkspaceQuery;
            scmWorkspaceQueriesMenuItem.Header = ScmUIResources.NEW_WORKSPACE_QUERY;
            scmWorkspaceQueriesMenuItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            // Relevance 90, 80 and 70 give the workspace, snapshot and baseline items a fixed
            // order within the OBJECT_MODIFICATION group.
            scmWorkspaceQueriesMenuItem.Relevance = 90;
            scmWorkspaceQueriesMenuItem.Icon = SCMImageCollection.GetImage("scm_query_stream_obj.gif");

            var scmWorkspaceQueriesHandler = new NewScmWorkspaceQueryHandler(selectedTreeView, parentTreeItem, searchViewProvider);
            // Adding the handler's binding to this item's own CommandBindings lets the routed
            // command, raised from the item, be handled by this handler instance.
            scmWorkspaceQueriesMenuItem.CommandBindings.Add(scmWorkspaceQueriesHandler.Binding);

            AutomationProperties.SetAutomationId(scmWorkspaceQueriesMenuItem, "RtcNetSCM_newScmWorkspaceQueryMenu");

            result.Add(scmWorkspaceQueriesMenuItem);

            ContributedMenuItem scmSnapshotQueriesMenuItem = new ContributedMenuItem();
            scmSnapshotQueriesMenuItem.Command = SCMUILibraryCommands.NewSnapshotQuery;
            scmSnapshotQueriesMenuItem.Header = ScmUIResources.NEW_SNAPSHOT_QUERY;
            scmSnapshotQueriesMenuItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            scmSnapshotQueriesMenuItem.Relevance = 80;
            scmSnapshotQueriesMenuItem.Icon = SCMImageCollection.GetImage("scm_query_snapshot_obj.gif");

            var scmSnapshotQueriesHandler = new NewScmSnapshotQueryHandler(selectedTreeView, parentTreeItem, searchViewProvider);
            scmSnapshotQueriesMenuItem.CommandBindings.Add(scmSnapshotQueriesHandler.Binding);

            AutomationProperties.SetAutomationId(scmSnapshotQueriesMenuItem, "RtcNetSCM_newScmSnapshotQueryMenu");

            result.Add(scmSnapshotQueriesMenuItem);

            ContributedMenuItem scmBaselineQueriesMenuItem = new ContributedMenuItem();
            scmBaselineQueriesMenuItem.Command = SCMUILibraryCommands.NewBaselineQuery;
            scmBaselineQueriesMenuItem.Header = ScmUIResources.NEW_BASELINE_QUERY;
            scmBaselineQueriesMenuItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            scmBaselineQueriesMenuItem.Relevance = 70;
            scmBaselineQueriesMenuItem.Icon = SCMImageCollection.GetImage("scm_query_baseline_obj.gif");

            var scmBaselineQueriesHandler = new NewScmBaselineQueryHandler(selectedTreeView, parentTreeItem, searchViewProvider);
            scmBaselineQueriesMenuItem.CommandBindings.Add(scmBaselineQueriesHandler.Binding);

            AutomationProperties.SetAutomationId(scmBaselineQueriesMenuItem, "RtcNetSCM_newScmBaselineQueryMenu");
            
            result.Add(scmBaselineQueriesMenuItem);

            // Refresh sits in the ACTIONS group with no Relevance. It receives the tree view as
            // CommandParameter, and its binding comes from a shared factory rather than from a
            // handler built for this selection.
            ContributedMenuItem scmRefreshAllQueriesMenuItem = new ContributedMenuItem();
            scmRefreshAllQueriesMenuItem.Command = SCMUILibraryCommands.RefreshAllScmQueries;
            scmRefreshAllQueriesMenuItem.CommandParameter = selectedTreeView;
            scmRefreshAllQueriesMenuItem.Header = ScmUIResources.REFRESH_MENU;
            scmRefreshAllQueriesMenuItem.MenuGroup = MenuGroup.ACTIONS;
            scmRefreshAllQueriesMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateRefreshAllScmQueriesCommandBinding());
            scmRefreshAllQueriesMenuItem.Icon = SCMImageCollection.GetImage("refresh_co.gif"); 

            AutomationProperties.SetAutomationId(scmRefreshAllQueriesMenuItem, "RtcNetSCM_refreshAllQueriesMenu");

            result.Add(scmRefreshAllQueriesMenuItem);

        }
	}
}
