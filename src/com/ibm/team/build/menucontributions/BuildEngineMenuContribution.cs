/*
 * Builds and opens the context menu for a single build engine node. Two Open-group items come
 * first: show build results for the engine and show build activity. A separator and a refresh item
 * in the OBJECT_MODIFICATION group follow. Each item receives the tree view as its command
 * parameter and carries its own command binding. The menu is attached to the TreeViewItem from the
 * tree's Tag and opened directly.
 */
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
    class BuildEngineMenuContribution : IBuildItemContributions
    {
        public void AddContextMenu(ContextMenuEventArgs e, TreeView selectedTreeView, object handle)
        {

            ContextMenu cm = new ContextMenu();
            ContributedMenuItem buildResults = new ContributedMenuItem();
            buildResults.SnapsToDevicePixels = true;
            buildResults.Command = BuildUICommands.ShowBuildResultsForEngine;
            // The tree view, not an engine object, is passed, so the bound handler has to work out
            // the engine from the tree.
            buildResults.CommandParameter = selectedTreeView;
            buildResults.Header = BuildUIResources.ShowBuildResultsForEngine_Menu;
            buildResults.MenuGroup = MenuGroup.Open;

            // The binding sits on the item itself, so the routed command raised from this item
            // finds its handler without depending on bindings higher in the tree.
            buildResults.CommandBindings.Add(BuildUICommandHandlers.CreateShowBuildResultsForEngineCommandBinding());


            cm.Items.Add(buildResults);

            ContributedMenuItem activityResults = new ContributedMenuItem();
            activityResults.SnapsToDevicePixels = true;
            activityResults.Command = BuildUICommands.ShowBuildActivity;
            activityResults.CommandParameter = selectedTreeView;
            activityResults.Header = BuildUIResources.ShowBuildActivity_Menu;
            activityResults.MenuGroup = MenuGroup.Open;



            activityResults.CommandBindings.Add(BuildUICommandHandlers.CreateShowBuildActivityCommandBinding());


            cm.Items.Add(activityResults);

            // The separator's group matches the refresh item after it, keeping it apart from the
            // two Open items above.
            cm.Items.Add(ContextMenuHelper.CreateSeparator(MenuGroup.OBJECT_MODIFICATION));

            ContributedMenuItem refreshBuildEngine = new ContributedMenuItem();
            refreshBuildEngine.SnapsToDevicePixels = true;
            refreshBuildEngine.Command = BuildUICommands.RefreshBuildEngine;
            refreshBuildEngine.CommandParameter = selectedTreeView;
            refreshBuildEngine.Header = BuildUIResources.Refresh_Menu;
            refreshBuildEngine.Icon = BuildImageCollection.GetImage("refresh.gif");
            refreshBuildEngine.CommandBindings.Add(BuildUICommandHandlers.CreateRefreshBuildEngineCommandBinding());
            refreshBuildEngine.MenuGroup = MenuGroup.OBJECT_MODIFICATION;

            cm.Items.Add(refreshBuildEngine);

            // The tree's Tag must hold a TreeViewItem. A different type throws
            // InvalidCastException, and null throws on the next line.
            TreeViewItem tvi = (TreeViewItem)selectedTreeView.Tag;
            tvi.ContextMenu = cm;
            tvi.ContextMenu.IsOpen = true;
            tvi.ContextMenu.IsEnabled = true;
        }
    }
}
