/*
 * Base for workspace update operations: it holds update flags, the dilemma objects and the update
 * result for subclasses and callers. The constructor gives the dilemmas their defaults. When the
 * preference to hide the disconnected-component warning is on, it also sets that direction to
 * "continue". Run copies two preferences onto the caller's parameters and passes them to the
 * filesystem client.
 */
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common.preferences;

namespace com.ibm.team.filesystem.client.operations
{
    public abstract class WorkspaceUpdateOperation : AbstractOperation
    {
        public bool flagComponentReplacementCandidates;
        public bool flagComponentFlowAdditions;
        public bool flagComponentFlowDeletions;
        public bool flagActiveChangeSetsInComponent;
        public bool flagConfigurationsWithUnCheckedInChanges;
        public bool flagMergeInGapEditor;
        public bool flagAcceptGapFillers;
        public bool flagPortInProgress;
        public bool flagComponentDisconnected;
        public bool flagNoBackupBaselinesComponents;
        public bool flagComponentInMultipleHierarchies;
        public bool flagInaccessibleComponentsNotInSeed;
        public bool flagComponentWithNWayConflicts;

        public WorkspaceUpdateResultDTO Result { get; set; }
        public ParmsWorkspaceUpdateDilemmaHandler WorkspaceUpdateDilemmaHandler { get; set; }
        public PendingChangesDilemma PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }
        /// <summary>
        /// The constructor starts it as false rather than null.
        /// </summary>
        public bool? EvaluateRequestOnly { get; set; }

        public WorkspaceUpdateOperation()
        {
            // Only the handler parameters of a fresh WorkspaceUpdateDilemma are kept; the wrapper
            // object is not stored.
            WorkspaceUpdateDilemmaHandler = new WorkspaceUpdateDilemma().workspaceUpdateDH;
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
            EvaluateRequestOnly = false;

            // The preference is read once here, so changing it later does not affect an operation
            // that already exists.
            if (ScmPreferences.Instance.HideWarningForDisconnectedComponent)
            {
                WorkspaceUpdateDilemmaHandler.disconnectedComponentsDirection = "continue";
            }
        }

        /// <summary>
        /// Overrides the direction set in the constructor either way: true gives "cancel" and false
        /// gives "continue".
        /// </summary>
        public void SetDisconnectedComponentsDirection(bool cancelOperation)
        {
            if (cancelOperation)
            {
                WorkspaceUpdateDilemmaHandler.disconnectedComponentsDirection = "cancel";
            }
            else
            {
                WorkspaceUpdateDilemmaHandler.disconnectedComponentsDirection = "continue";
            }
        }

        public WorkspaceUpdateResultDTO Run(ParmsWorkspaceUpdate parmsWorkspaceUpdate, IProgressMonitor monitor)
        {
            // These two fields are overwritten on the caller's object on every call. Apart from
            // them, the parameters go to WorkspaceUpdate as given: this method does not add the
            // dilemma handlers held here and does not store into Result.
            parmsWorkspaceUpdate.autoResolve = ScmPreferences.Instance.AutoResolveOnAccept;
            parmsWorkspaceUpdate.reportDeleteDeleteConflicts = ScmPreferences.Instance.ReportDeleteDeleteConflicts;
            return FilesystemClient.DefaultInstance.WorkspaceUpdate(parmsWorkspaceUpdate, monitor);
        }

    }
}
