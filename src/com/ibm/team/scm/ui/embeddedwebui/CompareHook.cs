/*
 * Handles "compareBaselines" and "compareHistories" requests from embedded web content by opening
 * a context comparison in the change set explorer. invokeOperation extracts two JSON contexts,
 * plus an optional date list for histories, and passes them to Compare. After a login check,
 * Compare turns each context into a string map and resolves both to baseline or workspace details
 * through a blocking progress dialog running GetContextInfoStart. It then builds display names
 * with GetContextName and hands everything to SetConfigAndCallCE, which shows the change set
 * explorer in COMPARE_CONTEXTS mode. The Name given at construction decides which request shape is
 * parsed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.editors;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.changeset.ui;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.embeddedwebui
{
    /// <summary>
    /// This hook could be used to bridge other web/embedded web ui and comapre baselines and histories
    /// </summary>
    public class CompareHook : ScriptingHook
    {
        public const string COMPARE_BASELINES = "compareBaselines";
        public const string COMPARE_HISTORIES = "compareHistories";
        private const string CONTEXT = "context";
        private const string CONTEXT_DATE = "date";

        /// <summary>
        /// Hook has been registered before invoking,using the function name provided from JS
        /// </summary>
        public CompareHook(String functionName, ScriptingMediatorInput input)
            : base(input)
        {
            // One class serves both operations; Name picks the branch in invokeOperation, and any
            // other name does nothing but still returns success.
            this.Name = functionName;
        }

        /// <summary>
        /// JSON pattern used here
        /// 1. compare baselines
        /// { "name":"compareBaselines",
        ///   "value": [ {"context"={"baseline"="_idVALUE"}}, {"context"={"baseline"="_idVALUE"}} ] }
        /// </summary>
        public override JSONObject invokeOperation(string requestId, Object operationArgs, String callbackMethod, Dispatcher dispatcher)
        {
            JSONArray args = operationArgs as JSONArray;
            //operation is either compareBaselines or compareHistories
            if (this.Name.Equals(COMPARE_BASELINES))
            {
                // A baseline comparison uses only the first two array entries and passes no dates,
                // so neither display name gets a date.
                this.Compare(args[0] as JSONObject, args[1] as JSONObject);
            } 
            else if (this.Name.Equals(COMPARE_HISTORIES))
            {
                JSONObject reference = args[0] as JSONObject;
                JSONObject localReference = reference.Get("localReference") as JSONObject;
                JSONObject remoteReference = reference.Get("remoteReference") as JSONObject;
                // Each entry of "dates" is cast directly to DateTime; Compare pairs the first date
                // with the local side and the second with the remote side.
                List<DateTime> dates = GetListField("dates", reference).ConvertAll( delegate(object date) { return (DateTime)date; });
                
                this.Compare(localReference, remoteReference, dates); //workspaces
            }

            return base.GetSuccessResult();
        }

        private void Compare(JSONObject context1, JSONObject context2, List<DateTime> dates = null)
        {
            if (!EditorUtil.PromptLoginDialogIfNotLoggedIn(null, this.Input.Repository))
            {
                return;
            }

            // Index 0 is the first or local context and index 1 the second or remote one, and this
            // order is kept through objects, names and parms.
            Dictionary<string, string>[] contexts = new Dictionary<string, string>[] {convertJSONContext(context1), convertJSONContext(context2)};

            // IsBlocking is set so the resolved values can be read straight after Run returns; no
            // completion callback is supplied.
            Value[] objects = new OperationRunner<Dictionary<string, string>[], Value[]>(
                    new ProgressMonitorDialog(null, ScmUILibrary_VSResources.GETTING_CONTEXT_INFORMATION)) { IsBlocking = true }.Run(
                    new OperationRunner<Dictionary<string, string>[], Value[]>.RunWithProgress(
                    this.GetContextInfoStart), contexts, null);

            try
            {
                // DateTime.MinValue stands for no date, and GetContextName checks for it. With a
                // one-entry date list, only the first context gets a dated name.
                DateTime date1 = dates != null && dates.Count > 0 ? dates[0] : DateTime.MinValue;
                DateTime date2 = dates != null && dates.Count > 1 ? dates[1] : DateTime.MinValue;

                String context1Name = GetContextName(objects[0], date1);
                String context2Name = GetContextName(objects[1], date2);
                String URL = this.Input.Repository.ConnectionInfo.RepositoryURI;
                ParmsContext w1Parms = GetParmsContext(contexts[0], URL);
                ParmsContext w2Parms = GetParmsContext(contexts[1], URL);

                // The comparison is anchored on the first context: its item ID and type become
                // ContextID and ContextIDType.
                String id = w1Parms.itemId;
                String type = w1Parms.type;
                // A history reference is passed to the explorer as a workspace.
                if (type.Equals("historyreference"))
                {
                    type = "workspace";
                }

                // Both component container item IDs are passed as null.
                SetConfigAndCallCE(this.Input.ComponentId, URL, id, type, context1Name, context2Name, w1Parms, w2Parms, null, null);
            } 
            catch (Exception ex)
            {
                // Exceptions from naming, parameter building or opening the explorer are only
                // traced, so invokeOperation still returns success.
                RTCTrace.Msg( TraceLevel.Error, "Error getting context information" + ex.Message );
            }

        }

        /// <summary>
        /// Runs under the progress dialog. For each map, a "baseline" key wins; otherwise
        /// "workspace" is tried, then "WorkspaceComponentState.workspace". Each fetch gets a
        /// 50-unit sub-monitor of the 100-unit task, so two contexts fill the bar. A map with none
        /// of these keys leaves its slot null, and GetContextName then returns an empty name for
        /// it.
        /// </summary>
        private Value[] GetContextInfoStart(Dictionary<string, string>[] contexts, IProgressMonitor monitor)
        {
            Value[] result = new Value[contexts.Length];
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.GETTING_CONTEXT_INFORMATION, 100);

            try
            {
                for (int i = 0; i < contexts.Length; ++i)
                {
                    Dictionary<string, string> urlParmMap = contexts[i];
                    if (urlParmMap.ContainsKey("baseline"))
                    {
                        string baselineId = urlParmMap["baseline"];

                        GetBaselinesDTO baselineResult = FilesystemClient.DefaultInstance.GetBaselines(this.Input.Repository, new List<string> { baselineId }, new SubProgressMonitor(monitor, 50));
                        // Only the first returned baseline is used, since exactly one ID was
                        // requested.
                        result[i] = baselineResult.BaselinesInRepository[0];
                    }
                    else
                    {

                        string workspace = null;
                        if (urlParmMap.ContainsKey("workspace"))
                        {
                            workspace = urlParmMap["workspace"];
                        }
                        else if (urlParmMap.ContainsKey("WorkspaceComponentState.workspace"))
                        {
                            workspace = urlParmMap["WorkspaceComponentState.workspace"];
                        }

                        if (workspace != null)
                        {
                            WorkspaceDetailsDTO workspaceResult = FilesystemClient.DefaultInstance.GetWorkspaceDetails(this.Input.Repository.ConnectionInfo.RepositoryURI, workspace, false, false, new SubProgressMonitor(monitor, 50));

                            result[i] = workspaceResult;
                        }
                    }
                }

                return result;
            } 
            finally //needed since worker threads can not cancel all paths are done so far
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// A workspace yields its name, with the date formatted in through a resource string when a
        /// real date is given. A baseline yields "id:name", so Id 3 and Name "Sprint" give
        /// "3:Sprint". Anything else, null included, yields an empty string.
        /// </summary>
        private String GetContextName(Value contextValue, DateTime date)
        {
            if (contextValue is WorkspaceDetailsDTO)
            {
                String workspaceName = (contextValue as WorkspaceDetailsDTO).Name;
                if (!date.Equals(DateTime.MinValue))
                {
                    return String.Format(ScmUILibrary_VSResources.COMPARE_HOOK_WORKSPACE_AT_DATE, workspaceName, date);
                }
                else
                {

                    return workspaceName;
                }
            } 
            else if (contextValue is BaselineDTO)
            {
                BaselineDTO baseline = contextValue as BaselineDTO;
                return String.Format("{0}:{1}", baseline.Id, baseline.Name);
            }

            return "";
        }

        /// <summary>
        /// Looks up the change set explorer through the Visual Studio global service provider and
        /// opens it in context-compare mode. It passes no change set IDs, sets IsInComing to false,
        /// and supplies the two names as OnlyInGroupNameA and OnlyInGroupNameB.
        /// </summary>
        private void SetConfigAndCallCE(String componentId, String repoURL, String contextID, String contextType, String workspaceNameA, String workspaceNameB, ParmsContext contextA, ParmsContext contextB, String componentContainerItemIdA, String componentContainerItemIdB)
        {
            IChangeSetExplorerViewProvider cseViewProvider = Package.GetGlobalService(typeof(SChangeSetExplorerViewProvider)) as com.ibm.team.filesystem.changeset.ui.IChangeSetExplorerViewProvider;
            ChangeSetConfigInput input = new ChangeSetConfigInput
            {
                ChangeSetIDs = null,
                ComponentID = componentId,
                IsInComing = false,
                Mode = ChangeSetConfigInput.OpenMode.COMPARE_CONTEXTS,
                RepositoryURL = repoURL,
                ContextID = contextID,
                ContextIDType = contextType,
                OnlyInGroupNameA = workspaceNameA,
                OnlyInGroupNameB = workspaceNameB,
                ContextA = contextA,
                ContextB = contextB,
                ComponentContainerItemIdA = componentContainerItemIdA,
                ComponentContainerItemIdB = componentContainerItemIdB
            };

            cseViewProvider.GetChangeSetExplorerView().ShowChangeSets(input);
        }
    }
}
