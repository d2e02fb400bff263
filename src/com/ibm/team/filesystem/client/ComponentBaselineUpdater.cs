/*
 * Refreshes one workspace's cached view. It fetches the workspace on a background operation with
 * hidden progress, then raises either a workspace-refreshed or a stream-refreshed event through
 * the SCM event mediator.
 */
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;

namespace com.ibm.team.filesystem.client
{
	public class ComponentBaselineUpdater
	{
        /// <remarks>
        /// Fetches the workspace in the background and raises a refresh event for it
        /// as a workspace or as a stream.
        /// </remarks>
        public static void UpdateBaselineInformation(string repositoryURL, string workspaceId)
		{
			ScmClient client = ScmClient.DefaultInstance;

			new OperationRunner<object, object>(new HiddenProgressViewer()).Run(delegate(object input, IProgressMonitor monitor) {
				// Progress totals 100 units: 10 are reported at the start, and 80 go to the
				// workspace fetch.
				monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.Update_Baseline_Message, 100);
				monitor.Worked(10);

				ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
				// Nothing is raised when no repository object comes back for the URL or when the
				// workspace is not found.
				if (repository != null)
				{
					var workspace = client.GetWorkspace(repository, workspaceId, new SubProgressMonitor(monitor, 80));
					if (workspace != null)
					{
						// A stream raises a stream event carrying only its item id, while an
						// ordinary workspace is wrapped as a working copy.
						if (!workspace.Workspace.Stream)
						{
							ScmEventMediator.DefaultInstance.OnWorkspaceRefreshed(new WorkspaceWorkingCopy(repository, workspace.Workspace));
						}
						else
						{
							ScmEventMediator.DefaultInstance.OnStreamRefreshed(repository, workspace.Workspace.ItemId);
						}
					}
				}

				return null;
			}, new object(), null);
		}
	}
}
