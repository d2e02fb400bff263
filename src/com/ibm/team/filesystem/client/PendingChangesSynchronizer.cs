/*
 * Static helpers that turn server-side changes into client events: a sync view refresh followed by
 * a deferred sync view event, a workspace or stream refresh event, and a component-deleted event.
 * Each one builds an OperationRunner with a HiddenProgressViewer. The workspace and component
 * helpers look up the repository by URL and the workspace by id inside the runner's delegate, then
 * raise their event on ScmEventMediator.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace com.ibm.team.filesystem.client
{
    public class PendingChangesSynchronizer
    {
        public static void RaiseSyncCacheEvent()
        {
            SyncCache syncCache = SyncCache.Instance;
            OperationRunner<object, Object> operationRunner = new OperationRunner<object, object>(new HiddenProgressViewer());
            // Does nothing when there is no SyncCache or when it holds a null or empty copy file
            // area.
            if (syncCache != null && !string.IsNullOrEmpty(syncCache.GetCopyFileArea()))
            {
                try
                {
                    // The refresh is called directly on the calling thread with a null monitor;
                    // only RaiseSyncViewEvent is handed to the runner, with a 1000 delay argument.
                    FilesystemClient.DefaultInstance.GetRefreshSyncView(syncCache.GetCopyFileArea(), null);
                    operationRunner.Schedule(1000, delegate(object input, IProgressMonitor monitor)
                    {
                        syncCache.RaiseSyncViewEvent();
                        return null;
                    }, new object(), null);
                }
                catch (Exception e)
                {
                    // Catches only exceptions from the refresh call or the scheduling; an
                    // exception inside the scheduled delegate happens later, outside this try.
                    RTCTrace.Msg(TraceLevel.Warning, "PendingChangesSynchronizer: Error refreshing sync view " + e.ToString());
                }
            }
        }


        public static void RaiseWorkspaceRefreshEvent(string repositoryURL, string workspaceId)
        {
            var scmClient = ScmClient.DefaultInstance;
            OperationRunner<object, Object> operationRunner = new OperationRunner<object, object>(new HiddenProgressViewer());
            operationRunner.Run(delegate(object input, IProgressMonitor monitor)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.Refreshing_Workspace_Message, 100);
                var repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                // A repository URL or workspace id that resolves to nothing raises no event and no
                // error; the delegate just returns null.
                if (repository != null)
                {
                    var workspace = scmClient.GetWorkspace(repository, workspaceId, monitor);
                    if (workspace != null)
                    {
                        // Streams are reported through OnStreamRefreshed with their item id; other
                        // workspaces are wrapped in a WorkspaceWorkingCopy for
                        // OnWorkspaceRefreshed.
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

        public static void RaiseComponentDeletedEvent(string repositoryURL, string workspaceId, String componentId)
        {
            var scmClient = ScmClient.DefaultInstance;
            OperationRunner<object, Object> operationRunner = new OperationRunner<object, object>(new HiddenProgressViewer());
            operationRunner.Run(delegate(object input, IProgressMonitor monitor)
            {
                var repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                if (repository != null)
                {
                    var workspace = scmClient.GetWorkspace(repository, workspaceId, monitor);
                    // The single deleted component is passed as a one-element list.
                    List<String> componentList = new List<string>();
                    componentList.Add(componentId);
                    ScmEventMediator.DefaultInstance.OnComponentDeleted(repository, workspace.Workspace, componentList);
                }
                return null;
            }, new object(), null);
        }
    }
}
