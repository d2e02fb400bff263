using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.teamartifacts.resources;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.process.ui.teamartifacts.handlers
{
    /// <summary>
    /// Handles the command for the root <see cref="MyTeamAreasManager"/>
    /// </summary>
    class MyTeamAreaRootCommandHandler
    {
        /// <summary>
        /// Constructs and returns the <see cref="CommandBinding"/> instance
        /// </summary>
        /// <returns>CommandBinding instance</returns>
        public static CommandBinding CreateAcceptTeamInviteCommandBinding()
        {
            // Always enabled; the dialog gets the parameter as its owner, or null when it is not a
            // DependencyObject.
            return new CommandBinding(TeamArtifactCommands.AcceptTeamInvite, CmdExecuted_AcceptTeam, CmdCanExecute_AcceptTeam);
        }

        /// <summary>
        /// Command executed handler for AcceptTeam command
        /// </summary>
        static private void CmdExecuted_AcceptTeam(object sender, ExecutedRoutedEventArgs e)
        {
            foundation.ui.wpf.WPFUtil.ShowModalDialog(new AcceptTeamInviteDialog(e.Parameter as DependencyObject));
        }

        /// <summary>
        /// Command can execute handler
        /// </summary>
        static private void CmdCanExecute_AcceptTeam(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #region RefreshTeamAreas
        /// <summary>
        /// Creates and returns the Command binding instance for the refreshing Team Areas tree.
        /// </summary>
        /// <returns>CommandBinding instance</returns>
        public static CommandBinding CreateRefreshTeamAreasCommandBinding()
        {
            return new CommandBinding(TeamArtifactCommands.RefreshTeamAreas, CmdExecuted_RefreshTeamAreas, CmdCanExecute_RefreshTeamAreas);
        }

        /// <summary>
        /// Refreshes the Team Areas tree.
        /// </summary>
        private static void CmdExecuted_RefreshTeamAreas(object sender, ExecutedRoutedEventArgs e)
        {
            // get the custom tree view (tree)
            foundation.ui.CustomTreeView treeView = e.Parameter as foundation.ui.CustomTreeView;
            TATreeItem selectedTreeItem = null;
            // With no tree or no TATreeItem selected, the worker gets a null argument and returns
            // nothing.
            if (treeView != null)
            {
                selectedTreeItem = treeView.SelectedItem as TATreeItem;
            }

            // WorkerRunTARefresh runs in the background and WorkerCompletedTARefresh then runs on
            // the UI thread with the same selected item.
            new foundation.core.operationrunner.OperationRunner<TATreeItem, List<TeamAreaWrapper>>
                (new foundation.ui.operationrunner.VsStatusbarProgressViewer(e.Parameter as DependencyObject, TeamArtifactsResources.FetchingMyTeamAreas))
                .Run(WorkerRunTARefresh, selectedTreeItem, WorkerCompletedTARefresh);
        }

        /// <summary>
        /// Worker for the refreshing the team area.
        /// This will run in the background and will not block the UI
        /// </summary>
        /// <returns>the team areas of the connected project areas</returns>
        private static List<TeamAreaWrapper> WorkerRunTARefresh(TATreeItem argument, foundation.core.operationrunner.IProgressMonitor monitor)
        {
            try
            {
                // The progress total is 100 units.
                monitor = foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, TeamArtifactsResources.FetchingMyTeamAreas, 100);

                // Checked after BeginWork so that the finally block still ends the progress
                // monitor.
                if (argument == null)
                {
                    return null;
                }

                List<TeamAreaWrapper> myTeamAreas = new List<TeamAreaWrapper>();
                // get the connected project areas
                List<process.common.ProjectAreaWorkingCopy> connectedWC = (client.internalimpl.ProcessClient.DefaultInstance).GetConnectedProjectAreas();
                if (connectedWC != null)
                {
                    foreach (common.ProjectAreaWorkingCopy projectAreaWC in connectedWC)
                    {
                        // Only project areas in the STATE_LOGGED_IN state are queried; others in the
                        // list are skipped.
                        if (projectAreaWC.State.Equals(common.ProjectAreaState.STATE_LOGGED_IN))
                        {
                            myTeamAreas.AddRange(MyTeamAreasManager.Instance.GetMyTeamAreasForProjectArea(projectAreaWC.Parent, projectAreaWC.DTO.ItemId));
                        }
                    }
                }

                return myTeamAreas;
            }
            finally
            {
                // Runs on every path, including the early null return and exceptions, so the
                // status bar progress always ends.
                monitor.Done();
            }
        }

        /// <summary>
        /// Handler for the complete of the refreshing of the team area.
        /// This will run the in the UI thread
        /// </summary>
        private static void WorkerCompletedTARefresh(TATreeItem argument, List<TeamAreaWrapper> myTeamAreas, bool isCanceled, Exception exception)
        {
            // do nothing if the operation ran in background got cancelled. 
            if (isCanceled)
            {
                return;
            }

            // A null argument means nothing was selected, so there is no item to update.
            if (argument == null)
            {
                return;
            }

            // Locks the item itself while it is cleared.
            lock (argument)
            {
                // Cleared before the exception check, so a failed fetch leaves the item empty
                // rather than stale.
                argument.Clear();
            }

            if (exception != null)
            {
                foundation.ui.ExceptionHandler.Handle(TeamArtifactsResources.FetchingMyTeamAreas, TeamArtifactsResources.ErrorFetchingMyTeamAreas, exception);
                return;
            }

            try
            {
                // A null or empty result leaves the item with no children.
                if (myTeamAreas != null && myTeamAreas.Count > 0)
                {
                    MyTeamAreasManager.Instance.AddMyTeamAreas(argument, myTeamAreas);
                }
            }
            catch (Exception e)
            {
                // Update failed
                foundation.ui.ExceptionHandler.Handle(TeamArtifactsResources.FetchingMyTeamAreas, TeamArtifactsResources.ErrorFetchingMyTeamAreas, e);
                return;
            }
        }

        /// <summary>
        /// Command can execute handler
        /// </summary>
        static private void CmdCanExecute_RefreshTeamAreas(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        #endregion
    }
}
