/*
 * Combines several change sets in one workspace by filling a ParmsCombineChangeSets request from
 * the constructor values and sending it to
 * FilesystemWorkItemClient.DefaultInstance.CombineChangeSets, keeping the reply in Result.
 * OutOfSyncDilemma is created by the constructor and its Instruction is read only when Run builds
 * the request, so callers must set or replace it before calling Run. Run returns false when the
 * server reply reports cancellation.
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
    public class CombineChangeSetsOperation : AbstractOperation
    {
		private readonly String repositoryUrl;
		private readonly String workspaceId;
		private readonly String[] changeSetIds;
		private readonly String workItemItemId;
		private readonly String changeSetComment;
		private readonly bool isRemoveOldChangeSets;
        private readonly bool isDiscardOldChangeSets;

		/// <summary>
		/// Stays null until Run gets a reply from the server call.
		/// </summary>
		public CombineChangeSetsResultDTO Result { get; set; }
		
		public OutOfSyncDilemma OutOfSyncDilemma { get; set; }

        public CombineChangeSetsOperation(String repositoryUrl, String workspaceId, String[] changeSetIds, String workItemItemId, String changeSetComment, bool isRemoveOldChangeSets, bool isDiscardOldChangeSets)
        {
			this.repositoryUrl = repositoryUrl;
			this.workspaceId = workspaceId;
			this.changeSetIds = changeSetIds;
			this.workItemItemId = workItemItemId;
			this.changeSetComment = changeSetComment;
			this.isRemoveOldChangeSets = isRemoveOldChangeSets;
            this.isDiscardOldChangeSets = isDiscardOldChangeSets;
			this.OutOfSyncDilemma = new OutOfSyncDilemma();
        }

        public override bool Run(IProgressMonitor monitor)
        {
			// Ten units in total: 2 for building the request and 8 handed to the sub-monitor of
			// the server call.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
			try
            {
				ParmsCombineChangeSets parms = new ParmsCombineChangeSets();
				parms.comment = this.changeSetComment;
				parms.changeSetItemIds = this.changeSetIds;
				parms.isRemoveOldChangeSets = this.isRemoveOldChangeSets;
                parms.isDiscardOldChangeSets = this.isDiscardOldChangeSets;
                
                parms.workspace = new ParmsWorkspace();
				parms.workspace.repositoryUrl = repositoryUrl;
				parms.workspace.workspaceItemId = workspaceId;
				
                // A work item is attached only when an item ID was given; its repository URI
                // reuses the workspace's repository URL.
                if (workItemItemId != null)
                {
                    parms.workItem = new ParmsWorkItem();
                    parms.workItem.repositoryUri = repositoryUrl;
                    parms.workItem.workItemId = workItemItemId;
                }
                
				parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;

				monitor.Worked(2);

				// Checked before the server call, so a cancel at this point sends no request.
				ProgressMonitorUtil.CheckCancel(monitor);

                Result = FilesystemWorkItemClient.DefaultInstance.CombineChangeSets(parms, new SubProgressMonitor(monitor, 8));
				
				// True means the combine ran to completion as far as the reply's Cancelled flag
				// shows.
				return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
