/*
 * Abandons the port in progress for one component. Run builds an abort request from the inherited
 * repository, workspace and component ids, the action given at construction and the four inherited
 * dilemma instructions. It keeps the server's result in Result and returns false only when that
 * result is marked cancelled.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations.port
{
    public class AbandonCurrentPortOperation : AbstractPortOperation
    {
        public readonly string action;
        private string[] componentIds;
        public AbortCurrentPatchResultDTO Result { get; private set; }

        public AbandonCurrentPortOperation(string repositoryUrl, string workspaceId, string componentId, string action)
            : base(repositoryUrl, workspaceId, componentId)
        {
            this.action = action;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            var workspace = new ParmsWorkspace
            {
                repositoryUrl = RepositoryUrl,
                workspaceItemId = WorkspaceId
            };
            var parms = new ParmsAbortCurrentPatch();
            parms.workspace = workspace;
            // Only the component given at construction is sent, as a one-element array.
            parms.componentItemIds = new string[] { ComponentId };
            parms.action = action;
            // Instructions are read when Run executes, so dilemmas replaced or changed before then
            // take effect.
            parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
            parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
            parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
            parms.updateDilemmaHandler = UpdateDilemma.Instruction;
            Result = FilesystemClient.DefaultInstance.AbortPorts(parms, monitor);
            return !Result.Cancelled;
        }
    }
}
