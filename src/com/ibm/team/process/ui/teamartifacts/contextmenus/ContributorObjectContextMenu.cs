/*
 * Offers an Open entry for a single contributor selected in the team artifacts tree, and opens the
 * contributed context menu for such a node. CreateMenuItems receives a Selection and adds exactly
 * one item, and only when the selection holds one ContributorWrapper. That item's command
 * parameter is the wrapper itself. ExportContributorWrapper handles the tree's context menu event.
 * It needs exactly one selected tree item whose Handle is a ContributorWrapper, records that
 * contributor in ContributorCache under its repository URL, and asks ContextMenuHelper to fill a
 * newly opened ContextMenu from a single-element selection of that wrapper.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.handlers;
using com.ibm.team.process.ui.utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.process.ui;

namespace com.ibm.team.process.ui.teamartifacts.contextmenus
{
    class ContributorObjectContextMenu : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {

            //single selection only
            if (selection.Count > 1)
            {
                // A multi-element selection contributes nothing, so the open action only ever
                // targets one contributor.
                return;
            }

            if (!(selection.AreAllOfType(typeof(ContributorWrapper))))
                return;
            // Index 0 is safe to use here only because the count check above leaves at most one
            // element.
            Object selectedElement = selection.SelectedElements[0];

            if (selectedElement is ContributorWrapper)
            {
                ContributorWrapper contributor_wrapper = selectedElement as ContributorWrapper;
                ContributedMenuItem open_new_repository = new ContributedMenuItem();

                open_new_repository.SnapsToDevicePixels = true;
                open_new_repository.Command = TeamArtifactCommands.OpenUserEditorInWebUI;
                // The wrapper travels as the command parameter, so the bound handler receives the
                // contributor to open.
                open_new_repository.CommandParameter = contributor_wrapper;
                open_new_repository.Header = TeamArtifactsResources.Open_Menu;
                open_new_repository.CommandBindings.Add(ContributorObjectCommandHandler.CreateOpenUserEditorCommandBinding());
                open_new_repository.MenuGroup = MenuGroup.OPEN;
                // Relevance 200 is higher than the 100 that the project area and repository menus
                // use for their OPEN-group entries.
                open_new_repository.Relevance = 200;



                result.Add(open_new_repository);
            }
        }
        internal static void ExportContributorWrapper(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            // Marking the event handled before any check suppresses the tree's own context menu
            // even when nothing is built here.
            e.Handled = true;

            if (!(selectedTreeView.GetSelectedItems().Count == 1))
            {
                return;
            }

            // The as-cast gives null for items that are not TATreeItem, and the is-test below
            // rejects that null.
            TreeItem selectedTreeItem = selectedTreeView.SelectedItem as TATreeItem;

            if (selectedTreeItem is TreeItem && selectedTreeItem.Handle is ContributorWrapper)
            {
                ContributorWrapper contributor_wrapper = selectedTreeItem.Handle as ContributorWrapper;

                // The contributor is registered in the shared cache before the menu is built and
                // opened.
                ContributorCache.DefaultInstance.AddContributor(contributor_wrapper.RepositoryURL, contributor_wrapper);
                var contextMenu = new ContextMenu();
                // The menu is opened in code rather than through a ContextMenu property on the
                // tree.
                contextMenu.IsOpen = true;
                contextMenu.IsEnabled = true;
                ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(selectedTreeView, contributor_wrapper), contextMenu);
            }
        }
    }
}
