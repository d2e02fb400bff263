/*
 * Routes calls from an embedded web page to desktop views that show change sets, baseline or
 * history comparisons, and repository files. ScriptingMediatorObject registers named hooks, and
 * the page invokes each hook with a JSON array whose first element holds the context.
 * OpenChangesHook turns that context into a dictionary and passes it to a blocking
 * OperationRunner. The runner does the repository work in a background step under a progress
 * dialog, then hands the result to a step that opens the Change Explorer or Change Summary view.
 * ShowRepositoryFilesHook asks the user to log in if needed, then loads the repository file
 * browser for a baseline or history state.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.editors;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.filebrowser.view;
using com.ibm.team.scm.ui.resources;
using Microsoft.VisualStudio.Shell;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using com.ibm.team.repository.common;
using System.Windows.Forms;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.client;
using com.ibm.team.scm;
using com.ibm.team.scm.dto2;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.scm.ui.filebrowser;
using System.Drawing;
using com.ibm.team.foundation.ui.dialogs;

namespace com.ibm.team.scm.ui.embeddedwebui
{
    /// <summary>
    /// This implementation is specific to RIWA's ScriptingMediator.
    /// </summary>
    [ComVisible(true)]
    public class ScriptingMediatorObject : EmbeddedScriptingMediator
    {
        public ScriptingMediatorObject(ScriptingMediatorInput input, WebBrowser webBrowser, Dispatcher obj)
            : base(input, webBrowser, obj)
        {

        }

        /// <summary>
        /// Base hooks are registered first, then five more are added under the names the page uses
        /// to call them. Both compare names map to CompareHook instances that differ only by the
        /// name passed in.
        /// </summary>
        protected override void populateHooks()
        {
            base.populateHooks();
            this.Hooks["addStreams"] = new AddStreamsHook(this, this.input);
            this.Hooks["showRepositoryFilesView"] = new ShowRepositoryFilesHook(this.input);
            this.Hooks["compareBaselines"] = new CompareHook("compareBaselines", this.input);
            this.Hooks["compareHistories"] = new CompareHook("compareHistories", this.input);
            this.Hooks["openChanges"] = new OpenChangesHook(this.input);
        }
    }

    /// <summary>
    /// Opens the Change Explorer or Change Summary for change sets or workspace operations chosen
    /// in the page. The page picks the view through the viewID entry.
    /// </summary>
    public class OpenChangesHook : ScriptingHook
    {
        public const String OPEN_CHANGES = "openChanges";
        private const String KEY_SELECTED_OPERATIONS = "selectedOperations";
        private const String KEY_SELECTED_CHANGE_SETS = "selectedChangesets";
        private const String KEY_CONTAINING_WORKSPACE = "containingWorkspace";
        private const String KEY_CHANGE_SET_CONFIG_INPUT = "changeSetConfigInput";

        /// <summary>
        /// Key under which PreOpenChangeSummary stores the ChangeSetWrapper array that
        /// OpenChangeSummary reads back.
        /// </summary>
        private const String KEY_CHANGE_SET_WRAPPERS = "changeSetConfigInput";
        /// <summary>
        /// Key for the compare input ids that must be released after the Change Summary has been
        /// shown.
        /// </summary>
        private const String KEY_TO_DEALLOCATE = "toDeallocate";
        private const String KEY_TYPE = "TYPE";
        private const String KEY_VALUE = "VALUE";
        private const String KEY_VIEW_ID = "viewID";
        private const String KEY_DATES = "dates";
        private const String KEY_COMPONENT_IDS = "componentIds";

        /// <summary>
        /// Accepted values of the VALUE entry inside viewID, compared with Equals, so case matters.
        /// </summary>
        private const String VIEW_CHANGE_SUMMARY = "changeSummary";
        private const String VIEW_CHANGE_EXPLORER = "changeExplorer";

        public OpenChangesHook(ScriptingMediatorInput input)
            : base(input)
        {
            this.Name = OPEN_CHANGES;
        }

        /// <summary>
        /// Opens a RTC view.
        /// </summary>
        /// <param name="requestId">request identifier</param>
        /// <param name="operationArgs">information about the context</param>
        /// <param name="callbackMethod">RIWA method to communicate with actually calling method</param>
        /// <param name="dispatcher">manages UI thread work items.</param>
        /// <returns>JSON response object.</returns>
        public override JSONObject invokeOperation(String requestId, Object operationArgs, String callbackMethod, Dispatcher dispatcher)
        {
            // The context is the first element of the argument array; any further elements are
            // ignored.
            JSONObject json = null;
            JSONArray jsonArr = operationArgs as JSONArray;
            json = jsonArr[0] as JSONObject;
            // viewID is a nested object, and the view name sits under its VALUE key rather than
            // being a plain string.
            JSONObject viewIdJO = (JSONObject) json.Get(KEY_VIEW_ID);
            if (viewIdJO == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "No view type specified.");
                // A missing view type is only traced; the page still receives a success result.
                return GetSuccessResult();
            }
            String viewId = (String)viewIdJO[KEY_VALUE];

            if (viewId == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "No view type specified.");
                return GetSuccessResult();
            }

            // Each list field is cast element by element, so an element of an unexpected type
            // throws InvalidCastException here.
            List<WorkspaceComponentState> operations = GetListField(KEY_SELECTED_OPERATIONS, json).ConvertAll(new Converter<Object, WorkspaceComponentState>(wcs => (WorkspaceComponentState)wcs));

            List<IItemHandle> changeSetHandles = GetListField(KEY_SELECTED_CHANGE_SETS, json).ConvertAll(new Converter<Object, IItemHandle>(item => (IItemHandle)item));
            // Only item ids travel to the background step; the full handles stay here for the
            // state check in warnIfNotCurrent.
            List<String> changeSetIds = changeSetHandles.ConvertAll<String>(new Converter<IItemHandle, String>(item => item.ItemId));
            List<DateTime> dates = GetListField(KEY_DATES, json).ConvertAll(new Converter<Object, DateTime>(date => (DateTime)date));
            List<String> componentIds = GetListField(KEY_COMPONENT_IDS, json).ConvertAll(new Converter<Object, String>(item => ((IItemHandle)item).ItemId));
            // The containing workspace is optional; when it is absent, workspaceId stays null and
            // is passed on as null.
            IWorkspaceHandle container = (IWorkspaceHandle)GetField(KEY_CONTAINING_WORKSPACE, json);
            String workspaceId = null;
            if (container != null)
            {
                workspaceId = container.ItemId;
            }

            // This one dictionary is the input for both PreOpenChangeExplorer and
            // PreOpenChangeSummary, so its keys must match the casts made there.
            Dictionary<String, Object> dialogInput = new Dictionary<String, Object> { { KEY_SELECTED_OPERATIONS, operations }, { KEY_SELECTED_CHANGE_SETS, changeSetIds }, { KEY_CONTAINING_WORKSPACE, workspaceId }, { KEY_DATES, dates }, { KEY_COMPONENT_IDS, componentIds } };

            // The warning is shown before any view is chosen, so it appears even when the view
            // type turns out to be unknown.
            warnIfNotCurrent(changeSetHandles, viewId);

            if (VIEW_CHANGE_EXPLORER.Equals(viewId))
            {
                // IsBlocking makes the call wait until PreOpenChangeExplorer has run under the
                // progress dialog and OpenChangeExplorer has received its result, along with any
                // cancel flag or exception.
                new OperationRunner<Dictionary<String, Object>, Dictionary<String, Object>>(new ProgressMonitorDialog(null, ScmUILibrary_VSResources.PROGRESS_OPENING_CHANGE_EXPLORER)) { IsBlocking = true }.Run(PreOpenChangeExplorer,
                        dialogInput,
                        OpenChangeExplorer);
            }
            else if (VIEW_CHANGE_SUMMARY.Equals(viewId))
            {
                new OperationRunner<Dictionary<String, Object>, Dictionary<String, Object>>(new ProgressMonitorDialog(null, ScmUILibrary_VSResources.PROGRESS_OPENING_CHANGE_SUMMARY)) { IsBlocking = true }.Run(PreOpenChangeSummary,
                        dialogInput,
                        OpenChangeSummary);
            }
            else
            {
                // An unrecognised view type is traced and still answered with success, after the
                // warning may already have been shown.
                RTCTrace.Msg(TraceLevel.Error, "Unknown view type requested: " + viewId);
                return GetSuccessResult();
            }
            return GetSuccessResult();
        }

        /// <summary>
        /// Shows a single modal warning when at least one selected change set handle carries a
        /// state id. The loop stops at the first such handle, and the dialog text depends on which
        /// view was requested.
        /// </summary>
        private void warnIfNotCurrent(List<IItemHandle> changeSetHandles, String viewId)
        {
            bool requiresWarning = false;
            foreach (IItemHandle handle in changeSetHandles)
            {
                if (handle.StateId != null)
                {
                    requiresWarning = true;
                    break;
                }
            }

            if (requiresWarning)
            {
                String description = VIEW_CHANGE_EXPLORER.Equals(viewId) ? ScmUILibrary_VSResources.OpenChangesHook_ChangeExplorerWarning : ScmUILibrary_VSResources.OpenChangesHook_ChangeSummaryWarning; 
                // The dialog offers only OK, so the user cannot stop the view from opening.
                WPFUtil.ShowModalDialog(new BasicMessageDialog(null, ScmUILibrary_VSResources.OpenChangesHoook_ChangeSetStatesTitle, description, SystemIcons.Warning, new System.Windows.MessageBoxResult[] { System.Windows.MessageBoxResult.OK }, System.Windows.MessageBoxResult.OK));
            }
        }

        /// <summary>
        /// Create the Change Explorer's input
        /// </summary>
        private Dictionary<String, Object> PreOpenChangeExplorer(Dictionary<String, Object> args, IProgressMonitor monitor)
        {
            // These casts depend on the types put into dialogInput by invokeOperation.
            List<WorkspaceComponentState> operations = (List<WorkspaceComponentState>)args[KEY_SELECTED_OPERATIONS];
            List<String> changeSetIds = (List<String>)args[KEY_SELECTED_CHANGE_SETS];
            String containingWorkspace = (String)args[KEY_CONTAINING_WORKSPACE];
            List<DateTime> dates = (List<DateTime>)args[KEY_DATES];
            List<String> componentIds = (List<String>)args[KEY_COMPONENT_IDS];
            monitor.BeginWork(ScmUILibrary_VSResources.PROGRESS_OPENING_CHANGE_EXPLORER, 100);
            try
            {
                // Explicit change sets take priority; when any are given, the selected operations,
                // dates and components are ignored.
                if (changeSetIds.Count > 0)
                {
                    return new Dictionary<String, Object> { { KEY_SELECTED_CHANGE_SETS, changeSetIds }, { KEY_CONTAINING_WORKSPACE, containingWorkspace } };
                }
                // Without change sets, exactly one or two operations can be compared. A null
                // result means the input was not compatible.
                if (operations.Count != 1 && operations.Count != 2)
                {
                    return null;
                }

                // The repository is looked up from the input's URI so that the first operation's
                // workspace name can be fetched for the label.
                ITeamRepository tr = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(Input.Repository.ConnectionInfo.RepositoryURI);
                String label = FilesystemClient.DefaultInstance.GetWorkspaceDetails(tr, operations[0].Workspace.ItemId, false, false, monitor).Name;
                // Only the first date is used. DateTime.MinValue means no date, so for example a
                // workspace named Dev with a real first date gets a label formatted with that
                // date, while MinValue leaves it as Dev.
                if (dates.Count > 0)
                {
                    if (!dates[0].Equals(DateTime.MinValue))
                    {
                        label = String.Format(ScmUILibrary_VSResources.COMPARE_HOOK_WORKSPACE_AT_DATE, label, dates[0]);
                    }
                }
                String previOp = ScmUILibrary_VSResources.PREVIOUS_OPERATION;
                // With one operation ContextB is null; with two, the first operation is side A and
                // the second is side B. Side A is labelled with the workspace name and side B with
                // the previous-operation text.
                ChangeSetConfigInput input = new ChangeSetConfigInput()
                {
                    ChangeSetIDs = null,
                    IsInComing = false,
                    Mode = ChangeSetConfigInput.OpenMode.BASELINE_AND_ONECOMPONENT,
                    RepositoryURL = Input.Repository.ConnectionInfo.RepositoryURI,
                    ContextA = CreateParmsContext(operations[0]),
                    ContextB = (operations.Count == 2) ? CreateParmsContext(operations[1]) : null,
                    OnlyInGroupNameA = label,
                    OnlyInGroupNameB = previOp,
                    ComponentIDs = componentIds.ToArray()
                };
                // This result carries the configuration input; OpenChangeExplorer tells the two
                // result shapes apart by which key is present.
                return new Dictionary<String, object> { { KEY_CHANGE_SET_CONFIG_INPUT, input }, { KEY_CONTAINING_WORKSPACE, containingWorkspace } };
            }
            finally
            {
                // Done runs on every path, including the early returns for change sets and for an
                // unsupported operation count.
                monitor.Done();
            }
        }

        /// <summary>
        /// Show the change explorer
        /// </summary>
        private void OpenChangeExplorer(Dictionary<String, Object> input, Dictionary<String, Object> output, bool isCanceled, Exception exception)
        {
            // The monitor dialog has been canceled.
            if (isCanceled)
            {
                return;
            }

            // Failures from the background step are reported through ExceptionHandler instead of
            // being thrown back to the page.
            if (exception != null)
            {
                ExceptionHandler.Handle(ScmUILibrary_VSResources.PROGRESS_OPENING_CHANGE_EXPLORER, ScmUILibrary_VSResources.OpenChangesHook_ERROR_OPENING_CHANGE_EXPLORER, exception);
                return;
            }
            //The input was not compatible
            if (output == null)
            {
                return;
            }
            
            // The provider or its view can be unavailable; in that case the request is traced and
            // dropped.
            IChangeSetExplorerViewProvider provider = ChangeSummaryUtil.GetChangeExplorerViewProvider();
            ChangeSetExplorerView view = (provider == null) ? null : provider.GetChangeSetExplorerView();
            if (view == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "OpenChangesHook.OpenChangeExplorer(): Provider or view is not available; Cannot open the Change Explorer.");
                return;
            }

            //shows the change explorer for a configuration input
            if (output.ContainsKey(KEY_CHANGE_SET_CONFIG_INPUT))
            {
                view.ShowChangeSets((ChangeSetConfigInput)output[KEY_CHANGE_SET_CONFIG_INPUT]);
            }
            //shows the change explorer for a History Reference
            else if (output.ContainsKey(KEY_SELECTED_CHANGE_SETS))
            {
                String containingWorkspace = (String)output[KEY_CONTAINING_WORKSPACE];
                // The change set id list is converted to an array and shown with the repository
                // URI and the optional containing workspace, which may be null.
                ChangeSetExplorerView.ShowChangeSets(((List<String>)output[KEY_SELECTED_CHANGE_SETS]).ToArray(), Input.Repository.ConnectionInfo.RepositoryURI, containingWorkspace, view);
            }
        }

        /// <summary>
        /// Builds a history-reference context for the operation's workspace at its recorded state,
        /// nested with a component context so that only that component is considered. Both levels
        /// use the same repository URI.
        /// </summary>
        private ParmsContext CreateParmsContext(WorkspaceComponentState operation)
        {
            return new ParmsContext()
            {
                repositoryUrl = Input.Repository.ConnectionInfo.RepositoryURI,
                type = "historyreference",
                itemId = operation.Workspace.ItemId,
                state = operation.State,
                subContext = new ParmsContext()
                {
                    repositoryUrl = Input.Repository.ConnectionInfo.RepositoryURI,
                    type = "component",
                    itemId = operation.Component.ItemId
                }
            };
        }

        /// <summary>
        /// Receives the wrappers and compare ids that PreOpenChangeSummary produced. Wrappers that
        /// fail validation are traced and nothing is shown.
        /// </summary>
        private void OpenChangeSummary(Dictionary<String, Object> input, Dictionary<String, Object> output, bool isCanceled, Exception exception)
        {
            if (output == null)
            {
                return;
            }

            ChangeSetWrapper[] changes = (ChangeSetWrapper[])output[KEY_CHANGE_SET_WRAPPERS];
            List<String> wrappersToDeallocate = (List<String>)output[KEY_TO_DEALLOCATE];

            if (changes.Length == 0)
            {
                return;
            }

            if (!ChangeSummaryUtil.ValidateInputChangeSets(changes))
            {
                RTCTrace.Msg(TraceLevel.Error, "OpenChangesHook.OpenChangeSummary(): One or more data is invalid" );
                return;
            }

            IChangeSummaryViewProvider provider = ChangeSummaryUtil.GetChangeSummaryViewProvider();
            ChangeSummaryView view = (provider == null) ? null : provider.GetChangeSummaryView();
            if (view == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "OpenChangesHook.OpenChangeSummary(): Provider or view is not available; Cannot open the Change Summary.");
                return;
            }
            view.ShowChangeSummary(changes);
            // The compare inputs are released only after the view has been given the wrappers, in
            // a second blocking run with no completion callback.
            new OperationRunner<List<String>, Object>(new ProgressMonitorDialog(null, ScmUILibrary_VSResources.PROGRESS_OPENING_CHANGE_SUMMARY)) { IsBlocking = true }.Run(Deallocate, wrappersToDeallocate, null);

        }

        /// <summary>
        /// Gathers wrappers from two sources into a single list: explicitly selected change sets,
        /// fetched by id and tied to the input's workspace, and each operation's changes, found
        /// through a server-side compare.
        /// </summary>
        private Dictionary<String, Object> PreOpenChangeSummary(Dictionary<String, Object> args, IProgressMonitor monitor)
        {
            List<WorkspaceComponentState> operations = (List<WorkspaceComponentState>)args[KEY_SELECTED_OPERATIONS];
            List<String> changeSetIds = (List<String>)args[KEY_SELECTED_CHANGE_SETS];
            List<String> componentIds = (List<String>)args[KEY_COMPONENT_IDS];
            List<ChangeSetWrapper> wrappers = new List<ChangeSetWrapper>();

            if (changeSetIds.Count > 0)
            {
                foreach (ChangeSetWrapper wrapper in Wrap(changeSetIds, Input.WorkspaceId, new SubProgressMonitor(monitor, 1)))
                {
                    wrappers.Add(wrapper);
                }
            }

            List<String> inputIdsToDeallocate = new List<String>();
            if (operations.Count > 0)
            {
                // A single REST client is shared by every operation in the loop.
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(monitor);

                foreach (WorkspaceComponentState operation in operations)
                {
                    // Each operation is compared on its own through context1 only. The component
                    // filter is set only when component ids were supplied.
                    ParmsCompareCE parms = new ParmsCompareCE()
                    {
                        context1 = CreateParmsContext(operation),
                    };
                    if (componentIds != null && componentIds.Count > 0)
                    {
                        parms.includedComponents = componentIds.ToArray();
                    }
                        
                    // The server allocates a compare input for each call; its id is recorded so
                    // that Deallocate can release it later.
                    String ceInputId = restClient.postCompareCE(parms, new SubProgressMonitor(monitor, 1));
                    inputIdsToDeallocate.Add(ceInputId);
                    // Requests structural changes with their file changes and folders included,
                    // but without OSLC links, in the outgoing direction.
                    ParmsGetAllStructuralChangesCE structuralChangesParms = new ParmsGetAllStructuralChangesCE()
                    {
                        inputId = ceInputId,
                        incoming = false,
                        settings = new ParmsResolveChangeSet()
                        {
                            includeChanges = true,
                            includeFoldersInChangeLists = true,
                            includeOslcLinks = false
                        }
                    };
                    ChangeSetSyncDTO[] dtos = restClient.getAllStructuralChangesCE(structuralChangesParms, new SubProgressMonitor(monitor, 1));
                    // These wrappers carry the operation's own workspace id, not the input's
                    // workspace id used for the explicit change sets.
                    foreach (ChangeSetWrapper wrapper in Wrap(dtos, operation.Workspace.ItemId))
                    {
                        wrappers.Add(wrapper);
                    }
                }
            }
            return new Dictionary<String, Object> { { KEY_CHANGE_SET_WRAPPERS, wrappers.ToArray() }, { KEY_TO_DEALLOCATE, inputIdsToDeallocate } };
        }

        /// <summary>
        /// Releases each server compare input by id. The total work is 10 units for getting the
        /// client plus 10 per id, so for 3 ids it is 3 * 10 + 10 = 40. It returns null because the
        /// runner's output is unused.
        /// </summary>
        private Object Deallocate(List<String> ids, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.PROGRESS_DEALLOCATING_CES, ids.Count * 10 + 10);
            try
            {
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));
                foreach (String id in ids)
                {
                    ChangeSetExplorerUtil.DeallocateCE(restClient, id, new SubProgressMonitor(monitor, 10));
                }
            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Keeps the DTO order and returns an empty array when no DTOs are given.
        /// </summary>
        private ChangeSetWrapper[] Wrap(ChangeSetSyncDTO[] dtos, String workspaceId)
        {
            List<ChangeSetWrapper> wrappers = new List<ChangeSetWrapper>();
            foreach (ChangeSetSyncDTO dto in dtos)
            {
                wrappers.Add(Wrap(dto, workspaceId));
            }
            return wrappers.ToArray();
        }

        private ChangeSetWrapper Wrap(ChangeSetSyncDTO changeSet, String workspaceId)
        {
            // Fields that a change set DTO does not supply are passed as null, and the wrapper is
            // marked as resolved.
            return new ChangeSetWrapper(changeSet.RepositoryUrl, workspaceId, changeSet.ComponentItemId, changeSet.ComponentName, changeSet.ChangeSetItemId, changeSet.ChangeSetComment, changeSet.AuthorContributorItemId, changeSet.AuthorContributorName, null, null, WrapperContext.RESOLVED, null);
        }

        /// <summary>
        /// Fetches change set DTOs for the given ids in one request, without their changes or
        /// folders, and wraps them with the given workspace id. The fetch is reported as 100 units
        /// of work.
        /// </summary>
        private ChangeSetWrapper[] Wrap(List<String> changeSets, String workspaceId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.PROGRESS_FETCHING_CHANGES, 100);
            try
            {
                ParmsGetChangeSets parms = new ParmsGetChangeSets();
                parms.changeSetItemIds = changeSets.ToArray();
                parms.repositoryUrl = Input.Repository.ConnectionInfo.RepositoryURI;
                parms.settings = new ParmsResolveChangeSet()
                {
                    includeChanges = false,
                    includeFoldersInChangeLists = false
                };
                return Wrap(FilesystemClient.DefaultInstance.GetChangeSetDTOs(parms, monitor), workspaceId);
            }
            finally
            {
                monitor.Done();
            }
        }
    }

    /// <summary>
    /// Opens the repository file browser tool window for the component named in the mediator input,
    /// at the baseline or history state found in the page context.
    /// </summary>
    public class ShowRepositoryFilesHook : ScriptingHook
    {
        public const string SHOW_REPOSITORY_FILES = "showRepositoryFilesView";

        public ShowRepositoryFilesHook(ScriptingMediatorInput input)
            : base(input)
        {
            this.Name = SHOW_REPOSITORY_FILES;
        }

        /// <summary>
        /// Opens a RTC view.
        /// </summary>
        /// <param name="requestId">request identifier</param>
        /// <param name="operationArgs">information about the context</param>
        /// <param name="callbackMethod">RIWA method to communicate with actually calling method</param>
        /// <param name="dispatcher">manages UI thread work items.</param>
        /// <returns>JSON response object.</returns>
        public override JSONObject invokeOperation(String requestId, Object operationArgs, String callbackMethod, Dispatcher dispatcher)
        {
            JSONObject json = null;
            JSONArray jsonArr = operationArgs as JSONArray;
            // As with OpenChangesHook, only the first array element is read, and it may be null if
            // it is not a JSON object.
            json = jsonArr[0] as JSONObject;

            ShowRepositoryFilesView(json);

            // Success is returned whether or not the browser could be shown or the user logged in.
            return GetSuccessResult();
        }

        /// <summary>
        ///Shows Repository Files View for the context provided.
        /// </summary>
        /// <param name="jsonContext">JSON representation of the current context state.</param>
        private void ShowRepositoryFilesView(JSONObject jsonContext)
        {
            // If the user is not logged in and declines to log in, nothing is shown.
            bool isLoggedIn = EditorUtil.PromptLoginDialogIfNotLoggedIn(null, Input.Repository);

            if (!isLoggedIn)
	        {
                return;
	        }
            // The tool window is found through the global service; any null step along the chain,
            // or a null context, silently ends the call.
            IRepositoryFileBrowserToolWindowProvider toolWindowProvider = Package.GetGlobalService(typeof(SRepositoryFileBrowserToolWindowProvider)) as IRepositoryFileBrowserToolWindowProvider;
            if (toolWindowProvider != null)
            {
                RepositoryFileBrowserToolWindow toolWindow = toolWindowProvider.GetToolWindow_FileBrowser();
                if (toolWindow != null)
                {
                    RepositoryBrowserView browserView = toolWindow.GetFileBrowserView();
                    if (browserView != null && jsonContext != null)
                    {
                        String stateId = null;
                        String type = null;
                        Dictionary<String, String> context = base.convertJSONContext(jsonContext);
                        // A baseline key wins over a change history key. When neither key is
                        // present, the state id and type stay null and go into the parameters as
                        // null.
                        if (context.ContainsKey("baseline"))
                        {
                            stateId = context["baseline"];
                            type = "baseline";
                        }
                        else if (context.ContainsKey(FilesystemClient.CHANGEHISTORY))
                        {
                            stateId = context[FilesystemClient.CHANGEHISTORY];
                            type = FilesystemClient.CHANGEHISTORY;
                        }

                        bool showVersion = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInRepositoryBrowser;
                        // The browser starts at the component's root folder with locks hidden;
                        // whether versions are shown follows the client's version identifier
                        // option.
                        ParmsRepositoryFileBrowser parms = new ParmsRepositoryFileBrowser(Input.Repository, stateId, Input.ComponentId, RepositoryItemType.FOLDER, showVersion, null, type)
                        {
                            showLocks = false
                        };
                        // The label is set before LoadContents so the view shows it alongside the
                        // loaded content.
                        browserView.LabelContent = Input.Label;
                        browserView.LoadContents(parms);
                    }
                }
            }
        }
    }
}
