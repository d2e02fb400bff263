/*
 * Reactivates tracked workspaces when a sandbox logs in to a repository. The lazily created
 * singleton subscribes OnSandboxLoggedIn to the filesystem mediator's SandboxLoggedIn event in its
 * constructor, so nothing happens until DefaultInstance has been read once. On each login the
 * handler looks up the workspaces tracked for that sandbox and repository URI, then activates each
 * one through the filesystem client inside an operation run with a hidden progress viewer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.client
{
    public class WorkspaceTracker
    {
        private static object lockInstance = new object();
        private static WorkspaceTracker instance = null;
        private WorkspaceTracker()
        {
            // Register for sandbox login events
            FilesystemEventMediator.DefaultInstance.SandboxLoggedIn += new EventHandler<SandboxLoginEventArgs>(OnSandboxLoggedIn);
        }

        /// <summary>
        /// Creation and the return both happen under the lock, so concurrent first reads share one
        /// tracker and subscribe only once.
        /// </summary>
        public static WorkspaceTracker DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new WorkspaceTracker();
                    }
                    return instance;
                }
            }
        }

        #region event handlers

        //This event will be fired after a repository is logged in.
        //It activates all of the workspaces that are tracked for that sandbox & repository pair.
        private void OnSandboxLoggedIn(object sender, SandboxLoginEventArgs e)
        {
            // Fetched before the operation is run and captured by the delegate below.
            List<TrackedWorkspaceData> workspaces = SandboxHistoryManager.DefaultInstance.GetTrackedRepositoryWorkspacesForSandbox(e.sandbox, e.repository.ConnectionInfo.RepositoryURI);

            new OperationRunner<object, object>(new HiddenProgressViewer()).Run(delegate(object inuput, IProgressMonitor monitor)
            {
                if (workspaces.Count > 0)
                {
                    // One unit per workspace; for example, three workspaces give a total of three,
                    // and each activation below gets a sub-monitor worth one.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, workspaces.Count);
                    try
                    {
                        foreach (TrackedWorkspaceData tw in workspaces)
                        {
                            // activate those workspace in the file system
                            try
                            {
                                FilesystemClient.DefaultInstance.Activate(e.sandbox, e.repository, tw.WorkspaceId, new SubProgressMonitor(monitor, 1));
                            }
                            catch (Exception ex)
                            {
                                // A failed activation is only logged as a warning, so the
                                // remaining workspaces are still tried.
                                RTCTrace.Msg(TraceLevel.Warning, string.Format("Could not activate workspace {0} in repository {1} for sandbox {2}: {3}", tw.WorkspaceId, tw.RepositoryURI, tw.Sandbox, ex));
                            }
                        }
                    }
                    finally
                    {
                        // Runs even if the loop throws, so the monitor is closed; with an empty
                        // list, both BeginWork and Done are skipped.
                        monitor.Done();
                    }
                }
                return null;
            }, new object(), null);
        }

        #endregion
    }
}
