/*
 * Makes one change set the current change set of its workspace. The workspace repository URL and
 * item id are read through the artifact's component artifact and its workspace artifact, the
 * change-set id from the artifact itself, and the request goes to the filesystem client together
 * with the artifact's cfa. Run returns true whenever the call does not throw.
 */
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common.wrappers;

using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    ///
    /// SetCurrentChangeSet operation
    ///
    /// <para>
    /// An operation for setting current ChangeSet for the workspace
    /// </para>
    ///</summary>
    public class SetCurrentChangeSetOperation : AbstractOperation
    {
        private readonly ChangeSetArtifact changeSetArtifact;

        public SetCurrentChangeSetOperation(ChangeSetArtifact changeSetArtifact)
        {
            this.changeSetArtifact = changeSetArtifact;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // Ten units: two for building the request, eight handed to the service call.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.SetCurrentChangeSetOperation_progress, 10);
            try
            {
                ParmsSetCurrentChangeSet prcs = new ParmsSetCurrentChangeSet();
                prcs.workspace = new ParmsWorkspace();
                prcs.workspace.repositoryUrl = changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                prcs.workspace.workspaceItemId = changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                prcs.changeSetItemId = changeSetArtifact.changeSet.ChangeSetItemId;

                monitor.Worked(2);
                // Cancelling here stops before the workspace's current change set is changed.
                ProgressMonitorUtil.CheckCancel(monitor);

                /* Invoke the service to set the current change set for the Workspace */
                FilesystemClient.DefaultInstance.SetCurrentChangeSet(changeSetArtifact.cfa, prcs, new SubProgressMonitor(monitor, 8));

                return true;
            }
            finally 
            {
                // Always closes the monitor, also on an exception.
                monitor.Done();
            }

        }
    }
}
