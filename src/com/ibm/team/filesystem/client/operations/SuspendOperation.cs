/*
 * Suspends a set of change sets in one workspace. Run turns the artifact list into an id array and
 * adds the instructions from three dilemma objects and the lock-release setting. It then sends one
 * suspend request through the filesystem client. The dilemma objects are created in the
 * constructor and may be changed by callers before Run, which reads their instructions only while
 * building the request. Result keeps the reply, and Run returns false when it reports
 * cancellation.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using SuspendResultDTO = com.ibm.team.filesystem.rest.client.changeset.SuspendResultDTO;

namespace com.ibm.team.filesystem.client.operations
{
    public class SuspendOperation : AbstractOperation
    {
        /// <summary>
        /// The first entry decides the workspace, repository and sandbox used for every change set
        /// in the list.
        /// </summary>
        private readonly List<ChangeSetArtifact> changeSetArtifactList;
        public bool flagConfigurationsWithUnCheckedInChanges;

        public SuspendResultDTO Result { get; set; }

        public PendingChangesDilemma PendingChangesDilemma { get; set; }

        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }

        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        /// <summary>
        /// Each dilemma starts as a new default object, so Run never reads an unset instruction
        /// unless a caller replaces one with null.
        /// </summary>
        public SuspendOperation(List<ChangeSetArtifact> changeSetArtifactList)
        {
            this.changeSetArtifactList = changeSetArtifactList;
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();

            // suspend may require a lock on the component root
            IAutoLockOptions autoLock = ScmClient.DefaultInstance.AutoLockOptions;
            AutoReleaseLocks = AutoLockDilemma.GetAutoLockAction(autoLock.SuspendLockedAction, true); // default behavior is to release all the locks
        }

        /// <summary>
        /// Computed once from the suspend lock option, so later changes to the user's options don't
        /// affect an existing instance.
        /// </summary>
        public bool? AutoReleaseLocks { get; private set; }

        public override bool Run(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.SuspendOperation_progress, 10);
            try
            {
                // Needs at least one artifact; an empty list makes this index throw before any
                // progress is reported.
                var representChangeSet = changeSetArtifactList[0];
                var repositoryUrl = representChangeSet.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                var workspaceItemId = representChangeSet.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
                var cfa = representChangeSet.componentArtifact.workspaceArtifact.cfa;

                // create change set item ids array
                var changeSetItemIdArray = new string[changeSetArtifactList.Count];
                int cnt = 0;
                foreach (var artifact in changeSetArtifactList)
                {
                    // cnt walks the array in step with the list, so position i holds the id of the
                    // i-th artifact.
                    changeSetItemIdArray[cnt++] = artifact.changeSet.ChangeSetItemId;
                }

                // create suspend parms
                var parmsSuspendChangeSets = new ParmsSuspendChangeSets();
                parmsSuspendChangeSets.workspace = new ParmsWorkspace();
                parmsSuspendChangeSets.workspace.repositoryUrl = repositoryUrl;
                parmsSuspendChangeSets.workspace.workspaceItemId = workspaceItemId;
                parmsSuspendChangeSets.changeSetItemIds = changeSetItemIdArray;
                parmsSuspendChangeSets.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parmsSuspendChangeSets.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parmsSuspendChangeSets.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parmsSuspendChangeSets.autoReleaseLocks = AutoReleaseLocks;

                // Building the request accounts for 2 of the 10 units; the server call gets the
                // other 8 through the sub-monitor.
                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                // do the suspend
                FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                Result = fsClient.SuspendChangeSets(cfa, parmsSuspendChangeSets, new SubProgressMonitor(monitor, 8));
                // Result stays set even when this returns false, so callers can read the reply
                // that stopped the suspend.
                return !Result.Cancelled;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
