/*
 * Submits one source workspace's change sets for review in a single server request, along with
 * work items, a comment, optional reviewers with an approval subject, an optional due date, and a
 * code review target stream. The constructor stores the values and creates fresh dilemma objects
 * plus a work item handler that cancels when a work item cannot be reached. Run builds a
 * ParmsPostSubmitForReview from those values and the dilemma instructions, calls SubmitForReview,
 * stores the result, and returns false when the result is cancelled. Of the 10 progress units, 2
 * go to building the request and 8 to the server call.
 */
namespace com.ibm.team.scm.workitem.operations {
using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.workitems.rest.parameters;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.workitems.rest;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;



	public class SubmitChangeSetForReviewOperation : AbstractOperation {

	    private readonly string repositoryUrl;
	    private readonly string sourceId;
	    private readonly string[] changeSetIds;
	    /// <summary>
	    /// Being a set, it holds no duplicates; each entry becomes one ParmsWorkItem that uses the
	    /// source repository URL.
	    /// </summary>
	    private readonly HashSet<string> workItemItemIds;
	    private readonly string workItemComment;
	    private readonly bool suspendChangeSets;
	    private readonly string[] reviewerItemIds;
	    private readonly string approvalSubject;
	    private readonly bool isDueDateSet;
	    private readonly long dueDate;
	    private readonly string codeReviewTargetStreamId;
	    
		public bool flagMissingWorkItems = false;
		/// <summary>
		/// Passed through unchanged as the request's bUserSelectedWorkitem.
		/// </summary>
		private bool bUserSelectedWorkitem = false;
	    public bool flagConfigurationsWithUnCheckedInChanges = false;

		public ParmsWorkItemDilemmaHandler WorkItemDilemmaHandler {get; set;}

	    /// <summary>
	    /// The dilemma objects are created new in the constructor and can be replaced before Run,
	    /// which reads only their Instruction values.
	    /// </summary>
	    public PendingChangesDilemma PendingChangesDilemma {get; set;}
	    
		public OutOfSyncDilemma OutOfSyncDilemma {get; set;}
		
		public UpdateSandboxDilemma UpdateSandboxDilemma {get; set;}
		
	    public SubmitForReviewResultDTO Result {get; set;}
	    
	    public SubmitChangeSetForReviewOperation(
				string repositoryUrl, 
				string sourceId, 
	            string[] changeSetIds,
				HashSet<string> workItemItemIds,
	            string workItemComment,
	            bool suspendChangeSets, 
	            string[] reviewerItemIds,
	            string approvalSubject,
	            bool isDueDateSet,
	            long dueDate,
	            string codeReviewTargetStreamId, bool UserSelectedWorkitem){
	        this.repositoryUrl = repositoryUrl;
			this.sourceId = sourceId;
	        this.changeSetIds = changeSetIds;
	        this.workItemItemIds = workItemItemIds;
	        this.workItemComment = workItemComment;
	        this.suspendChangeSets = suspendChangeSets;
	        this.reviewerItemIds = reviewerItemIds;
	        this.approvalSubject = approvalSubject;
	        this.PendingChangesDilemma = new PendingChangesDilemma();
	        this.OutOfSyncDilemma = new OutOfSyncDilemma();
	        this.UpdateSandboxDilemma = new UpdateSandboxDilemma();
	        this.WorkItemDilemmaHandler = new ParmsWorkItemDilemmaHandler();
	        // By default a work item that cannot be reached cancels the submission.
	        WorkItemDilemmaHandler.unreachableWorkItemInstruction = "cancel";
	        this.isDueDateSet = isDueDateSet;
	        this.dueDate = dueDate;
	        this.codeReviewTargetStreamId = codeReviewTargetStreamId;
	        this.bUserSelectedWorkitem = UserSelectedWorkitem;
	    }

	    public override bool Run(IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FileSystemUILibraryConstants.SubmitChangeSetForReviewTitle, 10);
	        try {
		    	ParmsPostSubmitForReview parms = new ParmsPostSubmitForReview();
	            
	            //Change Sets to Review:
	            parms.changeSetsToReview = new ParmsChangeSetsToSource[1];
				// Every change set is sent under a single entry for the one source workspace.
				parms.changeSetsToReview[0] = new ParmsChangeSetsToSource {
					source = new ParmsWorkspace {
	            		repositoryUrl = repositoryUrl,
						workspaceItemId = sourceId,
					},
	            	changeSetIds = changeSetIds	
				};

	            
	            //Work Item IDs:
	            parms.workItemIds = new ParmsWorkItem[workItemItemIds.Count];
				// The array is sized first and filled in set order just below; the two flags in
				// between are independent of it.
				parms.bUserSelectedWorkitem = bUserSelectedWorkitem;
				parms.codeReviewTargetStreamId = codeReviewTargetStreamId;
	            int i = 0;
	            foreach (string workItemItemId in workItemItemIds) {
	                ParmsWorkItem item = new ParmsWorkItem {
		                repositoryUri = repositoryUrl,
		                workItemId = workItemItemId
					};
	                parms.workItemIds[i++] = item;
	            }
	            
	            //Comment:
	            parms.workItemComment = workItemComment;
				
				//Reviewers
	            if (reviewerItemIds != null && reviewerItemIds.Length > 0) {
					// Reviewers and the approval subject are sent only when there is at least one
					// reviewer.
					parms.reviewers = new ParmsContributorList {
	              		repositoryUrl = repositoryUrl, 
						contributorItemIds = reviewerItemIds
					};
					parms.approvalSubject = approvalSubject;
	            }
	            // Passes along whether the change sets are suspended as part of the submission.
	            parms.suspendChangeSets = suspendChangeSets;

	            //Behavior:
	            parms.pendingChangesHandler = PendingChangesDilemma.Instruction;
				// For out-of-sync problems this request uses the outOfSyncInstructions field, fed
				// from OutOfSyncDilemma.
				parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
	            parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
	            // The due date is sent only when it has been marked as set.
	            if(isDueDateSet) {
	            	parms.dueDate = dueDate;
	            }
	            parms.workItemHandler = WorkItemDilemmaHandler;
				monitor.Worked(2);
				ProgressMonitorUtil.CheckCancel(monitor);
				// The server result is kept in Result, so callers can still read it after Run
				// returns false.
				Result = FilesystemWorkItemClient.DefaultInstance.SubmitForReview(parms, new SubProgressMonitor(monitor, 8)); 
				return !Result.Cancelled;
			} finally {
				monitor.Done();
			}
		}
	}

}
