/*
 * Parameter object for suspending change sets in one workspace, carrying the change set ids plus
 * out-of-sync, pending-change, sandbox and update dilemma handlers and a pre-operation refresh.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsSuspendChangeSets")]
    public class ParmsSuspendChangeSets : IValidatingParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String[] changeSetItemIds;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public ParmsPreOperationRefresh preoperationRefresh;
        /// <summary>
        /// Nullable, so null leaves the choice unset, distinct from false.
        /// </summary>
        public bool? autoReleaseLocks;
    }
}
