/*
 * Collapses the change set explorer view through the Collapse command, and enables the command
 * only when the view can safely refresh and has an input.
 */
using com.ibm.team.filesystem.ui.commands;
using com.ibm.team.filesystem.changeset.ui;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.changeset.resources;
using System;

namespace com.ibm.team.filesystem.changeset.handler {

    class CollapseViewHandler {
        private readonly ChangeSetExplorerView changeSetExplorerView;

        public CollapseViewHandler(ChangeSetExplorerView changeSetExplorerView){
            this.changeSetExplorerView = changeSetExplorerView;
        }

        /// <summary>
        /// Failures are reported through ExceptionHandler instead of propagating, and the event is
        /// marked handled either way.
        /// </summary>
        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args) {
            try{
                changeSetExplorerView.CollapseView();
            } catch (Exception ex){
                ExceptionHandler.Handle(ChangeSetExplorerResources.Collapse, ChangeSetExplorerResources.ProblemDisplayingChangeSets, ex);
            }
            args.Handled = true;
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e){
            e.CanExecute = changeSetExplorerView.IsSafeToSwitchOrRefresh() && changeSetExplorerView.GetCurrentInputConfig() != null;
        }

        /// <summary>
        /// Binds the Collapse command to these two callbacks; the binding has effect only once it
        /// is added where the command is routed.
        /// </summary>
        public CommandBinding CreateBinding(){
            return new CommandBinding(ChangeSetExplorerCommands.Collapse, this.CmdExecuted, this.CmdCanExecute);
        }
    }
}
