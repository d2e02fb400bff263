/*
 * Builds the context menu for project area nodes in the team artifacts tree.
 * ExportContributorWrapper turns each selected tree item whose Handle is a ProjectAreaWorkingCopy
 * into a ProjectAreaWrapper holding the repository URI, the item id and the working copy. It then
 * asks ContextMenuHelper to fill a newly opened ContextMenu from a Selection of those wrappers.
 * CreateMenuItems accepts a selection only when its parent view is a CustomTreeView and every
 * element is a ProjectAreaWrapper. It then passes the selection to CreateProjectAreaContextMenu.
 * That method counts logged-in versus other repositories through
 * TeamRepositoryClient.DefaultInstance, derives the Log On and Log Off enablement from the counts,
 * and adds its items. Every item gets the tree view, not the wrappers, as its command parameter.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.common;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.handlers;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.process.ui.utils;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


namespace com.ibm.team.process.ui.teamartifacts.contextmenus
{
    class ProjectAreaContextMenu : MenuContribution
    {

        internal static void ExportContributorWrapper(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            // Handling the event first stops the tree's default context menu, whatever the
            // selection turns out to be.
            e.Handled = true;
            //check if there is any selection'
            List<Object> list = selectedTreeView.GetSelectedItems();
            // Capacity matches the selection, but tree items whose Handle is not a
            // ProjectAreaWorkingCopy are skipped, so the list may end up shorter or empty.
            List<ProjectAreaWrapper> wrappers = new List<ProjectAreaWrapper>(list.Count);
            foreach (Object element in list)
            {
                if (element is TreeItem)
                {
                    ProjectAreaWorkingCopy pc = (element as TreeItem).Handle as ProjectAreaWorkingCopy;
                    if (pc != null)
                    {
                        // The URI comes from the working copy's parent connection, so areas from
                        // different repositories keep their own URLs.
                        string RepositoryUrl = pc.Parent.ConnectionInfo.RepositoryURI;
                        wrappers.Add(new ProjectAreaWrapper(RepositoryUrl, pc.DTO.ItemId, pc));
                    }
                }
            }
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.IsOpen = true;
            contextMenu.IsEnabled = true;
            // No emptiness check is made here: the menu is set open even when no project areas
            // were collected.
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, wrappers), contextMenu);
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Both conditions must hold; a selection from another kind of view, or one mixing
            // element types, contributes nothing from this class.
            if (selection.ParentView is CustomTreeView && selection.AreAllOfType(typeof(ProjectAreaWrapper)))
            {
                CreateProjectAreaContextMenu(selection.ParentView as CustomTreeView, selection.SelectedElements as ProjectAreaWrapper[], result);
            }
        }

        private static void CreateProjectAreaContextMenu(CustomTreeView selectedTreeView, ICollection<ProjectAreaWrapper> wrappers, ICollection<ContributedMenuItem> result)
        {
            // An empty selection adds no items at all.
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

            foreach (ProjectAreaWrapper wrapper in wrappers)
            {
                // A project area counts as connected only when the client knows its repository URL
                // and that repository is logged in; an unknown URL (null repository) counts as
                // disconnected.
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                if (repository != null && repository.State == TeamRepositoryState.STATE_LOGGED_IN)
                {
                    connected++;
                }
                else
                {
                    disconnected++;
                }
            }

            // With one area, exactly one flag becomes true: a logged-out repository enables only
            // Log On, a logged-in one enables only Log Off.
            if (single)
            {
                if (disconnected == 1)
                {
                    alwaysDisconnected = true;
                }
                else
                {
                    alwaysConnected = true;
                }
            }
            else
            {
                // With several areas both flags can be true. For example, 2 logged-in and 1
                // logged-out area give connected=2 and disconnected=1, which enables both Log On
                // and Log Off.
                if (disconnected > 0)
                {
                    alwaysDisconnected = true;
                }
                if (connected > 0)
                {
                    alwaysConnected = true;
                }
            }

            if (single)
            {
                // Opening the web UI is offered only for a single project area.
                ContributedMenuItem openInWebUI = new ContributedMenuItem();
                openInWebUI.Command = TeamArtifactCommands.OpenWebUIForProject;
                openInWebUI.Header = TeamArtifactsResources.OpenWebUIForProject_Menu;
                // Unlike the other bindings in this method, this one is created from the tree
                // view.
                openInWebUI.CommandBindings.Add(ProjectAreaCommandHandlers.CreateOpenWebUICommandBinding(selectedTreeView));
                openInWebUI.CommandParameter = selectedTreeView;
                openInWebUI.IsEnabled = true;
                openInWebUI.MenuGroup = MenuGroup.OPEN;
                openInWebUI.Relevance = 100;

                result.Add(openInWebUI);
            }

            // Disconnect is added for every non-empty selection and keeps its default enablement
            // regardless of login state.
            ContributedMenuItem disconnect = new ContributedMenuItem();
            disconnect.Command = TeamArtifactCommands.ProjectAreaDisconnect;
            disconnect.CommandBindings.Add(ProjectAreaCommandHandlers.CreateProjectAreaDisconnectCommandBinding());
            disconnect.Header = TeamArtifactsResources.DISCONNECT_MENU;
            disconnect.CommandParameter = selectedTreeView;
            disconnect.MenuGroup = MenuGroup.EDITING;
            disconnect.Relevance = 100;

            result.Add(disconnect);

            ContributedMenuItem logon = new ContributedMenuItem();
            logon.Command = TeamArtifactCommands.ProjectAreaLogOn;
            logon.CommandBindings.Add(ProjectAreaCommandHandlers.CreateProjectAreaLogonCommandBinding());
            logon.Header = TeamArtifactsResources.LOGON_MENU;
            logon.CommandParameter = selectedTreeView;
            // Log On is enabled when at least one selected area's repository is not logged in.
            logon.IsEnabled = alwaysDisconnected;
            logon.MenuGroup = MenuGroup.EDITING;
            // Relevance 100, 99 and 98 keep Disconnect, Log On and Log Off in that order within
            // the EDITING group.
            logon.Relevance = 99;

            result.Add(logon);

            ContributedMenuItem logoff = new ContributedMenuItem();
            logoff.Command = TeamArtifactCommands.ProjectAreaLogOff;
            logoff.CommandBindings.Add(ProjectAreaCommandHandlers.CreateProjectAreaLogOffCommandBinding());
            logoff.Header = TeamArtifactsResources.LOGOFF_MENU;
            logoff.CommandParameter = selectedTreeView;
            // Log Off is enabled when at least one selected area's repository is logged in.
            logoff.IsEnabled = alwaysConnected;
            logoff.MenuGroup = MenuGroup.EDITING;
            logoff.Relevance = 98;

            result.Add(logoff);

            ContributedMenuItem refresh = new ContributedMenuItem();
            refresh.Command = TeamArtifactCommands.ProjectAreaRefresh;
            refresh.CommandBindings.Add(ProjectAreaCommandHandlers.CreateProjectAreaRefreshCommandBinding());
            refresh.Header = TeamArtifactsResources.REFRESH_MENU;
            refresh.Icon = ProcessImageCollection.GetImage("refresh_co.gif");
            refresh.CommandParameter = selectedTreeView;
            // Refresh sits in the TOP_LEVEL group and is added for every non-empty selection.
            refresh.MenuGroup = MenuGroup.TOP_LEVEL;
            refresh.Relevance = 100;

            result.Add(refresh);
        }
    }
}
