/*
 * Handles the "replaceInWorkspace" request by rolling a workspace back to a selected
 * workspace/component state for a chosen set of components. invokeOperation reads the target
 * workspace handle, the state and a list of component handles from the first JSON argument, and
 * packs workspace parameters, a seed history reference and an array of component ids into a
 * dictionary. If the working copy has unresolved changes, the user must confirm first. It then
 * runs PerformRollback under a progress dialog on a blocking runner with no completion callback,
 * and returns the success result.
 */
using System.Collections.Generic;
using System.Windows.Threading;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.json;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.dto2;
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.embeddedwebui
{
    /// <summary>
    /// Scripting hook to replace changes in a workspace based on the given history item
    /// </summary>
    internal class ReplaceInWorkspaceHook : ScriptingHook
    {
        /// <summary>
        /// Request key, stored as the hook's Name.
        /// </summary>
        public const string REPLACE_IN_WORKSPACE = "replaceInWorkspace";

        private const string FIELD_SELECTED_STATE = "selectedState";
        private const string FIELD_COMPONENT_IDS = "componentIds";

        //keys for the parms
        private const string KEY_DISPATCHER = "dispatcher";
        /// <summary>
        /// Keys of the dictionary that invokeOperation fills and PerformRollback reads;
        /// KEY_WORKSPACE also names the JSON field holding the workspace handle.
        /// </summary>
        private const string KEY_WORKSPACE = "workspace";
        private const string KEY_SEED = "seed";
        private const string KEY_COMPONENT_IDS = "componentIds";
        private const string KEY_TYPE = "TYPE";
        private const string KEY_VALUE = "VALUE";

        /// <summary>
        /// Constructor for ReplaceInWorkspaceHook
        /// </summary>
        /// <param name="input"></param>
        public ReplaceInWorkspaceHook(ScriptingMediatorInput input) : base(input)
        {
            Name = REPLACE_IN_WORKSPACE;
        }

        /// <summary>
        /// Invoke the operation to replace in workspace
        /// </summary>
        /// <param name="requestId"></param>
        /// <param name="operationArgs"></param>
        /// <param name="callbackMethod"></param>
        /// <param name="dispatcher"></param>
        /// <returns></returns>
        public override JSONObject invokeOperation(string requestId, object operationArgs, string callbackMethod, Dispatcher dispatcher)
        {
            // Only the first argument element is read; if it is not an object or has no workspace
            // handle, the request returns null before any dialog appears.
            JSONArray arr = operationArgs as JSONArray;
            JSONObject jsonDetails = arr[0] as JSONObject;
            if (jsonDetails == null)
                return null;

            //get the workspace handle

            IWorkspaceHandle wsHandle = (IWorkspaceHandle)GetField(KEY_WORKSPACE, jsonDetails);
            if (wsHandle == null)
                return null;

            //create the workspace parms
            ParmsWorkspace parmsWorkspace = new ParmsWorkspace()
            {
                workspaceItemId = wsHandle.ItemId,
                repositoryUrl = Input.Repository.ServerInfo.PublicUri
            };

            //get the state
            WorkspaceComponentState state = (WorkspaceComponentState)GetField(FIELD_SELECTED_STATE, jsonDetails);

            //get the reference object
            ParmsHistoryReference reference = new ParmsHistoryReference
            {
                repositoryUrl = Input.Repository.ConnectionInfo.RepositoryURI,
                workspaceId = state.Workspace.ItemId,
                componentId = state.Component.ItemId,
                state = state.State
            };

            // GetListField converts each entry to an item handle, and only its item id is kept; a
            // missing field yields an empty list and so an empty id array.
            List<string> componentIds = GetListField(KEY_COMPONENT_IDS, jsonDetails).ConvertAll((item) => ((IItemHandle)item).ItemId);

            var args = new Dictionary<string, object>
            {
                { KEY_DISPATCHER, dispatcher},
                { KEY_WORKSPACE, parmsWorkspace },
                { KEY_SEED, reference },
                { KEY_COMPONENT_IDS, componentIds.ToArray() }
            };

            // GetField builds a Workspace for a workspace handle, so the as-cast passes it through
            // to make the working copy used for the pending-change check.
            WorkspaceWorkingCopy ws = new WorkspaceWorkingCopy(Input.Repository, wsHandle as Workspace);
            if (ws == null)
                return null;

            // With unresolved changes the user must choose OK; Cancel is the default, and any
            // other answer ends the request with null.
            if (WorkspaceOperationHandlerUtils.HasUnresolvedChanges(ws))
            {
                MessageBoxResult result = MessageDialog.OkCancel(CommonScmMessages.CONFIRM_UNLOAD_TITLE, SCMUILibraryResources.CONFIRM_DELETE_REPOSITORY_WORKSPACE_PENDING_CHANGES, MessageBoxResult.Cancel);
                if (result != MessageBoxResult.OK) {
                    return null;
                }
            }

            //we can't really send a response to the embedded web ui, so block and perform the rollback
            IProgressViewer v = new ProgressMonitorDialog(null, SCMUILibraryResources.PROGRESS_WORKSPACE_ROLLBACK);
            OperationRunner<Dictionary<string, object>, Dictionary<string, object>> runner = new OperationRunner<Dictionary<string, object>, Dictionary<string, object>>(v);
            runner.IsBlocking = true;
            // No callback is passed, so nothing runs after the rollback completes.
            runner.Run(PerformRollback, args, null);

            return GetSuccessResult();
        }
        
        /// <summary>
        /// Builds the rollback operation from the workspace parameters, the seed and the component
        /// ids, and runs it on the runner's monitor; args is returned unchanged to serve as the
        /// runner's output.
        /// </summary>
        private Dictionary<string, object> PerformRollback(Dictionary<string, object> args, IProgressMonitor monitor)
        {
            //get the values in
            ParmsWorkspace workspace = (ParmsWorkspace)args[KEY_WORKSPACE];
            ParmsHistoryReference seed = (ParmsHistoryReference)args[KEY_SEED];
            string[] componentIds =(string[])args[KEY_COMPONENT_IDS];

            WorkspaceUpdateByRollbackOperation op = new WorkspaceUpdateByRollbackOperation(workspace, seed, componentIds);
            op.Run(monitor);

            return args;
        }
    }
}
