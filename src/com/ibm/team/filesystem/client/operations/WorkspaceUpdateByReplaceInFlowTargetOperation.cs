/*
 * Builds one workspace-update request that pushes the state of the selected workspaces and
 * components onto their outgoing flow targets. It sends the request through the base
 * WorkspaceUpdateOperation.Run and, unless the run was cancelled, raises a refresh event for every
 * flow target named in the request. Run first sizes an array from both wrapper lists, fills it
 * with workspace entries and then component entries, and trims it to the entries actually built.
 * The refresh step reads the targets back from that same request object, so it sees exactly what
 * was sent.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.common.util;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;

using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using restclient = com.ibm.team.filesystem.rest.client;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.rest.client.core;


namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Apply Incoming Resource or ChangeSets Operation
    ///     Apply Workspace (WorkspaceArtifact)
    ///         Replace 
    /// </summary>
    public class WorkspaceUpdateByReplaceInFlowTargetOperation : WorkspaceUpdateOperation
    {
        /// <summary>
        /// Either list may be null or empty, and Run counts both as no entries. They are the
        /// caller's own list instances, stored by reference.
        /// </summary>
        private readonly List<WorkspaceWrapper> workspaceWrappers;
        private readonly List<ComponentWrapper> componentWrappers;

        public WorkspaceUpdateByReplaceInFlowTargetOperation(List<WorkspaceWrapper> workspaceWrappers, List<ComponentWrapper> componentWrappers)
        {
            this.workspaceWrappers = workspaceWrappers;
            this.componentWrappers = componentWrappers;
        }


        /// <summary>
        /// Replaces each flow target with the selected workspace or component, pushing local state
        /// outward. Returns false at once, without calling the server, when nothing is selected.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {

            // The try opens before BeginWork, so the finally's monitor.Done also runs on the early
            // return below when nothing is selected.
            try
            {
                // Ten work units: 2 for building the request, 8 handed to the base run.
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OperationIsInProgress, 10);
                SyncCache.Instance.GetCopyFileArea();
                // This is an upper bound: it counts every wrapper, including ones skipped below
                // for lacking a sync DTO. For example, 2 workspace wrappers and 3 component
                // wrappers give 5 slots; if one component has no parent sync DTO, only 4 are
                // filled.
                int parmsLen = 0;
                if (workspaceWrappers != null && workspaceWrappers.Count > 0)
                {
                    parmsLen += workspaceWrappers.Count;
                }
                if (componentWrappers != null && componentWrappers.Count > 0)
                {
                    parmsLen += componentWrappers.Count;
                }

                // Nothing is selected; no request is built or sent.
                if (parmsLen == 0)
                {
                    return false;
                }

                ParmsWorkspaceReplaceWithWorkspace[] parmsList = new ParmsWorkspaceReplaceWithWorkspace[parmsLen];
                int i = 0;

                ParmsWorkspaceUpdate parms = new ParmsWorkspaceUpdate();

                // The dilemma handlers and the evaluate-only flag come from the base operation's
                // settings and the shared dilemma instructions, not from the wrappers.
                parms.workspaceUpdateDilemmaHandler = base.WorkspaceUpdateDilemmaHandler;


                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.evaluateRequestOnly = base.EvaluateRequestOnly;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                
                // Workspace entries are written first, in list order, and component entries follow
                // through the same index i.
                if (workspaceWrappers != null && workspaceWrappers.Count > 0)
                {
                    foreach (WorkspaceWrapper wc in workspaceWrappers)
                    {
                        // Only wrappers that describe a sync workspace are sent; others are
                        // skipped.
                        if (wc.@DescribingDTO != null && wc.DescribingDTO is restclient.sync.WorkspaceSyncDTO)
                        {
                            restclient.sync.WorkspaceSyncDTO describingDTO = wc.DescribingDTO as restclient.sync.WorkspaceSyncDTO;
                            ParmsWorkspaceReplaceWithWorkspace parmsReplaceWorkspace = new ParmsWorkspaceReplaceWithWorkspace();
                            parmsReplaceWorkspace.workspace = new ParmsWorkspace();
                            // The target is the outgoing flow target and the source is this
                            // workspace: the reverse of an accept.
                            parmsReplaceWorkspace.workspace.repositoryUrl = describingDTO.TargetOutgoingRepositoryUrl;
                            parmsReplaceWorkspace.workspace.workspaceItemId = describingDTO.TargetOutgoingWorkspaceItemId;
                            parmsReplaceWorkspace.sourceWorkspace = new ParmsWorkspace();
                            parmsReplaceWorkspace.sourceWorkspace.repositoryUrl = describingDTO.RepositoryUrl;
                            parmsReplaceWorkspace.sourceWorkspace.workspaceItemId = describingDTO.WorkspaceItemId;
                            parmsList[i++] = parmsReplaceWorkspace;
                        }
                    }
                }
                if (componentWrappers != null && componentWrappers.Count > 0)
                {
                    foreach (ComponentWrapper cc in componentWrappers)
                    {
                        // A component entry needs both its own sync DTO and its parent
                        // workspace's, since the source is the parent workspace.
                        if (cc.@DescribingDTO != null && cc.DescribingDTO is restclient.sync.ComponentSyncDTO && cc.WorkspaceWrapper != null && cc.WorkspaceWrapper.DescribingDTO != null && cc.WorkspaceWrapper.DescribingDTO is restclient.sync.WorkspaceSyncDTO)
                        {
                            // The is checks above make both as casts non-null here.
                            restclient.sync.ComponentSyncDTO describingDTO = cc.DescribingDTO as restclient.sync.ComponentSyncDTO;
                            restclient.sync.WorkspaceSyncDTO describingDTOParent = cc.WorkspaceWrapper.DescribingDTO as restclient.sync.WorkspaceSyncDTO;
                            ParmsWorkspaceReplaceWithWorkspace parmsReplaceWorkspace = new ParmsWorkspaceReplaceWithWorkspace();
                            parmsReplaceWorkspace.workspace = new ParmsWorkspace();
                            // The target comes from the component's own DTO, not from the parent
                            // workspace's.
                            parmsReplaceWorkspace.workspace.repositoryUrl = describingDTO.TargetOutgoingRepositoryUrl;
                            parmsReplaceWorkspace.workspace.workspaceItemId = describingDTO.TargetOutgoingWorkspaceItemId;
                            parmsReplaceWorkspace.sourceWorkspace = new ParmsWorkspace();
                            parmsReplaceWorkspace.sourceWorkspace.repositoryUrl = describingDTOParent.RepositoryUrl;
                            parmsReplaceWorkspace.sourceWorkspace.workspaceItemId = describingDTOParent.WorkspaceItemId;
                            // Limits the replace to this one component within the flow target.
                            parmsReplaceWorkspace.componentItemIds = new String[] { describingDTO.ComponentItemId };
                            parmsList[i++] = parmsReplaceWorkspace;
                        }
                    }
                }
                // Drops the trailing null slots left by skipped wrappers, so every entry seen by
                // the server and by the refresh loop is non-null. If every wrapper was skipped, i
                // is 0 and an empty array is still sent.
                Array.Resize(ref parmsList, i);
                parms.workspaceReplaceWithWorkspace = parmsList;
                
                // Cancellation is checked after the request is built and before it is sent, so a
                // cancel at this point leaves the server untouched.
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                base.Result = base.Run(parms, new SubProgressMonitor(monitor, 8));
                // Flow targets are refreshed only after a run that was not cancelled, and the
                // return value mirrors the same check.
                if (!base.Result.Cancelled)
                {
                    SynchronizeWithTeamArtifacts(parms);
                }
                return !base.Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }


        /// <summary>
        /// Refreshes the flow targets that were replaced, since those are the workspaces that
        /// changed.
        /// </summary>
        private void SynchronizeWithTeamArtifacts(ParmsWorkspaceUpdate parms)
        {
            if(parms.workspaceReplaceWithWorkspace != null)
            { 
                // There is one refresh per entry and no de-duplication: two selected components
                // that share a flow target give two refresh events for that workspace.
                foreach(ParmsWorkspaceReplaceWithWorkspace prww in parms.workspaceReplaceWithWorkspace)
                {
                   // Reads the target, which is the flow target that was replaced, not the source
                   // workspace.
                   String repoUrl =  prww.workspace.repositoryUrl;
                   String workspaceItemId =  prww.workspace.workspaceItemId;
                        PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(repoUrl, workspaceItemId);
                 }
            }

        
        }

    }
}
