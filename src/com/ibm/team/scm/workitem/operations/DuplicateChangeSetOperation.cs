/*
 * Duplicates one change set in a workspace by filling a ParmsDuplicateChangeSet request and
 * sending it to FilesystemWorkItemClient.DefaultInstance.DuplicateChangeSet, storing the reply, a
 * CombineChangeSetsResultDTO, in Result. As in CombineChangeSetsOperation, OutOfSyncDilemma is
 * created by the constructor and read only inside Run, so any instruction must be set before Run
 * is called. Run returns false when the reply reports cancellation.
 */
using System;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.workitems.rest;
using com.ibm.team.filesystem.client.workitems.rest.parameters;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.scm.workitem.operations
{
    public class DuplicateChangeSetOperation : AbstractOperation
    {
		private readonly String repositoryUrl;
		private readonly String workspaceId;
		private readonly String changeSetId;
		private readonly String workItemItemId;
		private readonly String changeSetComment;
		private readonly bool isRemoveOldChangeSets;
        private readonly bool isDiscardOldChangeSets;

		/// <summary>
		/// Null until Run receives the server reply.
		/// </summary>
		public CombineChangeSetsResultDTO Result { get; set; }
		
		public OutOfSyncDilemma OutOfSyncDilemma { get; set; }

        public DuplicateChangeSetOperation(String repositoryUrl, String workspaceId, String changeSetId, String workItemItemId, String changeSetComment, bool isRemoveOldChangeSets, bool isDiscardOldChangeSets)
        {
			this.repositoryUrl = repositoryUrl;
			this.workspaceId = workspaceId;
			this.changeSetId = changeSetId;
			this.workItemItemId = workItemItemId;
			this.changeSetComment = changeSetComment;
			this.isRemoveOldChangeSets = isRemoveOldChangeSets;
            this.isDiscardOldChangeSets = isDiscardOldChangeSets;
			this.OutOfSyncDilemma = new OutOfSyncDilemma();
        }

        public override bool Run(IProgressMonitor monitor)
        {
			// A hundred units: 20 for preparing the request and 80 for the server call's
			// sub-monitor.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 100);
			try
            {
				ParmsDuplicateChangeSet parms = new ParmsDuplicateChangeSet();
				parms.comment = this.changeSetComment;
				// The request field takes an array, so the single ID is wrapped in a one-element
				// array.
				parms.changeSetItemIds = new string[] { changeSetId };
				parms.isRemoveOldChangeSets = this.isRemoveOldChangeSets;
                parms.isDiscardOldChangeSets = this.isDiscardOldChangeSets;
                
                parms.workspace = new ParmsWorkspace();
				parms.workspace.repositoryUrl = repositoryUrl;
				parms.workspace.workspaceItemId = workspaceId;
				
                // With no item ID, the request carries no work item; otherwise the work item uses
                // the workspace's repository URL.
                if (workItemItemId != null)
                {
                    parms.workItem = new ParmsWorkItem();
                    parms.workItem.repositoryUri = repositoryUrl;
                    parms.workItem.workItemId = workItemItemId;
                }

				parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;

				monitor.Worked(20);

				// Checked before the server call, so a cancel here sends nothing.
				ProgressMonitorUtil.CheckCancel(monitor);

                Result = FilesystemWorkItemClient.DefaultInstance.DuplicateChangeSet(parms, new SubProgressMonitor(monitor, 80));
				
				// Returns the negation of the reply's Cancelled flag.
				return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
