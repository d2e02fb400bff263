/*
 * Deletes the stored content of one file state after the user confirms, and retries with force
 * when the server reports other items still claiming that content. PerformExecute shows the
 * confirmation, remembers its arguments and hands off to the base handler, which runs the
 * operation from CreateOperation; RunCompleted then inspects the outcome. A
 * TeamRepositoryException whose error data lists claimers opens a dialog of their paths. A Yes
 * answer sets forceDelete and calls PerformExecute again. TestHandler runs the same operation
 * synchronously and routes it through RunCompleted with dialogs and refresh suppressed.
 */
namespace com.ibm.team.scm.ui.historyview.handlers
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Input;
	using com.ibm.team.foundation.core.operations;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.foundation.json;
	using com.ibm.team.foundation.ui.dialogs;
	using com.ibm.team.foundation.ui.handlers;
	using com.ibm.team.foundation.ui.wpf;
	using com.ibm.team.RTC.NET.diagnostic;
	using com.ibm.team.filesystem.client;
	using com.ibm.team.filesystem.client.rest.parameters;
	using com.ibm.team.filesystem.common.wrappers;
	using com.ibm.team.filesystem.rest.client.core;
	using com.ibm.team.filesystem.rest.client.sync;
	using com.ibm.team.repository.common;
	using com.ibm.team.scm.ui.historyview.commands;
	using com.ibm.team.scm.ui.historyview.view;
	using com.ibm.team.scm.ui.historyview.view.inputs;
	
	public class DeleteContentHandler : OperationCommandHandler
	{
		private readonly HistoryView historyView;
		private readonly FileItemWrapper fileItem;
		private readonly String fileStateId;
		/// <summary>
		/// Read by CreateOperation. Once the claimers dialog sets it, it stays true for this
		/// handler instance.
		/// </summary>
		private bool forceDelete;
		/// <summary>
		/// Together with lastEventArgs, remembered by PerformExecute so RunCompleted can repeat the
		/// execution with the same arguments.
		/// </summary>
		private Object lastSender;
		private ExecutedRoutedEventArgs lastEventArgs;
		/// <summary>
		/// Set by TestHandler. It suppresses the claimers dialog and the history refresh in
		/// RunCompleted, which stores the claimers instead.
		/// </summary>
		private bool isTestContext;
		private List<string> Claimers;
		
		public DeleteContentHandler(HistoryView historyView, FileItemWrapper fileItem, String stateId)
			: base(historyView, HistoryCommands.DeleteContent)
		{
			this.historyView = historyView;
			this.fileItem = fileItem;
			this.fileStateId = stateId;
		}
		
		protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
		{
			if (cancelled)
			{
				base.RunCompleted(operation, result, cancelled, error);
				return;
			}
			
			if (error != null)
			{
				bool isHandled = false;
				// Only repository exceptions carry the JSON error data that can list claimers. Any
				// other error, or one without claimers, goes to the base handler's error handling.
				if (error is global::com.ibm.team.repository.TeamRepositoryException)
				{
					var teamRepositoryException = error as global::com.ibm.team.repository.TeamRepositoryException;
					var claimerData = ParseExceptionForClaimers(teamRepositoryException.ErrorData);
					if (claimerData != null && claimerData.Claimers.Count > 0)
					{
						if (isTestContext)
						{
							Claimers = claimerData.Claimers;
							return;
						}
						
						var multipleClaimersError = new DetailedMultipleMessageDialog(ParentControl, ScmUIHistoryViewResources.MultipleReferenceExceptionDialogTitle,
						                                                              ScmUIHistoryViewResources.MultipleReferenceExceptionErrorMessage,
						                                                              claimerData.Claimers.ToArray(),
						                                                              global::System.Drawing.SystemIcons.Warning,
						                                                              BasicMessageDialog.Yes_No,
						                                                              global::System.Windows.MessageBoxResult.No);
						multipleClaimersError.ShowModalDialog();
						isHandled = true;
						// The !forceDelete check allows the forced retry only once: if a forced
						// delete still reports claimers, Yes just closes the dialog. The retry
						// goes through PerformExecute, so the delete confirmation appears again
						// before the forced run.
						if (multipleClaimersError.Result == global::System.Windows.MessageBoxResult.Yes && !forceDelete)
						{
							forceDelete = true;
							PerformExecute(lastSender, lastEventArgs);
							return;
						}
					}
				}
				
				// A handled claimers error, whether answered No or already forced, falls through
				// to the history refresh below, just like a success.
				if (!isHandled)
				{
					base.RunCompleted(operation, result, cancelled, error);
					return;
				}
			}
			
			if (isTestContext)
			{
				return;
			}
			historyView.RefreshChangeSetHistory();
		}

		private class MultipleClaimerData
		{
			public List<string> Claimers { get; private set; }

			public MultipleClaimerData(List<string> claimers)
			{
				this.Claimers = claimers;
			}
		}
		
		protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs ea)
		{
			var messageDialog = new DetailedMessageDialog(historyView, ScmUIHistoryViewResources.DeleteStateConfirmationTitle, ScmUIHistoryViewResources.DeleteStateConfirmationMessage_Line1, ScmUIHistoryViewResources.DeleteStateConfirmationMessage_Line2, global::System.Drawing.SystemIcons.Warning, BasicMessageDialog.Yes_No, global::System.Windows.MessageBoxResult.No, new String[] {
				                                                      ScmUIHistoryViewResources.ButtonLabel_Delete, 
				                                                      ScmUIHistoryViewResources.ButtonLabel_Cancel});
			messageDialog.ShowModalDialog();
			if (messageDialog.Result == global::System.Windows.MessageBoxResult.Yes)
			{
				this.lastSender = sender;
				this.lastEventArgs = ea;
				base.PerformExecute(sender, ea);
			}
		}

		public override String ActionTitle
		{
			get{
				return ScmUIHistoryViewResources.DeleteContentErrorTitle;
			}
		}

		protected override String ErrorMessage
		{
			get{
				return ScmUIHistoryViewResources.DeleteContentErrorMessage;
			}
		}

		protected override AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea)
		{
			return new DeleteContentOperation(fileItem, fileStateId, forceDelete);
		}
		
		/// <summary>
		/// Returns null when there is no error data or no non-empty claimerData array. Otherwise it
		/// collects each element's non-empty approximatePath, so the list can still be empty. For
		/// example, two elements where only one has an approximatePath give a one-item list, and
		/// the dialog shows that single path.
		/// </summary>
		private MultipleClaimerData ParseExceptionForClaimers(JSONObject errorData)
		{
			if (errorData == null)
			{
				return null;
			}
			var claimerData = errorData.Get("claimerData") as JSONArray;	
			if (claimerData != null && claimerData.Count > 0)
			{
				var claimers = new List<string>(claimerData.Count);
				foreach (JSONObject element in claimerData)
				{
					if (element != null)
					{
						var approximatePath = element.Get("approximatePath") as string;
						if (!String.IsNullOrEmpty(approximatePath))
						{
							claimers.Add(approximatePath);
						}
					}
				}
				return new MultipleClaimerData(claimers);
			}
			return null;
		}


		protected override bool EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args)
		{
			// Both the file item and the state id are needed to build the delete request.
			if (fileItem == null || String.IsNullOrEmpty(fileStateId))
			{
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Runs the delete on the calling thread with a NullProgressMonitor and catches any
		/// exception so that RunCompleted receives it as the error. The forceDelete argument
		/// applies only to this run. claimers stays null unless a repository exception listed
		/// claimers in this call or an earlier call on the same instance, and isTestContext stays
		/// set afterwards.
		/// </summary>
		public void TestHandler(Object sender,bool forceDelete, out List<string> claimers, out Exception exception)
		{
			isTestContext = true;
			var operation = new DeleteContentOperation(fileItem, fileStateId, forceDelete);
			bool result = false;
			Exception error = null;
			try
			{
				result = operation.Run(new NullProgressMonitor());
			}
			catch (Exception e)
			{
				error = e;
			}
			RunCompleted(operation, result, false, error);
			claimers = Claimers;
			exception = error;
		}

	}
}
