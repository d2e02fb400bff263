/*
 * Binds the RefreshView command to reloading the change set explorer with its current input
 * configuration. The command is enabled only when the view reports that a refresh is allowed and
 * an input is present. Execution checks the input again and reports failures through the shared
 * exception handler.
 */
namespace com.ibm.team.filesystem.changeset.handler
{
    using com.ibm.team.filesystem.ui.commands;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using com.ibm.team.filesystem.changeset.resources;
    using com.ibm.team.filesystem.ui.data;
    using com.ibm.team.filesystem.changeset.ui;

    internal class RefreshViewHandler
    {
        private readonly ChangeSetExplorerView changeSetExplorerView;

        public RefreshViewHandler(ChangeSetExplorerView changeSetExplorerView)
        {
            this.changeSetExplorerView = changeSetExplorerView;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                Refresh();
            }
            catch (Exception exception)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(ChangeSetExplorerResources.Refresh, ChangeSetExplorerResources.ProblemRefreshChangeSets, exception);
            }
            args.Handled = true;
        }

        private void Refresh()
        {
            // Reusing the current input reloads the same change sets, so a refresh never changes
            // what is shown.
            ChangeSetConfigInput input = changeSetExplorerView.GetCurrentInputConfig();
            if (input != null)
            {
                changeSetExplorerView.ShowChangeSets(input);
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both conditions are checked on every query, so the command stays disabled until the
            // view has some input.
            e.CanExecute = changeSetExplorerView.IsSafeToSwitchOrRefresh() && changeSetExplorerView.GetCurrentInputConfig() != null;
        }

        public CommandBinding CreateBinding()
        {
            return new CommandBinding(ChangeSetExplorerCommands.RefreshView, this.CmdExecuted, this.CmdCanExecute);
        }
    }
}
