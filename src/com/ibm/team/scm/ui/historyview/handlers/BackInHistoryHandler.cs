/*
 * Backs the history view's back command: executing it asks the view for its last input and shows
 * that input again, and the command is enabled only while such an input exists.
 */
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview.handlers {
    class BackInHistoryHandler : CommandHandler {
        private readonly HistoryView historyView;

        public BackInHistoryHandler(HistoryView historyView) : base(historyView, HistoryCommands.BackInHistory) {
            this.historyView = historyView;
        }

        override public string ActionTitle {
            get {
                return ScmUIHistoryViewResources.BackInHistory_error_title;
            }
        }

        override protected string ErrorMessage {
            get {
                return ScmUIHistoryViewResources.BackInHistory_error_message;
            }
        }

        override protected void PerformExecute(object sender, ExecutedRoutedEventArgs args) {
            IHistoryInput previousInput = historyView.GetLastInput();
            // Enablement and execution each call GetLastInput on their own, and this check means
            // execution does nothing if no input is returned at that moment.
            if (previousInput != null) {
                historyView.ShowHistory(previousInput);
            }     
        }

        override protected bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
            return historyView.GetLastInput() != null;
        }
    }
}
