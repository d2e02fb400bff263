/*
 * Builds the context menu for repository connection nodes in the team artifacts tree.
 * ExportContributorWrapper wraps the URI of each selected ITeamRepository handle in a
 * RepositoryWrapper. It opens a contributed menu only when ShowContextMenu allows it, which needs
 * at least one wrapper and no known repository in a client/server version mismatch.
 * CreateRepositoryContextMenu looks up each repository and sorts it into one of three cases:
 * logged in, a case that sets isCompleteRepo, or disconnected. If any selected repository sets
 * isCompleteRepo, only Delete is offered. Otherwise Log On and Log Off get enablement from the
 * counts, single selections gain three more items, and Delete is always appended.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.handlers;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.process.ui.utils;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.wrapper;
using System;
using System.Collections.Generic;
using System.Windows.Controls;


namespace com.ibm.team.process.ui.teamartifacts.contextmenus
{
    class RepositoryConnectionContextMenu : MenuContribution
    {
        internal static void ExportContributorWrapper(System.Windows.Controls.ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            // Handling the event first means the tree shows no menu at all when ShowContextMenu
            // later refuses.
            e.Handled = true;
            //check if there is any selection
            List<Object> list = selectedTreeView.GetSelectedItems();
            // Tree items whose Handle is not an ITeamRepository are skipped, so the list can be
            // shorter than the selection or empty.
            List<RepositoryWrapper> wrappers = new List<RepositoryWrapper>(list.Count);
            foreach (Object element in list)
            {
                if (element is TreeItem)
                {
                    ITeamRepository r = (element as TreeItem).Handle as ITeamRepository;
                    if (r != null)
                    {
                        // Only the URI is kept; repository state is looked up again from the
                        // client when the menu items are built.
                        wrappers.Add(new RepositoryWrapper(r.ConnectionInfo.RepositoryURI));
                    }
                }
            }

            // On refusal no ContextMenu is created, so nothing opens for this right-click.
            if (!ShowContextMenu(wrappers))
            {
                return;
            }

            ContextMenu contextMenu = new ContextMenu();
            contextMenu.IsOpen = true;
            contextMenu.IsEnabled = true;
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, wrappers), contextMenu);
        }

        private static bool ShowContextMenu(List<RepositoryWrapper> wrappers)
        {
            // An empty selection never shows a menu.
            if (wrappers.Count == 0)
            {
                return false;
            }

            foreach (RepositoryWrapper wrapper in wrappers)
            {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                // One mismatched repository suppresses the menu for the whole selection; URLs the
                // client does not know (null) do not block it.
                if (repository != null && repository.ErrorState == TeamRepositoryErrorState.ERROR_STATE_CLIENT_SERVER_VERSION_MISMATCH)
                {
                    return false;
                }
            }

            return true;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {

            // Both conditions must hold; otherwise this class contributes nothing for the
            // selection.
            if (selection.ParentView is CustomTreeView && selection.AreAllOfType(typeof(RepositoryWrapper)))
            {
                CreateRepositoryContextMenu(selection.ParentView as CustomTreeView, selection.SelectedElements as RepositoryWrapper[], result);
            }
        }

        private static void CreateRepositoryContextMenu(CustomTreeView selectedTreeView, ICollection<RepositoryWrapper> wrappers, ICollection<ContributedMenuItem> result)
        {
            // Once any wrapper sets this flag it stays true for the rest of the loop, and it
            // limits the whole menu to Delete.
            bool isCompleteRepo = false;
            if (wrappers.Count == 0)
            {
                return;
            }

            bool single = wrappers.Count == 1;

            // init the flags to avoid compilation errors. the menus are always either created for
            // single or multiple selection, so no value will never be used uninitialized
            int connected = 0;
            int disconnected = 0;
            bool alwaysDisconnected = false;
            bool alwaysConnected = false;

            foreach (RepositoryWrapper wrapper in wrappers)
            {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                // A URL the client does not know increments neither counter. For a single such
                // selection, disconnected stays 0, so the single branch enables Log Off and
                // disables Log On.
                if (repository != null)
                {
                    if (repository.State == TeamRepositoryState.STATE_LOGGED_IN)
                    {
                        connected++;
                    }
                    else if (repository.ErrorState == TeamRepositoryErrorState.MAPPING_CHANGED || object.Equals(repository.RepositoryId, repository.IsARenamedRepository()))
                    {
                        isCompleteRepo = true;
                    }
                    else
                    {
                        disconnected++;
                    }
                }
            }

            // For a single repository exactly one of the two flags ends up true. For example,
            // disconnected=1 enables Log On only, and any other count enables Log Off only.
            if (single)
            {
                if (!isCompleteRepo)
                {
                    if (disconnected == 1)
                    {
                        alwaysDisconnected = true;
                        alwaysConnected = false;
                    }
                    else
                    {
                        alwaysConnected = true;
                        alwaysDisconnected = false;
                    }
                }
            }
            else
            {
                // With several repositories both flags can be true. For example, 1 logged-in and 1
                // logged-out repository enable both Log On and Log Off.
                if (!isCompleteRepo)
                {
                    if (disconnected > 0)
                    {
                        alwaysDisconnected = true;
                    }
                    if (connected > 0)
                    {
                        alwaysConnected = true;
                    }
                }
            }

            // When isCompleteRepo is set, all login-related and single-selection items are
            // skipped.
            if (!isCompleteRepo)
            {
                ContributedMenuItem logon = new ContributedMenuItem();
                logon.Command = TeamArtifactCommands.RepositoryLogOn;
                logon.CommandBindings.Add(RepositoryCommandHandlers.CreateRepositoryLogonCommandBinding());
                logon.Header = TeamArtifactsResources.LOGON_MENU;
                logon.CommandParameter = selectedTreeView;
                logon.IsEnabled = alwaysDisconnected;
                logon.MenuGroup = MenuGroup.EDITING;
                // Relevance 100, 99 and 98 order Log On, Log Off and Connect within the EDITING
                // group.
                logon.Relevance = 100;

                result.Add(logon);

                ContributedMenuItem logoff = new ContributedMenuItem();
                logoff.Command = TeamArtifactCommands.RepositoryLogOff;
                logoff.CommandBindings.Add(RepositoryCommandHandlers.CreateRepositoryLogOffCommandBinding());
                logoff.Header = TeamArtifactsResources.LOGOFF_MENU;
                logoff.CommandParameter = selectedTreeView;
                logoff.IsEnabled = alwaysConnected;
                logoff.MenuGroup = MenuGroup.EDITING;
                logoff.Relevance = 99;

                result.Add(logoff);

                // Connecting to project areas, opening one's own user editor and Properties apply
                // to one repository only.
                if (single)
                {
                    ContributedMenuItem connect = new ContributedMenuItem();
                    connect.Command = TeamArtifactCommands.ConnectToPAs;
                    connect.CommandBindings.Add(RepositoryCommandHandlers.CreateConnectToProjectAreasCommandBinding());
                    connect.Header = TeamArtifactsResources.CONNECT_TO_PROJECT_AREAS_MENU;
                    connect.Icon = ProcessImageCollection.GetImage("connect_pa_co.gif");
                    connect.CommandParameter = selectedTreeView;
                    connect.MenuGroup = MenuGroup.EDITING;
                    connect.Relevance = 98;

                    result.Add(connect);

                    ContributedMenuItem openUser = new ContributedMenuItem();
                    openUser.Command = TeamArtifactCommands.OpenMyUserEditorInWebUI;
                    openUser.CommandBindings.Add(RepositoryCommandHandlers.CreateMyUserEditorCommandBinding());
                    openUser.Header = TeamArtifactsResources.OpenMyUserEditor_Menu;
                    openUser.CommandParameter = selectedTreeView;
                    openUser.Icon = ProcessImageCollection.GetImage("user_obj.gif");
                    // These last two items go to the LOWER_LEVEL and LOWEST_LEVEL groups, placing
                    // them after the EDITING entries.
                    openUser.MenuGroup = MenuGroup.LOWER_LEVEL;
                    openUser.Relevance = 100;

                    result.Add(openUser);

                    ContributedMenuItem properties = new ContributedMenuItem();
                    properties.Command = TeamArtifactCommands.RepositoryProperties;
                    properties.CommandBindings.Add(RepositoryCommandHandlers.CreateRepositoryPropertiesCommandBinding());
                    properties.Header = TeamArtifactsResources.PROPERTIES_MENU;
                    properties.CommandParameter = selectedTreeView;
                    properties.MenuGroup = MenuGroup.LOWEST_LEVEL;
                    properties.Relevance = 100;

                    result.Add(properties);
                }

            }
            // Delete is added for every non-empty selection, including the isCompleteRepo case
            // where it is the only item.
            ContributedMenuItem delete = new ContributedMenuItem();
            delete.Command = TeamArtifactCommands.RepositoryDelete;
            delete.CommandBindings.Add(RepositoryCommandHandlers.CreateRepositoryDeleteCommandBinding());
            delete.Header = TeamArtifactsResources.DELETE_MENU;
            delete.CommandParameter = selectedTreeView;
            delete.Icon = ProcessImageCollection.GetImage("delete_edit.gif");
            delete.MenuGroup = MenuGroup.OBJECT_MODIFICATION;
            delete.Relevance = 100;

            result.Add(delete);

        }
    }
}
