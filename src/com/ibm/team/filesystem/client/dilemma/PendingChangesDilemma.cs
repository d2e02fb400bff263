using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using System.Windows;

namespace com.ibm.team.filesystem.client.dilemma
{
	/*
	*  Handle a pending changes dilemma
	*/
	public class PendingChangesDilemma
    {
		private ParmsPendingChangesDilemmaHandler pendingChangesDH;

		public CommitDilemma CommitDilemma { get; set; }

		/// <summary>
		/// By default both kinds of pending changes cancel the operation, and a default commit
		/// handler is attached.
		/// </summary>
		public PendingChangesDilemma() {
			pendingChangesDH = new ParmsPendingChangesDilemmaHandler();
			pendingChangesDH.pendingChangesInstruction = "cancel";
			pendingChangesDH.pendingChangesInSubcomponentsInstruction = "cancel";
			pendingChangesDH.commitDilemmaHandler = new CommitDilemma().Instruction;
		}
		
		public ParmsPendingChangesDilemmaHandler Instruction { get { return pendingChangesDH; } }

		/*
		 * If the user clicks Yes, all pending changes are committed and this method returns false. If the user clicks
         * Cancel, then this method returns true. If the user clicks No, then the pending changes will be discarded 
         * and this method returns false. The third parameter specifies the pending changes in read only mode to be
         * displayed.
         * This one has an extra no which causes deletion of changes.
		*/
		public bool Handle(DependencyObject parent, string title, string message, string[] buttonLabels){
            // Cancel is the default in both dialogs, so closing the window counts as a cancel.
            MessageBoxResult result;

            // With no labels the standard Yes/No/Cancel dialog is used; given labels replace the
            // button captions.
            if (buttonLabels == null)
            {
                result = MessageDialog.YesNoCancel(
                parent                     // owner of modal dialog
                , title                    // dialog title
                , message // Message
                , MessageBoxResult.Cancel  // default
                );
            }
            else
            {
                var dialog = new BasicMessageDialog(
                parent // owner of modal dialog
                , title // dialog title
                , message // Message
                , System.Drawing.SystemIcons.Warning // message icon (warning)
                , BasicMessageDialog.Yes_No_Cancel // OK_Cancel , "Yes_No_Cancel"
                , MessageBoxResult.Cancel // default
                , buttonLabels
                ) ;
                WPFUtil.ShowModalDialog (dialog);
                result = dialog.Result;
            }

            if (result == MessageBoxResult.Yes) {
				// A new CommitDilemma is created on each Yes, and both the property and the
				// request point to its answer.
				Instruction.pendingChangesInstruction = "continue";
				CommitDilemma = new CommitDilemma();
				Instruction.commitDilemmaHandler = CommitDilemma.Instruction;
			} else if (result == MessageBoxResult.No) {
				// No sends "no", which discards the pending changes, and leaves the commit handler
				// as it was.
				Instruction.pendingChangesInstruction = "no";
			}else {
				return true; // cancel
			}
			return false; // no cancel
		}

		/*
		*  Handle a pending changes dilemma with none buttonLabels
		*/
		public bool Handle(DependencyObject parent, string title, string message){
			return Handle(parent, title, message, null);
		}

		/*
		*  Handle a pending changes dilemma without discard
		*/
		public bool HandleOkCancel(DependencyObject parent, string title, string message){
			return HandleOkCancel(parent, title, message, null);
		}

		/// <summary>
		/// Only OK continues; any other result returns true and leaves Instruction unchanged.
		/// </summary>
		public bool HandleOkCancel(DependencyObject parent, string title, string message, string[] buttonLabels){
			MessageBoxResult result;

			if (buttonLabels == null)
			{
				result = MessageDialog.OkCancel(
					parent                     // owner of modal dialog
					, title                    // dialog title
					, message // Message
					, MessageBoxResult.Cancel  // default
				);
			}
			else
			{
				var dialog = new BasicMessageDialog(
					parent // owner of modal dialog
					, title // dialog title
					, message // Message
					, System.Drawing.SystemIcons.Warning // message icon (warning)
					, BasicMessageDialog.OK_Cancel // OK_Cancel , "Yes_No_Cancel"
					, MessageBoxResult.Cancel // default
					, buttonLabels
				) ;
				WPFUtil.ShowModalDialog (dialog);
				result = dialog.Result;
			}

			if (result == MessageBoxResult.OK) {
				Instruction.pendingChangesInstruction = "continue";
				CommitDilemma = new CommitDilemma();
				Instruction.commitDilemmaHandler = CommitDilemma.Instruction;
				return false;
			}

			return true;
		}
    }
}
