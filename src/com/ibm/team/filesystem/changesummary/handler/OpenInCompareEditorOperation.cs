/*
 * Runs, as a progress-reported operation, the opening of a compare for either a review entry or an
 * item entry from the change summary. For a review entry, it picks the before and after state ids,
 * asks the server for the file path at each state through GetFileVersionablePath, and opens a
 * raw-change compare. An item entry is handed to ChangeSummaryUtil in a single call. A preference
 * error from the external compare setup is stored in compareResult and makes Run return false. The
 * openInExternalEditor flag is passed through to both open calls.
 */
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.changesummary.handler
{
    class OpenInCompareEditorOperation : AbstractOperation
    {
        private readonly object input;
        private readonly string repositoryUri;
        private readonly ChangeSummaryViewModel model;
        private readonly System.Windows.Threading.Dispatcher dispatcher;
        /// <summary>
        /// Not readonly because the five-argument constructor sets it after chaining to the
        /// four-argument one, which resets it to false.
        /// </summary>
        private bool openInExternalEditor;

        /**
         * Stores error related to compare, null if successful or not run.
         */
        public OpenCompareEditor.ExternalCompareOptionsError compareResult { get; private set; }

        public OpenInCompareEditorOperation(System.Windows.Threading.Dispatcher dispatcher, object input, ChangeSummaryViewModel model, string repositoryUri)
        {
            this.dispatcher = dispatcher;
            this.input = input;
            this.repositoryUri = repositoryUri;
            this.model = model;
            this.openInExternalEditor = false;
            this.compareResult = null;
        }

        public OpenInCompareEditorOperation(System.Windows.Threading.Dispatcher dispatcher, object input,
            ChangeSummaryViewModel model, string repositoryUri, bool openInExternalEditor)
            : this(dispatcher, input, model, repositoryUri)
        {
            this.openInExternalEditor = openInExternalEditor;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            string itemId = null;
            string initialStateId = null;
            string finalStateId = null;
            string initialPath = string.Empty;
            string finalPath = string.Empty;
            // Twenty units in all. For a review entry, 10 go to finding the workspace and 10 to
            // opening the compare, while the two path lookups get 0. An item entry uses all 20.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.OperationInProgressMessage, 20);

            try
            {
                if (input is ChangeSummaryReviewEntry)
                {
                    ChangeSummaryReviewEntry reviewEntry = input as ChangeSummaryReviewEntry;
                    string workspaceId = ChangeSummaryUtil.GetCFA(new SubProgressMonitor(monitor, 10), true);
                    // Without merge states, the compare starts from the change's before state. For
                    // a merge, it starts from the last merge state, the same one
                    // ChangeSummaryItemEntry treats as the oldest.
                    if (reviewEntry.MergeStates == null || reviewEntry.MergeStates.Length == 0)
                    {
                        initialStateId = reviewEntry.BeforeStateId;
                        finalStateId = reviewEntry.AfterStateId;
                        itemId = reviewEntry.VersionableHandle.ItemId;
                    }
                    else
                    {
                        initialStateId = reviewEntry.MergeStates[reviewEntry.MergeStates.Length - 1].StateId;
                        finalStateId = reviewEntry.AfterStateId;
                        itemId = reviewEntry.VersionableHandle.ItemId;
                    }

                    // Either path may be null when the lookup cannot resolve it. The nulls are
                    // passed on to the compare unchanged.
                    initialPath = GetFileVersionablePath(reviewEntry, itemId, initialStateId, new SubProgressMonitor(monitor, 0));
                    finalPath = GetFileVersionablePath(reviewEntry, itemId, finalStateId, new SubProgressMonitor(monitor, 0));

                    OpenCompareEditor.OpenOnRawChange(this.repositoryUri, workspaceId, itemId, initialStateId,
                        initialPath, finalStateId, finalPath, this.openInExternalEditor,
                        new SubProgressMonitor(monitor, 10));

                }
                else if (input is ChangeSummaryItemEntry)
                {
                    ChangeSummaryUtil.OpenInCompareEditor(input as ChangeSummaryItemEntry, repositoryUri,
                        openInExternalEditor, new SubProgressMonitor(monitor, 20));
                }
            }
            catch (ExternalComparePreferencesException e)
            {
                // Only this exception type is caught here; any other propagates after the monitor
                // is finished.
                if (e != null)
                {
                    compareResult = e.error;
                    return false;
                }
            }
            finally
            {
                monitor.Done();
            }

            // Also reached when input is neither entry type, in which case nothing is opened.
            return true;
        }

        private string GetFileVersionablePath(object input, string itemId, string stateId, IProgressMonitor monitor)
        {

            ITeamRepository repository = null;

            // Returns before BeginWork, so on this path the monitor is neither begun nor finished
            // here.
            if (model.ContextTypeId == null || model.ContextId == null)
            {
                return null;
            }

            monitor.BeginWork(ChangeSummaryViewResources.FetchingChangeSetDetails, 10);

            try
            {
                if (string.IsNullOrEmpty(itemId) || string.IsNullOrEmpty(stateId))
                {
                    return null;
                }

                if (!ChangeSummaryUtil.ValidateRepositoryConnection(dispatcher, model.RepositoryURI, out repository))
                {
                    return null;
                }

                string componentId = null;

                if (input is ChangeSummaryReviewEntry)
                {
                    // For a review entry, the component comes from the change set wrapper keyed by
                    // the entry's ItemId. A server call is the fallback when the wrapper has no
                    // component.
                    ChangeSetWrapper csWrapper = model.CsId2CsWrapperMap[(input as ChangeSummaryReviewEntry).ItemId];
                    componentId = csWrapper.ComponentId;

                    if (componentId == null)
                    {
                        componentId = MakeServerCallToGetComponentId(csWrapper, new SubProgressMonitor(monitor, 5));

                        if (componentId == null)
                        {
                            return null;
                        }
                    }

                }
                else if (input is ChangeSummaryItemEntry)
                {
                    // For an item entry, the component is the parent component row's ItemId, which
                    // requires ParentComponent to be set.
                    componentId = (input as ChangeSummaryItemEntry).ParentComponent.ItemId;
                }

                if (componentId == null)
                    return null;

                // The remaining 5 of the 10 units go to this lookup. A result with no versionable
                // counts as not found.
                ScmVersionable fileVersionable = ScmClient.DefaultInstance.GetFileVersionableForId(repository,
                    model.ContextTypeId, model.ContextId, componentId, itemId, stateId,
                    false, new SubProgressMonitor(monitor, 5));

                if (fileVersionable == null || fileVersionable.Versionable == null)
                    return null;

                return fileVersionable.Path;
            }
            finally
            {
                monitor.Done();
            }
        }

        private string MakeServerCallToGetComponentId(ChangeSetWrapper csWrapper, IProgressMonitor monitor)
        {
            string[] changeSetIds = { csWrapper.ChangeSetId };
            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(csWrapper.RepositoryURL);
            ScmChangeSetList changeSetList = ScmClient.DefaultInstance.GetChangeSets(repo, changeSetIds, monitor);

            // Accepts only a list with exactly one change set. An empty or larger result gives
            // null.
            if (changeSetList != null && changeSetList.ChangeSets != null && changeSetList.ChangeSets.Length == 1)
            {
                return changeSetList.ChangeSets[0].ComponentItemId;
            }

            return null;
        }
    }
}
