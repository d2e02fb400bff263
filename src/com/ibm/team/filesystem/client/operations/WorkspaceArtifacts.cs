/*
 * Models the nodes of a pending-changes tree as artifact objects with readonly fields, and defines
 * operations that turn lists of those artifacts into request parameter objects for
 * FilesystemClient.DefaultInstance. Each artifact below a workspace keeps its parent (component or
 * change set) and passes the root workspace artifact's cfa string to its base, so any node can
 * reach that cfa and, through its parents, the workspace's repository URL and item id. Component,
 * baseline, change-set and check-in artifacts override Equals and GetHashCode, chaining equality
 * up through their parents. Most operations follow one pattern: BeginWork with a unit total, copy
 * ids from each artifact into a parameter array, report 2 units, check for cancellation, hand the
 * remaining units to the client call through a SubProgressMonitor, and call Done in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using Workspace = com.ibm.team.scm.Workspace;

namespace com.ibm.team.filesystem.client.operations {

    /// <summary>
    /// Pairs a workspace with the snapshot it is to be replaced with; only the cfa and context
    /// workspace of the given artifact are copied into the base, not the artifact itself.
    /// </summary>
    public class WorkpaceToReplaceArtifact : WorkspaceArtifact {
        /**
         * Is this agains the latest from the repository? (or from the flow target?)
         */
        public readonly ScmSnapshot baselineSetDTO;
        public readonly bool latestFromFlowTarget;

        public WorkpaceToReplaceArtifact(WorkspaceArtifact workspaceArtifact, ScmSnapshot baselineSetDTO, bool latestFromFlowTarget)
            : base(workspaceArtifact.cfa, workspaceArtifact.contextWorkspace) {
            this.baselineSetDTO = baselineSetDTO;
            this.latestFromFlowTarget = latestFromFlowTarget;
        }

    }

    /// <summary>
    /// Component node in the tree: keeps its parent workspace artifact and the component's sync
    /// data, and passes the workspace's cfa to the base so every artifact built from it shares that
    /// cfa.
    /// </summary>
    public class ComponentArtifact : PendingChangesArtifact {
        public readonly WorkspaceArtifact workspaceArtifact;
        public readonly ComponentSyncDTO component;

        public ComponentArtifact(WorkspaceArtifact workspaceArtifact, ComponentSyncDTO component) : base(workspaceArtifact.cfa) {
            this.workspaceArtifact = workspaceArtifact;
            this.component = component;
        }

        /// <summary>
        /// Two component artifacts are equal when cfa, parent workspace artifact and
        /// ComponentItemId all match; if either side has a null component the result is false, so
        /// an artifact without a component is not even equal to itself.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj is ComponentArtifact) {
                ComponentArtifact other = obj as ComponentArtifact;
                return cfa.Equals(other.cfa) && workspaceArtifact.Equals(other.workspaceArtifact) && component != null && other.component != null && component.ComponentItemId.Equals(other.component.ComponentItemId);
            }
            return false;
        }

        /// <summary>
        /// Multiplies the parent workspace hash by the component id hash; both inputs take part in
        /// Equals, so equal artifacts get equal hashes, e.g. hashes 3 and 5 give 15. The component
        /// is read without a null check, so an artifact with a null component throws here.
        /// </summary>
        public override int GetHashCode() {
            return workspaceArtifact.GetHashCode() * component.ComponentItemId.GetHashCode();
        }
    }

    /// <summary>
    /// Component-level counterpart of WorkpaceToReplaceArtifact: rebuilds a component artifact from
    /// the given one's parent and component, then adds the baseline and workspace to replace it
    /// with.
    /// </summary>
    public class ComponentToReplaceArtifact : ComponentArtifact {
        /**
        * Is this agains the latest from the repository? (or from the flow target?)
        */
        public readonly BaselineDTO baselineDTO;
        public readonly Workspace workspace;
        public readonly bool latestFromFlowTarget;

        public ComponentToReplaceArtifact(ComponentArtifact componentArtifact, BaselineDTO baselineDTO, Workspace workspace, bool latestFromFlowTarget)
            : base(componentArtifact.workspaceArtifact, componentArtifact.component) {
            this.baselineDTO = baselineDTO;
            this.workspace = workspace;
            this.latestFromFlowTarget = latestFromFlowTarget;
        }

    }

    /// <summary>
    /// Baseline under a component; artifactStatus is carried for callers and takes no part in
    /// Equals or GetHashCode.
    /// </summary>
    public class BaselineArtifact : PendingChangesArtifact {
        public readonly ComponentArtifact componentArtifact;
        public readonly BaselineSyncDTO baseline;
        public readonly ArtifactStatus artifactStatus;

        public BaselineArtifact(ComponentArtifact componentArtifact, BaselineSyncDTO baseline, ArtifactStatus artifactStatus)
            : base(componentArtifact.workspaceArtifact.cfa) {
            this.componentArtifact = componentArtifact;
            this.baseline = baseline;
            this.artifactStatus = artifactStatus;
        }

        public override bool Equals(object obj) {
            if (obj is BaselineArtifact) {
                BaselineArtifact other = obj as BaselineArtifact;
                // Equality chains through ComponentArtifact.Equals, so two baselines match only
                // when their components match as well as BaselineItemId; a null baseline on either
                // side gives false.
                return cfa.Equals(other.cfa) && componentArtifact.Equals(other.componentArtifact) && baseline != null && other.baseline != null && baseline.BaselineItemId.Equals(other.baseline.BaselineItemId);
            }
            return false;
        }

        public override int GetHashCode() {
            // Same scheme as the component hash one level down: the parent component's hash times
            // the baseline id hash.
            return componentArtifact.GetHashCode() * baseline.BaselineItemId.GetHashCode();
        }
    }

    /// <summary>
    /// Change set under a component, with the same equality scheme as BaselineArtifact keyed on
    /// ChangeSetItemId; artifactStatus is again left out of it.
    /// </summary>
    public class ChangeSetArtifact : PendingChangesArtifact {
        public readonly ComponentArtifact componentArtifact;
        public readonly ChangeSetSyncDTO changeSet;
        public readonly ArtifactStatus artifactStatus;

        public ChangeSetArtifact(ComponentArtifact componentArtifact, ChangeSetSyncDTO changeSet, ArtifactStatus artifactStatus)
            : base(componentArtifact.workspaceArtifact.cfa) {
            this.componentArtifact = componentArtifact;
            this.changeSet = changeSet;
            this.artifactStatus = artifactStatus;
        }

        public override bool Equals(object obj) {
            if (obj is ChangeSetArtifact) {
                ChangeSetArtifact other = obj as ChangeSetArtifact;
                // Matches only when the parent components are equal, so the same change set id
                // under two different components gives two unequal artifacts.
                return cfa.Equals(other.cfa) && componentArtifact.Equals(other.componentArtifact) && changeSet != null && other.changeSet != null && changeSet.ChangeSetItemId.Equals(other.changeSet.ChangeSetItemId);
            }
            return false;
        }

        public override int GetHashCode() {
            return componentArtifact.GetHashCode() * changeSet.ChangeSetItemId.GetHashCode();
        }
    }


    /// <summary>
    /// This is typically used to check in either the entire change set (localChanges == null)
    /// or only a subset of the change set (localChanges != null)
    /// </summary>
    public class CheckInArtifact : PendingChangesArtifact {
        public readonly ComponentArtifact componentArtifact;
        public readonly ChangeSetSyncDTO changeSet;
        /// <summary>
        /// Held by reference, so later edits to the caller's list show up here and in Equals.
        /// </summary>
        public readonly List<LocalChangeSyncDTO> localChanges;
        public readonly bool newChangeSet;
        /// <summary>
        /// Set only by the second constructor; the list constructor always leaves it false.
        /// </summary>
        public readonly bool checkInAll;

        /// <summary>
        /// Subset constructor: records the chosen local changes and forces checkInAll to false.
        /// </summary>
        public CheckInArtifact(ComponentArtifact componentArtifact, List<LocalChangeSyncDTO> localChanges, ChangeSetSyncDTO changeSet, bool newChangeSet) : base(componentArtifact.workspaceArtifact.cfa) {
            this.componentArtifact = componentArtifact;
            this.localChanges = localChanges;
            this.changeSet = changeSet;
            this.newChangeSet = newChangeSet;
            this.checkInAll = false;
        }

        /// <summary>
        /// Whole-change-set constructor: localChanges stays null, so HasLocalChange reports false
        /// for any change and AreLocalChangesEqual treats this list as a match for any other.
        /// </summary>
        public CheckInArtifact(ComponentArtifact componentArtifact, ChangeSetSyncDTO changeSet, bool checkInAll, bool newChangeSet)
            : base(componentArtifact.workspaceArtifact.cfa) {
            this.componentArtifact = componentArtifact;
            this.changeSet = changeSet;
            this.checkInAll = checkInAll;
            this.newChangeSet = newChangeSet;
            this.localChanges = null;
        }

        public override bool Equals(object obj) {
            if (obj is CheckInArtifact) {
                CheckInArtifact other = obj as CheckInArtifact;
                // changeSet and newChangeSet take no part in equality, so two check-ins into
                // different change sets under the same component, with the same checkInAll and
                // matching local changes, compare equal.
                return cfa.Equals(other.cfa) && componentArtifact.Equals(other.componentArtifact) && checkInAll == other.checkInAll && AreLocalChangesEqual(other.localChanges);
            }
            return false;
        }

        public override int GetHashCode() {
            // Every instance gets the factor 7, because Equals lets a null list match any list, so
            // the local changes cannot take part in the hash.
            return componentArtifact.GetHashCode() * 7;
        }

        /// <summary>
        /// Looks a change up by Name and Path together, using Equals on this list's values; a null
        /// or empty list always gives false.
        /// </summary>
        public bool HasLocalChange(LocalChangeSyncDTO change) {
            if (localChanges != null && localChanges.Count > 0) {
                foreach (LocalChangeSyncDTO localChange in localChanges) {
                    if (localChange.Name.Equals(change.Name) && localChange.Path.Equals(change.Path)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Null on either side counts as equal. Otherwise the sizes must match and every change in
        /// the other list must be found by HasLocalChange in this one. Duplicates are not counted,
        /// so a list [a, b] matches another list [a, a], while [a, a] does not match [a, b] because
        /// b is not found.
        /// </summary>
        private bool AreLocalChangesEqual(List<LocalChangeSyncDTO> othersLocalChanges) {
            if (localChanges != null && othersLocalChanges != null) {
                if (localChanges.Count != othersLocalChanges.Count) {
                    return false;
                }
                foreach (LocalChangeSyncDTO localChange in othersLocalChanges) {
                    if (!HasLocalChange(localChange)) {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Groups, under one component, its local changes, conflicts and local conflicts; it defines no
    /// Equals or GetHashCode of its own.
    /// </summary>
    public class UnresolvedFolderArtifact : PendingChangesArtifact {
        public readonly ComponentArtifact componentArtifact;
        public readonly List<LocalChangeSyncDTO> localChanges;
        public readonly List<ConflictSyncDTO> conflicts;
        public readonly List<LocalConflictSyncDTO> localConflicts;

        public UnresolvedFolderArtifact(ComponentArtifact componentArtifact, List<LocalChangeSyncDTO> localChanges, List<ConflictSyncDTO> conflicts, List<LocalConflictSyncDTO> localConflicts)
            : base(componentArtifact.workspaceArtifact.cfa) {
            this.componentArtifact = componentArtifact;
            this.localChanges = localChanges;
            this.conflicts = conflicts;
            this.localConflicts = localConflicts;
        }
    }

    /// <summary>
    /// Groups the changes of one change set; it reaches the cfa through change set, component and
    /// workspace.
    /// </summary>
    public class ChangeFolderArtifact : PendingChangesArtifact {
        public readonly ChangeSetArtifact changeSetArtifact;
        public readonly List<ChangeSyncDTO> changes;

        public ChangeFolderArtifact(ChangeSetArtifact changeSetArtifact, List<ChangeSyncDTO> changes)
            : base(changeSetArtifact.componentArtifact.workspaceArtifact.cfa) {
            this.changeSetArtifact = changeSetArtifact;
            this.changes = changes;
        }
    }

    /// <summary>
    /// Wraps a single local change under a component, with no equality of its own.
    /// </summary>
    public class LocalChangeArtifact : PendingChangesArtifact {
        public readonly ComponentArtifact componentArtifact;
        public readonly LocalChangeSyncDTO localChange;

        public LocalChangeArtifact(ComponentArtifact componentArtifact, LocalChangeSyncDTO localChanges)
            : base(componentArtifact.workspaceArtifact.cfa) {
            this.componentArtifact = componentArtifact;
            this.localChange = localChanges;
        }

    }
    /// <summary>
    /// Conflict under a component; MoveConflictsOperation and EvaluateResolveWithProposedOperation
    /// copy its component id, VersionableItemId, Kind and ConflictType into request parameters.
    /// </summary>
    public class ConflictArtifact : PendingChangesArtifact {
        public readonly ComponentArtifact componentArtifact;
        public readonly ConflictSyncDTO conflict;

        public ConflictArtifact(ComponentArtifact componentArtifact, ConflictSyncDTO conflict)
            : base(componentArtifact.workspaceArtifact.cfa) {
            this.componentArtifact = componentArtifact;
            this.conflict = conflict;
        }

    }

    /// <summary>
    /// Local conflict under a component; AutoResolveLocalConflictsOperation reads its component id,
    /// VersionableItemId and SandboxPath.
    /// </summary>
    public class LocalConflictArtifact : PendingChangesArtifact {
        public readonly ComponentArtifact componentArtifact;
        public readonly LocalConflictSyncDTO conflict;

        public LocalConflictArtifact(ComponentArtifact componentArtifact, LocalConflictSyncDTO conflict)
            : base(componentArtifact.workspaceArtifact.cfa) {
            this.componentArtifact = componentArtifact;
            this.conflict = conflict;
        }

    }

    /// <summary>
    /// Sub-component entry of a change set, reaching the cfa through the change set's component and
    /// workspace.
    /// </summary>
    public class ChangeSubComponentArtifact : PendingChangesArtifact {
        public readonly ChangeSetArtifact changeSetArtifact;
        public readonly SubComponentSyncDTO subComponent;

        public ChangeSubComponentArtifact(ChangeSetArtifact changeSetArtifact, SubComponentSyncDTO subComponent)
            : base(changeSetArtifact.componentArtifact.workspaceArtifact.cfa) {
            this.changeSetArtifact = changeSetArtifact;
            this.subComponent = subComponent;
        }

    }

    /// <summary>
    /// One change of a change set, keyed to the cfa of the change set's workspace.
    /// </summary>
    public class ChangeArtifact : PendingChangesArtifact {
        public readonly ChangeSetArtifact changeSetArtifact;
        public readonly ChangeSyncDTO change;

        public ChangeArtifact(ChangeSetArtifact changeSetArtifact, ChangeSyncDTO change)
            : base(changeSetArtifact.componentArtifact.workspaceArtifact.cfa) {
            this.changeSetArtifact = changeSetArtifact;
            this.change = change;
        }

    }

    /// <summary>
    /// Work item linked to a change set, keyed to the cfa of the change set's workspace.
    /// </summary>
    public class WorkItemArtifact : PendingChangesArtifact {
        public readonly ChangeSetArtifact changeSetArtifact;
        public readonly WorkItemSyncDTO workItem;

        public WorkItemArtifact(ChangeSetArtifact changeSetArtifact, WorkItemSyncDTO workItem)
            : base(changeSetArtifact.componentArtifact.workspaceArtifact.cfa) {
            this.changeSetArtifact = changeSetArtifact;
            this.workItem = workItem;
        }

    }

    /// <summary>
    /// Unlike the tree artifacts, takes the cfa string directly instead of deriving it from a
    /// parent artifact.
    /// </summary>
    public class PortVersionableChangeArtifact : PendingChangesArtifact {
        public readonly PortVersionableChangeArtifact portArtifact;
        public readonly com.ibm.team.filesystem.common.wrappers.PortChangeWrapper portChangeWrapper;
      
        public PortVersionableChangeArtifact(string cfa, com.ibm.team.filesystem.common.wrappers.PortChangeWrapper wrapper)
            : base(cfa) {
            this.portChangeWrapper = wrapper;
        }

    }

    /// <summary>
    /// Like PortVersionableChangeArtifact, takes the cfa directly and wraps a change detail.
    /// </summary>
    public class PortChangeDetailArtifact : PendingChangesArtifact {
        public readonly PortChangeDetailArtifact changeDetailArtifact;
        public readonly com.ibm.team.filesystem.common.wrappers.ChangeDetailWrapper changeDetailWrapper;

        public PortChangeDetailArtifact(string cfa, com.ibm.team.filesystem.common.wrappers.ChangeDetailWrapper wrapper)
            : base(cfa) {
            this.changeDetailWrapper = wrapper;
        }
    }

    /// <summary>
    /// Auto-resolves a batch of local conflicts in one client call. The cfa, sandbox path and
    /// workspace come from the first artifact only, so the list must be non-empty.
    /// </summary>
    public class AutoResolveLocalConflictsOperation : AbstractOperation {

        private readonly List<LocalConflictArtifact> localConflictArtifactList;
        /// <summary>
        /// Created in the constructor; callers can adjust or replace it before Run, which sends its
        /// Instruction as the sandbox update handler.
        /// </summary>
        public com.ibm.team.filesystem.client.dilemma.UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }
        /// <summary>
        /// Set by Run from the client call; null until Run reaches that call.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.conflict.AutoResolveLocalConflictsResultDTO Result { get; set; }

        public AutoResolveLocalConflictsOperation(List<LocalConflictArtifact> localConflictArtifactList){
            this.localConflictArtifactList = localConflictArtifactList;
            UpdateSandboxDilemma = new com.ibm.team.filesystem.client.dilemma.UpdateSandboxDilemma();
        }

        public override bool Run(IProgressMonitor monitor) {
            // Ten units in all: 2 once the parameters are built, and 8 handed to the client call.
            monitor = ProgressMonitorUtil.BeginWork(
                monitor,
                com.ibm.team.filesystem.client.resources.FilesystemClientResources.AutoResolveOperation_progress, 10);
            // Index 0 requires a non-empty list; this first artifact alone supplies cfa, sandbox
            // path and workspace for the whole request.
            LocalConflictArtifact componentConflict = localConflictArtifactList[0];
            string cfa = componentConflict.componentArtifact.workspaceArtifact.cfa;
            string sandboxPath = componentConflict.conflict.SandboxPath;

            com.ibm.team.filesystem.client.rest.parameters.ParmsLocalConflictToResolve[] localConflictsToResolve =
                new com.ibm.team.filesystem.client.rest.parameters.ParmsLocalConflictToResolve[localConflictArtifactList.Count];
            // Fills the array in list order; the array was sized to the list's Count, so every
            // slot gets set.
            int i = 0;
            try {
                //Build local conflict array
                foreach (LocalConflictArtifact artifact in localConflictArtifactList) {
                    com.ibm.team.filesystem.client.rest.parameters.ParmsLocalConflictToResolve localConflict =
                        new com.ibm.team.filesystem.client.rest.parameters.ParmsLocalConflictToResolve();
                    localConflict.componentItemId = artifact.componentArtifact.component.ComponentItemId;
                    localConflict.versionableItemId = artifact.conflict.VersionableItemId;
                    localConflictsToResolve[i++] = localConflict;
                }

                //Build struct to pass to FilesystemClient.AutoResolveLocalConflicts
                com.ibm.team.filesystem.client.rest.parameters.ParmsResolveLocalConflicts parms =
                    new com.ibm.team.filesystem.client.rest.parameters.ParmsResolveLocalConflicts();
                parms.workspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
                parms.workspace.repositoryUrl = componentConflict.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                parms.workspace.workspaceItemId = componentConflict.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                parms.sandboxPath = sandboxPath;
                parms.localConflictsToResolve = localConflictsToResolve;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;

                parms.externalTool = OpenCompareEditor.getExternalAutoResolveParms();

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                Result = FilesystemClient.DefaultInstance.AutoResolveLocalConflicts(cfa, parms, new SubProgressMonitor(monitor, 8));
                // Success means the client did not report cancellation; the finally block still
                // calls Done on every exit from the try, including exceptions.
                return !Result.Cancelled;
            } finally {
                monitor.Done();
            }
        }
    }    
    
    /// <summary>
    /// Resolves conflicts in one component by creating a current patch from them. The workspace and
    /// component come from the constructor, not from the artifacts.
    /// </summary>
    public class MoveConflictsOperation : AbstractOperation {

        private readonly List<ConflictArtifact> conflictArtifactList;
        public com.ibm.team.filesystem.rest.client.patch.UpdateCurrentPatchResultDTO Result { get; set; }
        public ComponentSyncDTO Component {get; set;}
        public WorkspaceSyncDTO Workspace {get; set;}
        /// <summary>
        /// The three dilemma objects are created in the constructor, and their Instruction objects
        /// are sent with the request, so callers adjust them between construction and Run.
        /// </summary>
        public com.ibm.team.filesystem.client.dilemma.PendingChangesDilemma PendingChangesDilemma { get; set; }
        public com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public com.ibm.team.filesystem.client.dilemma.UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }
        public bool flagMissingRequiredChanges = false;
        public MoveConflictsOperation(List<ConflictArtifact> conflictArtifactList, WorkspaceSyncDTO workspace, ComponentSyncDTO component ) {
            this.conflictArtifactList = conflictArtifactList;
            this.Workspace = workspace;
            this.Component = component;
            PendingChangesDilemma = new com.ibm.team.filesystem.client.dilemma.PendingChangesDilemma();
            OutOfSyncDilemma = new com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma();
            UpdateSandboxDilemma = new com.ibm.team.filesystem.client.dilemma.UpdateSandboxDilemma();
            // Preset so pending changes answer "continue", with a fresh CommitDilemma's
            // instruction as the commit handler.
            PendingChangesDilemma.Instruction.pendingChangesInstruction = "continue";
            com.ibm.team.filesystem.client.dilemma.CommitDilemma commitDilemma = new com.ibm.team.filesystem.client.dilemma.CommitDilemma();
            PendingChangesDilemma.Instruction.commitDilemmaHandler = commitDilemma.Instruction;
        }

        public override bool Run(IProgressMonitor monitor) {

            monitor = ProgressMonitorUtil.BeginWork(
                monitor,
                com.ibm.team.filesystem.client.resources.FilesystemClientResources.ResolveAsMergedOperation_progress, 10);
            
            com.ibm.team.filesystem.client.rest.parameters.ParmsConflictsToResolve[] conflicts =
                new com.ibm.team.filesystem.client.rest.parameters.ParmsConflictsToResolve[conflictArtifactList.Count];
            int i = 0;
            try {
                // Unlike local conflicts, each entry also carries Kind and ConflictType from the
                // conflict DTO.
                foreach (ConflictArtifact conflictArtifact  in conflictArtifactList) {
                    com.ibm.team.filesystem.client.rest.parameters.ParmsConflictsToResolve conflictToResolve = new com.ibm.team.filesystem.client.rest.parameters.ParmsConflictsToResolve();
                    conflictToResolve.componentItemId = conflictArtifact.componentArtifact.component.ComponentItemId;
                    conflictToResolve.versionableItemId = conflictArtifact.conflict.VersionableItemId;
                    conflictToResolve.kind = conflictArtifact.conflict.Kind;
                    conflictToResolve.conflictType = conflictArtifact.conflict.ConflictType;
                    conflicts[i++] = conflictToResolve;
                }

                com.ibm.team.filesystem.client.rest.parameters.ParmsCreateCurrentPatch parms =
                    new com.ibm.team.filesystem.client.rest.parameters.ParmsCreateCurrentPatch();
                parms.workspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
                // Uses the Workspace and Component properties as they stand when Run is called,
                // not the artifacts' own workspace, so replacing them redirects the patch.
                parms.workspace.repositoryUrl = Workspace.RepositoryUrl;
                parms.workspace.workspaceItemId = Workspace.WorkspaceItemId;
                parms.componentItemId = Component.ComponentItemId;
                parms.conflicts = conflicts;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;

                parms.externalTool = OpenCompareEditor.getExternalAutoResolveParms();

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);                
                Result = FilesystemClient.DefaultInstance.CreateCurrentPatch(parms, new SubProgressMonitor(monitor, 8));
                // True unless the client reports cancellation; Result holds the patch outcome
                // either way.
                return !Result.Cancelled;  
            } finally {
                monitor.Done();
            }
        }
    }
    /// <summary>
    /// Completes change sets in one request, using the first artifact's cfa and workspace for every
    /// id.
    /// </summary>
    public class CompleteOperation : AbstractOperation {
        private readonly List<ChangeSetArtifact> changeSetArtifactList;

        public CompleteOperation(List<ChangeSetArtifact> changeSetArtifactList) {
            this.changeSetArtifactList = changeSetArtifactList;
        }

        public override bool Run(IProgressMonitor monitor) {

            monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.CompleteOperation_progress, 10);
            // An empty list returns true at once, before the try, with no request sent.
            if(changeSetArtifactList.Count <= 0){
                return true;    
            }
            ChangeSetArtifact firstChangeSetArtifact = changeSetArtifactList[0];
            string cfa = firstChangeSetArtifact.componentArtifact.workspaceArtifact.cfa;
            string[] changeSetIds = new string[changeSetArtifactList.Count];
            int i = 0;
            try {
                foreach (ChangeSetArtifact artifact in changeSetArtifactList) {
                    // Ids are sent in list order, one slot per artifact.
                    changeSetIds[i++] = artifact.changeSet.ChangeSetItemId;
                }
                com.ibm.team.filesystem.client.rest.parameters.ParmsCompleteChangeSets parms =
                    new com.ibm.team.filesystem.client.rest.parameters.ParmsCompleteChangeSets();
                parms.workspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
                parms.workspace.repositoryUrl = firstChangeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                parms.workspace.workspaceItemId = firstChangeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                parms.changeSetItemIds = changeSetIds;

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                FilesystemClient.DefaultInstance.CompleteChangeSets(cfa, parms, new SubProgressMonitor(monitor, 8));

                return true;
            } finally {
                monitor.Done();
            }
        }
    }

    /// <summary>
    /// Sets the same comment on each change set id, making one client call per id, all against the
    /// same repository URL.
    /// </summary>
    public class EditChangeSetCommentOperation : AbstractOperation {
        private readonly string repositoryURL;
        private readonly string[] changeSetItemIds;
        private readonly string comment;

        public EditChangeSetCommentOperation(string repositoryURL, string[] changeSetItemIds, string comment) {
            this.repositoryURL = repositoryURL;
            this.changeSetItemIds = changeSetItemIds;
            this.comment = comment;
        }

        public override bool Run(IProgressMonitor monitor) {
            try {
                // Units scale with the id count: three ids start the monitor at 30. Each pass
                // reports 2 and gives 7 to the call's sub-monitor, and the finally block adds 1
                // more. With no ids the loop is skipped and true is returned.
                monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.EditCommentProgressMessage, 10 * changeSetItemIds.Length);

                for (int i = 0; i < changeSetItemIds.Length; i++) {
                    com.ibm.team.filesystem.client.rest.parameters.ParmsSetChangeSetComment parms =
                        new com.ibm.team.filesystem.client.rest.parameters.ParmsSetChangeSetComment();
                    parms.changeSet = new com.ibm.team.filesystem.client.rest.parameters.ParmsChangeSet();
                    parms.changeSet.repositoryUrl =  repositoryURL;
                    parms.changeSet.changeSetItemId = changeSetItemIds[i];
                    parms.comment = comment;

                    monitor.Worked(2);
                    // Checked once per id; comments already set by earlier passes are not reverted
                    // by this method.
                    ProgressMonitorUtil.CheckCancel(monitor);

                    FilesystemClient.DefaultInstance.SetChangeSetComment(parms, new SubProgressMonitor(monitor, 7));
                }
                return true;
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }

    /// <summary>
    /// Sends the conflicts to EvaluateResolveWithProposed and exposes both the request it built and
    /// the values identifying its workspace as public fields.
    /// </summary>
    public class EvaluateResolveWithProposedOperation : AbstractOperation {

        private readonly List<ConflictArtifact> conflictArtifactList;
        public com.ibm.team.filesystem.rest.client.conflict.ResolveWithProposedEvaluationDTO Result { get; set; }
        /// <summary>
        /// Filled by Run: Conflicts holds the request, and Cfa, RepositoryUrl and WorkspaceId hold
        /// values taken from the first artifact; all stay null until Run.
        /// </summary>
        public com.ibm.team.filesystem.client.rest.parameters.ParmsResolveWithProposed Conflicts;       
        public string Cfa;
        public string RepositoryUrl;
        public string WorkspaceId;

        public EvaluateResolveWithProposedOperation(List<ConflictArtifact> conflictArtifactList) {
            this.conflictArtifactList = conflictArtifactList;
        }

        public override bool Run(IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(
                monitor,
                com.ibm.team.filesystem.client.resources.FilesystemClientResources.ResolveWithProposedOperation_progress, 10);
            
            // Index 0 requires a non-empty list; only the first artifact's cfa and workspace are
            // used for the whole batch.
            ConflictArtifact componentConflict = conflictArtifactList[0];
            Cfa = componentConflict.componentArtifact.workspaceArtifact.cfa;
            WorkspaceId = componentConflict.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
            RepositoryUrl = componentConflict.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
            com.ibm.team.filesystem.client.rest.parameters.ParmsConflictsToResolveWithProposed[] conflicts =
                new com.ibm.team.filesystem.client.rest.parameters.ParmsConflictsToResolveWithProposed[conflictArtifactList.Count];
            int i = 0;
            try {
                foreach (ConflictArtifact artifact in conflictArtifactList) {
                    com.ibm.team.filesystem.client.rest.parameters.ParmsConflictsToResolveWithProposed conflictToResolve =
                        new com.ibm.team.filesystem.client.rest.parameters.ParmsConflictsToResolveWithProposed();
                    conflictToResolve.componentItemId = artifact.componentArtifact.component.ComponentItemId;
                    conflictToResolve.versionableItemId = artifact.conflict.VersionableItemId;
                    conflictToResolve.kind = artifact.conflict.Kind;
                    conflictToResolve.conflictType = artifact.conflict.ConflictType;
                    conflicts[i++] = conflictToResolve;
                }
                Conflicts =
                    new com.ibm.team.filesystem.client.rest.parameters.ParmsResolveWithProposed();
                Conflicts.workspace = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
                Conflicts.workspace.repositoryUrl = componentConflict.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                Conflicts.workspace.workspaceItemId = componentConflict.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                Conflicts.conflictsToResolve = conflicts;
                // A fresh UpdateSandboxDilemma with default settings on each Run; unlike the other
                // operations, callers cannot preset it.
                com.ibm.team.filesystem.client.dilemma.UpdateSandboxDilemma UpdateSandboxDilemma = new com.ibm.team.filesystem.client.dilemma.UpdateSandboxDilemma();
                Conflicts.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);
                Result = FilesystemClient.DefaultInstance.EvaluateResolveWithProposed(Cfa, Conflicts, new SubProgressMonitor(monitor, 8));
                // Returns true whenever the call returns; the evaluation is left in Result for the
                // caller to inspect.
                return true;
            } finally {
                monitor.Done();
            }
        }
    }
}
