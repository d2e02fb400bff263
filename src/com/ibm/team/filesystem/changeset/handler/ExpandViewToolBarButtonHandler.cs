/*
 * Binds the ExpandToolBarButton routed command to expanding the whole change set explorer view.
 * CreateBinding wires both callbacks into a CommandBinding. The command is always enabled, and
 * failures during expansion are reported rather than thrown.
 */
namespace com.ibm.team.filesystem.changeset.handler
{
    using com.ibm.team.filesystem.ui.commands;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using com.ibm.team.filesystem.changeset.resources;
    using com.ibm.team.filesystem.changeset.ui;

    using com.ibm.team.foundation.ui;

    internal class ExpandViewToolBarButtonHandler
    {
        private readonly ChangeSetExplorerView changeSetExplorerView;

        public ExpandViewToolBarButtonHandler(ChangeSetExplorerView changeSetExplorerView)
        {
            this.changeSetExplorerView = changeSetExplorerView;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                changeSetExplorerView.ExpandView();
            }
            catch (Exception exception)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(
                    ChangeSetExplorerResources.Expand,
                    ChangeSetExplorerResources.ProblemRefreshChangeSets,
                    exception);
            }

            // Marked handled even after a failure, so the command does not go on to other
            // bindings.
            args.Handled = true;
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // No state check is made here, so the button stays enabled even when the view has
            // nothing to expand.
            e.CanExecute = true;
        }

        public CommandBinding CreateBinding()
        {
            return new CommandBinding(ChangeSetExplorerCommands.ExpandToolBarButton, this.CmdExecuted, this.CmdCanExecute);
        }
    }
}
