/*
 * Parameter object for unloading, with targets given as full share paths and as
 * workspace-component pairs, nullable flags for deleting content and empty sandboxes, the dilemma
 * handlers and a pre-operation refresh.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUnload")]
    public class ParmsUnload : IValidatingParameterWrapper
    {
        public ParmsPath[] fullSharePaths;
        public ParmsWorkspaceComponent[] unloadRequests;
        /// <summary>
        /// Nullable Boolean, so null leaves the choice unset rather than meaning false.
        /// </summary>
        public Boolean? deleteContent;
        public Boolean? deleteEmptySandboxes;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public ParmsPreOperationRefresh preoperationRefresh;
    }
}
