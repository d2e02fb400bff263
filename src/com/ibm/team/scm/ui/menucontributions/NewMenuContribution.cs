/*
 * Adds a New submenu to the context menu when exactly one workspace wrapper is selected. The
 * submenu holds a snapshot item whenever that contribution supplies one. Unless the wrapper is
 * shown as an item-list entry, it also gets New Repository Workspace for a stream, or New Stream
 * and New Component for anything else. Each of these sub-items carries its own command binding.
 * Its command parameter is either the tree view or the wrapper, depending on the wrapper's view
 * hint.
 */
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.menucontributions;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using System.Collections.Generic;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.menucontributions
{
    public class NewMenuContribution : MenuContribution
    {
        /// <summary>
        /// Despite its name, it is used only to construct the snapshot contribution.
        /// </summary>
        private readonly JazzSccProvider searchViewProvider;

        public NewMenuContribution(JazzSccProvider searchViewProvider)
        {
            this.searchViewProvider = searchViewProvider;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // A null selection, an empty selection or a multi-selection adds nothing.
            if (selection == null || selection.SelectedElements.Length != 1)
            {
                return;
            }

            WorkspaceWrapper workspaceWrapper = selection.SelectedElements[0] as WorkspaceWrapper;
            if (workspaceWrapper == null)
            {
                return;
            }

            ContributedMenuItem mainItem = new ContributedMenuItem()
            {
                Header = ScmUIResources.NEW_MENU,
                MenuGroup = MenuGroup.Utility,
                Relevance = 100,
                IsEnabled = true,
            };

            ContributedMenuItem snapshotItem = new NewSnapshotsMenuContribution(searchViewProvider).CreateMenuItem(selection);
            if (snapshotItem != null)
            {
                mainItem.Items.Add(snapshotItem);
            }

            // The main item is added before the item-list early return below. So item-list entries
            // still get a New menu, which has no children if the snapshot contribution returned
            // null.
            result.Add(mainItem);

            if (WrapperViewContext.ItemListEntry.Equals(workspaceWrapper.ViewHint))
            {
                return;
            }

            // A ParentView that is not a CustomTreeView becomes null here. It only matters when
            // the view hint selects the tree view as the command parameter.
            CreateAdditonalContextMenu(workspaceWrapper, selection.ParentView as CustomTreeView, mainItem);
        }

        private void CreateAdditonalContextMenu(WorkspaceWrapper selectedWrapper, CustomTreeView selectedTreeView, ContributedMenuItem newMenuItem)
        {
            object commandParameter = GetCommandParameter(selectedTreeView, selectedWrapper);

            // Streams get only New Repository Workspace; other workspaces get New Stream and New
            // Component.
            if (selectedWrapper.IsStream)
            {
                ContributedMenuItem menuSubItem = new ContributedMenuItem()
                {
                    Command = SCMUILibraryCommands.NewRepositoryWorkspace,
                    Header = ScmUIResources.REPOSITORY_WORKSPACE_MENU,
                    CommandParameter = commandParameter,
                    Icon = SCMImageCollection.GetImage("new_wrksp_pal16.gif"),
                };
                // The bindings is the magic to make the Command run. Without it, the command is disabled.
                menuSubItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewWorkspaceCommandBinding());
                menuSubItem.MenuGroup = MenuGroup.Utility;
                menuSubItem.Relevance = 101;
                newMenuItem.Items.Add(menuSubItem);
            }
            else
            {
                // Add "New Stream"
                ContributedMenuItem menuSubItem1 = new ContributedMenuItem()
                {
                    Command = SCMUILibraryCommands.NewStream,
                    CommandParameter = commandParameter,
                    Header = ScmUIResources.STREAM_MENU,
                    Icon = SCMImageCollection.GetImage("new_strm_pal16.gif"),
                    MenuGroup = MenuGroup.Utility,
                    Relevance = 102
                };
                // The bindings is the magic to make the Command run. Without it, the command is disabled.
                menuSubItem1.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewStreamCommandBinding());
                newMenuItem.Items.Add(menuSubItem1);

                // Add "New Component"
                ContributedMenuItem menuSubItem3 = new ContributedMenuItem()
                {
                    Command = SCMUILibraryCommands.NewComponent,
                    CommandParameter = commandParameter,
                    Header = ScmUIResources.NEW_COMPONENT_MENU,
                    Icon = SCMImageCollection.GetImage("create_compont.gif"),
                    SnapsToDevicePixels = true,
                    MenuGroup = MenuGroup.Utility,
                    Relevance = 101
                };
                // The bindings is the magic to make the Command run. Without it, the command is disabled.
                menuSubItem3.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewComponentCommandBinding());
                newMenuItem.Items.Add(menuSubItem3);
            }
        }

        /// <summary>
        /// For the progressive workspace filter view hint, the command receives the tree view
        /// itself. For every other hint it receives the selected wrapper.
        /// </summary>
        private object GetCommandParameter(CustomTreeView selectedTreeView, WorkspaceWrapper selectedWrapper)
        {
            object commandParameter = null;
            if (WrapperViewContext.ProgressiveWorkspaceFilter.Equals(selectedWrapper.ViewHint))
            {
                commandParameter = selectedTreeView;
            }
            else
            {
                commandParameter = selectedWrapper;
            }
            return commandParameter;
        }
    }
}
