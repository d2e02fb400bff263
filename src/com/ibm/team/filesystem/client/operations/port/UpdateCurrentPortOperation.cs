/*
 * Updates the port in progress for one component with the given change ids, an optional new parent
 * id and an action. These are sent with the inherited dilemma instructions and the external tool
 * settings. After the update, if every change in the current patch is resolved, it fetches the
 * patch's target change set and marks the target spurious when that set has no changes. Progress
 * is split into 10 units: 2 for building the request, 5 for the update and 3 for the target
 * lookup.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations.port
{
    public class UpdateCurrentPortOperation : AbstractPortOperation
    {
        private readonly string[] changeIds;
        private readonly string[] changeDetailsToResolve;
        private readonly string parentId;
        private readonly string action;

        public bool forceOperation = false;
        /// <summary>
        /// Sent as it stands; set it to false or null before Run to change the request.
        /// </summary>
        public bool? bestEffort = true;

        public UpdateCurrentPatchResultDTO Result { get; private set; }
        /// <summary>
        /// Run sets it true for an empty target and false when changes remain unresolved. If all
        /// changes are resolved but the target has changes or cannot be fetched, it keeps its prior
        /// value.
        /// </summary>
        public bool isTargetSpurious = false;

        /// <summary>
        /// Uses no new parent, passing null as parentId.
        /// </summary>
        public UpdateCurrentPortOperation(string repositoryUrl, string workspaceId, string componentId, string[] changeIds, string action)
            : this(repositoryUrl, workspaceId, componentId, changeIds, null, action)
        {
        }
        public UpdateCurrentPortOperation(string repositoryUrl, string workspaceId, string componentId, string[] changeIds, string parentId, string action)
            : base(repositoryUrl, workspaceId, componentId)
        {
            this.changeIds = changeIds;
            this.parentId = parentId;
            this.action = action;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor.BeginWork(FilesystemClientResources.FilesystemClient_operation_update_current_port, 10);
            try
            {
                var workspace = new ParmsWorkspace
                {
                    repositoryUrl = RepositoryUrl,
                    workspaceItemId = WorkspaceId
                };
                var parms = new ParmsUpdateCurrentPatch();
                parms.componentItemId = ComponentId;
                parms.workspace = workspace;
                parms.changeIds = changeIds;
                parms.newParenId = parentId;
                parms.force = true;
                parms.action = action;
                parms.bestEffort = bestEffort;
                parms.outOfSyncInstructions = OutOfSyncDilemma.Instruction;
                parms.sandboxUpdateDilemmaHandler = UpdateSandboxDilemma.Instruction;
                parms.pendingChangesDilemmaHandler = PendingChangesDilemma.Instruction;
                parms.updateDilemmaHandler = UpdateDilemma.Instruction;
                parms.externalTool = OpenCompareEditor.getExternalAutoResolveParms();

                monitor.Worked(2);

                // This is the only cancellation check, placed after the request is built and
                // before the 5-unit server call.
                ProgressMonitorUtil.CheckCancel(monitor);
                Result = FilesystemClient.DefaultInstance.UpdateCurrentPort(parms, new SubProgressMonitor(monitor, 5));

                // check for a spurious changeset
                if (AllChangesResolved(Result))
                {
                    // get the target changeset and see if it is empty
                    ChangeSetSyncDTO targetChangeSet = GetTargetChangeSet(Result, new SubProgressMonitor(monitor, 3));
                    // A missing target counts as not spurious, while a target whose Changes is
                    // null or empty counts as spurious.
                    if (targetChangeSet != null && (targetChangeSet.Changes == null || targetChangeSet.Changes.Length == 0))
                    {
                        isTargetSpurious = true;
                    }
                }
                else
                {
                    isTargetSpurious = false;
                }
                return !Result.Cancelled;
            }
            finally
            {
                // Runs on every exit, including when an exception propagates.
                monitor.Done();
            }
        }

        /// <summary>
        /// Treats a null result, a missing patch or a patch with no changes as all resolved. For
        /// changes [resolved, unresolved] it returns false at the second.
        /// </summary>
        private bool AllChangesResolved(UpdateCurrentPatchResultDTO result)
        {
            if (result != null && result.CurrentPatch != null && result.CurrentPatch.Changes != null && result.CurrentPatch.Changes.Length > 0)
            {
                foreach (VersionableChangeDTO change in result.CurrentPatch.Changes)
                {
                    if (!change.Resolved)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Asks only for the target change set, with its changes but without linked items or
        /// folders, and returns it only when exactly one comes back. Otherwise, or when there is no
        /// target id, it returns null.
        /// </summary>
        private ChangeSetSyncDTO GetTargetChangeSet(UpdateCurrentPatchResultDTO result, IProgressMonitor monitor)
        {
            if (result != null && result.CurrentPatch != null && result.CurrentPatch.TargetChangeSetId != null)
            {
                string changeSetId = result.CurrentPatch.TargetChangeSetId;
                var parms = new ParmsGetChangeSets();
                parms.changeSetItemIds = new string[] { changeSetId };
                parms.repositoryUrl = RepositoryUrl;
                parms.includeLinked = false;
                parms.settings = new ParmsResolveChangeSet() { includeChanges = true, includeFoldersInChangeLists = false };
                var changeSets = FilesystemClient.DefaultInstance.GetChangeSetDTOs(parms, monitor);
                if (changeSets != null && changeSets.Length == 1)
                {
                    return changeSets[0];
                }
            }
            return null;
        }
    }
}
