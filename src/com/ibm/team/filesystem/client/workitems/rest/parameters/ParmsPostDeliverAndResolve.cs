using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    /// <summary>
    /// Delivers change sets from source to target and updates the listed work items; each handler
    /// answers one kind of dilemma raised on the way.
    /// </summary>
    [RestServiceName("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsPostDeliverAndResolve")]
    public class ParmsPostDeliverAndResolve : com.ibm.team.foundation.dtos.IValidatingParameterWrapper
    { 
        public String[] changeSets; // list of change sets to accept and the list of workspaces to accept the change sets into
        public com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace source; // Source workspace to deliver from.
        public com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace target; // target workspace to deliver into
        public ParmsWorkItem[] workItemIds;
        public com.ibm.team.filesystem.client.rest.parameters.ParmsContributorList reviewers; // Reviewers to add
        public String workItemComment;
        public String approvalSubject;
        /// <summary>
        /// Nullable so an unset value differs from false.
        /// </summary>
        public bool? shouldResolve; // Compelete work item after approval closes.
        public com.ibm.team.filesystem.client.rest.parameters.ParmsPreOperationRefresh preOpRefresh;
        public com.ibm.team.filesystem.client.rest.parameters.ParmsOutOfSyncInstructions outOfSyncHandler;
        public com.ibm.team.filesystem.client.rest.parameters.ParmsDeliverDilemmaHandler deliverHandler;
        public com.ibm.team.filesystem.client.rest.parameters.ParmsPendingChangesDilemmaHandler pendingChangesHandler;
        public com.ibm.team.filesystem.client.rest.parameters.ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public com.ibm.team.filesystem.client.rest.parameters.ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public ParmsWorkItemDilemmaHandler workItemHandler;
        /// <summary>
        /// Nullable so no due date can be sent.
        /// </summary>
        public Nullable<long> dueDate;
    }
}
