/*
 * Binds the repository-level commands of the team artifacts tree: log on, log off, connect to
 * project areas, remove the connection, show connection properties and open the current user's
 * editor in the web UI. Each factory pairs a TeamArtifactCommands command with static handlers
 * that take the CustomTreeView as the command parameter. These handlers act on tree items whose
 * Handle is an ITeamRepository. Log on, log off and delete walk the whole selection, while
 * connect, properties and the user editor use only the tree's SelectedItem. The user-editor
 * command is enabled only for a logged-in repository; it fetches the current contributor through
 * an OperationRunner and opens the editor when the fetch completes.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.process.ui.utils;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace com.ibm.team.process.ui.teamartifacts.handlers
{
    class RepositoryCommandHandlers
    {

        public static CommandBinding CreateRepositoryLogonCommandBinding()
        {
            return new CommandBinding(
                TeamArtifactCommands.RepositoryLogOn,
                CmdExecuted_RepositoryLogOn,
                CmdCanExecute_RepositoryLogOn
                );
        }

        /// <summary>
        /// Starts a non-blocking login for each selected repository. Items with other handles, such
        /// as project areas, are ignored.
        /// </summary>
        static void CmdExecuted_RepositoryLogOn(object sender, ExecutedRoutedEventArgs e)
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
                        ITeamRepository repo = (selectedItem as TreeItem).Handle as ITeamRepository;

                        if (repo != null)
                        {
                            CommonLoginUtils.Login(tree, repo, LoginOptions.NON_BLOCKING_LOGIN_OPTIONS);
                        }
                    }
                }
            }
        }

        static void CmdCanExecute_RepositoryLogOn(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static CommandBinding CreateRepositoryLogOffCommandBinding()
        {
            return new CommandBinding(
                TeamArtifactCommands.RepositoryLogOff,
                CmdExecuted_RepositoryLogOff,
                CmdCanExecute_RepositoryLogOff
                );
        }

        /// <summary>
        /// Logs out every selected repository in turn, without asking for confirmation.
        /// </summary>
        static void CmdExecuted_RepositoryLogOff(object sender, ExecutedRoutedEventArgs e)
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
                        ITeamRepository repo = (selectedItem as TreeItem).Handle as ITeamRepository;

                        if (repo != null)
                        {
                            repo.Logout();
                        }
                    }
                }
            }
        }

        static void CmdCanExecute_RepositoryLogOff(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        public static CommandBinding CreateConnectToProjectAreasCommandBinding()
        {
            return new CommandBinding(
                TeamArtifactCommands.ConnectToPAs,
                CmdExecuted_ConnectToProjectAreas,
                CmdCanExecute_ConnectToProjectAreas
                );
        }

        /// <summary>
        /// Uses only the primary SelectedItem, so with several items selected only that one
        /// repository gets the connect wizard.
        /// </summary>
        static void CmdExecuted_ConnectToProjectAreas(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;

            if (parameter is CustomTreeView)
            {

                CustomTreeView tree = (CustomTreeView)parameter;

                TATreeItem taItem = tree.SelectedItem as TATreeItem;

                if (taItem != null)
                {

                    ITeamRepository repo = taItem.Handle as ITeamRepository;

                    if (repo != null)
                    {
                        ProcessWizardLauncher.ConnectToProjectAreas(tree, repo);
                    }
                }
            }
        }

        static void CmdCanExecute_ConnectToProjectAreas(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static CommandBinding CreateRepositoryDeleteCommandBinding()
        {
            return new CommandBinding(
                TeamArtifactCommands.RepositoryDelete,
                CmdExecuted_RepositoryDelete,
                CmdCanExecute_RepositoryDelete
                );
        }

        /// <summary>
        /// Returns before asking when nothing is selected. Otherwise one confirmation covers the
        /// whole selection, and each repository in it is removed separately.
        /// </summary>
        static void CmdExecuted_RepositoryDelete(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;

            if (parameter is CustomTreeView)
            {

                CustomTreeView tree = (CustomTreeView)parameter;

                List<object> selectedItems = tree.GetSelectedItems();

                if (selectedItems.Count == 0)
                {
                    return;
                }

                if (MessageDialog.OkCancel(TeamArtifactsResources.CONFIRM_REMOVE_TITLE, TeamArtifactsResources.REMOVE_REPOSITORY_CONNECTION_QUESTION, MessageBoxResult.Cancel) == MessageBoxResult.OK)
                {

                    foreach (object selectedItem in selectedItems)
                    {
                        if (selectedItem is TreeItem)
                        {
                            ITeamRepository repo = (selectedItem as TreeItem).Handle as ITeamRepository;

                            if (repo != null)
                            {
                                DeleteRepository(repo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs out first if the repository is not already disconnected, swallowing any failure.
        /// The connection is removed only once its state reads DISCONNECTED, so a repository whose
        /// logout throws or leaves another state is kept and no error is shown.
        /// </summary>
        private static void DeleteRepository(ITeamRepository repository)
        {
            ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
            try
            {
                if (repository.State != TeamRepositoryState.DISCONNECTED)
                {
                    repository.Logout();
                }
            }
            catch (Exception)
            {
            }
            if (repository.State == TeamRepositoryState.DISCONNECTED)
            {
                client.RemoveTeamRepository(repository);
            }
        }

        static void CmdCanExecute_RepositoryDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static CommandBinding CreateRepositoryPropertiesCommandBinding() {

            return new CommandBinding(
                TeamArtifactCommands.RepositoryProperties,
                CmdExecuted_RepositoryProperties,
                CmdCanExecute_RepositoryProperties
                );
        }

        /// <summary>
        /// Opens the connection properties dialog for the selected repository, owned by the
        /// command's sender rather than the tree. Exceptions from the dialog are traced with the
        /// repository URI instead of being shown to the user.
        /// </summary>
        static void CmdExecuted_RepositoryProperties(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;

            if (parameter is CustomTreeView) {

                CustomTreeView tree = (CustomTreeView)parameter;

                object selectedItem = tree.SelectedItem;

                if (selectedItem is TATreeItem) {
                    ITeamRepository repo = ((TATreeItem)selectedItem).Handle as ITeamRepository;

                    try {
                        if (repo != null) {
                            RepositoryConnectionPropertiesDialog.ChangeConnectionProperties(sender as DependencyObject, repo);
                        }
                    }
                    catch (Exception ex) {
                        RTCTrace.Msg(TraceLevel.Error, "Could not open the properties window for the repository connection " + repo.ConnectionInfo.RepositoryURI + " " + ex);
                    }
                }
            }
        }

        static void CmdCanExecute_RepositoryProperties(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        // My user editor in the web ui

        public static CommandBinding CreateMyUserEditorCommandBinding() {
            return new CommandBinding(
                TeamArtifactCommands.OpenMyUserEditorInWebUI,
                CmdExecuted_OpenUser,
                CmdCanExecute_OpenUser
                );
        }

        /// <summary>
        /// Enables the command only when the selected item is a repository in the LOGGED_IN state,
        /// so a logged-out repository or a selection that is not a repository disables it.
        /// </summary>
        private static void CmdCanExecute_OpenUser(object sender, CanExecuteRoutedEventArgs e) {
            ITeamRepository repo = GetRepository(e.Parameter as CustomTreeView);
            e.CanExecute = repo != null && repo.State.Equals(TeamRepositoryState.LOGGED_IN);
        }

        private static void CmdExecuted_OpenUser(object sender, ExecutedRoutedEventArgs e) {
            CustomTreeView tree = e.Parameter as CustomTreeView;
            // GetRepository is called again here, and the operation runner passes that repository
            // to the worker as its argument and then to the completion callback.
            new OperationRunner<ITeamRepository, ContributorWrapper>(new com.ibm.team.foundation.ui.operationrunner.VsStatusbarProgressViewer(tree, CommonMessages.OPERATION_PROGRESS_MESSAGE))
                .Run(new OperationRunner<ITeamRepository, ContributorWrapper>.
                    RunWithProgress(WorkerRunOpenUserEditor), GetRepository(tree), new OperationRunner<ITeamRepository, ContributorWrapper>.
                    RunCompleted(WorkerCompletedOpenUserEditor));
        }

        /// <summary>
        /// Allocates 50 work units and gives all of them to the contributor lookup through a
        /// SubProgressMonitor. Done runs in finally, so the monitor finishes even if the lookup
        /// throws. The wrapper copies the repository URI and the contributor's name, user id, item
        /// id and email.
        /// </summary>
        private static ContributorWrapper WorkerRunOpenUserEditor(ITeamRepository argument, IProgressMonitor monitor) {
            try {
                monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 50);
                com.ibm.team.repository.Contributor contributor = ContributorClient.GetCurrentContributor(argument, new SubProgressMonitor(monitor, 50));

                return new ContributorWrapper(argument.ConnectionInfo.RepositoryURI, contributor.Name, contributor.UserId, contributor.ItemId, contributor.EmailAddress);
            }
            finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Cancellation returns silently and a failure goes to the shared exception handler. The
        /// editor opens only for a result with a non-empty ItemId.
        /// </summary>
        private static void WorkerCompletedOpenUserEditor(ITeamRepository argument, ContributorWrapper result, bool isCanceled, System.Exception exception) {
            if (isCanceled) {
                return;
            }
            if (exception != null) {
                ExceptionHandler.Handle(CommonMessages.ERROR_TITLE, CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE, exception);
                return;
            }
            if (result != null && !String.IsNullOrEmpty(result.ItemId)) {
                WebUtil.OpenUserEditor(result);
            }
        }

        /// <summary>
        /// Returns null for a null tree, an empty selection or a selected item whose Handle is not
        /// a repository; CmdCanExecute_OpenUser relies on that null to disable the command.
        /// </summary>
        private static ITeamRepository GetRepository(CustomTreeView treeViewItem) {

            if (treeViewItem != null) {
                TATreeItem item = treeViewItem.SelectedItem as TATreeItem;
                if (item != null) {
                    return item.Handle as ITeamRepository;
                }
            }

            return null;
        }
    }
}
