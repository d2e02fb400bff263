/*
 * Handles the "showOperationHistory" call from embedded web UI script. invokeOperation reads a
 * workspace id and an optional component id from the first argument object. It packs them, with
 * the repository URL and the history view package, into one dictionary and runs a blocking
 * operation. Prepare resolves the names under a progress dialog and adds an OperationHistoryInput
 * to that dictionary. ShowOperationHistory then receives the same dictionary and shows the input
 * in the history view, using the window handle given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.embeddedwebui;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.historyview.usercontrols.embeddedwebui
{
    /// <summary>
    /// ShowOperationHistoryHook shows operation history for the current workspace or for the provided componentId/workspaceId.
    /// </summary>
    public class ShowOperationHistoryHook : ScriptingHook
    {

        ///<summary>Represents the scripting method name defined here as <see cref="SHOW_OPERATION_HISTORY"/>  </summary>        
        public const string SHOW_OPERATION_HISTORY = "showOperationHistory";
        /// <summary>
        /// FIELD_ names are read from the script argument; KEY_ names are dictionary keys shared by
        /// invokeOperation, Prepare and ShowOperationHistory.
        /// </summary>
        private const string FIELD_WORKSPACE_ID = "workspaceId";
        private const string FIELD_COMPONENT_ID = "componentId";
        private const string KEY_COMPONENT_ID = "componentId";
        private const string KEY_WORKSPACE_ID = "workspaceId";
        private const string KEY_HISTORY_VIEW = "historyView";
        private const string KEY_INPUT = "input";
        private const string KEY_REPOSITORY_URL = "repositoryUrl";

        private readonly com.ibm.team.scm.ui.historyview.view.HistoryViewOperationsPage historyViewOperationsPage;
        /// <summary>
        /// Window handle passed on to the view's ShowHistory.
        /// </summary>
        private IntPtr Hwnd = IntPtr.Zero ;

        /// <summary>
        /// Initializes a new instance of <see cref="ShowOperationHistoryHook"/> with the given input, window handle and operations page
        /// </summary>
        /// <param name="input">input permits access to Input.Repository </param>
        public ShowOperationHistoryHook(ScriptingMediatorInput input, IntPtr hwnd, com.ibm.team.scm.ui.historyview.view.HistoryViewOperationsPage operationpage)
            : base(input)
        {
            Name = SHOW_OPERATION_HISTORY;
            Hwnd = hwnd;
            this.historyViewOperationsPage = operationpage;

        }


        /// <inheritdoc/>        
        public override JSONObject invokeOperation(string requestId, Object operationArgs, string callbackMethod, Dispatcher dispatcher)
        {
            
            // Without a controller nothing is run and null is returned instead of a success
            // result.
            IHistoryViewPackage historyView = historyViewOperationsPage.HistoryViewController;
            if (historyView == null)
            {
                return null;
            }

             // Expects operationArgs to be a JSONArray whose first element is the parameter
             // object; a first element that is not a JSONObject gives null here.
             JSONObject parms = (operationArgs as JSONArray)[0] as JSONObject;

            if (parms == null)
            {
                return null;
            }

            string workspaceId = ((string)GetField(FIELD_WORKSPACE_ID, parms));
            // componentId may be null; Prepare then builds a workspace-wide input instead of a
            // component one.
            string componentId = ((string)GetField(FIELD_COMPONENT_ID, parms));
            // The repository comes from this hook's input, not from the script arguments.
            string repositoryUrl = Input.Repository.ConnectionInfo.RepositoryURI;
           

            Dictionary<string, object> runInput = new Dictionary<string, object>();
            runInput.Add(KEY_REPOSITORY_URL, repositoryUrl);
            runInput.Add(KEY_WORKSPACE_ID, workspaceId);
            runInput.Add(KEY_COMPONENT_ID, componentId);
            runInput.Add(KEY_HISTORY_VIEW, historyView );

            OperationRunner<Dictionary<string, object>, Dictionary<string, object>> runner = new OperationRunner<Dictionary<string, object>, Dictionary<string, object>>(new ProgressMonitorDialog(null, ScmUIHistoryViewResources.OperationHistory_Jobname));
            runner.IsBlocking = true;
            // Prepare runs under the progress dialog. ShowOperationHistory then gets the input
            // dictionary, Prepare's output, a cancel flag and any exception.
            runner.Run(Prepare, runInput, ShowOperationHistory);

            return GetSuccessResult();
        }

        private Dictionary<string, Object> Prepare(Dictionary<string, Object> args, IProgressMonitor monitor)
        {
            string workspaceId = args[KEY_WORKSPACE_ID] as string;
            string componentId = args[KEY_COMPONENT_ID] as string;
            string repositoryUrl = args[KEY_REPOSITORY_URL] as string;
            IHistoryViewPackage historyView = args[KEY_HISTORY_VIEW] as IHistoryViewPackage;

            WorkspaceWrapper workspaceWrapper;

            WorkspaceDetailsDTO workspaceDetails = null;
            // If the view already shows operation history for the same workspace, its wrapper is
            // reused and no workspace details are fetched, so workspaceDetails stays null.
            OperationHistoryInput oldInput = historyView.GetHistoryView().GetCurrentInput() as OperationHistoryInput;
          
            if (oldInput != null && oldInput.WorkspaceId.Equals(workspaceId))
            {
                workspaceWrapper = oldInput.getWorkspaceWrapper();
            }
            else
            {              
                workspaceDetails = GetWorkspaceDetails(repositoryUrl, workspaceId, monitor);
                // A workspace without a name gets the "unknown workspace" label.
                string wsName = workspaceDetails.Name ?? ScmUIHistoryViewResources.OperationHistory_Unknown_Workspace;
                workspaceWrapper = new WorkspaceWrapper(repositoryUrl, workspaceId, wsName, null, null, false);
            }

            ComponentWrapper componentWrapper = null;
            if (componentId != null)
            {
                // When workspaceDetails is null, as on the reuse path, GetComponentName goes
                // straight to the repository lookup.
                string componentName = GetComponentName(workspaceDetails, repositoryUrl, componentId, monitor);
                componentWrapper = new ComponentWrapper(workspaceWrapper, componentId, componentName, null);
            }
            // A component id gives component-scoped history; otherwise the whole workspace is
            // used.
            OperationHistoryInput input = componentWrapper == null ?
                new OperationHistoryInput(workspaceWrapper) : new OperationHistoryInput(componentWrapper);

            // The same dictionary is returned, so ShowOperationHistory finds the view under
            // KEY_HISTORY_VIEW and the new input under KEY_INPUT.
            args.Add(KEY_INPUT, input);
            return args;
        }

        private WorkspaceDetailsDTO GetWorkspaceDetails(string repositoryUrl, string workspaceId, IProgressMonitor monitor)
        {
            // Fetches the details through a sub-monitor worth 30 units of the caller's progress.
            return FilesystemClient.DefaultInstance.GetWorkspaceDetails(repositoryUrl, workspaceId, true, false,
                new SubProgressMonitor(monitor, 30));
        }

        private String GetComponentName(WorkspaceDetailsDTO workspaceDetails, string repositoryUrl, string componentItemId, IProgressMonitor monitor)
        {
            string componentName = null;
            if (workspaceDetails != null)
            {
                // The first component whose item id matches supplies the name.
                foreach (WorkspaceComponentDTO wsComponent in workspaceDetails.Components)
                {
                    if (wsComponent.ItemId.Equals(componentItemId))
                    {
                        componentName = wsComponent.Name;
                        break;
                    }
                }
            }

            if (componentName == null)
            {
                // Falls back to fetching the component from the repository; an unregistered URL
                // throws UnknownRepositoryException, listing the known repositories, and the error
                // reaches ShowOperationHistory as its exception.
                ITeamRepository repositoryHandle = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUrl);

                if (repositoryHandle == null)
                {
                    throw new UnknownRepositoryException(repositoryUrl,
                        TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                ScmClient scmClient = ScmClient.DefaultInstance;
                ScmComponent component = scmClient.GetComponent2ById(repositoryHandle, componentItemId, monitor);
                componentName = component.Name;
            }
            // Even if the fetched component has no name, a label is still returned.
            return componentName ?? ScmUIHistoryViewResources.OperationHistory_Unknown_Component;
        }

        private void ShowOperationHistory(Dictionary<string, object> input, Dictionary<string, object> output, bool isCanceled, Exception exception)
        {
            // A cancelled run shows nothing and reports no error.
            if (isCanceled)
            {
                return;
            }
            if (exception != null)
            {
                // Failures from Prepare are reported in an error dialog, and the view is left
                // unchanged.
                ExceptionHandler.Handle(ScmUIHistoryViewResources.OperationHistory_Jobname, ScmUIHistoryViewResources.OperationHistory_Error, exception);
                return;
            }

            IHistoryViewPackage view = output[KEY_HISTORY_VIEW] as IHistoryViewPackage;
            OperationHistoryInput result = output[KEY_INPUT] as OperationHistoryInput;
            if (view == null || result == null)
            {
                return;
            }

            // The window handle from the constructor goes with the input so the package can relate
            // the view to that window.
            view.ShowHistory(result,Hwnd);
        }

    }
}
