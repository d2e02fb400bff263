/*
 * Parameter object naming a workspace, a component and change ids, with an action string, a new
 * parent id, an external tool, and the out-of-sync, pending-change, sandbox and update dilemma
 * handlers plus a pre-operation refresh.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUpdateCurrentPatch")]
    public class ParmsUpdateCurrentPatch : IValidatingParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String componentItemId;
        public String[] changeIds;
        public String action;
        /// <summary>
        /// Nullable, like bestEffort below, so null marks the flag as unset, apart from false.
        /// </summary>
        public Boolean? force;
        public Boolean? bestEffort;
        public String newParenId;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public ParmsPreOperationRefresh preoperationRefresh;
        public ParmsExternalTool externalTool;
    }
}
