/*
 * Names a workspace, a component and an action string for its accept queue, and carries the
 * out-of-sync instructions, dilemma handlers, pre-operation refresh and external tool settings
 * that accompany that action.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsProcessAcceptQueue")]
    public class ParmsProcessAcceptQueue : IValidatingParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String componentItemId;
        public String action;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public ParmsPreOperationRefresh preoperationRefresh;
        public ParmsExternalTool externalTool;
    }
}
