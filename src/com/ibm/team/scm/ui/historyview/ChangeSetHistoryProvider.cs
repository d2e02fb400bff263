using System.Collections.Generic;
using System.Diagnostics;

using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest;
using com.ibm.team.filesystem.rich.rest.dto;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.service.rest.internalimpl;

using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.scm.ui.historyview {
    /// <summary>
    /// Provides information for the history view based on a history input.
    /// </summary>
    public class ChangeSetHistoryProvider {

        #region Data Members

        private readonly IHistoryInput historyInput;

        #endregion
        #region Constructors

        public ChangeSetHistoryProvider(IHistoryInput historyInput) {
            this.historyInput = historyInput;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get the changeset history for a single file changeset
        /// </summary>
        /// <param name="changeSetId"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public ScmIntermediateHistory ComputeChangesetHistory(string changeSetId, IProgressMonitor monitor) {
            const string VERSIONABLE_ITEM_NAMESPACE = "com.ibm.team.filesystem";
            const string VERSIONABLE_ITEM_TYPE = "FileItem";

            // Total work is 20 units, but only 10 are reported here; the service call receives the
            // same monitor for the rest.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.ChangeSetHistoryProgressMessage, 20);
            // Any other input kind yields null, so callers must handle a null history.
            if (historyInput is ChangeSetsFromFile) {
                try {
                    monitor.Worked(10);

                    // This cast throws if the wrapper is not a FileItemWrapper, unlike
                    // GetFileItemWrapper, which returns null.
                    FileItemWrapper wrapper = (FileItemWrapper)((ChangeSetsFromFile)historyInput).Wrapper;
                    string fileItemId = wrapper.FileItemId;
                    ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
                    // An unknown repository URL surfaces as an exception listing the known
                    // repositories instead of a null history.
                    if (repository == null) {
                        throw new UnknownRepositoryException(wrapper.RepositoryURL, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                    }

                    // should the new version identifier be returned
                    bool showVersionInIntermediateHistory = ScmClient.DefaultInstance.VersionIdentifierOptions != null && ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInIntermediateHistory;

                    // Cancellation is checked once, just before the remote call, which is the slow
                    // step.
                    ProgressMonitorUtil.CheckCancel(monitor);
                    ScmIntermediateHistory intermediateHistory = ScmClient.DefaultInstance.GetChangeSetHistory(repository, changeSetId, fileItemId, VERSIONABLE_ITEM_NAMESPACE, VERSIONABLE_ITEM_TYPE, showVersionInIntermediateHistory, monitor);
                    return intermediateHistory;
                } finally {
                    // Done runs on every path out of the try, including exceptions and
                    // cancellation.
                    monitor.Done();
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the changeset per state history entries for the given intermediate history object.
        /// </summary>
        public List<IntermediateChangeSetStateViewItem> GetIntermediateChangeSetEntries(ScmIntermediateHistory intermediateHistory, ContentStatusDTO[] contentStatusDtos) {
            if (intermediateHistory.History == null) {
                return new List<IntermediateChangeSetStateViewItem>(0);
            }

            List<IntermediateChangeSetStateViewItem> entries = new List<IntermediateChangeSetStateViewItem>(intermediateHistory.History.Length);

            // A status array of a different length cannot be matched to states by index, so the
            // method then returns an empty list and only traces the mismatch.
            if (contentStatusDtos != null && contentStatusDtos.Length == intermediateHistory.History.Length) {
                for (int i = 0; i < intermediateHistory.History.Length; i++) {
                    ScmIntermediateChangeNode state = intermediateHistory.History[i];
                    ContentStatusDTO contentStatusDTO = contentStatusDtos[i];
                    // A null entry here means the state had no state ID and so was never queried;
                    // it is treated as not deleted.
                    bool contentDeleted = contentStatusDTO != null && IsContentDeleted(contentStatusDTO);

                    IntermediateChangeSetStateViewItem item = new IntermediateChangeSetStateViewItem(state, i) { IsContentDeleted = contentDeleted };

                    // Only the extended node type carries a version identifier; plain nodes leave
                    // VersionDto unset.
                    if (state is ScmIntermediateChangeNode2) {
                        var state2 = state as ScmIntermediateChangeNode2;
                        ScmVersionableIdentifier versionIdentifier = state2.VersionIdentifier;
                        // if the versionIdentifier is null, it may support the new form of version for the C entry in the intermediate history, so try to find it by using the top entry
                        if (versionIdentifier == null && state2.Type == 3) {
                            // History[0] is the oldest state, since entries are reversed below, so
                            // a type 3 state without its own identifier borrows the one from the
                            // first entry.
                            versionIdentifier = ExtractVersionIdentifierForHistoryEntry(intermediateHistory.History[0]);
                        }
                        item.VersionDto = versionIdentifier;
                    }

                    // Deleter details are filled only for deleted states, so
                    // DeletedByContributorName stays unset for live content.
                    if (contentDeleted) {
                        // A null contributor ID keeps this fallback, because TryGetValue is never
                        // reached; a cache miss instead shows the raw ID.
                        string deletedByContributorName = ScmUIHistoryViewResources.Contributor_Unknown;
                        if (contentStatusDTO.DeletedByContributorId != null &&
                            !contributorIdToNameCache.TryGetValue(contentStatusDTO.DeletedByContributorId,
                                                                   out deletedByContributorName)) {
                            // if we couldn't find the name in the cache our last place to go is the ID itself.
                            deletedByContributorName = contentStatusDTO.DeletedByContributorId;
                        }
                        item.DeletedByContributorName = deletedByContributorName;
                        item.DeletedOnDateTimeStamp = contentStatusDTO.DeletedOn;
                    }
                    // Add to front so list has newest state first
                    entries.Insert(0, item);
                }
            } else {
                string msg = contentStatusDtos == null ? "Content status null" : "contentStatusDtos length=" + contentStatusDtos.Length + " <> stateIds length=" + intermediateHistory.History.Length;
                RTCTrace.Msg(TraceLevel.Info, "GetDeletedStates: Content status for file seems to be incorrect. " + msg);
            }

            return entries;
        }

        /// <summary>
        /// Create all items in the context menu.
        /// </summary>
        /// <returns>Array with context menu items.</returns>
        public ContributedMenuItem[] GetContextMenuItems(HistoryView historyView, Selection selection) {
            if (selection == null || !selection.AreAllOfType(typeof(IntermediateChangeSetStateViewItem))) {
                return null;
            }

            // Loading needs a local copy file area, so the load item stays disabled when none
            // exists.
            bool clientCopyFileAreaPresent = SyncCache.Instance.GetCopyFileArea() != null;

            // Since our view does not support extended (multi-) selection, a selection can have at most two elements.
            IntermediateChangeSetStateViewItem oneDeepestSelectedItem = null;
            IntermediateChangeSetStateViewItem otherDeepestSelectedItem = null;
            // Any selection count other than one or two leaves both items null, and every action
            // below is then disabled.
            if (selection.Count == 1) {
                oneDeepestSelectedItem = selection.SelectedElements[0] as IntermediateChangeSetStateViewItem;
            } else if (selection.Count == 2) {
                oneDeepestSelectedItem = selection.SelectedElements[0] as IntermediateChangeSetStateViewItem;
                otherDeepestSelectedItem = selection.SelectedElements[1] as IntermediateChangeSetStateViewItem;
            }

            // An undo state in either selected item disables all four actions.
            bool isUndoSelection =
                (oneDeepestSelectedItem != null && oneDeepestSelectedItem.IsAnUndoState()) ||
                (otherDeepestSelectedItem != null && otherDeepestSelectedItem.IsAnUndoState());

            List<ContributedMenuItem> items = new List<ContributedMenuItem>(3);

            //Open file menu
            ContributedMenuItem openFile = new ContributedMenuItem();
            openFile.Command = HistoryCommands.OpenChangeSetFile;
            openFile.Header = HistoryCommands.OpenChangeSetFile.Text;
            openFile.MenuGroup = MenuGroup.OPEN;
            // The count check guards the dereference of oneDeepestSelectedItem, which is set
            // whenever the count is one.
            if (selection.Count == 1) {
                openFile.CommandBindings.Add(new OpenChangeSetFileHandler(historyView, GetFileItemWrapper(), oneDeepestSelectedItem.ChangeSetId, oneDeepestSelectedItem.ChangeSetStateId).Binding); 
                openFile.IsEnabled = !IsInputASymlink() && !isUndoSelection;
            } else {
                openFile.IsEnabled = false;
            }
            openFile.Relevance = 8;
            items.Add(openFile);

            // Delete content menu: disabled when the selected state's
            // content has already been deleted.
            ContributedMenuItem deleteContent = new ContributedMenuItem();
            deleteContent.Command = HistoryCommands.DeleteContent;
            deleteContent.Header = HistoryCommands.DeleteContent.Text;
            deleteContent.MenuGroup = MenuGroup.OPEN;
            deleteContent.Icon = ImagePool.GetImage("delete_edit.gif", "EnabledIcons/");
            if (selection.Count == 1) {
                deleteContent.CommandBindings.Add(new DeleteContentHandler(historyView, GetFileItemWrapper(), oneDeepestSelectedItem.ChangeSetStateId).Binding); 
                deleteContent.IsEnabled = !IsInputASymlink() && !oneDeepestSelectedItem.IsContentDeleted && !isUndoSelection;
            } else {
                deleteContent.IsEnabled = false;
            }
            deleteContent.Relevance = 8;
            items.Add(deleteContent);

            // Load context menu item: allow an always directly-accessible
            // means for the user to resync their current view of a 
            // selected, and valid, file version.
            ContributedMenuItem loadFile = new ContributedMenuItem();
            loadFile.Command = HistoryCommands.LoadFile;
            loadFile.Header = HistoryCommands.LoadFile.Text;
            loadFile.MenuGroup = MenuGroup.OPEN;
            // Both operands of the non-short-circuit & are always evaluated; the result equals &&
            // here since both are plain booleans.
            if (selection.Count == 1 & clientCopyFileAreaPresent) {
                loadFile.CommandBindings.Add(new LoadFileHandler(historyView, GetFileItemWrapper(), new SimpleFileStateProvider(oneDeepestSelectedItem.ChangeSetStateId)).Binding); 
                loadFile.IsEnabled = !oneDeepestSelectedItem.IsContentDeleted && !isUndoSelection;
            } else {
                loadFile.IsEnabled = false;
            }
            loadFile.Relevance = 8;
            items.Add(loadFile);

            //Compare file menu
            ContributedMenuItem compareFile = new ContributedMenuItem();
            compareFile.Command = HistoryCommands.CompareWithOther;
            compareFile.Header = HistoryCommands.CompareWithOther.Text;
            compareFile.MenuGroup = MenuGroup.ACTIONS;
            if (selection.Count == 2 && oneDeepestSelectedItem != null && otherDeepestSelectedItem != null) {
                string[] stateIds;
                string[] header;
                // Lower Index means older state, so the pair is ordered oldest first whichever
                // item was selected first. For Index values 4 and 1, the state at 1 goes on the
                // left.
                if (oneDeepestSelectedItem.Index > otherDeepestSelectedItem.Index) {
                    stateIds = new string[] {
                        otherDeepestSelectedItem.ChangeSetStateId,
                        oneDeepestSelectedItem.ChangeSetStateId
                    };
                    header = new string[] {
                        GetLabel(otherDeepestSelectedItem),
                        GetLabel(oneDeepestSelectedItem)
                    };
                } else {
                    stateIds = new string[] {
                        oneDeepestSelectedItem.ChangeSetStateId,
                        otherDeepestSelectedItem.ChangeSetStateId
                    };
                    header = new string[] {
                        GetLabel(oneDeepestSelectedItem),
                        GetLabel(otherDeepestSelectedItem)
                    };
                }
                compareFile.CommandBindings.Add(new CompareFileStatesHandler(historyView, GetFileItemWrapper(), stateIds, header).Binding); 
                compareFile.IsEnabled = !isUndoSelection;
            } else {
                compareFile.IsEnabled = false;
            }
            compareFile.Relevance = 8;
            items.Add(compareFile);

            return items.ToArray();
        }

        private string GetLabel(IntermediateChangeSetStateViewItem item) {
            // Null means no label; both Type and Date must be present to build "Type - Date".
            if (item != null && !string.IsNullOrEmpty(item.Type) && !string.IsNullOrEmpty(item.Date)) {
                return string.Format("{0} - {1}", item.Type, item.Date);
            }
            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns File item wrapper instance of the current history input
        /// </summary>
        private FileItemWrapper GetFileItemWrapper() {
            // Returns null for other inputs or wrapper types, and that null is passed on to the
            // handlers.
            return historyInput is ChangeSetsFromFile ? ((ChangeSetsFromFile) historyInput).Wrapper as FileItemWrapper : null;
        }

        #endregion

        #region Utilities

        private string FileItemId {
            get {
                return (historyInput is ChangeSetsFromFile) ? ((FileItemWrapper) ((ChangeSetsFromFile)historyInput).Wrapper).FileItemId : null;
            }
        }

        private ITeamRepository Repository {
            get {
                if (historyInput is ChangeSetsFromFile) {
                    FileItemWrapper wrapper = (FileItemWrapper) ((ChangeSetsFromFile)historyInput).Wrapper;
                    return TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
                }
                return null;
            }
        }

        /// <summary>
        /// Wrapper for the content status service. Will get the info for a file item.
        /// Note: For performance this method should really be called from a non UI thread.
        /// </summary>
        public ContentStatusDTO[] GetContentStatus(ScmIntermediateHistory intermediateHistory, IProgressMonitor monitor) {
            // Set when some state lacks an ID; those states are left out of the query and the
            // result must be re-expanded to full length.
            bool someMayHaveNull = false;

            // Compose a ContentStatusDTO using fileItemIDs which are single
            // entries where each are used for each stateIDs entry
            if (intermediateHistory != null && intermediateHistory.History != null) {
                string fileItemId = FileItemId;
                int index = 0;
                // Arrays are sized for every state, but only the first index slots are filled;
                // when IDs are missing, trailing slots stay null and are still sent.
                string[] newFileItemIDs = new string[intermediateHistory.History.Length];
                string[] stateIDs = new string[intermediateHistory.History.Length];
                foreach(ScmIntermediateChangeNode state in intermediateHistory.History) {
                    if (state.StateId != null) {
                        newFileItemIDs[index] = fileItemId;
                        stateIDs[index] = state.StateId;
                        index++;
                    } else {
                        someMayHaveNull = true;
                    }
                }

                // A null result would make the loop below throw; the overload returns null only
                // when the arrays differ in length, which cannot happen here.
                ContentStatusDTO[] dtos = GetContentStatus(newFileItemIDs, stateIDs, monitor);

                // Determine if deleter contributorIDs need to be cached.
                List<string> unknownContribs = new List<string>();
                foreach (ContentStatusDTO statusDTO in dtos) {
                    if (IsContentDeleted(statusDTO)) {
                        string deleterContributorId = statusDTO.DeletedByContributorId;
                        if (!string.IsNullOrEmpty(deleterContributorId) &&
                            !contributorIdToNameCache.ContainsKey(deleterContributorId) &&
                            !unknownContribs.Contains(deleterContributorId)) {
                            unknownContribs.Add(deleterContributorId);
                        }
                    }
                }

                if (unknownContribs.Count > 0) {
                    ScmContributorList contributors = GetContributors(unknownContribs, monitor);
                    if (contributors != null) {
                        foreach (ScmContributor c in contributors.Contributors) {
                            // Add throws on a duplicate key, so it relies on the service returning
                            // each requested ID at most once.
                            contributorIdToNameCache.Add(c.ItemId, c.Name);
                        }
                    }
                }

                // Re-expands the compact results so index i again matches History[i], with null
                // for states without an ID. For IDs [a, null, b], results [A, B] become [A, null,
                // B].
                if (someMayHaveNull) {
                    ContentStatusDTO[] newDtos = new ContentStatusDTO[intermediateHistory.History.Length];
                    int index1 = 0;
                    for (int i = 0; i < intermediateHistory.History.Length; i++) {
                        ScmIntermediateChangeNode state = intermediateHistory.History[i];
                        // This assumes the service returned results in query order, one per
                        // non-null state ID.
                        newDtos[i] = state.StateId != null ? dtos[index1++] : null;
                    }
                    return newDtos;
                } else {
                    return dtos;
                }

            }
            return null;
        }

        /// <summary>
        /// Wrapper for the content status service. Will get the info for a file item.
        /// Note: For performance this method should really be called from a non UI thread.
        /// </summary>
        private ContentStatusDTO[] GetContentStatus(string[] fileItemIDs, string[] stateIDs, IProgressMonitor monitor) {
            if (fileItemIDs != null && stateIDs != null && fileItemIDs.Length == stateIDs.Length) {
                IFilesystemRichClientRestService service = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(Repository).GetModeledRestServiceInterface<IFilesystemRichClientRestService>();
                ParmsContentStatus parms = new ParmsContentStatus {fileItemId = fileItemIDs, fileItemStateId = stateIDs};
                return service.getContentStatus(parms, monitor);
            }
            return null;
        }

        // if needed build the versionIdentifier from the history entry
        private ScmVersionableIdentifier ExtractVersionIdentifierForHistoryEntry(ScmIntermediateChangeNode intermediateHistory) {
            return intermediateHistory is ScmIntermediateChangeNode2 ? ((ScmIntermediateChangeNode2)intermediateHistory).VersionIdentifier : null;
        }

        /// <summary>
        /// Wrapper for the contributor service.
        /// Returns a list of contributor DTOs as selected by the given contributor ids
        /// </summary>
        private ScmContributorList GetContributors(List<string> contributorIds, IProgressMonitor monitor) {
            return ScmClient.DefaultInstance.GetUserDetails(Repository, contributorIds, monitor);
        }

        /// <summary>
        /// Cross check the status of the content state
        /// </summary>
        /// <param name="statusDto">Returned RPC DTO from content status call</param>
        /// <returns>true if the selected content has been deleted.</returns>
        private bool IsContentDeleted(ContentStatusDTO statusDto) {
            // Matching is exact and case-sensitive, and a null Status throws.
            return statusDto.Status.Equals("deleted");
        }

        /// <summary>
        /// returns true if the input from which our history view was launched is a symbolic link
        /// The history cant be used to access the linked file - the context menus for these
        /// file history entries should be disabled
        /// </summary>
        private bool IsInputASymlink() {
            return historyInput is ChangeSetsFromFile && ((ChangeSetsFromFile)historyInput).IsSymlink;
        }

        #endregion

        // A mapping of contributorID to contributor Name.
        private Dictionary<string, string> contributorIdToNameCache = new Dictionary<string, string>();
    }
}
