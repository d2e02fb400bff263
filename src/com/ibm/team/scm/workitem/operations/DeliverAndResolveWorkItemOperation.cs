/*
 * Delivers change sets from a source workspace to a target and, in the same server request, can
 * attach work items, add a comment, resolve the work items, and request reviewers with a due date.
 * The constructor stores the request values and creates a work item dilemma handler that cancels
 * when a work item cannot be reached. Run copies everything into one ParmsPostDeliverAndResolve,
 * adds the dilemma instructions, and calls DeliverAndResolve. It stores the server result in
 * Result and reports success when that result was not cancelled. Of the 10 progress units, 2 go to
 * building the request and 8 to the server call.
 */
namespace com.ibm.team.scm.workitem.operations {
using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.workitems.rest.parameters;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.process.common;

	public class DeliverAndResolveWorkItemOperation : AbstractDeliverOperation {
	
	    private readonly string repositoryUrl;
	    private readonly string targetRepositoryUrl;
	    private readonly string sourceId;
	    private readonly string targetId;
	    private readonly string[] changeSetIds;
	    /// <summary>
	    /// Being a set, it holds no duplicates; each entry becomes one ParmsWorkItem in the
	    /// request.
	    /// </summary>
	    private readonly HashSet<string> workItemItemIds;
	    private readonly string workItemComment;
	    private readonly bool shouldResolve;
	    private readonly string[] reviewerItemIds;
	    private readonly string approvalSubject;
		private readonly bool isDueDateSet;
        private readonly long dueDate;

		public bool flagDeliverMissingWorkItems = false;

	    public ParmsWorkItemDilemmaHandler WorkItemDilemmaHandler { get; set; }
	

		public DeliverAndResolveWorkItemOperation(
				string repositoryUrl,
				string targetRepositoryUrl, 
				string sourceId,
	            string targetId, 
	            string[] changeSetIds,
				HashSet<string> workItemItemIds, 
				string workItemComment, 
				bool shouldResolve, 
				string[] reviewerItemIds,
				string approvalSubject,
				bool isDueDateSet,
				long dueDate) {
	        this.repositoryUrl = repositoryUrl;
			this.targetRepositoryUrl = targetRepositoryUrl;
	        this.sourceId = sourceId;
	        this.targetId = targetId;
	        this.changeSetIds = changeSetIds;
			this.workItemItemIds = workItemItemIds;
	        this.workItemComment = workItemComment;
	        this.shouldResolve = shouldResolve;
	        this.reviewerItemIds = reviewerItemIds;
	        this.approvalSubject = approvalSubject;
	        this.WorkItemDilemmaHandler = new ParmsWorkItemDilemmaHandler();
	        // By default a work item that cannot be reached cancels the delivery; the public
	        // property can be replaced before Run.
	        WorkItemDilemmaHandler.unreachableWorkItemInstruction = "cancel";
	        this.isDueDateSet = isDueDateSet;
	        this.dueDate = dueDate;
	    }

	    public override bool Run(IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 10);
	        try {
				ParmsPostDeliverAndResolve parms = new ParmsPostDeliverAndResolve();
	            parms.source = new ParmsWorkspace();
	            // The source and the target each take their own repository URL, so the target may
	            // be in a different repository.
	            parms.source.repositoryUrl = repositoryUrl;
	            parms.source.workspaceItemId = sourceId;
	            parms.target = new ParmsWorkspace();
				parms.target.repositoryUrl = targetRepositoryUrl;
	            parms.target.workspaceItemId = targetId;
	            parms.changeSets = changeSetIds;
	            
	            // The array is sized to the set's count. Every work item is addressed through the
	            // source repository URL, not the target's.
	            parms.workItemIds = new ParmsWorkItem[workItemItemIds.Count];
	            int i = 0;
	            foreach (string workItemItemId in workItemItemIds) {
	                ParmsWorkItem item = new ParmsWorkItem();
	                item.repositoryUri = repositoryUrl;
	                item.workItemId = workItemItemId;
	                parms.workItemIds[i++] = item;
	            }
	            parms.workItemComment = workItemComment;
	            // Reviewers and the approval subject are sent only when there is at least one
	            // reviewer; otherwise approvalSubject is ignored.
	            if (reviewerItemIds != null && reviewerItemIds.Length > 0) {
					parms.reviewers = new ParmsContributorList();
		            parms.reviewers.repositoryUrl = repositoryUrl; 
					parms.reviewers.contributorItemIds = reviewerItemIds;
					parms.approvalSubject = approvalSubject;
	            }
	            parms.shouldResolve = shouldResolve;

	            // These handlers and instructions come from the base deliver operation and decide
	            // how the server responds to each kind of problem.
	            parms.deliverHandler = DeliverDilemmaHandler;
	            parms.pendingChangesHandler = PendingChangesDilemma.Instruction;
				parms.outOfSyncHandler = OutOfSyncDilemma.Instruction;
	            parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
	            parms.workItemHandler = WorkItemDilemmaHandler;
	            // The due date is sent only when it has been marked as set, so the stored value is
	            // not sent otherwise.
	            if(isDueDateSet) {
	            	parms.dueDate = dueDate;
	            }
	            // After 2 of the 10 units, cancellation is checked once more before the server
	            // call starts.
	            monitor.Worked(2);
				ProgressMonitorUtil.CheckCancel(monitor);

	            // The server call gets the remaining 8 units through a sub-monitor.
	            Result = FilesystemWorkItemClient.DefaultInstance
	                .DeliverAndResolve(parms, new SubProgressMonitor(monitor, 8)); 

	            // Workaround for rtc 239038:
	            if (Result.LocksWereHeld != null && Result.LocksWereHeld.Length > 0) {
	                // A non-empty list of held locks marks the result as cancelled, so Run returns
	                // false even though the server call returned.
	                Result.Cancelled = true;
	            }
				// End Workaround
			    return !Result.Cancelled;
	        } finally {
				// Runs on success, on cancellation and on exceptions alike.
				monitor.Done();
			}
	    }
	    
	}

}
