/*
 * Unloads chosen components of a workspace from a sandbox. Run resolves the workspace's
 * repository, asks the filesystem client to unload the components (optionally deleting their local
 * contents), and then raises a loaded/unloaded event for the sandbox. Whatever the outcome, it
 * finally tells the event mediator to stop tracking that workspace in that sandbox.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common.exception;
using SourceWrapper = com.ibm.team.scm.common.wrappers.WorkspaceWrapper;

namespace com.ibm.team.filesystem.client.operations
{
    public class UnloadComponentsOperation : AbstractOperation
    {
        private readonly string cfa;
        private readonly SourceWrapper wrapper;
        private readonly string[] componentItemIds;
        private readonly bool deleteContents;

        public UnloadComponentsOperation(string cfa, SourceWrapper wrapper, string[] componentItemIds, bool deleteContents)
        {
            this.cfa = cfa;
            this.wrapper = wrapper;
            this.componentItemIds = componentItemIds;
            this.deleteContents = deleteContents;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.UnloadComponentsOperation_progress, 10);
            try
            {
                var repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
                // Without a client connection for the URL nothing can be unloaded, so this throws;
                // the exception carries the list of known repositories.
                if (repo == null)
                {
                    throw new UnknownRepositoryException(wrapper.RepositoryURL, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                // unload
                var fsClient = FilesystemClient.DefaultInstance;
                // The whole 10-unit progress budget goes to this call.
                fsClient.UnloadComponents(cfa, repo, wrapper.ItemId, componentItemIds, deleteContents, new SubProgressMonitor(monitor, 10));

                // Raised only after the unload returns normally; an exception skips it.
                FilesystemEventMediator.DefaultInstance.OnElementsLoadedUnloaded(this, cfa);
                 return true;
            }
            finally
            {
                // Runs on success, on failure and when the repository lookup throws, always before
                // the monitor is closed.
                FilesystemEventMediator.DefaultInstance.OnDoNotTrackWorkspace(this, wrapper.RepositoryURL, cfa, wrapper.ItemId);
                monitor.Done();
            }
        }
    }
}
