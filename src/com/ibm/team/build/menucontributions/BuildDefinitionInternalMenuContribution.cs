/*
 * Builds and opens the context menu for a build definition node in a WPF tree view, in answer to a
 * context menu event. Registered menu contributions add their items for the selected definition
 * first. A separator, a move item and a refresh item follow. The finished menu is attached to the
 * TreeViewItem held in the tree's Tag, opened by hand, and the event is marked handled.
 */
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.commands;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.build.ui;
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui.registry;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.build.menucontributions
{
    class BuildDefinitionInternalMenuContribution : IBuildItemContributions
    {
        public void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, object handle)
        {
            ContextMenu cm = new ContextMenu();

            BuildTreeViewItem item = selectedTreeView.SelectedItem as BuildTreeViewItem;
            // The `as` cast gives null for nodes of other types. In that case the registry is not
            // consulted and the menu holds only the separator, move and refresh items.
            if (item != null && item.Handle is BuildDefinitionWrapper) 
            {
                // Selection.CreateFromSingle wraps the one definition, so registered contributions
                // see a selection of exactly one BuildDefinitionWrapper.
                ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(selectedTreeView,item.Handle as BuildDefinitionWrapper), cm);
            }

            // The separator carries the OBJECT_MODIFICATION group, the same group as the move and
            // refresh items added after it.
            cm.Items.Add(ContextMenuHelper.CreateSeparator(MenuGroup.OBJECT_MODIFICATION));

            // add move
            ContributedMenuItem moveItem = new ContributedMenuItem()
            {
                SnapsToDevicePixels = true,
                Command = BuildUICommands.MoveBuildDefinition,
                CommandParameter = selectedTreeView,
                Header = BuildUIResources.MoveMenu,
                Icon = null,
    
            };
            // Each item carries its own CommandBinding, so the routed command raised from this
            // item finds its handler on the item itself rather than relying on an ancestor's
            // bindings.
            moveItem.CommandBindings.Add(BuildUICommandHandlers.CreateMoveBuildDefinitionCommandBinding());
            moveItem.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            cm.Items.Add(moveItem);

            ContributedMenuItem refreshBuildDefinition = new ContributedMenuItem()
            {
                SnapsToDevicePixels = true,
                Command = BuildUICommands.RefreshBuildDefinition,
                CommandParameter = selectedTreeView,
                Header = BuildUIResources.Refresh_Menu,
                Icon = BuildImageCollection.GetImage("refresh.gif")
            };

            refreshBuildDefinition.CommandBindings.Add(BuildUICommandHandlers.CreateRefreshBuildDefinitionCommandBinding());
            refreshBuildDefinition.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            cm.Items.Add(refreshBuildDefinition);

            // The tree's Tag must hold a TreeViewItem. Any other type throws InvalidCastException
            // here, and a null Tag throws NullReferenceException on the next line.
            TreeViewItem tvi = (TreeViewItem)selectedTreeView.Tag;
            tvi.ContextMenu = cm;
            tvi.ContextMenu.IsOpen = true;
            tvi.ContextMenu.IsEnabled = true;
            // The menu was opened directly above, so the event is marked handled to keep WPF from
            // running its own context menu opening for it.
            e.Handled = true;
        }
    }
}
