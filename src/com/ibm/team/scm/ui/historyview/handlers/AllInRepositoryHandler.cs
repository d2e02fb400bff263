/*
 * Lets the history view widen its current result list to the whole repository. For a file input it
 * shows a new input for the same file and type with ShowAllInRepository set. For a baseline result
 * input it shows a new BaselineResultInput built around a new ComponentWrapper made from the
 * current input's componentWrapper. EvaluateCanExecute enables the command only while the result
 * list is active and the current input is not already repository-wide. PerformExecute then
 * replaces the view's input through ShowHistory.
 */
namespace com.ibm.team.scm.ui.historyview.handlers {
	using System.Windows;
	using System.Windows.Input;
	using com.ibm.team.foundation.ui.handlers;
	using com.ibm.team.scm.common.wrappers;
	using com.ibm.team.scm.ui.historyview.commands;
	using com.ibm.team.scm.ui.historyview.view;
	using com.ibm.team.scm.ui.historyview.view.inputs;

	public class AllInRepositoryHandler : CommandHandler {
		private readonly HistoryView historyView;

		public AllInRepositoryHandler(HistoryView historyView) : base(historyView, HistoryCommands.AllInRepository) {
			this.historyView = historyView;
		}

		public override string ActionTitle {
			get { return ScmUIHistoryViewResources.AllInRepositoryBinding_error_title; }
		}

		protected override string ErrorMessage {
			get { return ScmUIHistoryViewResources.AllInRepositoryBinding_error_message; }
		}

		protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args) {
			IHistoryInput input = historyView.GetCurrentInput();
			// Folder inputs are skipped here, matching EvaluateCanExecute. The two type checks are
			// independent, so an input of neither kind does nothing.
			if (input is ChangeSetsFromFile && !((ChangeSetsFromFile) input).IsFolder) {
				ChangeSetsFromFile changeSetsFromFile = (ChangeSetsFromFile) input;
				// A fresh input is built instead of changing the current one. If the wrapper is
				// not a FileItemWrapper, the as cast passes null, a case that EvaluateCanExecute
				// does not enable.
				ChangeSetsFromFile fireChangeSetsInput = new ChangeSetsFromFile(changeSetsFromFile.Wrapper as global::com.ibm.team.filesystem.common.wrappers.FileItemWrapper, changeSetsFromFile.Type);
				fireChangeSetsInput.ShowAllInRepository = true;
				historyView.ShowHistory(fireChangeSetsInput);
			}
			if (input is BaselineResultInput) {
				global::com.ibm.team.scm.common.wrappers.ComponentWrapper baseComponent = new global::com.ibm.team.scm.common.wrappers.ComponentWrapper((input as BaselineResultInput).componentWrapper);
				BaselineResultInput baselirresultinput = new BaselineResultInput(baseComponent);
				historyView.ShowHistory(baselirresultinput);
			}
		}

		protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
			bool canExecute = false;

			// Both kinds of input are considered only while the result list is active; otherwise
			// canExecute stays false.
			if (historyView.IsResultListActive()) {
				IHistoryInput input = historyView.GetCurrentInput();
				if (input is ChangeSetsFromFile) {
					ChangeSetsFromFile changeSetsFromFile = (input as ChangeSetsFromFile);
					var wrapper = changeSetsFromFile.Wrapper;
					// Enabled only for a non-folder file item whose list is not yet
					// repository-wide, so the command cannot be repeated on its own result.
					canExecute = !changeSetsFromFile.ShowAllInRepository && !changeSetsFromFile.IsFolder && wrapper is global::com.ibm.team.filesystem.common.wrappers.FileItemWrapper;
				}
				
				if (input is BaselineResultInput) {
					canExecute = (input as BaselineResultInput).isBaseLinesInRepository ? false : true;
				}
			}

			return canExecute;
		}
	}
}
