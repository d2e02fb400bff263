/*
 * Wires the project-area commands of the team artifacts tree to WPF command bindings: open in web
 * UI, log on, log off, disconnect and refresh. Each factory other than the web UI one pairs a
 * TeamArtifactCommands command with a static executed handler and a can-execute handler that
 * always allows it. The executed handlers expect the CustomTreeView itself as the command
 * parameter. They read its current selection and act on each selected item whose Handle is a
 * ProjectAreaWorkingCopy, ignoring anything else. Refresh runs one operation per selected area,
 * and its completion callback reselects the matching area and restores its expanded state.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.handlers;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.repository.common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace com.ibm.team.process.ui.teamartifacts.handlers
{
    class ProjectAreaCommandHandlers
    {

        /// <summary>
        /// Unlike the other factories, this one delegates to OpenWebUICommandHandler, giving it the
        /// tree at binding time, and returns that handler's Binding.
        /// </summary>
        public static CommandBinding CreateOpenWebUICommandBinding(DependencyObject treeView) {
			 return new OpenWebUICommandHandler(treeView, TeamArtifactCommands.OpenWebUIForProject).Binding;
        }

        public static CommandBinding CreateProjectAreaLogonCommandBinding()
        {
            return new CommandBinding(
                TeamArtifactCommands.ProjectAreaLogOn,
                CmdExecuted_ProjectAreaLogOn,
                CmdCanExecute_ProjectAreaLogOn
                );
        }

        /// <summary>
        /// Starts a non-blocking login for the repository that owns each selected project area, so
        /// two selected areas in the same repository produce two Login calls for it. A parameter
        /// that is not a CustomTreeView makes the command do nothing.
        /// </summary>
        static void CmdExecuted_ProjectAreaLogOn(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;

            if (parameter is CustomTreeView) {

                CustomTreeView tree = (CustomTreeView)parameter;

                List<object> selectedItems = tree.GetSelectedItems();

                foreach (object selectedItem in selectedItems) {
                    if (selectedItem is TreeItem) {
                        ProjectAreaWorkingCopy projArea = (selectedItem as TreeItem).Handle as ProjectAreaWorkingCopy;

                        if (projArea != null) {
                            ITeamRepository repo = projArea.Parent;
                            CommonLoginUtils.Login(tree, repo, LoginOptions.NON_BLOCKING_LOGIN_OPTIONS);
                        }
                    }
                }
            }
        }

        static void CmdCanExecute_ProjectAreaLogOn(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static CommandBinding CreateProjectAreaLogOffCommandBinding()
        {
            return new CommandBinding(
                TeamArtifactCommands.ProjectAreaLogOff,
                CmdExecuted_ProjectAreaLogOff,
                CmdCanExecute_ProjectAreaLogOff
                );
        }

        /// <summary>
        /// Logs out the parent repository of each selected project area, so logging off one area
        /// also logs off that repository for every other area in it. Areas with no parent
        /// repository are skipped.
        /// </summary>
        static void CmdExecuted_ProjectAreaLogOff(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;

            if (parameter is CustomTreeView)
            {

                CustomTreeView tree = (CustomTreeView)parameter;

                List<object> selectedItems = tree.GetSelectedItems();

                foreach (object selectedItem in selectedItems)
                {
                    if (selectedItem is TreeItem)
                    {
                        ProjectAreaWorkingCopy projArea = (selectedItem as TreeItem).Handle as ProjectAreaWorkingCopy;

                        if (projArea != null)
                        {
                            ITeamRepository repo = projArea.Parent;
                            if (repo != null)
                            {
                                repo.Logout();
                            }
                        }
                    }
                }
            }
        }

        static void CmdCanExecute_ProjectAreaLogOff(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static CommandBinding CreateProjectAreaDisconnectCommandBinding()
        {
            return new CommandBinding(
                TeamArtifactCommands.ProjectAreaDisconnect,
                CmdExecuted_ProjectAreaDisconnect,
                CmdCanExecute_ProjectAreaDisconnect
                );
        }

        /// <summary>
        /// Asks for confirmation before doing anything, and nothing happens on Cancel. The selected
        /// project areas are then collected and disconnected with one call, which receives an empty
        /// list when the selection holds no project areas.
        /// </summary>
        static void CmdExecuted_ProjectAreaDisconnect(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;

            if (parameter is CustomTreeView)
            {

                CustomTreeView tree = (CustomTreeView)parameter;

                List<object> selectedItems = tree.GetSelectedItems();

                List<ProjectAreaWorkingCopy> selectedProjectAreas = new List<ProjectAreaWorkingCopy>();

                if (MessageDialog.OkCancel(tree, TeamArtifactsResources.DISCONNECT_PROJECT_AREA_TITLE, TeamArtifactsResources.DISCONNECT_PROJECT_AREA_QUESTION, MessageBoxResult.Cancel) == MessageBoxResult.OK)
                {

                    foreach (object selectedItem in selectedItems)
                    {
                        TreeItem item = selectedItem as TreeItem;

                        if (item != null)
                        {
                            ProjectAreaWorkingCopy projArea = item.Handle as ProjectAreaWorkingCopy;

                            if (projArea != null)
                            {
                                selectedProjectAreas.Add(projArea);
                            }
                        }
                    }

                    ProcessClient.DefaultInstance.DisconnectProjectAreas(selectedProjectAreas);
                }
            }
        }

        static void CmdCanExecute_ProjectAreaDisconnect(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }


        public static CommandBinding CreateProjectAreaRefreshCommandBinding()
        {
            return new CommandBinding(
                TeamArtifactCommands.ProjectAreaRefresh,
                CmdExecuted_ProjectAreaRefresh,
                CmdCanExecute_ProjectAreaRefresh
                );
        }

        /// <summary>
        /// Starts one status-bar-reported refresh per selected project area. The expanded state of
        /// each item's container is captured before its refresh starts, so the completion callback
        /// can restore it afterwards.
        /// </summary>
        static void CmdExecuted_ProjectAreaRefresh(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;

            if (parameter is CustomTreeView)
            {

                CustomTreeView tree = (CustomTreeView)parameter;

                List<object> selectedItems = tree.GetSelectedItems();

                foreach (object selectedItem in selectedItems)
                {
                    TATreeItem item = selectedItem as TATreeItem;

                    if (item != null)
                    {
                        // The tree's generator only yields containers for its own items, so a
                        // nested or not yet generated item gives null here and isExpanded stays
                        // false.
                        System.Windows.Controls.TreeViewItem tvi = tree.ItemContainerGenerator.ContainerFromItem(item) as System.Windows.Controls.TreeViewItem;
                        bool isExpanded = false;

                        if (tvi != null && tvi.IsExpanded)
                        {
                            isExpanded = true;
                        }
                        // A selected TATreeItem whose Handle is null or some other type is
                        // skipped.
                        ProjectAreaWorkingCopy item_Handle = item.Handle as ProjectAreaWorkingCopy;
                        ProjectAreaItem projItem = null;
                        if (item_Handle != null)
                        {
                            // projItem is declared inside the loop, so each delegate captures its
                            // own instance and refreshes of several selected areas do not share
                            // state.
                            projItem = new ProjectAreaItem();
                            projItem.Handle = item_Handle;
                            projItem.IsThisItemExpanded = isExpanded;
                            new OperationRunner<CustomTreeView, ProjectAreaItem>(new com.ibm.team.foundation.ui.operationrunner.VsStatusbarProgressViewer(tree, TeamArtifactsResources.REFRESH_PROJECT_AREAS))
                                .Run(new OperationRunner<CustomTreeView, ProjectAreaItem>.
                                    RunWithProgress(delegate(CustomTreeView thisTree, IProgressMonitor monitor)
                                {
                                    // Runs inside the operation runner with its progress monitor.
                                    // The area is wrapped in a one-item list to match
                                    // RefreshProjectAreas, and returning projItem hands it to
                                    // SetSelectedProjectArea.
                                    List<ProjectAreaWorkingCopy> projectAreas = new List<ProjectAreaWorkingCopy>();

                                    projectAreas.Add(projItem.Handle);

                                    ProcessClient.DefaultInstance.RefreshProjectAreas(projectAreas, monitor);
                                    return projItem;
                                }), tree, new OperationRunner<CustomTreeView, ProjectAreaItem>.
                                    RunCompleted(SetSelectedProjectArea));
                        }
                    }
                }
            }
        }

        static void CmdCanExecute_ProjectAreaRefresh(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Completion callback for a refresh. On error it returns without touching the tree, while
        /// cancellation is not checked, so a cancelled refresh still reselects. Only top-level tree
        /// items are compared, using ProjectAreaComparer, and every match is selected. A match is
        /// expanded only if it was expanded before and is never collapsed here.
        /// </summary>
        static void SetSelectedProjectArea(CustomTreeView tree, ProjectAreaItem projItem, bool isCancelled, System.Exception error)
        {
            if (error != null)
            {
                return;
            }

            foreach (object item in tree.Items)
            {
                TATreeItem taItem = item as TATreeItem;
                if(taItem != null)
                {
                    ProjectAreaWorkingCopy sourceProject = taItem.Handle as ProjectAreaWorkingCopy;
                    if (sourceProject != null && new ProjectAreaComparer().Equals(sourceProject, projItem.Handle))
                    {
                        System.Windows.Controls.TreeViewItem tvi = tree.ItemContainerGenerator.ContainerFromItem(taItem) as System.Windows.Controls.TreeViewItem;

                        if (tvi != null)
                        {
                            tvi.IsSelected = true;
                            if (projItem.IsThisItemExpanded)
                            {
                                tvi.IsExpanded = true;
                            }
                        }
                    }
                }
            }
        }
       
        /// <summary>
        /// Carries the refreshed project area and its prior expanded state from the executed
        /// handler through the operation runner to the completion callback.
        /// </summary>
        class ProjectAreaItem
        {
            internal ProjectAreaWorkingCopy Handle { get; set; }
            internal bool IsThisItemExpanded { get; set; }
        };
    }
}
