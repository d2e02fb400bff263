/*
 * Handles the "createWorkspace" request from an embedded web page by reading a selected
 * workspace/component state and a history date from the first JSON argument and turning them into
 * a history reference. It then runs two chained operations. The first resolves the repository and
 * fetches the workspace details. Its completion callback asks the user for a name in a modal
 * dialog and starts the second operation, which creates the workspace from the history reference.
 * One dictionary carries the dispatcher, reference, date, details, repository and chosen name from
 * step to step, so each step depends on keys written by the one before it. After a successful
 * creation, a workspace-created event is raised through the dispatcher captured with the request.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.json;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.dto2;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.common.exception;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.scm.ui.embeddedwebui
{
    /// <summary>
    /// Scripting hook to create a workspace from history
    /// </summary>
    public class CreateWorkspaceFromHistoryHook : ScriptingHook
    {
        /// <summary>
        /// Keys for requests
        /// </summary>
        public const string CREATE_WORKSPACE_FROM_HISTORY = "createWorkspace";
        /// <summary>
        /// Keys into the dictionary passed between the steps; the history date is stored under
        /// FIELD_HISTORY_DATE rather than a KEY_ constant, so that name links invokeOperation and
        /// PostGetWorkspaceDetails.
        /// </summary>
        private const string KEY_PARMS_HISTORY_REFERENCE = "parmsHistoryReference";
        private const string KEY_DISPATCHER = "dispatcher";
        private const string KEY_WORKSPACE = "workspace";
        private const string KEY_REPOSITORY = "repository";
        private const string KEY_NEW_WORKSPACE_NAME = "newWorkspaceName";

        /// <summary>
        /// Field names in the first JSON argument; GetField converts each typed value, so the casts
        /// below must match the TYPE the page sends.
        /// </summary>
        private const string FIELD_SELECTED_STATE = "selectedState";
        private const string FIELD_HISTORY_DATE = "historyDate";

        /// <summary>
        /// Constructor for CreateWorkspaceFromHistoryHook
        /// </summary>
        /// <param name="input"></param>
        public CreateWorkspaceFromHistoryHook(ScriptingMediatorInput input) : base(input)
        {
            // The public request key becomes the hook's Name.
            Name = CREATE_WORKSPACE_FROM_HISTORY;
        }

        /// <summary>
        /// gets run to invoke the operation.
        /// </summary>
        /// <param name="requestId"></param>
        /// <param name="operationArgs"></param>
        /// <param name="callbackMethod"></param>
        /// <param name="dispatcher"></param>
        /// <returns></returns>
        public override JSONObject invokeOperation(string requestId, object operationArgs, string callbackMethod, Dispatcher dispatcher)
        {
            // Only the first element of the argument array is read; if it is not a JSON object,
            // the request ends with a null result and nothing runs.
            JSONArray arr = operationArgs as JSONArray;
            JSONObject jsonDetails = arr[0] as JSONObject;
            if (jsonDetails == null)
                return null;

            //get state and date
            WorkspaceComponentState state = (WorkspaceComponentState)GetField(FIELD_SELECTED_STATE, jsonDetails);
            // GetField turns the millisecond count since 1970 UTC into local time, and a value of
            // -1 comes back as DateTime.MinValue.
            DateTime historyDate = (DateTime)GetField(FIELD_HISTORY_DATE, jsonDetails);

            //get the reference object
            ParmsHistoryReference reference = new ParmsHistoryReference
            {
                repositoryUrl = Input.Repository.ConnectionInfo.RepositoryURI,
                workspaceId = state.Workspace.ItemId,
                componentId = state.Component.ItemId,
                state = state.State
            };

            //create args to pass to our operation runner
            var args = new Dictionary<string, object>
            {
                {KEY_DISPATCHER,dispatcher},
                {KEY_PARMS_HISTORY_REFERENCE,reference},
                {FIELD_HISTORY_DATE,historyDate}
            };

            // IsBlocking is set on this first runner only; the creation runner started in
            // PostGetWorkspaceDetails keeps its default.
            IProgressViewer v = new ProgressMonitorDialog(null, SCMUILibraryResources.PROGRESS_CREATING_WORKSPACE);
            OperationRunner<Dictionary<string, object>, Dictionary<string, object>> runner = new OperationRunner<Dictionary<string, object>, Dictionary<string, object>>(v);
            runner.IsBlocking = true;
            // GetWorkspaceDetails receives args, and PostGetWorkspaceDetails gets args as input
            // and the returned dictionary as output; the success result below is returned whatever
            // those steps do.
            runner.Run(GetWorkspaceDetails, args, PostGetWorkspaceDetails);

            //we don't really have a return
            return GetSuccessResult();
        }

        /// <summary>
        /// Gets the workspace details
        /// </summary>
        /// <param name="args"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        private Dictionary<string, object> GetWorkspaceDetails(Dictionary<string, object> args, IProgressMonitor monitor)
        {
            //get the objects from the dictionary
            ParmsHistoryReference reference = (ParmsHistoryReference)args[KEY_PARMS_HISTORY_REFERENCE];

            // The repository is looked up by the URI stored in the reference; if none is found,
            // UnknownRepositoryException is thrown with the URI and the list of known
            // repositories.
            ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
            ITeamRepository repository = client.GetTeamRepository(reference.repositoryUrl);
            if (repository == null)
            {
                throw new UnknownRepositoryException(reference.repositoryUrl,
                                                     TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
            }

            // Thirty units of the caller's monitor go to the details fetch.
            IProgressMonitor subMon = new SubProgressMonitor(monitor, 30);
            WorkspaceDetailsDTO details = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repository, reference.workspaceId, false, false, subMon);
            // Details and repository are written into the same args dictionary that is returned,
            // so the output still holds the dispatcher, reference and date, and
            // CreateWorkspaceFromHistory reads the repository from here instead of looking it up
            // again.
            args[KEY_WORKSPACE] = details;
            args[KEY_REPOSITORY] = repository;

            return args;
        }

        private void PostGetWorkspaceDetails(Dictionary<string, object> input, Dictionary<string, object> output,
                                             bool isCanceled, Exception exception)
        {
            //if the progress indicator was canceled or an error then abort out now
            if (isCanceled)
                return;

            // An error is reported with the details-error message, and no name dialog is shown.
            if (exception != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.PROGRESS_CREATING_WORKSPACE,
                                        SCMUILibraryResources.CreateWorkspaceHook_ERROR_GETTING_DETAILS, exception);
                return;
            }

            //the output of the previous call contains the workspace details object
            WorkspaceDetailsDTO details = (WorkspaceDetailsDTO)output[KEY_WORKSPACE];

            //prepare the name to display
            string proposedName = details.Name;
            // A workspace without a name falls back to a resource string, so the default name can
            // still be formatted.
            if (proposedName == null)
                proposedName = SCMUILibraryResources.CREATE_WORKSPACE_UNKNOWN_NAME;

            //prepare a name for the dialog
            string title = SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE;
            string prompt = SCMUILibraryResources.CREATE_WORKSPACE_ENTER_NAME;

            // The date set in invokeOperation is read from output because output is the same args
            // dictionary that GetWorkspaceDetails returned.
            DateTime historyDate = (DateTime) output[FIELD_HISTORY_DATE];
            // A null name means the dialog was cancelled or left blank, and nothing is created.
            string newWorkspaceName = Prompt(proposedName, historyDate);
            if (newWorkspaceName != null)
            {
                // The chosen name is added to the dictionary, which becomes the input of the
                // creation step.
                output[KEY_NEW_WORKSPACE_NAME] = newWorkspaceName;

                IProgressViewer v = new ProgressMonitorDialog(null, SCMUILibraryResources.PROGRESS_CREATING_WORKSPACE);
                OperationRunner<Dictionary<string, object>, Dictionary<string, object>> runner = new OperationRunner<Dictionary<string, object>, Dictionary<string, object>>(v);
                // PostCreateWorkspaceFromHistory gets this dictionary as input, which is where it
                // finds the dispatcher.
                runner.Run(CreateWorkspaceFromHistory, output, PostCreateWorkspaceFromHistory);
            }
        }

        /// <summary>
        /// Create a workspace from a history item
        /// </summary>
        /// <param name="args"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        private Dictionary<string, object> CreateWorkspaceFromHistory(Dictionary<string, object> args, IProgressMonitor monitor)
        {
            //get the objects from the dictionary
            ParmsHistoryReference reference = (ParmsHistoryReference)args[KEY_PARMS_HISTORY_REFERENCE];

            // The monitor is started with 100 units, and all of them go to the sub-monitor for the
            // creation call; Done in finally closes it even if creation throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.PROGRESS_CREATING_WORKSPACE, 100);
            try
            {
                //already verified from the previous call
                ITeamRepository repository = (ITeamRepository)args[KEY_REPOSITORY];
                string workspaceName = (string)args[KEY_NEW_WORKSPACE_NAME];

                SubProgressMonitor subMon = new SubProgressMonitor(monitor, 100);
                WorkspaceWorkingCopy workspace = FilesystemClient.DefaultInstance.CreateWorkspaceFromHistory(repository, workspaceName, string.Empty, reference, subMon);
                // Unlike the first step, a new dictionary holding only the working copy is
                // returned, so the callback reads the dispatcher from input, not output.
                return new Dictionary<string, object> { { KEY_WORKSPACE, workspace } };
            }
            finally
            {
                monitor.Done();
            }
        }

        private void PostCreateWorkspaceFromHistory(Dictionary<string, object> input, Dictionary<string, object> output,
                                                    bool isCanceled, Exception exception)
        {
            //if the progress indicator was canceled or an error then abort out now
            if (isCanceled)
                return;

            // A creation error is reported with its own message, and no event is fired.
            if (exception != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.PROGRESS_CREATING_WORKSPACE,
                                        SCMUILibraryResources.CreateWorkspaceHook_ERROR_CREATING_WORKSPACE, exception);
                return;
            }

            WorkspaceWorkingCopy newWorkspace = null;
            // A missing output, a missing key or a null working copy ends quietly without an
            // event.
            if (output != null && output.ContainsKey(KEY_WORKSPACE))
            {
                newWorkspace = (WorkspaceWorkingCopy)output[KEY_WORKSPACE];
            }

            //if we don't have a workspace then abort out now
            if (newWorkspace == null)
                return;

            // The dispatcher captured in invokeOperation comes back through input and is used to
            // raise the event.
            Dispatcher dispatcher = (Dispatcher)input[KEY_DISPATCHER];

            //fire the workspace created event
            ScmEventMediator.DefaultInstance.OnWorkspaceCreated(dispatcher, newWorkspace);
        }

        /// <summary>
        /// Prompt the user for the name to use when creating the workspace
        /// </summary>
        /// <param name="previousName"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        private string Prompt(string previousName, DateTime date)
        {
            string title = SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE;
            string prompt = SCMUILibraryResources.CREATE_WORKSPACE_ENTER_NAME;

            // The resource format string receives the previous name as argument 0 and the history
            // date as argument 1.
            string proposedName = String.Format(SCMUILibraryResources.CREATE_WORKSPACE_FROM_HISTORY_DEFAULT_NAME, previousName, date);

            foundation.ui.dialogs.InputDialog dialog = new foundation.ui.dialogs.InputDialog(null, title, prompt, proposedName);
            // The dialog is modal, so Result is read only after it closes.
            foundation.ui.wpf.WPFUtil.ShowModalDialog(dialog);

            string newName = dialog.Result;
            // Null or whitespace-only input counts as cancel; any other input is returned
            // untrimmed, so " ws " stays " ws ".
            if (newName == null || newName.Trim().Length == 0)
                return null;

            return newName;
        }
    }
}
