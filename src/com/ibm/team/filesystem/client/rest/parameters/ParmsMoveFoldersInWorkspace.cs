/*
 * Bundles three arrays of folder operations (moves within a component, moves across components and
 * renames) with the dilemma handlers, out-of-sync instructions and pre-operation refresh that go
 * with one request.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveFoldersInWorkspace")]
    public class ParmsMoveFoldersInWorkspace : IValidatingParameterWrapper
    {
        public ParmsMoveWithinComponentRequest[] moveWithinComponentRequests;
        public ParmsMoveAcrossComponentRequest[] moveAcrossComponentRequests;
        public ParmsRenameFolderRequest[] renameFolderRequests;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
        /// <summary>
        /// Spelled preoperationRefresh here, while ParmsResourcePropertyUpdates names the same type
        /// preOpRefresh.
        /// </summary>
        public ParmsPreOperationRefresh preoperationRefresh;
    }
}
