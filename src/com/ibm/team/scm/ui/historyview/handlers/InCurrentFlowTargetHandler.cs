/*
 * Switches a file's history to the same file as seen in the current flow target workspace, either
 * incoming or outgoing according to the flag fixed at construction. EvaluateCanExecute decides
 * whether such a target exists using only DTOs the wrappers already hold, with no server call.
 * PerformExecute runs a background operation behind a progress dialog that resolves the target
 * workspace id and fetches that workspace's details. Its completion callback rebuilds workspace,
 * component and file wrappers around the result and shows history for the new input.
 */
namespace com.ibm.team.scm.ui.historyview.handlers {
	using global::com.ibm.team.foundation.core.operationrunner;
	using global::com.ibm.team.foundation.core.wrappers;
	using global::com.ibm.team.scm.common.wrappers;
	using global::com.ibm.team.filesystem.client;
	using global::com.ibm.team.filesystem.common.wrappers;
	using global::com.ibm.team.filesystem.rest.client.core;
	using global::com.ibm.team.filesystem.rest.client.sync;
	using global::com.ibm.team.foundation.ui;
	using global::com.ibm.team.foundation.ui.handlers;
	using global::com.ibm.team.foundation.ui.operationrunner;
	using global::com.ibm.team.RTC.NET.diagnostic;
	using global::System;
	using System.Windows;
	using System.Windows.Input;
	using com.ibm.team.scm.ui.historyview.commands;
	using com.ibm.team.scm.ui.historyview.view;
	using com.ibm.team.scm.ui.historyview.view.inputs;

	public class InCurrentFlowTargetHandler : CommandHandler {
		private readonly HistoryView historyView;
		/// <summary>
		/// Chooses the command in the constructor and, from then on, which target fields, flow
		/// entries and messages are used.
		/// </summary>
		private readonly Boolean incoming;

		public InCurrentFlowTargetHandler(HistoryView historyView, Boolean incoming) : base(historyView, incoming ? HistoryCommands.InCurrentIncomingFlowTarget : HistoryCommands.InCurrentOutgoingFlowTarget) {
			this.historyView = historyView;
			this.incoming = incoming;
		}

		public override String ActionTitle {
			get { return ScmUIHistoryViewResources.InCurrentFlowTargetBinding_error_title; }
		}

		protected override String ErrorMessage {
			get { return incoming ? ScmUIHistoryViewResources.InCurrentIncomingFlowTargetBinding_error_message : ScmUIHistoryViewResources.InCurrentOutgoingFlowTargetBinding_error_message; }
		}

		protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs args) {
			IHistoryInput currentInput = historyView.GetCurrentInput();
			ChangeSetsFromFile input = currentInput as ChangeSetsFromFile;
			// Inputs that are not file inputs, or whose wrapper is not a FileItemWrapper, do
			// nothing.
			if (input != null) {
				Wrapper wrapper = input.Wrapper;
				if (wrapper is FileItemWrapper) {
					FileItemWrapper fwrapper = (wrapper as FileItemWrapper);
					OperationRunner<object, WorkspaceDetailsDTO> runner = new OperationRunner<object, WorkspaceDetailsDTO>(new ProgressMonitorDialog(historyView, ScmUIHistoryViewResources.HistoryViewListViewPage_progress_title));
					runner.Run(delegate(object nullObj, IProgressMonitor monitor) {
						           // Ten units of work: five for the optional lookup of the
						           // current workspace's flow entries and five for fetching the
						           // target workspace's details.
						           monitor = ProgressMonitorUtil.BeginWork(monitor, incoming ? ScmUIHistoryViewResources.InCurrentIncomingFlowTargetBinding_progress_message : ScmUIHistoryViewResources.InCurrentOutgoingFlowTargetBinding_progress_message, 10);
						           try {
							           String flowWorkspaceItemId = null;
							           String flowRepositoryUrl = null;
							           // When the component's sync DTO is present, it supplies
							           // both the target workspace id and its repository URL.
							           if (fwrapper.ComponentWrapper != null && fwrapper.ComponentWrapper.DescribingDTO != null) {
								           ComponentSyncDTO csync = fwrapper.ComponentWrapper.DescribingDTO as ComponentSyncDTO;
								           flowWorkspaceItemId = incoming ? csync.TargetIncomingWorkspaceItemId : csync.TargetOutgoingWorkspaceItemId;
								           flowRepositoryUrl = incoming ? csync.TargetIncomingRepositoryUrl : csync.TargetOutgoingRepositoryUrl;
							           }
							           FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
							           // Unlike EvaluateCanExecute, this path does not read
							           // WorkspaceSyncDTO targets. With no id from the component,
							           // it asks the server for the current workspace's details
							           // and takes the first flow entry marked as the current flow
							           // in the chosen direction.
							           if (String.IsNullOrEmpty(flowWorkspaceItemId)) {
								           WorkspaceDetailsDTO currentrWorkspaceDetails = filesystemClient.GetWorkspaceDetails(fwrapper.RepositoryURL, fwrapper.WorkspaceId, false, true, new SubProgressMonitor(monitor, 5));
								           if (currentrWorkspaceDetails != null && currentrWorkspaceDetails.FlowEntries != null) {
									           WorkspaceFlowEntryDTO flowEntryDTO = Array.Find(currentrWorkspaceDetails.FlowEntries, dto => incoming ? dto.CurrentIncomingFlow : dto.CurrentOutgoingFlow);
									           if (flowEntryDTO != null) {
										           flowWorkspaceItemId = flowEntryDTO.WorkspaceItemId;
									           }
									           else {
										           // Each branch that skips or fails the lookup still
										           // reports its five units, so the first half of the
										           // progress is used up on every path.
										           monitor.Worked(5);
									           }
								           }
								           else {
									           monitor.Worked(5);
								           }
							           }
							           else {
								           monitor.Worked(5);
							           }

							           if (String.IsNullOrEmpty(flowWorkspaceItemId)) {
								           RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Not able to find the flow target");
								           // A null result, not an exception, signals that no
								           // target was found; the completion callback turns it
								           // into a warning.
								           return null;
							           }

							           // The repository URL comes only from the component sync
							           // DTO, so a target found through flow entries is fetched
							           // from the file's own repository.
							           if (String.IsNullOrEmpty(flowRepositoryUrl)) {
								           flowRepositoryUrl = fwrapper.RepositoryURL;
							           }

							           return filesystemClient.GetWorkspaceDetails(flowRepositoryUrl, flowWorkspaceItemId, false, false, new SubProgressMonitor(monitor, 5));
						           }
						           finally {
							           monitor.Done();
						           }
					           },
					           null,
					           delegate(object nullObj, WorkspaceDetailsDTO result, bool isCancelled, Exception error) {
						           // A cancelled run shows nothing and leaves the current input in
						           // place.
						           if (isCancelled) {
							           return;
						           }

						           if (error != null) {
							           ExceptionHandler.Handle(ActionTitle, ErrorMessage, error);
							           return;
						           }

						           if (result == null) {
							           // The warning text depends on whether the current workspace
							           // is a stream. Its DTO may be a WorkspaceSyncDTO or a
							           // WorkspaceDetailsDTO, and with no DTO the non-stream text
							           // is used.
							           bool isStreamCompatibility = false;
							           if (fwrapper.ComponentWrapper != null && fwrapper.ComponentWrapper.WorkspaceWrapper != null && fwrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO != null) {
								           if (fwrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO is WorkspaceSyncDTO) {
									           isStreamCompatibility = (fwrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO as WorkspaceSyncDTO).IsStream;
								           }
								           else {
									           isStreamCompatibility = (fwrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO as WorkspaceDetailsDTO).Stream;
								           }
							           }
							           if (isStreamCompatibility) {
								           MessageDialog.Warn(ActionTitle, incoming ? ScmUIHistoryViewResources.InCurrentIncomingFlowTargetBinding_noflow_message_for_stream : ScmUIHistoryViewResources.InCurrentOutgoingFlowTargetBinding_noflow_message_for_stream);
							           }
							           else {
								           MessageDialog.Warn(ActionTitle, incoming ? ScmUIHistoryViewResources.InCurrentIncomingFlowTargetBinding_noflow_message : ScmUIHistoryViewResources.InCurrentOutgoingFlowTargetBinding_noflow_message);
							           }
							           return;
						           }

						           // The new wrappers keep the file's component id, component
						           // name, file item id, name and state id, and change only the
						           // workspace. The history shown is therefore of the same file in
						           // the target workspace. The new input keeps the current Type
						           // but does not copy ShowAllInRepository.
						           WorkspaceWrapper flowWorkspaceWrapper = new WorkspaceWrapper(result.RepositoryURL, result.ItemId, result.Name, null, null, result.Stream);
						           ComponentWrapper flowComponentWrapper = new ComponentWrapper(flowWorkspaceWrapper, fwrapper.ComponentId, fwrapper.ComponentWrapper.ComponentName, null);
						           FileItemWrapper flowFileItemWrapper = new FileItemWrapper(flowComponentWrapper, fwrapper.FileItemId, fwrapper.Name, fwrapper.FileItemStateId, null);
						           ChangeSetsFromFile flowInput = new ChangeSetsFromFile(flowFileItemWrapper, input.Type);
						           historyView.ShowHistory(flowInput);
					           });
				}
			}
		}

		protected override Boolean EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args) {
			bool canExeute = false;
			
			if (historyView.IsResultListActive()) {
				IHistoryInput input = historyView.GetCurrentInput();
				if (input is ChangeSetsFromFile) {
					ChangeSetsFromFile changeSetsFromFile = (input as ChangeSetsFromFile);
					if (!changeSetsFromFile.ShowAllInRepository) {
						Wrapper wrapper = changeSetsFromFile.Wrapper;
						if (wrapper is FileItemWrapper) {
							FileItemWrapper fwrapper = (wrapper as FileItemWrapper);
							// Without a component wrapper, or with neither a component DTO nor a
							// workspace DTO, there is nothing to resolve a target from.
							if ((fwrapper.ComponentWrapper == null) || ((fwrapper.ComponentWrapper.DescribingDTO == null) && ((fwrapper.ComponentWrapper.WorkspaceWrapper == null) || (fwrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO == null)))) {
								return false;
							}

							String flowWorkspaceItemId = null;
							if (fwrapper.ComponentWrapper.DescribingDTO != null) {
								ComponentSyncDTO csync = fwrapper.ComponentWrapper.DescribingDTO as ComponentSyncDTO;
								flowWorkspaceItemId = incoming ? csync.TargetIncomingWorkspaceItemId : csync.TargetOutgoingWorkspaceItemId;
							}

							// When the component gives no id, the fallback is the workspace sync
							// DTO's target, then the first current flow entry in the workspace
							// details. For example, with incoming set and entries A (current
							// outgoing) and B (current incoming), the target resolves to B.
							if (String.IsNullOrEmpty(flowWorkspaceItemId)) {
								if (fwrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO is WorkspaceSyncDTO) {
									WorkspaceSyncDTO wsync = fwrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO as WorkspaceSyncDTO;
									flowWorkspaceItemId = incoming ? wsync.TargetIncomingWorkspaceItemId : wsync.TargetOutgoingWorkspaceItemId;
								}
								else {
									WorkspaceDetailsDTO currentrWorkspaceDetails = fwrapper.ComponentWrapper.WorkspaceWrapper.DescribingDTO as WorkspaceDetailsDTO;
									if (currentrWorkspaceDetails != null && currentrWorkspaceDetails.FlowEntries != null) {
										foreach (var dto in currentrWorkspaceDetails.FlowEntries) {
											if (incoming && dto.CurrentIncomingFlow) {
												flowWorkspaceItemId = dto.WorkspaceItemId;
												break;
											}
											if (!incoming && dto.CurrentOutgoingFlow) {
												flowWorkspaceItemId = dto.WorkspaceItemId;
												break;
											}
										}
									}
								}
							}

							// Enabled only when a target was found, it differs from the workspace
							// being shown, and that workspace is not a stream.
							canExeute = !String.IsNullOrEmpty(flowWorkspaceItemId) && !fwrapper.ComponentWrapper.WorkspaceWrapper.ItemId.Equals(flowWorkspaceItemId) && ! fwrapper.ComponentWrapper.WorkspaceWrapper.IsStream;
						}
					}
				}
			}
			return canExeute;
		}
	}
}
