/*
 * Binds the ShowChangeSetChanges command to switching the change set explorer to its change set
 * page. The command is enabled only when switching is allowed, the active page is a different one,
 * and a data provider exists. Execution checks the provider again before switching, and reports
 * failures through the shared exception handler.
 */
namespace com.ibm.team.filesystem.changeset.handler
{
    using com.ibm.team.filesystem.ui.commands;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using com.ibm.team.filesystem.changeset.data;
    using com.ibm.team.filesystem.changeset.resources;
    using com.ibm.team.filesystem.ui.data;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.filesystem.ui;
    using com.ibm.team.filesystem.changeset.ui;

    internal class ShowChangeSetChangeViewHandler
    {
        private readonly ChangeSetExplorerView changeSetExplorerView;

        public ShowChangeSetChangeViewHandler(ChangeSetExplorerView changeSetExplorerView)
        {
            this.changeSetExplorerView = changeSetExplorerView;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                Switch();
            }
            catch (Exception exception)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(ChangeSetExplorerResources.ChangeSets, ChangeSetExplorerResources.ProblemDisplayingChangeSets, exception);
            }
            args.Handled = true;
        }

        private void Switch()
        {
            // With no data provider the switch is skipped silently, matching the CanExecute
            // condition.
            if (changeSetExplorerView.GetCurrentDataProvider() != null)
            {
                // This page ID must equal the one compared in CmdCanExecute, or the command would
                // stay enabled while that page is already showing.
                changeSetExplorerView.SwitchView("com.ibm.team.filesystem.ui.changesetexplorer.changeset");
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // GetActivePageID must not return null here, because Equals is called on its result.
            e.CanExecute = changeSetExplorerView.IsSafeToSwitchOrRefresh() &&
                !changeSetExplorerView.GetActivePageID().Equals("com.ibm.team.filesystem.ui.changesetexplorer.changeset") &&
                changeSetExplorerView.GetCurrentDataProvider() != null;
            
        }

        public CommandBinding CreateBinding()
        {
            return new CommandBinding(ChangeSetExplorerCommands.ShowChangeSetChanges, this.CmdExecuted, this.CmdCanExecute);
        }
    }
}
