/*
 * Completes the port in progress for one component. Run sends the inherited ids and dilemma
 * instructions, the createLink choice and the complete-port dilemma, whose unresolved-changes
 * instruction starts as "cancel". The server's answer is kept in Result, and Run returns false
 * when it is marked cancelled.
 */
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations.port
{
    public class CompleteCurrentPortOperation : AbstractPortOperation
    {
        private bool createLink;
        public CompleteCurrentPatchResultDTO Result { get; private set; }
        /// <summary>
        /// Replace or adjust this before Run, because its Instruction is only read when the request
        /// is built.
        /// </summary>
        public CompleteCurrentPortDilemma CompletePortDilemma { get; set; }

        public CompleteCurrentPortOperation(string repositoryUrl, string workspaceId, string componentId, bool createLink)
            : base(repositoryUrl, workspaceId, componentId)
        {
            this.createLink = createLink;
            this.CompletePortDilemma = new CompleteCurrentPortDilemma();
        }

        public override bool Run(IProgressMonitor monitor)
        {
            var workspace = new ParmsWorkspace
            {
                repositoryUrl = RepositoryUrl,
                workspaceItemId = WorkspaceId
            };
            var parms = new ParmsCompleteCurrentPatch();
            parms.workspace = workspace;
            parms.componentItemId = ComponentId;
            parms.createLink = createLink;
            parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
            parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
            parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
            parms.updateDilemmaHandler = UpdateDilemma.Instruction;
            parms.completeCurrentPortDilemmaHandler = CompletePortDilemma.Instruction;

            Result = FilesystemClient.DefaultInstance.CompleteCurrentPort(parms, monitor);
            // Result is stored before the check, so callers can inspect a cancelled outcome too.
            return !Result.Cancelled;
        }
    }
}
