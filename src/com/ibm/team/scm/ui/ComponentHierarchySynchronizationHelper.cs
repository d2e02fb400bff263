/*
 * Listens for sync view events and keeps the cached component hierarchy trees of local workspaces
 * in step with what the server reports. Each event cancels any background run still going, then
 * starts a new one on a hidden progress viewer. The run walks each workspace in the event data and
 * compares the server's flow target hierarchies with the cached component tree, matching
 * components by item id at every level. When the trees differ, it raises a refresh for the
 * workspace and then for its incoming target. The target is first looked up among the cached
 * streams and then among the workspaces. The handler stays attached until UnregisterEvents is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// This class listens for sync views from the Eclipse plugin shared library.  If there are any incoming changesets with subcomponent hierarchy,
    /// this class will refresh the component/stream paths view.
    /// </summary>
    internal class ComponentHierarchySynchronizationHelper
    {
        /// <summary>
        /// One runner is shared by all events, so a new event can cancel the run still working on
        /// an older event.
        /// </summary>
        private OperationRunner<SyncViewDTO, object> runner;
        private readonly WorkspaceRegistry registry = WorkspaceRegistry.DefaultInstance;

        public ComponentHierarchySynchronizationHelper()
        {
            HiddenProgressViewer hiddenProgressViewer = new HiddenProgressViewer();
            runner = new OperationRunner<SyncViewDTO, object>(hiddenProgressViewer);
            // The handler is live as soon as the object is constructed.
            RegisterEvents();
        }

        private void RegisterEvents()
        {
            SyncEventsMediator.DefaultInstance.SyncViewEvent += SynchronizeHierarchyWithSyncDto;
        }

        /// <summary>
        /// Until this runs, the mediator keeps a reference to this object and keeps calling the
        /// handler.
        /// </summary>
        public void UnregisterEvents()
        {
            SyncEventsMediator.DefaultInstance.SyncViewEvent -= SynchronizeHierarchyWithSyncDto;
        }

        /// <summary>
        /// Synchronizes the Hierarchies within the current component/stream tree in this process with the state on
        /// the server.  If the current tree no longer reflects the server's state, we simply refresh the subtree
        /// rooted in the stream.
        /// </summary>
        /// <param name="sender">SyncEventsMediator</param>
        /// <param name="e">SyncViewEventArgs containing the new state to apply</param>
        public void SynchronizeHierarchyWithSyncDto(object sender, SyncEventsMediator.SyncViewEventArgs e)
        {
            SyncViewDTO syncViewDto = e.SyncViewDTO;
            // A null DTO is ignored and leaves any running operation untouched.
            if (syncViewDto == null)
            {
                return;
            }
            // Cancelling first stops a run on older, stale sync data from raising refreshes after
            // the newer data arrives.
            if (runner.CanCancel)
            {
                runner.Cancel();
            }

            // The completion callback is empty, so cancellation, errors and the null result are
            // all dropped.
            runner.Run(RunSyncOperation, syncViewDto, (dto, result, isCancelled, error) => { });
        }

        private object RunSyncOperation(SyncViewDTO syncViewDto, IProgressMonitor monitor)
        {
            monitor.BeginWork(SCMUILibraryResources.FetchingComponents, 100);
            try
            {
                if (syncViewDto.Workspaces != null && syncViewDto.Workspaces.Length > 0)
                {
                    // The 100 units are split evenly with integer division; for example, 3
                    // workspaces get 33 each, and each refresh below receives half of that, 16.
                    int workspaceWork = 100 / syncViewDto.Workspaces.Length;
                    foreach (WorkspaceSyncDTO workspace in syncViewDto.Workspaces)
                    {
                        // Checking for cancellation before each workspace lets a newer event stop
                        // this loop between workspaces.
                        ProgressMonitorUtil.CheckCancel(monitor);

                        ITeamRepository workspaceRepo =
                            TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspace.RepositoryUrl);
                        // Workspaces whose repository URL the client does not know are skipped.
                        if (workspaceRepo != null)
                        {
                            WorkspaceWorkingCopy wsWc = registry.GetWorkspace(workspaceRepo.ConnectionInfo.RepositoryURI, workspace.WorkspaceItemId);
                            if (wsWc != null)
                            {
                                // Only the cached hierarchy is compared; a null result skips the
                                // workspace, because there is no tree to compare.
                                List<IHierarchicalComponentWorkingCopy> subcomponents = registry.GetHierarchicalComponentsForWorkspaceFromCache(wsWc);
                                if (subcomponents != null)
                                {
                                    bool unchanged = CheckIfComponentTreeIsUnchanged(workspace.FlowTargetHierarchies, subcomponents);
                                    if (!unchanged)
                                    {
                                        // The workspace's own refresh is raised before the refresh
                                        // of its incoming target.
                                        ScmEventMediator.DefaultInstance.OnRefreshComponentsForWorkspace(this, wsWc);
                                        RefreshTarget(workspace, new SubProgressMonitor(monitor, workspaceWork / 2));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }

            return null;
        }

        private void RefreshTarget(WorkspaceSyncDTO workspace, IProgressMonitor monitor)
        {
            // The 10 units are only started and then finished; Done runs even when no target is
            // refreshed.
            monitor.BeginWork(SCMUILibraryResources.FetchingComponents, 10);
            try
            {
                // A refresh needs both the target URL and the target item id; if either is
                // missing, nothing is refreshed.
                if (workspace.TargetIncomingRepositoryUrl != null &&
                    workspace.TargetIncomingWorkspaceItemId != null)
                {
                    string targetStreamId = workspace.TargetIncomingWorkspaceItemId;
                    ITeamRepository repo =
                        TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspace.TargetIncomingRepositoryUrl);
                    if (repo != null)
                    {
                        StreamWorkingCopy streamForTargetItem = null;
                        List<StreamWorkingCopy> cachedStreams = registry.GetCachedStreamsInRepository(repo);

                        // This is a linear scan of the repository's cached streams, and the first
                        // stream whose item id matches wins.
                        foreach (StreamWorkingCopy stream in cachedStreams)
                        {
                            if (targetStreamId.Equals(stream.DTO.ItemId))
                            {
                                streamForTargetItem = stream;
                                break;
                            }
                        }
                        // If no cached stream matches, the target id is tried as a workspace. If
                        // that is not cached either, no refresh is raised.
                        if (streamForTargetItem != null)
                        {
                            ScmEventMediator.DefaultInstance.OnRefreshComponentsForStream(this, streamForTargetItem);
                        }
                        else
                        {
                            WorkspaceWorkingCopy targetWorkspace =
                                registry.GetWorkspace(repo.ConnectionInfo.RepositoryURI, targetStreamId);
                            if (targetWorkspace != null)
                            {
                                ScmEventMediator.DefaultInstance.OnRefreshComponentsForWorkspace(this, targetWorkspace);
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns true when the server hierarchy matches the cached tree. Example: server [A{B}]
        /// against cache [A with child B] gives equal counts, A is found, and the check recurses on
        /// B's null server list against B's children, which is true when B has no sub items.
        /// </summary>
        private bool CheckIfComponentTreeIsUnchanged(ComponentHierarchyDTO[] hierarchyDtos, List<IHierarchicalComponentWorkingCopy> subcomponents)
        {
            // An empty or null server list counts as unchanged only if no cached component has sub
            // items.
            if (hierarchyDtos == null || hierarchyDtos.Length == 0)
            {
                // Return false if the new version contains no hierarchies, but the old one did
                return NoComponentContainsHierarchy(subcomponents);
            }
            // A mismatch in count at any level marks the tree changed without comparing ids.
            if (subcomponents == null || hierarchyDtos.Length != subcomponents.Count)
            {
                return false;
            }
            // Every server id at this level must be present before any recursion happens, so a
            // missing id returns false without descending.
            foreach (ComponentHierarchyDTO hierarchyDto in hierarchyDtos)
            {
                IHierarchicalComponentWorkingCopy foundSubcomponent = FindSubcomponent(hierarchyDto, subcomponents);
                if (foundSubcomponent == null)
                {
                    return false;
                }
            }
            foreach (ComponentHierarchyDTO hierarchyDto in hierarchyDtos)
            {
                // This lookup cannot be null here, because the first loop already returned false
                // for any missing id.
                IHierarchicalComponentWorkingCopy foundSubcomponent = FindSubcomponent(hierarchyDto, subcomponents);
                //The next line uses a .NET 3.5 specific LINQ generic filter that casts everything in the list that matches the cast otherwise it returns null
                List<IHierarchicalComponentWorkingCopy> foundChildren =
                    (from s in foundSubcomponent.SubItems select (s as IHierarchicalComponentWorkingCopy)).ToList();
                
                //end of LINQ generic filter that casts everything in the list that matches the cast otherwise it returns null
                if (!CheckIfComponentTreeIsUnchanged(hierarchyDto.Subcomponents, foundChildren))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A linear search by item id. It returns the first match, or null when the list is null,
        /// empty or has no match.
        /// </summary>
        private IHierarchicalComponentWorkingCopy FindSubcomponent(ComponentHierarchyDTO hierarchyDto, List<IHierarchicalComponentWorkingCopy> subcomponents)
        {
            if (subcomponents != null && subcomponents.Count > 0)
            {
                foreach (IHierarchicalComponentWorkingCopy subcomponent in subcomponents)
                {
                    if (subcomponent.ItemId.Equals(hierarchyDto.ComponentItemId))
                    {
                        return subcomponent;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only concrete HierarchicalComponentWorkingCopy instances whose HasSubItems is true count
        /// as holding a hierarchy. Other implementations, a null list and an empty list all yield
        /// true.
        /// </summary>
        private bool NoComponentContainsHierarchy(List<IHierarchicalComponentWorkingCopy> components)
        {
            if (components != null && components.Count > 0)
            {
                foreach (IHierarchicalComponentWorkingCopy component in components)
                {
                    if (component is HierarchicalComponentWorkingCopy && (component as HierarchicalComponentWorkingCopy).HasSubItems == true)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
