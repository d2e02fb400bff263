/*
 * Discards a set of change sets from one workspace by sending their ids, the workspace identity,
 * the three dilemma instructions and a lock-release choice to the filesystem client. The
 * lock-release choice is read from the client's auto-lock preferences once, when the operation is
 * built, so later preference changes do not affect an existing instance. Run returns false when
 * the service reports the discard as cancelled.
 */
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    ///
    /// Discard operation
    ///
    /// <para>
    /// An operation for discarding change set(s)
    /// </para>
    /// </summary>
    public class DiscardOperation : AbstractOperation
    {
        private readonly string repositoryURL;
        private readonly string workspaceId;
        private readonly string[] changeSetItemIds;

        public bool flagConfigurationsWithUnCheckedInChanges = false;

        public DiscardResultDTO Result { get; set; }
        public PendingChangesDilemma PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        /// <summary>
        /// Nullable; whatever GetAutoLockAction returns, including null, is passed to the service
        /// unchanged. The private setter means only the constructor sets it.
        /// </summary>
        public bool? AutoReleaseLocks { get; private set; }

        public DiscardOperation(string repositoryURL, string workspaceId, string[] changeSetItemIds)
        {
            this.repositoryURL = repositoryURL;
            this.workspaceId = workspaceId;
            this.changeSetItemIds = changeSetItemIds;
            this.PendingChangesDilemma = new PendingChangesDilemma();
            this.OutOfSyncDilemma = new OutOfSyncDilemma();
            this.UpdateSandboxDilemma = new UpdateSandboxDilemma();

            /* Initialize 'releaseLock' with relevant value from preference */
            com.ibm.team.scm.common.IAutoLockOptions autoLockOptions = com.ibm.team.scm.client.ScmClient.DefaultInstance.AutoLockOptions;
            this.AutoReleaseLocks =
                    AutoLockDilemma.GetAutoLockAction(autoLockOptions.DiscardLockedAction, true);
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // Ten units: one here, one after setup, seven in the service call and the last one in
            // finally.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.DiscardOperation_progress, 10);
            monitor.Worked(1);

            try
            {
                /* Setup Input Args */
                ParmsDiscardChangeSets inargs = new ParmsDiscardChangeSets();
                inargs.workspace = new ParmsWorkspace();
                inargs.workspace.repositoryUrl = repositoryURL;
                inargs.workspace.workspaceItemId = workspaceId;
                inargs.changeSetItemIds = changeSetItemIds;
                inargs.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                inargs.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                inargs.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;

                inargs.autoReleaseLocks = this.AutoReleaseLocks;

                monitor.Worked(1);
                // Cancelling here leaves the change sets untouched, since no request has gone out.
                ProgressMonitorUtil.CheckCancel(monitor);

                /* Invoke the service to discard the change sets */
                Result = FilesystemClient.DefaultInstance.DiscardChangeSets(inargs, new SubProgressMonitor(monitor, 7));
                /* Return true if we are good */
                return !Result.Cancelled;
            }
            finally
            {
                // Adds the final unit even when the call throws, before Done closes the monitor.
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }
}
