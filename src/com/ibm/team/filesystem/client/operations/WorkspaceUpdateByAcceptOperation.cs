/*
 * Builds one workspace-update request from four selections (whole workspaces, components,
 * baselines and change sets), runs it through the base update operation, and then raises
 * PendingChangesSynchronizer events for the affected workspaces. Run turns each workspace artifact
 * into an accept whose source is the workspace's incoming target, and each component, baseline or
 * change-set artifact into a detailed accept for one item id. The detailed accepts share one
 * array, filled in the order components, baselines, change sets. After a run that is not
 * cancelled, the synchronize methods read the stored Result and the artifact lists to choose which
 * events to raise. IdentifyComponentsWithGap works apart from Run: it maps gap DTOs back to the
 * distinct components of the selected change sets and flags the gap editor to open.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.ibm.team.foundation.common.util;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;

using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using restclient = com.ibm.team.filesystem.rest.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.changeset;


namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Apply Incoming Resource or ChangeSets Operation
    ///     Apply Workspace (WorkspaceArtifact)
    ///         Replace 
    ///         Replace with Snapshot 
    ///         Replace with latest from flow target 
    ///     Apply Component (ComponentArtifact)
    ///         Replace with Latest from flow Target
    ///         Replace with Snapshot
    ///     Apply ChangeSets (ComponentArtifact)
    ///         Apply ChangeSets
    /// </summary>
    public class WorkspaceUpdateByAcceptOperation : WorkspaceUpdateOperation
    {
        /// <summary>
        /// The four lists are kept as passed in. Run reads Count on each of them with no null
        /// check, so all four must be non-null before Run is called; an empty list simply
        /// contributes no entries.
        /// </summary>
        private readonly List<WorkspaceArtifact> workpaceArtifactList;
        private readonly List<ComponentArtifact> componentArtifactList;
        private readonly List<BaselineArtifact> baselineArtifactList;
        private readonly List<ChangeSetArtifact> changeSetArtifactList;
        
        /// <summary>
        /// Set once by the constructor and read in two places in Run: it is copied into each
        /// component's detailed accept and into the request's hierarchicalOperation. Baseline and
        /// change-set entries leave hierarchicalAccept at its default.
        /// </summary>
        private bool isHierarchicalComponentOp;

        /// <summary>
        /// Returns the stored list itself, so the caller and IdentifyComponentsWithGap see the same
        /// object that Run reads.
        /// </summary>
        public List<ChangeSetArtifact> SelectedChangeSetArtifacts
        {
            get
            {
                return changeSetArtifactList;
            }
        }

        public List<ComponentArtifact> SelectedComponentArtifacts
        {
            get
            {
                return componentArtifactList;
            }
        }

        /// <summary>
        /// Only IdentifyComponentsWithGap sets this to true, and nothing in this class sets it back
        /// to false.
        /// </summary>
        public bool ScheduleToOpenGapEditor { get; set; }

        /// <summary>
        /// Holds the distinct components chosen by IdentifyComponentsWithGap, compared by component
        /// id and workspace id.
        /// </summary>
        public List<ComponentArtifact> ComponentArtifactsForGapEditor { get; set; }


        /// <summary>
        /// Non-hierarchical form; it passes false for isHierarchical and keeps the lists in the
        /// same order.
        /// </summary>
        public WorkspaceUpdateByAcceptOperation(List<WorkspaceArtifact> workpaceArtifactList, List<ComponentArtifact> componentArtifactList, List<BaselineArtifact> baselineArtifactList, List<ChangeSetArtifact> changeSetArtifactList) 
            : this(false, workpaceArtifactList, componentArtifactList, baselineArtifactList, changeSetArtifactList)
        {
        }

        public WorkspaceUpdateByAcceptOperation(bool isHierarchical, List<WorkspaceArtifact> workpaceArtifactList, List<ComponentArtifact> componentArtifactList, List<BaselineArtifact> baselineArtifactList, List<ChangeSetArtifact> changeSetArtifactList)
        {
            this.isHierarchicalComponentOp = isHierarchical;
            
            this.workpaceArtifactList = workpaceArtifactList;
            this.componentArtifactList = componentArtifactList;
            this.baselineArtifactList = baselineArtifactList;
            this.changeSetArtifactList = changeSetArtifactList;

            // Since we are replacing the direction of the team to be consistent with how 
            // accepts will work, we must default that to incoming so that we don't see the
            // dilemma when we're doing these ops.
            base.SetDisconnectedComponentsDirection(true);
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // Ten units in all: 2 are reported once the parameters are built, and 8 go to the
            // sub-monitor given to the base run.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.WorkspaceUpdateByAcceptOperation_progress, 10);

            // Every loop below overwrites cfa, so it ends up holding the value from the last
            // artifact processed. For example, with one workspace artifact and one change-set
            // artifact it holds the change set's workspace cfa. It stays null when all four lists
            // are empty.
            string cfa = null;

            // Sized to the combined count. For example, 2 components, 1 baseline and 3 change sets
            // give 6 slots: j fills 0-1 with components, 2 with the baseline and 3-5 with the
            // change sets, so no slot is left null.
            ParmsWorkspaceAcceptDetailed[] parmsDetailed = new ParmsWorkspaceAcceptDetailed[componentArtifactList.Count + baselineArtifactList.Count + changeSetArtifactList.Count];
            ParmsWorkspaceAccept[] parmsWS = new ParmsWorkspaceAccept[workpaceArtifactList.Count];

            // i indexes parmsWS and j indexes parmsDetailed; each only ever goes up within its own
            // array.
            int i = 0;
            int j = 0;
            try
            {
                foreach (WorkspaceArtifact wa in workpaceArtifactList)
                {
                    ParmsWorkspaceAccept workspaceAccept = new ParmsWorkspaceAccept();

                    workspaceAccept.workspace = new ParmsWorkspace();
                    // The target is the context workspace itself, and the source is that
                    // workspace's incoming flow target.
                    workspaceAccept.workspace.repositoryUrl = wa.contextWorkspace.RepositoryUrl;
                    workspaceAccept.workspace.workspaceItemId = wa.contextWorkspace.WorkspaceItemId;

                    workspaceAccept.sourceWorkspace = new ParmsWorkspace();
                    workspaceAccept.sourceWorkspace.repositoryUrl = wa.contextWorkspace.TargetIncomingRepositoryUrl;
                    workspaceAccept.sourceWorkspace.workspaceItemId = wa.contextWorkspace.TargetIncomingWorkspaceItemId;

                    parmsWS[i++] = workspaceAccept;
                    cfa = wa.cfa;
                }

                foreach (ComponentArtifact ca in componentArtifactList)
                {
                    ParmsWorkspaceAcceptDetailed workspaceAcceptDetailed = new ParmsWorkspaceAcceptDetailed();

                    workspaceAcceptDetailed.workspace = new ParmsWorkspace();
                    workspaceAcceptDetailed.workspace.repositoryUrl = ca.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    workspaceAcceptDetailed.workspace.workspaceItemId = ca.workspaceArtifact.contextWorkspace.WorkspaceItemId;

                    workspaceAcceptDetailed.sourceWorkspace = new ParmsWorkspace();
                    // The source comes from the component's own incoming target, not the
                    // workspace's, so two components of one workspace can accept from different
                    // sources.
                    workspaceAcceptDetailed.sourceWorkspace.repositoryUrl = ca.component.TargetIncomingRepositoryUrl;
                    workspaceAcceptDetailed.sourceWorkspace.workspaceItemId = ca.component.TargetIncomingWorkspaceItemId;

                    // Each artifact becomes its own one-element entry. Three components of the
                    // same workspace give three detailed accepts, not one entry holding three ids.
                    workspaceAcceptDetailed.componentItemIds = new String[] { ca.component.ComponentItemId };
                    workspaceAcceptDetailed.hierarchicalAccept = isHierarchicalComponentOp;

                    parmsDetailed[j++] = workspaceAcceptDetailed;
                    cfa = ca.workspaceArtifact.cfa;
                }

                foreach(BaselineArtifact ba in baselineArtifactList)
                {
                    ParmsWorkspaceAcceptDetailed workspaceAcceptDetailed = new ParmsWorkspaceAcceptDetailed();

                    workspaceAcceptDetailed.workspace = new ParmsWorkspace();
                    workspaceAcceptDetailed.workspace.repositoryUrl = ba.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    workspaceAcceptDetailed.workspace.workspaceItemId = ba.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;

                    workspaceAcceptDetailed.sourceWorkspace = new ParmsWorkspace();
                    workspaceAcceptDetailed.sourceWorkspace.repositoryUrl = ba.componentArtifact.component.TargetIncomingRepositoryUrl;
                    workspaceAcceptDetailed.sourceWorkspace.workspaceItemId = ba.componentArtifact.component.TargetIncomingWorkspaceItemId;

                    // Only baselineItemIds is set here, so the entry names a baseline rather than
                    // a component or change set.
                    workspaceAcceptDetailed.baselineItemIds = new String[] { ba.baseline.BaselineItemId };

                    parmsDetailed[j++] = workspaceAcceptDetailed;
                    cfa = ba.componentArtifact.workspaceArtifact.cfa;
                }

                foreach (ChangeSetArtifact csa in changeSetArtifactList)
                {
                    ParmsWorkspaceAcceptDetailed workspaceAcceptDetailed = new ParmsWorkspaceAcceptDetailed();

                    workspaceAcceptDetailed.workspace = new ParmsWorkspace();
                    workspaceAcceptDetailed.workspace.repositoryUrl = csa.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    workspaceAcceptDetailed.workspace.workspaceItemId = csa.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;

                    workspaceAcceptDetailed.sourceWorkspace = new ParmsWorkspace();
                    workspaceAcceptDetailed.sourceWorkspace.repositoryUrl = csa.componentArtifact.component.TargetIncomingRepositoryUrl;
                    workspaceAcceptDetailed.sourceWorkspace.workspaceItemId = csa.componentArtifact.component.TargetIncomingWorkspaceItemId;

                    // Only changeSetItemIds is set, and the target and source are taken from the
                    // owning component artifact.
                    workspaceAcceptDetailed.changeSetItemIds = new String[] { csa.changeSet.ChangeSetItemId };

                    parmsDetailed[j++] = workspaceAcceptDetailed;
                    cfa = csa.componentArtifact.workspaceArtifact.cfa;
                }
                ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();

                parms.workspaceAccept = parmsWS;
                parms.workspaceAcceptDetailed = parmsDetailed;
                // SynchronizeComponents later checks this handler's componentFlowDirection against
                // "continue" to decide whether to handle flow additions and deletions.
                parms.workspaceUpdateDilemmaHandler = base.WorkspaceUpdateDilemmaHandler;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.evaluateRequestOnly = base.EvaluateRequestOnly;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.hierarchicalOperation = isHierarchicalComponentOp;

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                // The result must be stored on base.Result before synchronizing, because
                // SynchronizeComponents reads Result.ComponentFlowAdditions and
                // Result.ComponentFlowDeletions.
                base.Result = base.Run(parms, new SubProgressMonitor(monitor, 8));
                if (!base.Result.Cancelled)
                {
                    SynchronizeWithTeamArtifacts(cfa, parms);
                }
                // Returns false only for a cancelled result. The finally block calls monitor.Done
                // whether the code returns normally or throws.
                return !base.Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Components are handled first, and their refreshed list removes duplicates only inside
        /// that step. The workspace and baseline steps do not consult it, so one workspace can
        /// receive several refresh events.
        /// </summary>
        private void SynchronizeWithTeamArtifacts(String cfa, ParmsWorkspaceUpdate parms)
        {
            SynchronizeComponents(parms);
            SynchronizeWorkspaces(cfa);
            SynchronizeBaselines();

        }

        /// <summary>
        /// Raises one refresh per baseline artifact with no de-duplication, so two baselines in the
        /// same workspace give two events for it.
        /// </summary>
        private void SynchronizeBaselines()
        {
            if (baselineArtifactList != null && baselineArtifactList.Count() != 0)
            {
                foreach (BaselineArtifact ba in baselineArtifactList)
                {
                    PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(ba.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl, ba.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId);
                }

            }
        }


        /// <summary>
        /// Reads the sync data captured before the run. It raises one refresh per component that
        /// listed incoming baselines. For example, a workspace with three components, two of which
        /// have incoming baselines, gets two refresh events.
        /// </summary>
        private void SynchronizeWorkspaces(String cfa)
        {
            if(workpaceArtifactList != null && workpaceArtifactList.Count != 0)
            {
                foreach (WorkspaceArtifact wa in workpaceArtifactList)
                {
                    restclient.sync.WorkspaceSyncDTO workspace = wa.contextWorkspace;
                    if(workspace != null)
                    { 
                        restclient.sync.ComponentSyncDTO[] components = workspace.Components;
                        if(components != null && components.Length != 0)
                        {
                            foreach(restclient.sync.ComponentSyncDTO component in components)
                            {
                                var cssList = component.IncomingBaselines;
                                if(cssList != null && cssList.Length != 0)
                                {
                                    PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(wa.contextWorkspace.RepositoryUrl, wa.contextWorkspace.WorkspaceItemId);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void SynchronizeComponents(ParmsWorkspaceUpdate parms)
        {
            // Holds the workspace item ids already refreshed, so the flow-addition step and the
            // component step together raise at most one refresh per workspace.
            List<String> refreshed = new List<String>();

            // Any flow targets added?
            if (Result.ComponentFlowAdditions != null && Result.ComponentFlowAdditions.Length > 0 && parms.workspaceUpdateDilemmaHandler != null && "continue".Equals(parms.workspaceUpdateDilemmaHandler.componentFlowDirection))
            {
                // This step runs only when the result reports flow additions and the dilemma
                // handler's componentFlowDirection is "continue". Only connections whose context
                // is a workspace are refreshed.
                foreach (ConfigurationDescriptorDTO cdd in Result.ComponentFlowAdditions)
                {
                    if (cdd.Connection.IsWorkspaceContext && !Contains(refreshed, cdd.Connection.ContextItemId))
                    {
                        PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(cdd.Connection.RepositoryURL, cdd.Connection.ContextItemId);
                        refreshed.Add(cdd.Connection.ContextItemId);
                    }
                }
            }

            if (componentArtifactList != null && componentArtifactList.Count != 0)
            {
                foreach (ComponentArtifact ca in componentArtifactList)
                {
                    // A component is skipped if its workspace was already refreshed, and it
                    // triggers a refresh only if its sync data listed incoming baselines.
                    if (!Contains(refreshed, ca.workspaceArtifact.contextWorkspace.WorkspaceItemId))
                    {
                        if (ca.component.IncomingBaselines != null && ca.component.IncomingBaselines.Length != 0)
                        {
                            PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(ca.workspaceArtifact.contextWorkspace.RepositoryUrl, ca.workspaceArtifact.contextWorkspace.WorkspaceItemId);
                            refreshed.Add(ca.workspaceArtifact.contextWorkspace.WorkspaceItemId);
                        }
                    }
                } 
            }

            // Any flow targets deleted?
            if (Result.ComponentFlowDeletions != null && Result.ComponentFlowDeletions.Length > 0 && parms.workspaceUpdateDilemmaHandler != null && "continue".Equals(parms.workspaceUpdateDilemmaHandler.componentFlowDirection))
            {
                // Each deleted flow in a workspace context raises a component-deleted event with
                // its component id. There is no de-duplication here.
                foreach (ConfigurationDescriptorDTO cdd in Result.ComponentFlowDeletions)
                {
                    if (cdd.Connection.IsWorkspaceContext)
                    {
                        PendingChangesSynchronizer.RaiseComponentDeletedEvent(cdd.Connection.RepositoryURL, cdd.Connection.ContextItemId, cdd.ComponentItemId);
                    }
                }
            }

        }


        /// <summary>
        /// If the selection is null, it returns at once and leaves the flag unset. Otherwise
        /// gapDtos must be non-null, since the loop below enumerates it. Components are collected
        /// in the order their change sets appear in the gap DTOs.
        /// </summary>
        public void IdentifyComponentsWithGap(GapChangeSetsDTO[] gapDtos)
        {
            if (SelectedChangeSetArtifacts == null)
            {
                return;
            }

            // When two selected artifacts share a change-set id, only the first one is kept.
            Dictionary<string, ChangeSetArtifact> map = new Dictionary<string, ChangeSetArtifact>(SelectedChangeSetArtifacts.Count);
            foreach (ChangeSetArtifact ca in SelectedChangeSetArtifacts)
            {
                if (!map.ContainsKey(ca.changeSet.ChangeSetItemId))
                {
                    map.Add(ca.changeSet.ChangeSetItemId, ca);
                }
            }

            List<ChangeSetArtifact> list = new List<ChangeSetArtifact>();
            // Gap ids that are not among the selected change sets are ignored. A change set listed
            // in two DTOs is added to list twice, but the component step below removes that
            // duplicate.
            foreach (GapChangeSetsDTO dto in gapDtos)
            {
                foreach (String changeSetItemId in dto.ChangeSetItemIds)
                {
                    if (map.ContainsKey(changeSetItemId))
                    {
                        list.Add(map[changeSetItemId]);
                    }
                }
            }

            List<ComponentArtifact> compList = new List<ComponentArtifact>();
            foreach (ChangeSetArtifact csArtifact in list)
            {
                ComponentArtifact cArtifact = csArtifact.componentArtifact;
                // Uses the static overload, which compares component and workspace item ids rather
                // than object references.
                if (!Contains(compList, cArtifact))
                {
                    compList.Add(cArtifact);
                }
            }

            // Set to true even when no gap id matched a selected change set and compList is empty.
            ScheduleToOpenGapEditor = true;
            this.ComponentArtifactsForGapEditor = compList;
        }

        /// <summary>
        /// A linear search using String.Equals. It returns false when either the list or the string
        /// is null.
        /// </summary>
        private bool Contains(List<String> list, String str)
        {
            if (list == null || str == null)
            {
                return false;
            }
            foreach (String s in list)
            {
                if (str.Equals(s))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Two artifacts match only when both the component id and the context workspace id are
        /// equal, so the same component in two workspaces counts twice. An empty list returns
        /// false.
        /// </summary>
        private static bool Contains(List<ComponentArtifact> componentArtifacts, ComponentArtifact component) 
        {
            if (componentArtifacts.Count == 0)
            {
                return false;
            }

            foreach (ComponentArtifact ca in componentArtifacts)
            {
                if (ca.component.ComponentItemId.Equals(component.component.ComponentItemId) &&
                     ca.workspaceArtifact.contextWorkspace.WorkspaceItemId.Equals(component.workspaceArtifact.contextWorkspace.WorkspaceItemId))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
