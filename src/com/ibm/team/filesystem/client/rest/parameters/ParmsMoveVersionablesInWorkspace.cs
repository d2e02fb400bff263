/*
 * Groups within-component moves, across-component moves and renames of versionables with the
 * dilemma handlers, out-of-sync instructions and refresh mode for the whole request, matching the
 * shape of ParmsMoveFoldersInWorkspace.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveVersionablesInWorkspace")]
    public class ParmsMoveVersionablesInWorkspace : IValidatingParameterWrapper
    {
        public ParmsMoveVersionablesWithinComponentRequest[] moveWithinComponentRequests;
        public ParmsMoveVersionablesAcrossComponentRequest[] moveAcrossComponentRequests;
        /// <summary>
        /// Holds versionable rename requests even though the field is named renameFolderRequests.
        /// </summary>
        public ParmsRenameVersionableRequest[] renameFolderRequests;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public ParmsPreOperationRefresh preoperationRefresh;
    }
}
