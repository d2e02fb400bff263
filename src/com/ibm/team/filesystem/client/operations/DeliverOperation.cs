/*
 * Builds a single deliver request from workspace, component, baseline and change-set artifacts,
 * sends it through the default filesystem client, and then raises refresh or component-deleted
 * events so pending-changes views match the delivered state. Run turns each artifact into a
 * parameter entry that pairs its source workspace with its outgoing target, attaches the inherited
 * dilemma handlers, and spends 2 of 10 progress units on setup and 8 on the remote call. If the
 * server reports held locks, the result is marked cancelled; otherwise SynchronizeTeamArtifacts
 * dispatches to the component, workspace and baseline synchronizers in that order. IsEqual and
 * IsSuperset compare operations by their artifact lists, and GetFailingComponentName maps a
 * component id back to a display name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations
{
    public class DeliverOperation : AbstractDeliverOperation
    {
        /// <summary>
        /// The four lists are kept as passed in, not copied. Run reads Count on all four, so they
        /// must be non-null there, while GetFailingComponentName, the synchronizers and the
        /// comparison methods check for null.
        /// </summary>
        protected readonly List<WorkspaceArtifact> workpaceArtifactList;
        protected readonly List<ComponentArtifact> componentArtifactList;
        protected readonly List<BaselineArtifact> baselineArtifactList;
        protected readonly List<ChangeSetArtifact> changeSetArtifactList;

        public bool flagFlowToNonDefaultTarget = false;
        public bool flagComponentsToFlow = false;
        public bool flagConfigurationsWithUnCheckedInChanges = false;
        public bool flagHistoryReorderingRequired = false;
        /// <summary>
        /// Set only by the constructor and copied into every component entry's hierarchicalDeliver
        /// flag in Run.
        /// </summary>
        private bool isHierarchicalComponentOp = false;

        #region Functions for Flow Components (hierarchical Stream operations)

        /// <summary>
        /// This function can be called only on basis of a unique component ID of a component
        /// The function provided distinct component Names in case a Stream selection originaly has the same components repeated
        /// </summary>
        public string GetFailingComponentName(string componentId)
        {
            // Returned unchanged for a null or empty id, when nothing matches, or when an
            // exception is caught before a match is found.
            string resultString = string.Empty;

            if (string.IsNullOrEmpty(componentId))
            {
                return resultString;
            }
            // Only the first non-empty list in the order components, change sets, baselines,
            // workspaces is searched. For example, if the component list has entries but none
            // matches, the result is empty even when a workspace in the workspace list contains
            // that component.
            try
            {
                // If componentArtifactList is defined, we are doing a component/component flow operation
                if (componentArtifactList != null && componentArtifactList.Count > 0)
                {
                    ComponentArtifact artifact = null;
                    // Find returns the first match, so a component that appears several times
                    // yields the name from its first artifact.
                    artifact = componentArtifactList.Find(item => item.component.ComponentItemId == componentId);

                    if (artifact != null)
                        resultString = artifact.component.ComponentName;
                }

                else if (changeSetArtifactList != null && changeSetArtifactList.Count > 0)
                {
                    ChangeSetArtifact artifact = null;
                    artifact = changeSetArtifactList.Find(item => item.componentArtifact.component.ComponentItemId == componentId);

                    if (artifact != null)
                        resultString = artifact.componentArtifact.component.ComponentName;
                }

                else if (baselineArtifactList != null && baselineArtifactList.Count > 0)
                {
                    BaselineArtifact artifact = null;
                    artifact = baselineArtifactList.Find(item => item.componentArtifact.component.ComponentItemId == componentId);
                    if (artifact != null)
                        resultString = artifact.componentArtifact.component.ComponentName;
                }

                else if (workpaceArtifactList != null && workpaceArtifactList.Count > 0)
                {
                    // Workspaces are scanned in list order, and the loop stops at the first
                    // workspace whose component array holds the id.
                    foreach (var item in this.workpaceArtifactList)
                    {
                        if (item.contextWorkspace != null)
                        {
                            ComponentSyncDTO[] components = item.contextWorkspace.Components;
                            if (components != null)
                            {
                                var artifact = Array.Find(components, component => component.ComponentItemId == componentId);

                                if (artifact != null)
                                {
                                    resultString = artifact.ComponentName;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, such as a null nested reference, is traced and swallowed. The
                // caller then gets whatever name was set before the failure, usually the empty
                // string.
                RTCTrace.Msg(TraceLevel.Error, "Component Name not found");
            }
            return resultString;
        }
        #endregion

        #region Constructors and Main Run function
        /// <summary>
        /// Delegates with isHierarchicalComponentOp set to false.
        /// </summary>
        public DeliverOperation(List<WorkspaceArtifact> workpaceArtifactList,
                                List<ComponentArtifact> componentArtifactList,
                                List<BaselineArtifact> baselineArtifactList,
                                List<ChangeSetArtifact> changeSetArtifactList)
            : this(false, workpaceArtifactList, componentArtifactList, baselineArtifactList, changeSetArtifactList)
        {

        }

        public DeliverOperation(bool isHierarchicalComponentOp, List<WorkspaceArtifact> workpaceArtifactList,
                                List<ComponentArtifact> componentArtifactList,
                                List<BaselineArtifact> baselineArtifactList,
                                List<ChangeSetArtifact> changeSetArtifactList)
        {
            this.isHierarchicalComponentOp = isHierarchicalComponentOp;
            this.workpaceArtifactList = workpaceArtifactList;
            this.componentArtifactList = componentArtifactList;
            this.baselineArtifactList = baselineArtifactList;
            this.changeSetArtifactList = changeSetArtifactList;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.DeliverOperation_progress, 10);
            // Overwritten by every artifact, so the request uses the cfa of the last artifact
            // processed in the order workspaces, components, baselines, change sets. For example,
            // with one workspace and one change set, the change set's workspace cfa is used. If
            // all lists are empty it stays null.
            string cfa = null;
            ParmsDeliverWorkspace[] deliverWorkspaces = new ParmsDeliverWorkspace[workpaceArtifactList.Count];
            ParmsDeliverComponents[] deliverComponents = new ParmsDeliverComponents[componentArtifactList.Count];
            // Baselines and change sets share one array. With 2 baselines and 3 change sets it has
            // length 5, baselines fill indexes 0–1 and change sets continue at 2–4, because k is
            // not reset between the two loops.
            ParmsDeliverChangeSetsOrBaselines[] deliverChangeSetsOrBaselines = new ParmsDeliverChangeSetsOrBaselines[baselineArtifactList.Count + changeSetArtifactList.Count];
            int i = 0;
            int j = 0;
            int k = 0;
            try
            {
                foreach (WorkspaceArtifact wa in workpaceArtifactList)
                {
                    ParmsDeliverWorkspace pw = new ParmsDeliverWorkspace();
                    pw.sourceWorkspace = new ParmsWorkspace();
                    pw.sourceWorkspace.repositoryUrl = wa.contextWorkspace.RepositoryUrl;
                    pw.sourceWorkspace.workspaceItemId = wa.contextWorkspace.WorkspaceItemId;
                    pw.targetWorkspace = new ParmsWorkspace();
                    // A whole-workspace delivery targets the context workspace's own outgoing flow
                    // target.
                    pw.targetWorkspace.repositoryUrl = wa.contextWorkspace.TargetOutgoingRepositoryUrl;
                    pw.targetWorkspace.workspaceItemId = wa.contextWorkspace.TargetOutgoingWorkspaceItemId;
                    deliverWorkspaces[i++] = pw;
                    cfa = wa.cfa;
                }

                foreach (ComponentArtifact component in componentArtifactList)
                {
                    ParmsDeliverComponents pc = new ParmsDeliverComponents();
                    pc.sourceWorkspace = new ParmsWorkspace();
                    pc.sourceWorkspace.repositoryUrl = component.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    pc.sourceWorkspace.workspaceItemId = component.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    pc.targetWorkspace = new ParmsWorkspace();
                    // Component-level entries take the target from the component, not from its
                    // workspace, so components of one workspace can flow to different targets.
                    pc.targetWorkspace.repositoryUrl = component.component.TargetOutgoingRepositoryUrl;
                    pc.targetWorkspace.workspaceItemId = component.component.TargetOutgoingWorkspaceItemId;
                    // Each component gets its own entry holding a one-element id array, rather
                    // than one entry per workspace.
                    pc.componentItemIds = new string[] { component.component.ComponentItemId };
                    pc.hierarchicalDeliver = isHierarchicalComponentOp;
                    deliverComponents[j++] = pc;
                    cfa = component.workspaceArtifact.cfa;
                }

                foreach (BaselineArtifact baselineArtifact in baselineArtifactList)
                {
                    ParmsDeliverChangeSetsOrBaselines pdcsob = new ParmsDeliverChangeSetsOrBaselines();
                    pdcsob.sourceWorkspace = new ParmsWorkspace();
                    pdcsob.sourceWorkspace.repositoryUrl = baselineArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    pdcsob.sourceWorkspace.workspaceItemId = baselineArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    pdcsob.targetWorkspace = new ParmsWorkspace();
                    pdcsob.targetWorkspace.repositoryUrl = baselineArtifact.componentArtifact.component.TargetOutgoingRepositoryUrl;
                    pdcsob.targetWorkspace.workspaceItemId = baselineArtifact.componentArtifact.component.TargetOutgoingWorkspaceItemId;
                    // Baseline entries set only baselineItemIds, and change-set entries below set
                    // only changeSetItemIds, even though both use the same parameter type.
                    pdcsob.baselineItemIds = new string[] { baselineArtifact.baseline.BaselineItemId };
                    deliverChangeSetsOrBaselines[k++] = pdcsob;
                    cfa = baselineArtifact.componentArtifact.workspaceArtifact.cfa;
                }

                foreach (ChangeSetArtifact csa in changeSetArtifactList)
                {
                    ParmsDeliverChangeSetsOrBaselines pcs = new ParmsDeliverChangeSetsOrBaselines();
                    pcs.sourceWorkspace = new ParmsWorkspace();
                    pcs.sourceWorkspace.repositoryUrl = csa.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                    pcs.sourceWorkspace.workspaceItemId = csa.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                    pcs.targetWorkspace = new ParmsWorkspace();
                    pcs.targetWorkspace.repositoryUrl = csa.componentArtifact.component.TargetOutgoingRepositoryUrl;
                    pcs.targetWorkspace.workspaceItemId = csa.componentArtifact.component.TargetOutgoingWorkspaceItemId;
                    pcs.changeSetItemIds = new string[] { csa.changeSet.ChangeSetItemId };
                    deliverChangeSetsOrBaselines[k++] = pcs;
                    cfa = csa.componentArtifact.workspaceArtifact.cfa;
                }

                ParmsDeliver parms = new ParmsDeliver();
                parms.deliverWorkspaces = deliverWorkspaces;
                parms.deliverComponents = deliverComponents;
                parms.deliverChangeSetsOrBaselines = deliverChangeSetsOrBaselines;
                // The same object is read back in SynchronizeTeamArtifacts for its flowComponents
                // value.
                parms.deliverDilemmaHandler = DeliverDilemmaHandler;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.deliveryRequiresHistoryReorderingDilemmaHandler = HistoryDilemmaHandler;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.autoReleaseLocks = AutoReleaseLocks;
                // Setup accounts for 2 of the 10 units begun above.
                monitor.Worked(2);

                // Checked once, after all parameters are built and before the request is sent.
                com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.CheckCancel(monitor);
                // The remaining 8 units go to a sub-monitor for the remote call. The returned
                // result is stored in the inherited Result, which the return statement reads.
                Result = FilesystemClient.DefaultInstance.Deliver(cfa, parms, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));

                // Any held lock reported by the server flags the result as cancelled. This skips
                // synchronization and makes Run return false, even though the call itself
                // returned.
                if ((Result.LocksWereHeld != null) && (Result.LocksWereHeld.Length != 0))
                {
                    Result.Cancelled = true;
                }

                if (!Result.Cancelled)
                {
                    SynchronizeTeamArtifacts(parms, cfa);
                }
            } finally {
                // Runs whether the loops and remote call succeed or throw.
                monitor.Done();
            }

            return (!Result.Cancelled);
        }
        #endregion

        #region Event Raise handling
        /// <summary>
        /// Raises events only when an inherited deliver dilemma handler exists, because that
        /// handler's flowComponents value chooses the workspace mode. Component events are raised
        /// first, then workspace events always, then baseline events.
        /// </summary>
        private void SynchronizeTeamArtifacts(ParmsDeliver parms, String cfa)
        {
            if (DeliverDilemmaHandler != null)
            {
                if (parms.deliverComponents != null && parms.deliverComponents.Length > 0)
                {
                    // The array built in Run is never null here, so only its length decides. It is
                    // empty when no component artifacts were given.
                    SynchronizeComponentDeliveries(cfa);
                }
                // Equals on the literal returns false for a null flowComponents, which selects the
                // outgoing-baseline mode.
                if ("continue".Equals(parms.deliverDilemmaHandler.flowComponents))
                {
                    SynchronizeWorkspaceDeliveries(true);
                }
                else
                {
                    SynchronizeWorkspaceDeliveries(false);
                }
                // This array also holds change-set entries, so the branch runs when only change
                // sets were delivered. SynchronizeBaselineDeliveries still iterates only the
                // baseline list.
                if (parms.deliverChangeSetsOrBaselines != null && parms.deliverChangeSetsOrBaselines.Length > 0)
                {
                    SynchronizeBaselineDeliveries();
                }
            }
        }

        /// <summary>
        /// With flowComponents true, each added component refreshes its target workspace and each
        /// removed component raises a deletion. With false, only components that have outgoing
        /// baselines refresh. Events pair the workspace's target repository URL with each
        /// component's target workspace id, and there is no de-duplication, so a target can be
        /// refreshed once per qualifying component.
        /// </summary>
        private void SynchronizeWorkspaceDeliveries(bool flowComponents)
        {
            if (workpaceArtifactList != null)
            {
                foreach (WorkspaceArtifact iterator in workpaceArtifactList)
                {
                    ComponentSyncDTO[] components = iterator.contextWorkspace.Components;
                    if (components != null)
                    {
                        foreach (ComponentSyncDTO csd in components)
                        {
                            if (flowComponents)
                            {
                                // Added is tested before removed, so a component flagged both ways
                                // only triggers a refresh.
                                if (csd.LocalAddedType)
                                {
                                    PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(iterator.contextWorkspace.TargetOutgoingRepositoryUrl, csd.TargetOutgoingWorkspaceItemId);
                                }
                                else if (csd.LocalRemovedType)
                                {
                                    PendingChangesSynchronizer.RaiseComponentDeletedEvent(iterator.contextWorkspace.TargetOutgoingRepositoryUrl, csd.TargetOutgoingWorkspaceItemId, csd.ComponentItemId);
                                }
                            }
                            else
                            {
                                if (csd.OutgoingBaselines != null && csd.OutgoingBaselines.Length > 0)
                                {
                                    PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(iterator.contextWorkspace.TargetOutgoingRepositoryUrl, csd.TargetOutgoingWorkspaceItemId);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each component, in this precedence order: added, then outgoing baselines, then
        /// removed. For example, two added components targeting the same workspace W produce a
        /// single refresh of W.
        /// </summary>
        private void SynchronizeComponentDeliveries(String cfa)
        {
            List<string> workspaceIdList = new List<string>();
            if (componentArtifactList != null)
            {
                foreach (ComponentArtifact iterator in componentArtifactList)
                {
                    if (iterator.component.LocalAddedType)
                    {
                        // De-duplicates only within the added branch. A target already refreshed
                        // through an added component or an outgoing-baseline component is not
                        // refreshed again by a later added one.
                        if (!Contains(workspaceIdList, iterator.component.TargetOutgoingWorkspaceItemId))
                        {
                            PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(iterator.workspaceArtifact.contextWorkspace.TargetOutgoingRepositoryUrl, iterator.component.TargetOutgoingWorkspaceItemId);
                            workspaceIdList.Add(iterator.component.TargetOutgoingWorkspaceItemId);
                        }
                    }
                    else if (iterator.component.OutgoingBaselines != null && iterator.component.OutgoingBaselines.Length > 0)
                    {
                        // This branch refreshes whenever it is reached and records the id for
                        // later added components.
                        PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(iterator.workspaceArtifact.contextWorkspace.TargetOutgoingRepositoryUrl, iterator.component.TargetOutgoingWorkspaceItemId);
                        workspaceIdList.Add(iterator.component.TargetOutgoingWorkspaceItemId);
                    }
                    else if (iterator.component.LocalRemovedType)
                    {
                        PendingChangesSynchronizer.RaiseComponentDeletedEvent(iterator.workspaceArtifact.contextWorkspace.TargetOutgoingRepositoryUrl, iterator.component.TargetOutgoingWorkspaceItemId, iterator.component.ComponentItemId);
                    }
                }
            }
        }

        /// <summary>
        /// Raises one refresh per distinct target workspace id across all baselines. For example,
        /// three baselines, two targeting W1 and one targeting W2, produce two refreshes.
        /// </summary>
        private void SynchronizeBaselineDeliveries()
        {
            List<string> workspaceIdList = new List<string>();
            if (baselineArtifactList != null)
            {
                foreach (BaselineArtifact iterator in baselineArtifactList)
                {
                    if (!Contains(workspaceIdList, iterator.componentArtifact.component.TargetOutgoingWorkspaceItemId))
                    {
                        PendingChangesSynchronizer.RaiseWorkspaceRefreshEvent(iterator.componentArtifact.workspaceArtifact.contextWorkspace.TargetOutgoingRepositoryUrl, iterator.componentArtifact.component.TargetOutgoingWorkspaceItemId);
                        workspaceIdList.Add(iterator.componentArtifact.component.TargetOutgoingWorkspaceItemId);
                    }
                }
            }
        }

        /// <summary>
        /// Linear membership test using string equality. A null list or null string counts as
        /// absent, so a null target id is never recorded as seen.
        /// </summary>
        private bool Contains(List<String> list, String str)
        {
            if (list == null || str == null)
            {
                return false;
            }
            foreach (String iterator in list)
            {
                if (str.Equals(iterator))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Operation equality and checks
        // compares two operations and determines if they are equal.
        // This function is meant to return
        // true if the operation (as seen by the client) is the same.
        // the 'data' in the operation is compared to the other
        // operation's data.
        public bool IsEqual(DeliverOperation other)
        {
            // A null other is never equal. Each list is then compared in the order change sets,
            // components, baselines, workspaces, and the first difference returns false.
            if (other == null)
            {
                return false;
            }

            // A null list matches only a null list, so null and an empty list count as different.
            if (changeSetArtifactList != null && other.changeSetArtifactList == null || changeSetArtifactList == null && other.changeSetArtifactList != null)
            {
                return false;
            }

            if (changeSetArtifactList != null && other.changeSetArtifactList != null)
            {
                // Except is a set difference under each artifact type's default equality, so order
                // and duplicates are ignored. For example, [a, a, b] equals [b, a].
                if (changeSetArtifactList.Except(other.changeSetArtifactList).Any() || other.changeSetArtifactList.Except(changeSetArtifactList).Any())
                {
                    return false;
                }
            }

            if (componentArtifactList != null && other.componentArtifactList == null || componentArtifactList == null && other.componentArtifactList != null)
            {
                return false;
            }

            if (componentArtifactList != null && other.componentArtifactList != null)
            {
                if (componentArtifactList.Except(other.componentArtifactList).Any() || other.componentArtifactList.Except(componentArtifactList).Any())
                {
                    return false;
                }
            }

            if (baselineArtifactList != null && other.baselineArtifactList == null || baselineArtifactList == null && other.baselineArtifactList != null)
            {
                return false;
            }

            if (baselineArtifactList != null && other.baselineArtifactList != null)
            {
                if (baselineArtifactList.Except(other.baselineArtifactList).Any() || other.baselineArtifactList.Except(baselineArtifactList).Any())
                {
                    return false;
                }
            }

            if (workpaceArtifactList != null && other.workpaceArtifactList == null || workpaceArtifactList == null && other.workpaceArtifactList != null)
            {
                return false;
            }

            if (workpaceArtifactList != null && other.workpaceArtifactList != null)
            {
                if (workpaceArtifactList.Except(other.workpaceArtifactList).Any() || other.workpaceArtifactList.Except(workpaceArtifactList).Any())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True when every artifact in other is covered by this operation. Null or empty lists in
        /// other impose nothing, so an operation whose lists are all empty is covered by any
        /// operation.
        /// </summary>
        public bool IsSuperset(DeliverOperation other)
        {
            if (other == null)
            {
                return false;
            }

            if (other.changeSetArtifactList != null && other.changeSetArtifactList.Count > 0)
            {
                foreach (ChangeSetArtifact item in other.changeSetArtifactList)
                {
                    if (!this.HasArtifact(item))
                    {
                        return false;
                    }
                }
            }

            if (other.componentArtifactList != null && other.componentArtifactList.Count > 0)
            {
                foreach (ComponentArtifact item in other.componentArtifactList)
                {
                    if (!this.HasArtifact(item))
                    {
                        return false;
                    }
                }
            }
            if (other.workpaceArtifactList != null && other.workpaceArtifactList.Count > 0)
            {
                foreach (WorkspaceArtifact item in other.workpaceArtifactList)
                {
                    if (!this.HasArtifact(item))
                    {
                        return false;
                    }
                }
            }

            if (other.baselineArtifactList != null && other.baselineArtifactList.Count > 0)
            {
                foreach (BaselineArtifact item in other.baselineArtifactList)
                {
                    if (!this.HasArtifact(item))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Dispatches on the runtime type. Any other artifact type is reported as not covered.
        /// </summary>
        private bool HasArtifact(PendingChangesArtifact artifact)
        {
            if (artifact is WorkspaceArtifact)
            {
                return HasWorkspaceArtifact(artifact as WorkspaceArtifact);
            }
            if (artifact is ComponentArtifact)
            {
                return HasComponentArtifact(artifact as ComponentArtifact);
            }
            if (artifact is ChangeSetArtifact)
            {
                return HasChangeSetArtifact(artifact as ChangeSetArtifact);
            }
            return artifact is BaselineArtifact && HasBaselineArtifact(artifact as BaselineArtifact);
        }

        private bool HasWorkspaceArtifact(WorkspaceArtifact artifact)
        {
            return workpaceArtifactList != null && workpaceArtifactList.Contains(artifact);
        }

        private bool HasComponentArtifact(ComponentArtifact artifact)
        {
            // Coverage climbs the hierarchy: a component counts if it is listed or its workspace
            // is listed. For example, if this operation delivers workspace W, a change set in
            // component K of W is covered via HasChangeSetArtifact, then HasComponentArtifact(K),
            // then HasWorkspaceArtifact(W).
            return (componentArtifactList != null && componentArtifactList.Contains(artifact)) || HasWorkspaceArtifact(artifact.workspaceArtifact);
        }

        private bool HasChangeSetArtifact(ChangeSetArtifact artifact)
        {
            return (changeSetArtifactList != null && changeSetArtifactList.Contains(artifact)) || HasComponentArtifact(artifact.componentArtifact);
        }

        private bool HasBaselineArtifact(BaselineArtifact artifact)
        {
            // A baseline counts as covered if it is listed itself or if its component is covered
            // by the rule above.
            return (baselineArtifactList != null && baselineArtifactList.Contains(artifact)) || HasComponentArtifact(artifact.componentArtifact);
        }
        #endregion
    }
}
