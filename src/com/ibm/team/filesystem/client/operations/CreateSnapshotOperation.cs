/*
 * Asks the filesystem client to create a snapshot of one workspace, sending its repository URL and
 * item id, the name and comment, and the four dilemma instructions. New baselines are always
 * requested, and forceBaselineCreation is passed through as given. After the call, baseline
 * information is refreshed for the workspace that owns the returned snapshot. The handler
 * properties can be swapped after construction, because Run reads them only while building the
 * arguments.
 */
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    ///
    /// Create Snapshot operation
    ///
    /// <para>
    /// An operation for creating a Snapshot
    /// </para>
    /// </summary>
    public class CreateSnapshotOperation : AbstractOperation
    {
        private readonly WorkspaceWrapper workpaceWrapper;
        /// <summary>
        /// May be null; Run then leaves componentItemIds on the request unset.
        /// </summary>
        private readonly string[] excludedComponentIds;
        private readonly string name;
        private readonly string comment;
        private readonly bool forceBaselineCreation;

        public bool flagInaccessibleConfigurationsInSubcomponents = false;
        public bool flagConfigurationsWithUnCheckedInChanges = false;
        public bool flagConfigurationsWithUncheckedInChangesInSubcomponents = false;
        public bool flagActiveChangeSetsInConfigurations = false;
        public bool flagActiveChangeSetsInSubcomponents = false;
        public bool flagNotFoundConfigurationsInSubcomponents = false;
        public bool flagEntireHierarchyNotIncludedInSnapshot = false;

        public CreateBaselineSetResultDTO Result {get; set;}
        public ParmsCreateBaselineSetDilemmaHandler CreateBaselineSetDilemmaHandler {get; set;}
        public PendingChangesDilemma PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        public CreateSnapshotOperation(WorkspaceWrapper workpaceWrapper, string[] excludedComponentIds, 
            string name, string comment, bool forceBaselineCreation)
        {
            this.workpaceWrapper = workpaceWrapper;
            this.excludedComponentIds = excludedComponentIds;
            this.name = name;
            this.comment = comment;
            this.forceBaselineCreation = forceBaselineCreation;
            this.PendingChangesDilemma = new PendingChangesDilemma();
            this.OutOfSyncDilemma = new OutOfSyncDilemma();
            // Defaults give Run an instruction for each dilemma even when the caller sets none.
            this.CreateBaselineSetDilemmaHandler = CreateBaselineSetDilemma.DefaultInstance;
            this.UpdateSandboxDilemma = new UpdateSandboxDilemma();
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // Ten units: two for setting up the arguments, eight for the service call.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.CreateSnapshotOperation_progress, 10);
            try
            {
                /* Setup Input Args */
                ParmsCreateBaselineSet inargs = new ParmsCreateBaselineSet();
                inargs.workspace = new ParmsWorkspace();
                inargs.workspace.repositoryUrl = workpaceWrapper.RepositoryURL;
                inargs.workspace.workspaceItemId = workpaceWrapper.ItemId;
                inargs.name = name;
                inargs.comment = comment;
                // Set to true on every run; only forceBaselineCreation varies with the caller's
                // input.
                inargs.createNewBaselines = true;
                inargs.forceBaselineCreation = forceBaselineCreation;

                // When null, componentItemIds keeps whatever default the parameter object has.
                if (excludedComponentIds != null)
                {
                    inargs.componentItemIds = excludedComponentIds;
                }

                inargs.createBaselineSetDilemmaHandler = CreateBaselineSetDilemmaHandler;
                inargs.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                inargs.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                inargs.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;

                monitor.Worked(2);
                // Cancelling here stops before any request reaches the server.
                ProgressMonitorUtil.CheckCancel(monitor);

                /* Invoke the service to create the snapshot */
                Result = FilesystemClient.DefaultInstance.CreateSnapshot(inargs, new SubProgressMonitor(monitor, 8));

                /* Update respective Baselines in Workspace */
                if (Result != null && Result.BaselineSet != null)
                {
                    ComponentBaselineUpdater.UpdateBaselineInformation(
                                Result.BaselineSet.RepositoryURL, Result.BaselineSet.OwnerWorkspaceItemId);
                }

                /* Return true if we are good */
                return !Result.Cancelled;
            }
            finally
            {
                // Closes the monitor whether the call succeeds, is cancelled or throws.
                monitor.Done();
            }
        }
    }
}
