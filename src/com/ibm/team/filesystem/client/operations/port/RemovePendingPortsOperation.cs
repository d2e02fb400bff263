/*
 * Removes ports from a component's accept queue. Run collects the item id of each given port and
 * sends them, with the inherited workspace and component ids, in one request.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations.port
{
    public class RemovePendingPortsOperation : AbstractPortOperation
    {
        private readonly PortWrapper[] portsToRemove;

        public RemovePendingPortsOperation(string repositoryUrl, string workspaceId, string componentId, PortWrapper[] portsToRemove)
            : base(repositoryUrl, workspaceId, componentId)
        {
            this.portsToRemove = portsToRemove;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // The ids keep the order of portsToRemove, and an empty array sends an empty list.
            var ids = new string[portsToRemove.Length];
            for (int x = 0; x < portsToRemove.Length; x++)
            {
                ids[x] = portsToRemove[x].PortItemId;
            }
            var workspace = new ParmsWorkspace
            {
                repositoryUrl = RepositoryUrl,
                workspaceItemId = WorkspaceId
            };
            var parms = new ParmsRemoveFromAcceptQueue();
            parms.workspace = workspace;
            parms.componentItemId = ComponentId;
            parms.ids = ids;
            FilesystemClient.DefaultInstance.RemovePorts(parms, monitor);
            // Nothing returned by RemovePorts is checked, and no result is stored.
            return true;
        }
    }
}
