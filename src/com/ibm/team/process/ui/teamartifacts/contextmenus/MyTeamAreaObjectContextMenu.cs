/*
 * Builds the context-menu items for one selected team area, and can open such a menu on demand
 * from a tree view. CreateMenuItems adds Open, Subscribe and Refresh items, each carrying its own
 * command binding from the handler classes. ExportTeamAreaWrapper creates a ContextMenu and hands
 * a one-element selection to ContextMenuHelper to fill it.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.handlers;
using com.ibm.team.process.ui.teamartifacts.resources;
using System.Collections.Generic;
using System.Windows.Controls;

namespace com.ibm.team.process.ui.teamartifacts.contextmenus
{
    class MyTeamAreaObjectContextMenu : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // More than one selected element yields no items, and so does any element that is not
            // a team area wrapper.
            if (selection.Count > 1)
            {
                return;
            }
            if (!selection.AreAllOfType(typeof(TeamAreaWrapper)))
            {
                return;
            }

            TeamAreaWrapper wrCurTeamArea = selection.SelectedElements[0] as TeamAreaWrapper;

            ContributedMenuItem itemOpen = new ContributedMenuItem();
            itemOpen.SnapsToDevicePixels = true;
            itemOpen.Command = TeamArtifactCommands.OpenTeamAreaInWebUI;
            // Open and Subscribe receive the team area itself as their command parameter, whereas
            // Refresh below receives the parent view.
            itemOpen.CommandParameter = wrCurTeamArea;
            itemOpen.Header = TeamArtifactsResources.Open_Menu;

            itemOpen.CommandBindings.Add(MyTeamAreaObjectCommandHandler.CreateOpenTeamAreaCommandBinding());
            itemOpen.MenuGroup = MenuGroup.Open;
            // Open sits alone in the Open group at 200, while Subscribe and Refresh share the
            // Global group at 20 and 10.
            itemOpen.Relevance = 200;
            result.Add(itemOpen);

            // Subscribe To Team Event Menu Item
            ContributedMenuItem mItemSubscribeToTeamArea = new ContributedMenuItem();
            mItemSubscribeToTeamArea.SnapsToDevicePixels = true;
            mItemSubscribeToTeamArea.Command = TeamArtifactCommands.SubscribeToTeamEvent;
            mItemSubscribeToTeamArea.CommandParameter = wrCurTeamArea;
            mItemSubscribeToTeamArea.Header = TeamArtifactsResources.SUBSCRIBE_TO_TEAM_EVENTS_MENU;
            // Only this binding is built from the parent view; the Open and Refresh bindings take
            // no arguments.
            mItemSubscribeToTeamArea.CommandBindings.Add(SubscribeToTeamAreaCommandHandler.SubscribeToTeamAreaCommandBinding(selection.ParentView));
            mItemSubscribeToTeamArea.MenuGroup = MenuGroup.Global;
            mItemSubscribeToTeamArea.Relevance = 20;
            result.Add(mItemSubscribeToTeamArea);

            // Refresh Team Area Menu Item for Team Area
            ContributedMenuItem itemReresfresh = new ContributedMenuItem();
            itemReresfresh.Command = TeamArtifactCommands.RefreshTeamArea;
            itemReresfresh.CommandBindings.Add(MyTeamAreaObjectCommandHandler.CreateRefreshTeamAreaCommandBinding());
            itemReresfresh.Header = TeamArtifactsResources.REFRESH_MENU;
            itemReresfresh.Icon = ProcessImageCollection.GetImage("refresh_co.gif");
            itemReresfresh.CommandParameter = selection.ParentView;
            itemReresfresh.MenuGroup = MenuGroup.Global;
            itemReresfresh.Relevance = 10; // near the bottom
            result.Add(itemReresfresh);
        }

        internal static void ExportTeamAreaWrapper(System.Windows.Controls.ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            // Marking the event handled first suppresses the default menu, even when the method
            // returns early without showing one.
            e.Handled = true;
            if (selectedTreeView.GetSelectedItems().Count != 1)
            {
                return;
            }
            // Only a TATreeItem whose handle is a team area wrapper gets a menu; any other
            // selected item leaves nothing shown.
            TreeItem ti = selectedTreeView.SelectedItem as TATreeItem;
            if (ti != null && ti.Handle is TeamAreaWrapper)
            {
                ContextMenu contextMenu = new ContextMenu();
                // The menu is opened before its items are contributed. The items come from
                // whatever contributions the helper finds for the selection.
                contextMenu.IsOpen = true;
                contextMenu.IsEnabled = true;
                ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(selectedTreeView, ti.Handle), contextMenu);
            }
        }
    }
}
