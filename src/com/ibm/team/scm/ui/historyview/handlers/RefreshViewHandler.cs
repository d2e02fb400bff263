/*
 * Binds the history view's refresh command to reloading the view's current input.
 */
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class RefreshViewHandler : CommandHandler
    {
        readonly HistoryView historyView;

        /// <summary>
        /// Passes the view to the base class as the command target, so the command binding is
        /// attached to that view.
        /// </summary>
        public RefreshViewHandler(HistoryView historyView) : base(historyView, HistoryCommands.RefreshView)
        {
            this.historyView = historyView;
        }

        public override string ActionTitle
        {
            get
            {
                return ScmUIHistoryViewResources.RefreshViewBinding_error_title;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return ScmUIHistoryViewResources.RefreshViewBinding_error_message;
            }
        }

        /// <summary>
        /// Reloads the history by showing the same input again. Nothing happens when the view has
        /// no input.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            if (this.historyView.GetCurrentInput() != null)
            {
                this.historyView.ShowHistory(this.historyView.GetCurrentInput());
            }
        }

        /// <summary>
        /// Keeps the command disabled until the view has an input, which matches the null check in
        /// PerformExecute.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return this.historyView.GetCurrentInput() != null;
        }
    }
}
