/*
 * Supplies the state a file has just after a given change set. GetFileState fetches the change set
 * from the file's workspace, then finds the change that touches this file and returns that
 * change's after-state id. It returns null when the change set or a matching change is missing.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class AfterChangeSetFileStateProvider : IFileStateProvider
    {
        private readonly FileItemWrapper fileItem;
        private readonly String changeSetItemId;
        
        public AfterChangeSetFileStateProvider(FileItemWrapper fileItem, String changeSetItemId)
        {
            this.fileItem = fileItem;
            this.changeSetItemId = changeSetItemId;
        }
        
        public String GetFileState(ITeamRepository rep, IProgressMonitor monitor)
        {
            var changeSet = FilesystemClient.DefaultInstance.GetChangeSetInWorkspace(rep, fileItem.WorkspaceId, changeSetItemId, monitor);
            if (changeSet != null)
            {
                var change = FindChangeForFile(changeSet, fileItem.FileItemId);
                if (change != null)
                {
                    return change.AfterStateId;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Searches two levels, the change set's folder groups and then each group's changes. It
        /// returns the first change whose versionable item id equals fileItemId, skips null lists
        /// at either level, and returns null when nothing matches.
        /// </summary>
        protected static com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO FindChangeForFile(com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO changeSet, String fileItemId)
        {
            if (changeSet.Changes != null)
            {
                foreach (var changeFolder in changeSet.Changes)
                {
                    if (changeFolder.Changes != null)
                    {
                        foreach (var change in changeFolder.Changes)
                        {
                            if (change.VersionableItemId == fileItemId)
                            {
                                return change;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
