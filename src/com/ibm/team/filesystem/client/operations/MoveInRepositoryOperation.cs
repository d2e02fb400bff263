/*
 * Moves a sandbox resource to another component or parent folder in the repository through
 * FilesystemClient.MoveInRepository. The target is either given as component and parent ids or
 * derived from a destination sandbox folder. Three dilemma objects, created in the constructor and
 * replaceable through their properties, supply the instructions the move call receives. After Run,
 * Result holds the server's response.
 */
namespace com.ibm.team.filesystem.client.operations
{
    using com.ibm.team.filesystem.client.dilemma;
    using com.ibm.team.filesystem.client.resources;
    using com.ibm.team.filesystem.rest.client.resource;
    using com.ibm.team.filesystem.rest.client.workspace;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.repository;
    using com.ibm.team.repository.common;
    using System;


    public class MoveInRepositoryOperation : AbstractOperation
    {
        public MoveFoldersInWorkspaceResultDTO Result { get; set; }
        public bool flagConfigurationsWithUnCheckedInChanges;

        /// <summary>
        /// The target fields may be null at construction. When the component id is missing, Run
        /// fills these fields from destinationFolder, overwriting targetParentId and
        /// targetComponentName.
        /// </summary>
        private ResourcePropertiesDTO sourceProperties;
        private string targetComponentId;
        private string targetComponentName;
        private string targetParentId;
        private String destinationFolder;

        public PendingChangesDilemma PendingChangesDilemma { get; set; }
        public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
        public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

        public MoveInRepositoryOperation(ResourcePropertiesDTO sourceProperties, String destinationSandboxFolder, string targetComponentId, string targetComponentName, string targetParentId)
        {
            this.sourceProperties = sourceProperties;
            this.destinationFolder = destinationSandboxFolder;
            this.targetComponentId = targetComponentId;
            this.targetComponentName = targetComponentName;
            this.targetParentId = targetParentId;
            PendingChangesDilemma = new PendingChangesDilemma();
            OutOfSyncDilemma = new OutOfSyncDilemma();
            UpdateSandboxDilemma = new UpdateSandboxDilemma();
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // The label names the component when it is known up front; when the component is only
            // found through the folder, the subtask is updated later.
            String label = targetComponentName;
            if (targetComponentName == null)
            {
                label = FilesystemClientResources.MOVING_IN_REPOSITORY;
            }
            else
            {
                label = String.Format(FilesystemClientResources.MOVING_TO_COMPONENT, targetComponentName);
            }

            // 20 units: 10 for the folder lookup, spent only when that lookup runs, and 10 for the
            // move.
            monitor = ProgressMonitorUtil.BeginWork(monitor, label, 20);

            try
            {
                FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                String sandboxPath = sourceProperties.Share.SandboxPath;

                // An explicit component id takes precedence; destinationFolder is consulted only
                // when no component id was given.
                if (targetComponentId == null && destinationFolder != null)
                {
                    // If a folder is selected, get the component it belongs to
                    ResourcePropertiesDTO targetFolderProperties = FilesystemClient.DefaultInstance.GetResourceProperties(sandboxPath, destinationFolder, false, new SubProgressMonitor(monitor, 10));
                    // A folder outside any share leaves the component id null, which leads to the
                    // exception below.
                    if (targetFolderProperties.Share != null)
                    {
                        targetComponentId = targetFolderProperties.Share.ComponentItemId;
                        targetParentId = targetFolderProperties.ItemId;
                        targetComponentName = targetFolderProperties.Share.ComponentName;
                        monitor.Subtask = String.Format(FilesystemClientResources.MOVING_TO_COMPONENT, targetComponentName);
                    }
                }

                // Also reached when neither a component id nor a destination folder was given; in
                // that case the message is formatted with a null folder.
                if (targetComponentId == null)
                {
                    throw new TeamRepositoryException(String.Format(FilesystemClientResources.MOVE_IN_REPO_FAILED_DEST_FOLDER_NOT_SHARED, destinationFolder));
                }

                Result = fsClient.MoveInRepository(sandboxPath, sourceProperties, targetComponentId, targetComponentName, targetParentId, PendingChangesDilemma.Instruction, OutOfSyncDilemma.Instruction, UpdateSandboxDilemma.Instruction, new SubProgressMonitor(monitor, 10));
                // Returns false only when the result reports cancellation, and true otherwise.
                return (Result.Cancelled != true);
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
