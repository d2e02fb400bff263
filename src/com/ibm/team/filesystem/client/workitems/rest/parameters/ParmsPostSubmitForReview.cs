/*
 * Parameter object for submitting change sets for review. It carries reviewers, change sets
 * grouped by source workspace, work items, a work item comment and an approval subject. It also
 * holds the out-of-sync, pending-change, sandbox, update and work item dilemma handlers, a
 * pre-operation refresh, a due date and a code review target stream id.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsPostSubmitForReview")]
    public class ParmsPostSubmitForReview : com.ibm.team.foundation.dtos.IValidatingParameterWrapper
    { 
        public com.ibm.team.filesystem.client.rest.parameters.ParmsContributorList reviewers;
        public ParmsChangeSetsToSource[] changeSetsToReview;
        public ParmsWorkItem[] workItemIds;
        /// <summary>
        /// Nullable&lt;bool&gt;, so null is unset and distinct from false.
        /// </summary>
        public Nullable<bool> suspendChangeSets;
        public String workItemComment; // Comment to add to workitems
        public String approvalSubject; // Approval Subject, otherwise change set title
        public com.ibm.team.filesystem.client.rest.parameters.ParmsPreOperationRefresh preOpRefresh;
        public com.ibm.team.filesystem.client.rest.parameters.ParmsOutOfSyncInstructions outOfSyncInstructions;
        public com.ibm.team.filesystem.client.rest.parameters.ParmsPendingChangesDilemmaHandler pendingChangesHandler;
        public com.ibm.team.filesystem.client.rest.parameters.ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public com.ibm.team.filesystem.client.rest.parameters.ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public ParmsWorkItemDilemmaHandler workItemHandler;
        public Nullable<long> dueDate;
        public String codeReviewTargetStreamId;
        /// <summary>
        /// Plain bool, so it stays false unless the caller sets it.
        /// </summary>
        public bool bUserSelectedWorkitem;
    }
}
