/*
 * Names a workspace and the change set item ids to resume, with out-of-sync instructions, four
 * dilemma handlers, pre-operation refresh and external tool settings.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsResumeChangeSets")]
    public class ParmsResumeChangeSets : IValidatingParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String[] changeSetItemIds;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
        public ParmsResumeDilemmaHandler resumeDilemmaHandler;
        public ParmsPreOperationRefresh preoperationRefresh;
        /// <summary>
        /// autoAcquireLocks and autoResolve are nullable, so each can stay null rather than default
        /// to false.
        /// </summary>
        public Boolean? autoAcquireLocks;
        public ParmsExternalTool externalTool;
        public Boolean? autoResolve;
    }
}
