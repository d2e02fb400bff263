/*
 * Runs an accept by sending a deliver request in the reverse direction. For each selected
 * workspace, component, baseline or change set, the source is the incoming flow target recorded on
 * it and the target is the local context workspace. Run turns the four artifact lists into request
 * parameter arrays, adds the dilemma handlers and lock setting inherited from the deliver
 * operation, and makes one deliver call. A result that reports held locks is treated as a
 * cancellation, so Run returns false.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations {
    public class AcceptAsInvertedDeliverOperation : DeliverOperation {

		public AcceptAsInvertedDeliverOperation(List<WorkspaceArtifact> workpaceArtifactList, List<ComponentArtifact> componentArtifactList, List<BaselineArtifact> baselineArtifactList, List<ChangeSetArtifact> changeSetArtifactList)
			: base(workpaceArtifactList, componentArtifactList, baselineArtifactList, changeSetArtifactList) {
		}

		/// <summary>
		/// Progress is split into 2 units for building the request and 8 for the deliver call, out
		/// of 10.
		/// </summary>
		public override bool Run(IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.WorkspaceUpdateByAcceptOperation_progress, 10);

			// cfa is overwritten by every artifact processed, in the order workspaces, components,
			// baselines, change sets, so the request uses the cfa of the last one; if every list
			// is empty it stays null.
			string cfa = null;
			var deliverWorkspaceArray = new ParmsDeliverWorkspace[workpaceArtifactList.Count];
			var deliverComponentArray = new ParmsDeliverComponents[componentArtifactList.Count];
			// Baselines and change sets share one array, baselines first, so its length is the sum
			// of both counts; for example, 2 baselines and 3 change sets fill slots 0 to 4 through
			// the shared delivers index.
			var deliverArray = new ParmsDeliverChangeSetsOrBaselines[baselineArtifactList.Count + changeSetArtifactList.Count];
			int ws = 0;
			int comp = 0;
			int delivers = 0;
			try {
				foreach (var workspaceArtifact in workpaceArtifactList) {
					var deliverWorkspace = new ParmsDeliverWorkspace();
					deliverWorkspace.sourceWorkspace = new ParmsWorkspace();
					// Source and target are swapped relative to an ordinary deliver: the incoming
					// flow target is read from, and the context workspace is written to.
					deliverWorkspace.sourceWorkspace.repositoryUrl = workspaceArtifact.contextWorkspace.TargetIncomingRepositoryUrl;
					deliverWorkspace.sourceWorkspace.workspaceItemId = workspaceArtifact.contextWorkspace.TargetIncomingWorkspaceItemId;

					deliverWorkspace.targetWorkspace = new ParmsWorkspace();
					deliverWorkspace.targetWorkspace.repositoryUrl = workspaceArtifact.contextWorkspace.RepositoryUrl;
					deliverWorkspace.targetWorkspace.workspaceItemId = workspaceArtifact.contextWorkspace.WorkspaceItemId;

					deliverWorkspaceArray[ws++] = deliverWorkspace;
					cfa = workspaceArtifact.cfa;
				}
				foreach (var componentArtifact in componentArtifactList) {
					var deliverComponent = new ParmsDeliverComponents();
					deliverComponent.sourceWorkspace = new ParmsWorkspace();
					deliverComponent.sourceWorkspace.repositoryUrl = componentArtifact.component.TargetIncomingRepositoryUrl;
					deliverComponent.sourceWorkspace.workspaceItemId = componentArtifact.component.TargetIncomingWorkspaceItemId;
					deliverComponent.targetWorkspace = new ParmsWorkspace();
					deliverComponent.targetWorkspace.repositoryUrl = componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
					deliverComponent.targetWorkspace.workspaceItemId = componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
					// Each component, baseline or change set becomes its own request entry holding
					// a single item id, rather than being grouped by workspace.
					deliverComponent.componentItemIds = new[] {
						componentArtifact.component.ComponentItemId,
					};

					deliverComponentArray[comp++] = deliverComponent;
					cfa = componentArtifact.workspaceArtifact.cfa;
				}
				foreach (var baselineArtifact in baselineArtifactList) {

					var deliverChange = new ParmsDeliverChangeSetsOrBaselines();
					deliverChange.sourceWorkspace = new ParmsWorkspace();
					deliverChange.sourceWorkspace.repositoryUrl = baselineArtifact.componentArtifact.component.TargetIncomingRepositoryUrl;
					deliverChange.sourceWorkspace.workspaceItemId = baselineArtifact.componentArtifact.component.TargetIncomingWorkspaceItemId;
					deliverChange.targetWorkspace = new ParmsWorkspace();
					deliverChange.targetWorkspace.repositoryUrl = baselineArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
					deliverChange.targetWorkspace.workspaceItemId = baselineArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
					deliverChange.baselineItemIds = new [] { 
						baselineArtifact.baseline.BaselineItemId,
					};

					deliverArray[delivers++] = deliverChange;
					cfa = baselineArtifact.componentArtifact.workspaceArtifact.cfa;
				}
				foreach (var changeSetArtifact in changeSetArtifactList) {
					var deliverChange = new ParmsDeliverChangeSetsOrBaselines();
					deliverChange.sourceWorkspace = new ParmsWorkspace();
					deliverChange.sourceWorkspace.repositoryUrl = changeSetArtifact.componentArtifact.component.TargetIncomingRepositoryUrl;
					deliverChange.sourceWorkspace.workspaceItemId = changeSetArtifact.componentArtifact.component.TargetIncomingWorkspaceItemId;
					deliverChange.targetWorkspace = new ParmsWorkspace();
					deliverChange.targetWorkspace.repositoryUrl = changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
					deliverChange.targetWorkspace.workspaceItemId = changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
					deliverChange.changeSetItemIds = new[] {
						changeSetArtifact.changeSet.ChangeSetItemId,
					};

					deliverArray[delivers++] = deliverChange;
					cfa = changeSetArtifact.componentArtifact.workspaceArtifact.cfa;
				}
				var deliver = new ParmsDeliver();
				deliver.deliverWorkspaces = deliverWorkspaceArray;
				deliver.deliverComponents = deliverComponentArray;
				deliver.deliverChangeSetsOrBaselines = deliverArray;
				deliver.deliverDilemmaHandler = DeliverDilemmaHandler;
				deliver.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
				deliver.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
				deliver.deliveryRequiresHistoryReorderingDilemmaHandler = HistoryDilemmaHandler;
				deliver.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
				deliver.autoReleaseLocks = AutoReleaseLocks;

				monitor.Worked(2);
				// A cancel requested while the request was being built stops the operation here,
				// before any server call.
				ProgressMonitorUtil.CheckCancel(monitor);

				Result = FilesystemClient.DefaultInstance.Deliver(cfa, deliver, new SubProgressMonitor(monitor, 8));

				// Any held locks mark the result cancelled even though the server returned; a null
				// or empty array leaves the result as reported.
				if (Result.LocksWereHeld != null && Result.LocksWereHeld.Length != 0) {
					Result.Cancelled = true;
				}
				return !Result.Cancelled;
			} finally {
				monitor.Done();
			}
		}
	}
}
