/*
 * Builds the tree behind the wizard's stream picker: project areas of a connected repository at
 * the top, with streams and then components loaded on demand. Refresh creates one item per
 * connected project area and gives each a placeholder child, so the node can expand before its
 * streams are known. PopulateChildrenStreams and PopulateChildrenComponents are then called with a
 * project area or stream item and return the child items, reading the working copy stored in the
 * item's Handle. The fetch helpers report progress in 100-unit blocks, trace and rethrow any
 * exception, and the populate methods swallow only TeamRepositoryException, returning whatever was
 * built so far.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process;
using com.ibm.team.process.common;
using com.ibm.team.process.client;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;


namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    public class NewWorkspaceStreamDataProvider
    {
        /// <summary>
        /// Null when the provider is built without a repository; GetItems then returns the empty
        /// items list without refreshing.
        /// </summary>
        private ITeamRepository selectedRepository = null;

        /// <summary>
        /// Root collection of project area items; Refresh clears and refills this same instance, so
        /// holders of it see each refresh.
        /// </summary>
        private TreeItems items = null;

        /// <summary>
        /// Each call rebuilds the project areas from the server when a repository is set, with no
        /// progress monitor, and drops the flag telling whether any were found.
        /// </summary>
        public TreeItems GetItems()
        {
            if (selectedRepository != null)
            {
                bool connectedProjectAreas;
                this.Refresh(selectedRepository, out connectedProjectAreas, null);
            }
            return this.items;
        }

        private IProcessClient processClient = ProcessFactory.GetProcessClient();
        private ScmClient scmClient = ScmClient.DefaultInstance;

        internal static string NO_STREAMS = SCMUILibraryResources.NO_STREAMS;

        public NewWorkspaceStreamDataProvider()
        {
            this.items = new TreeItems();
            this.items.Clear();
        }

        public NewWorkspaceStreamDataProvider(ITeamRepository selectedRepository):this()
        {
            this.selectedRepository = selectedRepository;
        }

        /// <summary>
        /// Loads the connected project areas as tree items, each with a placeholder
        /// for its streams.
        /// </summary>
        /// <param name="selectedRepository"></param>
        /// <param name="monitor"></param>
        internal void Refresh(ITeamRepository selectedRepository, out bool connectedProjectAreas,
            IProgressMonitor monitor)
        {
            connectedProjectAreas = false;
            this.items.Clear();
            if (selectedRepository.State == TeamRepositoryState.CONNECTED)
            {
                List<ProjectAreaWorkingCopy> pas = GetProjectAreas(selectedRepository, monitor);

                if (pas.Count > 0)
                {
                    connectedProjectAreas = true;
                }
                foreach (ProjectAreaWorkingCopy pawc in pas)
                {
                    NewRepoWSTreeItem projectAreaItem = new NewRepoWSTreeItem(pawc.DTO.Name, NewRepoWSTreeItemType.PROJECTAREA, null, pawc);
                    // The placeholder stands in for the streams until PopulateChildrenStreams is
                    // called for this item.
                    projectAreaItem.Add(new UnresolvedChildrenPlaceholderItem(projectAreaItem));

                    TreeItem.InsertByName(this.items, projectAreaItem);
                }
            }
        }

        /// <summary>
        /// Returns the repository's connected project areas, or an empty list when the repository
        /// is not connected; the monitor is not used.
        /// </summary>
        private List<ProjectAreaWorkingCopy> GetProjectAreas(ITeamRepository selectedRepository, IProgressMonitor monitor)
        {
            if (selectedRepository.State == TeamRepositoryState.CONNECTED)
            {
                return processClient.GetConnectedProjectAreas(selectedRepository, true);
            }
            return new List<ProjectAreaWorkingCopy>();
        }

        /// <summary>
        /// Builds stream items without placeholders, so the streams show as leaves.
        /// </summary>
        internal List<TreeItem> PopulateChildrenStreams(NewRepoWSTreeItem projectAreaItem,
            IProgressMonitor monitor)
        {
            return PopulateChildrenStreams(projectAreaItem, false, monitor);
        }

        /// <summary>
        /// The item's Handle must hold a ProjectAreaWorkingCopy, as Refresh stores; with
        /// hasChildren each stream gets a placeholder so its components can be loaded later.
        /// </summary>
        internal List<TreeItem> PopulateChildrenStreams(NewRepoWSTreeItem projectAreaItem, bool hasChildren,
            IProgressMonitor monitor)
        {
            List<TreeItem> streams = new List<TreeItem>();
            try
            {
                List<StreamWorkingCopy> sws = FetchStreamsForProjectArea((ProjectAreaWorkingCopy)projectAreaItem.Handle, monitor);
                foreach (StreamWorkingCopy swc in sws)
                {
                    NewRepoWSTreeItem streamItem = new NewRepoWSTreeItem(swc.DisplayName, NewRepoWSTreeItemType.STREAM,
                        projectAreaItem, swc);
                    if (hasChildren)
                    {
                        streamItem.Add(new UnresolvedChildrenPlaceholderItem(streamItem));
                    }
                    TreeItem.InsertByName(streams, streamItem);
                }
            }
            catch (TeamRepositoryException tre)
            {
                RTCTrace.Msg(TraceLevel.Warning, tre.ToString());
            }
            return streams;
        }

        /// <summary>
        /// Collects the streams that belong to a project area, either directly or through one of
        /// its team areas. Progress is 10 units at the start, 20 for team areas, 20 for the
        /// registry streams, 40 for the filtering and 10 in the finally block, 100 in all.
        /// </summary>
        private List<StreamWorkingCopy> FetchStreamsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {

            List<StreamWorkingCopy> resultStreams = new List<StreamWorkingCopy>();

            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(SCMUILibraryResources.FETCHING_STREAMS_FOR_PROJECT_AREA, projectArea.DTO.Name), 100);
            try
            {
                monitor.Worked(10);
                resultStreams.Clear();

                List<TeamAreaWorkingCopy> rootTeamAreas = processClient.GetTeamAreasForProjectArea(projectArea, new SubProgressMonitor(monitor, 20), false);

                List<StreamWorkingCopy> streams = WorkspaceRegistry.DefaultInstance.GetStreamsInProjectArea(projectArea, new SubProgressMonitor(monitor, 20));

                if (streams != null && streams.Count > 0)
                {
                    SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 40);
                    subMonitor.BeginWork(string.Empty, streams.Count);
                    foreach (StreamWorkingCopy stream in streams)
                    {
                        // A stream with no team area is kept only when its project area has the
                        // same item id as the requested one, so streams of other project areas in
                        // the registry result are dropped.
                        if (stream.ParentTeamArea == null)
                        {
                            if (stream.ParentProjectArea.DTO.ItemId.Equals(projectArea.DTO.ItemId))
                            {
                                resultStreams.Add(stream);
                            }
                        }
                        else
                        {
                            // A stream owned by a team area is kept when that team area matches
                            // one returned for the project area; the break stops one stream being
                            // added twice.
                            foreach (TeamAreaWorkingCopy wc in rootTeamAreas)
                            {
                                if (stream.ParentTeamArea.ItemId.Equals(wc.ItemId))
                                {
                                    resultStreams.Add(stream);
                                    break;
                                }
                            }
                        }
                    }
                    subMonitor.Done();
                }
                return resultStreams;
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
                // The exception is traced and rethrown; the finally block still closes the
                // monitor.
                throw;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Builds component items from the stream alone, with no extra components.
        /// </summary>
        internal List<TreeItem> PopulateChildrenComponents(NewRepoWSTreeItem streamItem, IProgressMonitor monitor)
        {
            return PopulateChildrenComponents(streamItem, null, monitor);
        }

        /// <summary>
        /// The item's Handle must hold a StreamWorkingCopy; newComponents, when given, are added
        /// after the fetched ones, so a stream with 3 fetched and 2 new components yields 5 items.
        /// Component items get no placeholder and are leaves.
        /// </summary>
        internal List<TreeItem> PopulateChildrenComponents(NewRepoWSTreeItem streamItem, List<ComponentWorkingCopy> newComponents, IProgressMonitor monitor)
        {
            List<TreeItem> components = new List<TreeItem>();
            try
            {
                List<ComponentWorkingCopy> wcs = FetchComponentsForStream((StreamWorkingCopy)streamItem.Handle, monitor);
                if (newComponents != null)
                {
                    wcs.AddRange(newComponents);
                }

                foreach (ComponentWorkingCopy wc in wcs)
                {
                    NewRepoWSTreeItem componentItem = new NewRepoWSTreeItem(wc.DisplayName, NewRepoWSTreeItemType.COMPONENT,
                        streamItem, wc);
                    TreeItem.InsertByName(components, componentItem);
                }
            }
            catch (TeamRepositoryException tre)
            {
                RTCTrace.Msg(TraceLevel.Warning, tre.ToString());
            }
            return components;
        }


        /// <summary>
        /// Copies the registry's components for a stream into a new list, so the caller's AddRange
        /// extends this list and not the one the registry returned. Progress is 10, 20, 40 and 10
        /// units, 100 in all.
        /// </summary>
        private List<ComponentWorkingCopy> FetchComponentsForStream(StreamWorkingCopy stream, IProgressMonitor monitor)
        {
            List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();

            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(SCMUILibraryResources.FETCHING_COMPONENTS_FOR_STREAM, stream.DTO.Name), 100);
            try
            {
                monitor.Worked(10);
                components.Clear();

                List<ComponentWorkingCopy> compWorkingCopys = WorkspaceRegistry.DefaultInstance.GetComponentsForStream(stream, new SubProgressMonitor(monitor, 20));

                if (compWorkingCopys != null && compWorkingCopys.Count > 0)
                {
                    SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 40);
                    subMonitor.BeginWork(string.Empty, compWorkingCopys.Count);
                    foreach (ComponentWorkingCopy cwc in compWorkingCopys)
                    {
                        components.Add(cwc);
                    }
                    subMonitor.Done();
                }
                return components;
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
                throw;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

    }

}
