/*
 * Switches the history view from a file's history to the history of the component that holds the
 * file. EvaluateCanExecute enables the command only while the result list is active, the input is
 * a file input not showing everything in the repository, and the file's component has a workspace
 * id. PerformExecute then replaces the view's input with a component input.
 */
using System;
using System.Windows;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.foundation.core.wrappers;
using System.Windows.Input;
using com.ibm.team.scm.ui.historyview.commands;

namespace com.ibm.team.scm.ui.historyview.handlers {
    /// <summary>
    /// Command handler for the in component command. The current input must be a file input whose component
    /// is known in a workspace.
    /// </summary>
    public class InputInComponentHandler : CommandHandler {

        /// <summary>
        /// The view both supplies the current input and receives the new component input.
        /// </summary>
        private readonly HistoryView historyView;

        /// <summary>
        /// Constructor for the in component command.
        /// </summary>
        /// <param name="historyView"></param>
        public InputInComponentHandler(HistoryView historyView) : base(historyView, HistoryCommands.InComponent) {
            this.historyView = historyView;
        }

        /// <see cref="Handler"/>
        public override String ActionTitle {
            get { return ScmUIHistoryViewResources.InputInComponentBinding_error_title; }
        }
        
        protected override string ErrorMessage {
            get { return ScmUIHistoryViewResources.InputInComponentBinding_error_message; }
        }
        
        /// <summary>
        /// A non-file input, or a wrapper that is not a FileItemWrapper, leaves the view unchanged
        /// and raises no error.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args) {
            // should be checked by the canExecute, but just to be sure.
            ChangeSetsFromFile input = historyView.GetCurrentInput() as ChangeSetsFromFile;
            if (input != null) {
                Wrapper wrapper = input.Wrapper;
                
                if (wrapper is FileItemWrapper) {
                    ChangeSetsFromComponent newInput = new ChangeSetsFromComponent(((FileItemWrapper)wrapper).ComponentWrapper);
                    historyView.ShowHistory(newInput);
                }
            }
        }

        /// <see cref="CommandHandler.EvaluateCanExecute(object, CanExecuteRoutedEventArgs)"/>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            // Starts false so that any failed condition below leaves the command disabled. For
            // example, a file input with ShowAllInRepository set, or a component whose WorkspaceId
            // is null or empty, yields false.
            bool result = false;
            if (historyView.IsResultListActive()) {
                ChangeSetsFromFile input = historyView.GetCurrentInput() as ChangeSetsFromFile;
                if (input != null && !input.ShowAllInRepository) {
                    FileItemWrapper wrapper = input.Wrapper as FileItemWrapper;
                    result = wrapper != null && wrapper.ComponentWrapper != null && !String.IsNullOrEmpty(wrapper.ComponentWrapper.WorkspaceId);
                }
            }
            return result;
        }
    }
}
