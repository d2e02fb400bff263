/*
 * Fills a build result editor with up to three rows: the build workspace, the build snapshot and
 * the post-build deliver target workspace. It starts when the builds mediator raises a
 * contribution request. Each row has its own non-blocking, non-cancellable operation runner. The
 * runner's work delegate stores what it fetches in a captured local, and its completion delegate
 * adds a view object to the editor only if that local was filled. Clicking a workspace row opens a
 * resource URI built from the repository URL and workspace id. Clicking the snapshot row fetches
 * the snapshot in a second runner, then opens it through the snapshot command handler.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.events;
using com.ibm.team.build.ui.editors.buildresult;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.utils;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.build.resources;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.handlers;
using System.Windows;
using System.Windows.Threading;
using System.Linq;

namespace com.ibm.team.scm.build.handlers
{
    /// <summary>
    /// Build contribution event handler
    /// </summary>
    class ScmBuildContributionEventHandler
    {
        #region Constructor..
        /// <summary>
        /// ScmBuildContributionEventHandler
        /// </summary>
        public ScmBuildContributionEventHandler()
        {
            // Each instance adds its own handler to the shared default mediator, so two instances
            // would each populate the editor for every request.
            BuildsEventMediator.DefaultInstance.RequestBuildContributionEvent +=
            new EventHandler<RequestBuildContributionEventArgs>(OnRequestBuildContributionEvent);
        }
        #endregion
        /// <summary>
        /// Populates the workspace, snapshot and post-build deliver target contributions in the result editor.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">It includes the eventargs of the event.</param>
        private void OnRequestBuildContributionEvent(object sender, RequestBuildContributionEventArgs e)
        {
            // The rows can only be added through the editor, so a request from any other sender is
            // ignored.
            IBuildResultEditor resultEditor = sender as IBuildResultEditor;
            if (resultEditor == null)
            {
                return;
            }

            BuildResultWrapper wrapper = e.Wrapper;
            // The three calls each start an independent non-blocking run, so the rows may appear
            // in the order their fetches finish rather than in call order.
            PopulateWorkspaceContribution(resultEditor, wrapper);
            PopulateSnapshotContribution(resultEditor, wrapper);
            PopulatePostBuildDeliverTargetContribution(resultEditor, wrapper);
        }

        /// <summary>
        /// PopulateWorkspaceContribution
        /// </summary>
        private void PopulateWorkspaceContribution(IBuildResultEditor editor, BuildResultWrapper wrapper)
        {
            // The work delegate writes this and the completion delegate reads it. If filtering
            // throws, it stays null and no row is added.
            List<BuildResultContributionWrapper> WorkspaceWrappers = null;
            OperationRunner<object, object> runner = new OperationRunner<object, object>(
                new VsStatusbarProgressViewer(editor.GetDispatcher(), ScmBuildResources.GetBuildWkspDetails))
            { IsBlocking = false, CanCancel = false };

            // Start the operation.
            runner.Run(
                delegate(object obj, IProgressMonitor monitor)
                {
                    try
                    {
                        // The begun monitor replaces the parameter, so the finally block calls
                        // Done on the monitor that was actually started.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmBuildResources.GetBuildWkspDetailsProgress, 10);
                        ITeamRepository teamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                        // Keeps only the contributions of the build workspace type from the
                        // result's contribution list.
                        WorkspaceWrappers = BuildClient.DefaultInstance.FilterBuildResultContributions(wrapper.BuildResultContributionWrappers, BuildResultContributionType.BUILD_WORKSPACE, new SubProgressMonitor(monitor, 20));
                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                }, null,
                delegate(object obj, object resultObj, bool isCanceled, Exception exception)
                {
                    // The completion delegate ignores the cancel flag and the exception and looks
                    // only at the captured list. Only the first match is shown, and an empty list
                    // or a null first entry adds no row.
                    if (WorkspaceWrappers != null && WorkspaceWrappers.Count > 0 && WorkspaceWrappers[0] != null)
                    {
                        BuildResultContributionWrapper part = WorkspaceWrappers[0];
                        // The contribution's item id becomes the workspace UUID in the URI opened
                        // on click, and its label is shown as the row value.
                        WorkspaceClickHandlerProvider wkspClkHandle = new WorkspaceClickHandlerProvider(wrapper.RepositoryURL, part.ItemId);
                        BuildContributionViewObject viewObj =
                            new BuildContributionViewObject(null, new ClickHandler(wkspClkHandle.WorkspaceClickHandler), BuildResultContributionType.BUILD_WORKSPACE, BuildContributionViewObjectStatus.NORMAL);
                        viewObj.Name = ScmBuildResources.WorkspaceContribName;
                        viewObj.Value = part.Label;
                        editor.AddBuildContributionViewObject(viewObj);
                    }
                }
            );
        }

        /// <summary>
        /// PopulateSnapshotContribution
        /// </summary>
        private void PopulateSnapshotContribution(IBuildResultEditor editor, BuildResultWrapper wrapper)
        {
            // Set by the work delegate and read on completion. It stays null if the lookup throws.
            BuildSnapshotWrapper SnapshotWrapper = null;
            OperationRunner<object, object> runner = new OperationRunner<object, object>(
                new VsStatusbarProgressViewer(editor.GetDispatcher(), ScmBuildResources.GetSnapshotDetails))
            { IsBlocking = false, CanCancel = false };

            // Get the snapshot for the build.            
            runner.Run(
                delegate(object obj, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, 
                                    ScmBuildResources.GetSnapshotDetailsInProgress, 10);
                        ITeamRepository teamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                        // Resolves the snapshot from the result's contributions, using the
                        // repository looked up from the result's URL.
                        SnapshotWrapper = BuildClient.DefaultInstance.GetBuildSnapshotWrapper(teamRepository,
                                        wrapper.BuildResultContributionWrappers,
                                        new SubProgressMonitor(monitor, 20));
                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                }, null,
                delegate(object obj, object resultObj, bool isCanceled, Exception exception)
                {
                    // If the lookup left this null, no snapshot row is added.
                    if (SnapshotWrapper != null)
                    {
                        // The snapshot's item id is kept for the fetch that runs when the row is
                        // clicked.
                        SnapshotClickHandlerProvider ssClkHandle = new SnapshotClickHandlerProvider(wrapper.RepositoryURL, SnapshotWrapper.ItemId);

                        BuildContributionViewObject viewObj =
                        new BuildContributionViewObject(null, new ClickHandler(ssClkHandle.SnapshotClickHandler), BuildResultContributionType.SNAPSHOT, BuildContributionViewObjectStatus.NORMAL);
                        viewObj.Name = ScmBuildResources.SnapshotContribName;
                        viewObj.Value = SnapshotWrapper.Label;
                        editor.AddBuildContributionViewObject(viewObj);
                    }
                });
        }

        /// <summary>
        /// PopulatePostBuildDeliverTargetContribution
        /// </summary>
        private void PopulatePostBuildDeliverTargetContribution(IBuildResultEditor editor, BuildResultWrapper wrapper)
        {
            // Filled only when a deliver target id was found and the workspace fetch returned.
            WorkspaceDTO deliverTargetWkspDTO = null;
            OperationRunner<object, object> runner = new OperationRunner<object, object>(
                new VsStatusbarProgressViewer(editor.GetDispatcher(), ScmBuildResources.GetDeliverTargetWkspDetails))
            { IsBlocking = false, CanCancel = false };

            // Start the operation.
            runner.Run(
                delegate(object obj, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, 
                                    ScmBuildResources.GetDeliverTargetWkspDetailsProgress, 10);
                        ITeamRepository teamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                        // An empty string means no target property was found. The workspace fetch
                        // is then skipped and no row is added.
                        string deliverTargetUUID = GetPostBuildDeliverTarget(wrapper.BuildResultProperties);
                        // Reports the property scan as progress before the 60 units given to the
                        // workspace fetch.
                        monitor.Worked(20);
                        if (!string.IsNullOrEmpty(deliverTargetUUID))
                        {
                            deliverTargetWkspDTO = ScmClient.DefaultInstance.GetWorkspace(teamRepository,
                                                        deliverTargetUUID,
                                                        new SubProgressMonitor(monitor, 60));
                        }
                        return null;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                }, null,
                delegate(object obj, object resultObj, bool isCanceled, Exception exception)
                {
                    if (deliverTargetWkspDTO != null)
                    {
                        // The item id of the fetched workspace goes into the click URI, and its
                        // name is shown as the row value.
                        WorkspaceClickHandlerProvider wkspClkHandle = new WorkspaceClickHandlerProvider(wrapper.RepositoryURL, deliverTargetWkspDTO.Workspace.ItemId);
                        BuildContributionViewObject viewObj =
                        new BuildContributionViewObject(null, new ClickHandler(wkspClkHandle.WorkspaceClickHandler), BuildResultContributionType.POST_BUILD_DELIVER_TARGET, BuildContributionViewObjectStatus.NORMAL);
                        viewObj.Name = ScmBuildResources.PostBuildDeliverTarget;
                        viewObj.Value = deliverTargetWkspDTO.Workspace.Name;
                        editor.AddBuildContributionViewObject(viewObj);
                    }
                });
        }

        /// <summary>
        /// Get post build deliver target UUID from Build Properties
        /// </summary>
        private static string GetPostBuildDeliverTarget(List<BuildPropertyData> properties)
        {
            // Matches by substring and returns the first match in list order. For example, names
            // [a, x.team.scm.deliver.targetUUID=U1, team.scm.deliver.targetUUID=U2] return U1.
            // When nothing matches, it returns an empty string.
            foreach (BuildPropertyData property in properties)
            {
                if (property.Name.Contains("team.scm.deliver.targetUUID"))
                {
                    return property.Value;
                }
            }
            return string.Empty;
        }

        #region WorkspaceClicked Implementation..
        /// <summary>
        /// WorkspaceClickHandlerProvider
        /// </summary>
        internal class WorkspaceClickHandlerProvider
        {
            /// <summary>
            /// Both values are captured when the row is built, and every later click reuses them.
            /// </summary>
            private string repoURL = string.Empty;
            private string workspaceUUID = string.Empty;

            public WorkspaceClickHandlerProvider(string repoURL, string workspaceUUID)
            {
                this.repoURL = repoURL;
                this.workspaceUUID = workspaceUUID;
            }

            public void WorkspaceClickHandler()
            {
                // A click does nothing when either value is null or empty.
                if (string.IsNullOrEmpty(repoURL) || string.IsNullOrEmpty(workspaceUUID))
                {
                    return;
                }
                // Dropping trailing slashes keeps a single separator, and the trimmed URL is
                // stored for later clicks. For example, repo "server/ccm//" with UUID "_w1" opens
                // "server/ccm/resource/" + the workspace service + "/_w1".
                repoURL = repoURL.TrimEnd('/');
                string uri = repoURL + "/resource/" + ScmServiceConstants.WORKSPACE_SERVICE + "/" + workspaceUUID;
                OpenArtifactUtil.OpenArtifact(null, uri);
            }
        }
        #endregion // WorkspaceClicked Implementation

        #region SnapshotClicked Implementation

        /// <summary>
        /// SnapshotClickHandlerProvider
        /// </summary>
        internal class SnapshotClickHandlerProvider
        {
            /// <summary>
            /// Captured when the snapshot row is built and reused on each click.
            /// </summary>
            private string repoURL = string.Empty;
            private string snapshotUUID = string.Empty;

            public SnapshotClickHandlerProvider(string repoURL, string snapshotUUID)
            {
                this.repoURL = repoURL;
                this.snapshotUUID = snapshotUUID;
            }

            public void SnapshotClickHandler()
            {
                // A click does nothing when either value is null or empty.
                if (string.IsNullOrEmpty(repoURL) || string.IsNullOrEmpty(snapshotUUID))
                {
                    return;
                }
                // The URL is stored without a trailing slash, so both the fetch and the wrappers
                // built on completion use the trimmed form.
                repoURL = repoURL.TrimEnd('/');
                GetSnapshot();
            }

            private void GetSnapshot()
            {
                // The viewer is bound to the dispatcher of the thread handling the click and shows
                // an empty label.
                VsStatusbarProgressViewer viewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, string.Empty);
                // Unlike the populate runners, CanCancel is left at the runner's default.
                // FetchSnapshotOperation does the work, and its return value reaches
                // FetchSnapshotCompleted as the result.
                new OperationRunner<object, object>(viewer)
                { IsBlocking = false }.Run(FetchSnapshotOperation, null, FetchSnapshotCompleted);
            }

            private object FetchSnapshotOperation(object arg, IProgressMonitor monitor)
            {
                // The task has 100 units: 10 are reported after loading starts and 80 go to the
                // snapshot fetch. Done in the finally block closes the monitor even if the fetch
                // throws.
                monitor = ProgressMonitorUtil.BeginWork(monitor, "", 100);
                try
                {
                    //Load the Repository
                    monitor.Worked(10);
                    ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoURL);

                    // The snapshot returned here arrives as the result argument of
                    // FetchSnapshotCompleted.
                    return ScmClient.DefaultInstance.GetSnapshot(repo, snapshotUUID,
                                        new SubProgressMonitor(monitor, 80));
                }
                finally
                {
                    monitor.Done();
                }
            }

            private void FetchSnapshotCompleted(object arg, object result, bool isCancelled, Exception error)
            {
                // A cancelled fetch opens nothing. A fetch that failed or returned null is also
                // dropped without any message.
                if (isCancelled)
                {
                    return;
                }
                if (error == null && result != null)
                {
                    TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoURL);
                    ScmSnapshot snapshot = result as ScmSnapshot;
                    // The snapshot's owner item id and name build a workspace wrapper with no
                    // further details. It is paired with the snapshot so the command handler can
                    // open it.
                    WorkspaceWrapper wkspWrapper =
                        new WorkspaceWrapper(repoURL, snapshot.Owner.ItemId,
                        snapshot.Name, null, null, false);

                    OpenSnapshotCommandHandler handle = new OpenSnapshotCommandHandler(
                                                            new SnapshotWrapper(
                                                                repoURL,
                                                                wkspWrapper,
                                                                snapshot),
                                                            null);
                    // The provider itself is passed as the source when the open command runs.
                    handle.ExecuteCommandExplicitly(this);
                }
            }
        }
        #endregion // SnapshotClicked Implementation..
    }
}
