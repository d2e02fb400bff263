/*
 * Starts processing a component's pending ports. Run sends the action, the four inherited dilemma
 * instructions and the external auto-resolve tool settings. It stores the server's answer in
 * Result and returns false when that answer is marked cancelled.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations.port
{
    public class StartPortOperation : AbstractPortOperation
    {
        /// <summary>
        /// Sent unchanged as the request's action.
        /// </summary>
        private readonly string action;
        public ProcessAcceptQueueResultDTO Result { get; private set; }

        public StartPortOperation(string repositoryUrl, string workspaceId, string componentId, string action)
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
            var parms = new ParmsProcessAcceptQueue();
            parms.workspace = workspace;
            parms.componentItemId = ComponentId;
            parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
            parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
            parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
            parms.updateDilemmaHandler = UpdateDilemma.Instruction;
            parms.action = action;
            // Fetched from OpenCompareEditor each time Run executes, not at construction.
            parms.externalTool = OpenCompareEditor.getExternalAutoResolveParms();

            Result = FilesystemClient.DefaultInstance.ProcessPendingPorts(parms, monitor);
            // Result is set before the check, so a cancelled outcome can still be inspected.
            return !Result.Cancelled;
        }
    }
}
