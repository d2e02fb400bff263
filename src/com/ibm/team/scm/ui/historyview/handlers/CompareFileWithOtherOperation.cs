/*
 * Opens a compare of one file between two history entries held in the first two CompareFileData
 * items. For each entry without a state id, that entry's change set is fetched. If the change set
 * changes the file, that change supplies the state. Otherwise CompareFileUtil searches the history
 * view between the two entries for the nearest change, and if none is found the run ends with
 * ChangeNotFoundException. The state, path hint and label are written back into the shared items,
 * so an entry that already has a state id is not fetched again. The compare editor then opens on
 * the two states.
 */
using System;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.ui.labels;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    internal class CompareFileWithOtherOperation : AbstractOperation
    {
        private readonly FileItemWrapper fileItem;
        private readonly HistoryView historyView;
        /// <summary>
        /// Shared with the caller; Run fills in state ids, path hints and labels.
        /// </summary>
        private CompareFileData[] fileData;

        public CompareFileWithOtherOperation(FileItemWrapper fileItem, CompareFileData[] fileData, HistoryView historyView)
        {
            this.fileItem = fileItem;
            this.fileData = fileData;
            this.historyView = historyView;
        }

        /// <summary>
        /// Returns true without opening anything when no copy file area is acquired or the entries
        /// are incomplete; other failures are thrown.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.CompareFileWithOtherBinding_operation_description, 100);
            try
            {
                FilesystemClient client = FilesystemClient.DefaultInstance;

                string repositoryURL = fileItem.RepositoryURL;

                string copyFileArea = CopyFileAreaUtils.DefaultInstance.AcquireACopyFileArea(new SubProgressMonitor(monitor, 10));
                if (copyFileArea == null)
                {
                    return true;
                }

                // Needs at least two non-null entries with change set ids; any further entries are
                // ignored.
                if (fileData == null || fileData.Length < 2 || fileData[0] == null || fileData[1] == null
                    || String.IsNullOrEmpty(fileData[0].ChangesetId) || String.IsNullOrEmpty(fileData[1].ChangesetId))
                {
                    return true;
                }

                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                if (repository == null)
                {
                    throw new UnknownRepositoryException(repositoryURL, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                monitor.Worked(1);

                if (String.IsNullOrEmpty(fileData[0].StateId))
                {
                    ParmsGetChangeSets parms = CreateGetChangeSetParms(repository, fileData[0].ChangesetId);
                    ChangeSetSyncDTO[] dtos = client.GetChangeSetDTOs(parms, new SubProgressMonitor(monitor, 3));
                    // Only the first returned change set is scanned.
                    ChangeSyncDTO change = FindChangeForFile(dtos[0], fileItem.FileItemId);
                    // do not continue if the user has cancelled the operation
                    ProgressMonitorUtil.CheckCancel(monitor);
                    if (change == null)
                    {
                        // The first entry searches up, toward lower indexes, bounded by the second
                        // entry's index. With the first entry at 7 and the second at 3, entries 6,
                        // 5, 4 and 3 are tried. When the first entry's index is lower than the
                        // second's, nothing is tried.
                        int limitingIndex = historyView.GetHistoryIndex(fileData[1].ChangesetId);
                        change = CompareFileUtil.GetClosestChangeWithStateForVersionable(historyView, fileItem, fileData[0].ChangesetId, limitingIndex, true, new SubProgressMonitor(monitor, 2));
                        if (change == null)
                        {
                            throw new ChangeNotFoundException();
                        }
                        // A change found by the search supplies its before-state, while a direct
                        // hit supplies its after-state.
                        fileData[0].StateId = change.BeforeStateId;
                        fileData[0].PathHint = change.PathHint;
                    }
                    else
                    {
                        fileData[0].StateId = change.AfterStateId;
                        fileData[0].PathHint = change.PathHint;
                    }
                    // The label always comes from the entry's own change set, even when the state
                    // came from another one. Only the first work item or the first OSLC link is
                    // used.
                    fileData[0].Label = GetLabel((dtos[0].WorkItems != null) ? dtos[0].WorkItems[0] : null, (dtos[0].OslcLinks != null) ? dtos[0].OslcLinks[0] : null, dtos[0].ChangeSetComment);
                }

                if (String.IsNullOrEmpty(fileData[1].StateId))
                {
                    ParmsGetChangeSets parms = CreateGetChangeSetParms(repository, fileData[1].ChangesetId);
                    ChangeSetSyncDTO[] dtos = client.GetChangeSetDTOs(parms, new SubProgressMonitor(monitor, 3));
                    ChangeSyncDTO change = FindChangeForFile(dtos[0], fileItem.FileItemId);
                    // do not continue if the user has cancelled the operation
                    ProgressMonitorUtil.CheckCancel(monitor);
                    if (change == null)
                    {
                        // The second entry searches down, toward higher indexes, bounded by the
                        // first entry's index. It uses the after-state whether the change came
                        // from its own change set or from the search.
                        int limitingIndex = historyView.GetHistoryIndex(fileData[0].ChangesetId);
                        change = CompareFileUtil.GetClosestChangeWithStateForVersionable(historyView, fileItem, fileData[1].ChangesetId, limitingIndex, false, new SubProgressMonitor(monitor, 2));
                        if (change == null)
                        {
                            throw new ChangeNotFoundException();
                        }
                    }
                    fileData[1].StateId = change.AfterStateId;
                    fileData[1].PathHint = change.PathHint;
                    fileData[1].Label = GetLabel((dtos[0].WorkItems != null) ? dtos[0].WorkItems[0] : null, (dtos[0].OslcLinks != null) ? dtos[0].OslcLinks[0] : null, dtos[0].ChangeSetComment);
                }

                // The first entry becomes the first side of the compare and the second entry the
                // second, and the external-editor option is requested.
                OpenCompareEditor.OpenOnRawChange(repositoryURL, copyFileArea, fileItem.FileItemId, fileData[0].StateId, fileData[0].PathHint, fileData[1].StateId, fileData[1].PathHint, fileData[0].Label,
                    fileData[1].Label, OpenCompareEditor.Options.UseExternalEditor, new SubProgressMonitor(monitor, 6));
            }
            finally
            {
                monitor.Done();
            }
            return true;
        }

        /// <summary>
        /// A work item label takes precedence, then the OSLC link's resolved description, then its
        /// local description. That text and the change set comment are joined as "label - comment",
        /// so "Task 12" and "Fix crash" give "Task 12 - Fix crash". When only one part is
        /// non-empty, that part is used alone. Control characters are stripped from the result.
        /// </summary>
        private static string GetLabel(WorkItemSyncDTO workitem, OslcLinkDTO oslcLink, string changeSetComment)
        {
            string leftLabel = String.Empty;
            if (workitem != null)
            {
                leftLabel = workitem.Label;
            }
            else if (oslcLink != null && (oslcLink.ResolvedDescription != null || oslcLink.LocalDescription != null))
            {
                leftLabel = oslcLink.ResolvedDescription ?? oslcLink.LocalDescription;
            }

            if (!String.IsNullOrEmpty(leftLabel) && !String.IsNullOrEmpty(changeSetComment))
            {
                return LabelUtil.RemoveControlCharacters(String.Format("{0} - {1}", leftLabel, changeSetComment));
            }
            else if (!String.IsNullOrEmpty(leftLabel))
            {
                return LabelUtil.RemoveControlCharacters(leftLabel);
            }
            else
            {
                return LabelUtil.RemoveControlCharacters(changeSetComment);
            }
        }

        /// <summary>
        /// Returns the first change, across all folders, whose versionable item id equals the file
        /// id, or null; missing change lists are skipped.
        /// </summary>
        protected static ChangeSyncDTO FindChangeForFile(ChangeSetSyncDTO changeSet, string fileItemId)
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
        /// Requests one change set with its changes in the context of the file's workspace, using
        /// the repository connection's URI.
        /// </summary>
        ParmsGetChangeSets CreateGetChangeSetParms(ITeamRepository repository, string changeSetId)
        {
            ParmsContext context = new ParmsContext();
            context.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            context.itemId = fileItem.WorkspaceId;
            context.type = "workspace";

            ParmsResolveChangeSet settings = new ParmsResolveChangeSet();
            settings.context = context;
            settings.includeChanges = true;

            ParmsGetChangeSets parms = new ParmsGetChangeSets();
            parms.changeSetItemIds = new string[] { changeSetId };
            parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            parms.settings = settings;

            return parms;
        }
    }
}
