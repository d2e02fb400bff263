/*
 * Reorders a component's accept queue: Run sends the ids to move, with targetPortId as the
 * afterId, using the inherited workspace and component ids.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations.port
{
    public class ReorderPortsOperation : AbstractPortOperation
    {
        private readonly string targetPortId;
        private readonly string[] movePortIds;

        public ReorderPortsOperation(string repositoryUrl, string workspaceId, string componentId, string targetPortId, string[] movePortIds)
            : base(repositoryUrl, workspaceId, componentId)
        {
            this.targetPortId = targetPortId;
            this.movePortIds = movePortIds;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            var workspace = new ParmsWorkspace
            {
                repositoryUrl = RepositoryUrl,
                workspaceItemId = WorkspaceId
            };
            var parms = new ParmsReorderAcceptQueue();
            parms.workspace = workspace;
            parms.componentItemId = ComponentId;
            parms.afterId = targetPortId;
            // The ids are passed as given, with no check for duplicates or for the target being
            // among the ids moved.
            parms.ids = movePortIds;
            FilesystemClient.DefaultInstance.ReorderPorts(parms, monitor);
            // Returns true whatever the client call produced, and no result is kept.
            return true;
        }
    }
}
