/*
 * Enables the graph command only while the history view's result list is active and its current
 * input is a baseline result whose baselines are not flagged as in the repository; on execute, it
 * copies that input's component into the inherited Component property and then delegates to the
 * base handler.
 */
using System;
using System.Windows.Input;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.handlers {
	/// <summary>
	/// Opens the baseline graph for the component of the current baseline result input.
	/// </summary>
	internal class HistoryGraphHandler : GraphicalBaselineCommandHandler {
		private readonly HistoryView historyView;

		public HistoryGraphHandler(HistoryView historyView) {
			this.historyView = historyView;
		}

		public override String ActionTitle {
			get { return ScmUIHistoryViewResources.HistoryGraphBinding_error_title; }
		}

		protected override String ErrorMessage {
			get { return ScmUIHistoryViewResources.HistoryGraphBinding_error_message; }
		}

		/// <summary>
		/// Any other input type makes execution a silent no-op, with no error shown.
		/// </summary>
		protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs args) {
			IHistoryInput input = historyView.GetCurrentInput();
			if (input is BaselineResultInput) {
				BaselineResultInput baselinesInput = input as BaselineResultInput;
				// Component must be set before the base call, which presumably opens the graph for
				// it.
				Component = baselinesInput.componentWrapper;
				base.PerformExecute(sender, args);
			}
		}

		protected override Boolean EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args) {
			bool canExecute = false;

			if (historyView.IsResultListActive()) {
				IHistoryInput input = historyView.GetCurrentInput();

				if (input is BaselineResultInput) {
					// For example, isBaseLinesInRepository true disables the command, while false
					// enables it, provided the result list is active.
					canExecute = (input as BaselineResultInput).isBaseLinesInRepository ? false : true;
				}
			}

			return canExecute;
		}
	}
}
