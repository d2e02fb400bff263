/*
 * Searches the history view entry by entry, from a given change set toward a limiting index, for
 * the nearest change set that changes a given file, and returns that change. Each change set entry
 * it passes is fetched from the repository with its changes included. The fetched change set is
 * then scanned for a change whose versionable item id matches the file. Both private helpers serve
 * only this search.
 */
using System.Collections.ObjectModel;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    internal class CompareFileUtil
    {
        /// <summary>
        /// Returns null when a reference argument is null, when the current change set is not in
        /// the view, or when no entry within the bounds changes the file. The starting entry is
        /// skipped and the limit is inclusive: from index 5 with searchUp true and limitingIndex 2,
        /// entries 4, 3 and 2 are checked.
        /// </summary>
        public static ChangeSyncDTO GetClosestChangeWithStateForVersionable(HistoryView historyView, com.ibm.team.filesystem.common.wrappers.FileItemWrapper fileItem, string currentChangeSetId, int limitingIndex, bool searchUp, IProgressMonitor monitor)
        {
            if (historyView == null || fileItem == null || currentChangeSetId == null)
            {
                return null;
            }

            monitor.BeginWork(ScmUIHistoryViewResources.FetchingVersionableStateForComparison, 10);
            try
            {
                FilesystemClient client = FilesystemClient.DefaultInstance;
                int index = historyView.GetHistoryIndex(currentChangeSetId);
                // Negative means the change set is not in the current input.
                if (index < 0)
                {
                    return null;
                }
                ObservableCollection<HistoryViewItem> historyFromCurrentPoint = historyView.GetCurrentInput().HistoryEntries;

                // Searching up moves to lower indexes, searching down to higher ones.
                int modifier = searchUp ? -1 : 1;
                index += modifier;
                while (true)
                {
                    // Each direction stops past its inclusive limit or past the end of the list.
                    // With limitingIndex -1 the downward search stops at once, while the upward
                    // one runs to index 0.
                    if (!searchUp)
                    {
                        if (index > limitingIndex)
                        {
                            break;
                        }
                        if (index >= historyFromCurrentPoint.Count)
                        {
                            break;
                        }
                    }
                    if (searchUp)
                    {
                        if (index < limitingIndex)
                        {
                            break;
                        }
                        if (index < 0)
                        {
                            break;
                        }
                    }
                    // Entries that are not change sets are skipped without a fetch.
                    if (historyFromCurrentPoint[index].Wrapper is ChangeSetWrapper)
                    {
                        ChangeSetWrapper cs = historyFromCurrentPoint[index].Wrapper as ChangeSetWrapper;
                        ParmsGetChangeSets parms = CreateGetChangeSetParms(fileItem, cs.ChangeSetId);
                        ChangeSetSyncDTO[] setDtos = client.GetChangeSetDTOs(parms, new SubProgressMonitor(monitor, 3));
                        // A result is used only when exactly one change set comes back; otherwise
                        // the search moves on.
                        if (setDtos != null && setDtos.Length == 1)
                        {
                            ChangeSyncDTO changeForFile = FindChangeForFile(setDtos[0], fileItem.FileItemId);
                            if (changeForFile != null)
                            {
                                return changeForFile;
                            }
                        }
                    }
                    index += modifier;
                }
            }
            finally
            {
                // Runs on every exit, including the early returns inside the try.
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Returns the first change in any folder whose versionable item id equals the file id, or
        /// null; folders or change sets without a change list are skipped.
        /// </summary>
        static ChangeSyncDTO FindChangeForFile(ChangeSetSyncDTO changeSet, string fileItemId)
        {
            if (changeSet.Changes == null)
            {
                return null;
            }
            foreach (ChangeFolderSyncDTO folder in changeSet.Changes)
            {
                if (folder.Changes == null)
                {
                    continue;
                }
                foreach (ChangeSyncDTO change in folder.Changes)
                {
                    if (change.VersionableItemId == fileItemId)
                    {
                        return change;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Requests the change set in the context of the file's workspace with changes included,
        /// which the scan above needs.
        /// </summary>
        static ParmsGetChangeSets CreateGetChangeSetParms(com.ibm.team.filesystem.common.wrappers.FileItemWrapper fileItem, string changeSetId)
        {
            string repositoryURL = fileItem.RepositoryURL;

            ParmsContext context = new ParmsContext();
            context.repositoryUrl = repositoryURL;
            context.itemId = fileItem.WorkspaceId;
            context.type = "workspace";

            ParmsResolveChangeSet settings = new ParmsResolveChangeSet();
            settings.context = context;
            settings.includeChanges = true;

            ParmsGetChangeSets parms = new ParmsGetChangeSets();
            parms.changeSetItemIds = new string[] { changeSetId };
            parms.repositoryUrl = repositoryURL;
            parms.settings = settings;

            return parms;
        }
    }
}
