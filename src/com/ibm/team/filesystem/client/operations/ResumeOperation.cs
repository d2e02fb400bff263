/*
 * Resumes a set of suspended change sets in one workspace. Run collects their item ids and packs
 * them into one request with the answers held by four dilemma objects and the lock setting, then
 * hands that request to the filesystem client. Callers can adjust the dilemma instructions between
 * construction and Run, because Run reads them only while building the request. Result holds the
 * server's reply, and Run returns false when that reply reports cancellation.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.preferences;
using ResumeResultDTO = com.ibm.team.filesystem.rest.client.changeset.ResumeResultDTO;

namespace com.ibm.team.filesystem.client.operations
{
	public class ResumeOperation : AbstractOperation
	{
		/// <summary>
		/// Order is kept, and the first entry also supplies the workspace, repository and sandbox
		/// for the whole request.
		/// </summary>
		private readonly List<ChangeSetArtifact> changeSetArtifactList;
		public bool flagActiveChangeSetsOverlap;
		public bool flagConfigurationsWithUnCheckedInChanges;
		public bool flagMergeInGapEditor;
		public bool flagResumeGapFillers;
		public bool flagPortInProgress;
		public bool autoOpenPortEditor;

		public ResumeResultDTO Result { get; set; }

		public PendingChangesDilemma PendingChangesDilemma { get; set; }

		public OutOfSyncDilemma OutOfSyncDilemma { get; set; }

		public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

		public ResumeChangesDilemma ResumeChangesDilemma { get; set; }

		public List<ChangeSetArtifact> SelectedChangeSetArtifacts
        {
			get { return changeSetArtifactList; }
		}

		public bool ScheduleToOpenGapEditor { get; set; }
		public List<ComponentArtifact> ComponentArtifactsForGapEditor { get; set; }

		public string ActiveChangeSetsOverlapDirection { get; set; }

		/// <summary>
		/// The constructor fills every dilemma property with a fresh default object, so Run can
		/// read their Instruction values without null checks unless a caller sets one to null.
		/// </summary>
		public ResumeOperation(List<ChangeSetArtifact> changeSetArtifactList)
		{
			this.changeSetArtifactList = changeSetArtifactList;
			PendingChangesDilemma = new PendingChangesDilemma();
			OutOfSyncDilemma = new OutOfSyncDilemma();
			UpdateSandboxDilemma = new UpdateSandboxDilemma();
			ResumeChangesDilemma = new ResumeChangesDilemma();
			ActiveChangeSetsOverlapDirection = "cancel";

			// resume may require a lock on the component root
			IAutoLockOptions autoLock = ScmClient.DefaultInstance.AutoLockOptions;
			AutoAcquireLocks = AutoLockDilemma.GetAutoLockAction(autoLock.ResumeLockedAction, false); // default behavior is to not lock anything
		}

		/// <summary>
		/// Fixed at construction from the user's auto-lock options. It is nullable, so the request
		/// can carry an unset value as well as true or false.
		/// </summary>
		public bool? AutoAcquireLocks { get; private set; }

		public override bool Run(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.ResumeOperation_progress, 10);
			try
			{
				// The list must not be empty, or index 0 throws ArgumentOutOfRangeException. Only
				// the first change set's workspace and sandbox are sent, so all entries are taken
				// to share them.
				var representChangeSet = changeSetArtifactList[0];
				var repositoryUrl = representChangeSet.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
				var workspaceItemId = representChangeSet.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
				var cfa = representChangeSet.componentArtifact.workspaceArtifact.cfa;

				// create change set item ids array
				var changeSetItemIdArray = new string[changeSetArtifactList.Count];
				int cnt = 0;
				foreach (var artifact in changeSetArtifactList)
				{
					// Ids follow list order; for example, three artifacts give a three-element
					// array in that same order.
					changeSetItemIdArray[cnt++] = artifact.changeSet.ChangeSetItemId;
				}

				// create resume parms
				var parmsResumeChangeSets = new ParmsResumeChangeSets();
				parmsResumeChangeSets.workspace = new ParmsWorkspace();
				parmsResumeChangeSets.workspace.repositoryUrl = repositoryUrl;
				parmsResumeChangeSets.workspace.workspaceItemId = workspaceItemId;
				parmsResumeChangeSets.changeSetItemIds = changeSetItemIdArray;
				parmsResumeChangeSets.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
				parmsResumeChangeSets.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
				parmsResumeChangeSets.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
				parmsResumeChangeSets.resumeDilemmaHandler = ResumeChangesDilemma.Instruction;
				parmsResumeChangeSets.autoAcquireLocks = AutoAcquireLocks;
				// Auto-resolve and the external tool settings are read on each Run, so preference
				// changes made after construction still apply.
				parmsResumeChangeSets.autoResolve = ScmPreferences.Instance.GetAutoResolveOnAccept();
				parmsResumeChangeSets.externalTool = OpenCompareEditor.getExternalAutoResolveParms();

				// Building the request accounts for 2 of the 10 units; the remaining 8 go to the
				// server call.
				monitor.Worked(2);
				ProgressMonitorUtil.CheckCancel(monitor);

				// do the resume
				FilesystemClient fsClient = FilesystemClient.DefaultInstance;
				Result = fsClient.ResumeChangeSets(cfa, parmsResumeChangeSets, new SubProgressMonitor(monitor, 8));
				// Result is assigned before this check, so callers can inspect it even when Run
				// returns false.
				return !Result.Cancelled;
			}
			finally
			{
				monitor.Done();
			}
		}
	}
}
