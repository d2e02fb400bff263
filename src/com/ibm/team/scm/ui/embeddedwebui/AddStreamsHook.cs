/*
 * Bridges an embedded web page's "addStreams" request to a native stream picker. invokeOperation
 * collects the keys of each JSON object in the argument array as stream IDs the page already has.
 * It packs them with the request ID and JavaScript callback name into an AddStreamInput, queues
 * GetStreams on the dispatcher and returns success at once. GetStreams later runs on the
 * dispatcher thread: it asks for login, shows the picker modally with those IDs excluded, and
 * reports the chosen item IDs back through the mediator's invokeCallback. The page therefore gets
 * an immediate success and, later, a callback carrying the selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.editors;
using com.ibm.team.scm.ui.resources;
using System.Windows;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.ui.embeddedwebui
{
    /// <summary>
    /// Carries the values captured in invokeOperation over to the deferred GetStreams call, because
    /// the dispatcher job runs after invokeOperation has returned.
    /// </summary>
    class AddStreamInput
    {
        public List<string> inputStreams;
        public string requestId;
        public string jsCallBackMethod;
    }

    public class AddStreamsHook : ScriptingHook
    {
        public const string ADD_STREAMS = "addStreams";
        private const string STREAMUUIDS = "streamUUIDs";

        /// <summary>
        /// Used only to send the picker result back to the page under the original request ID and
        /// callback name.
        /// </summary>
        private EmbeddedScriptingMediator mediator;

        public AddStreamsHook(EmbeddedScriptingMediator mediator, ScriptingMediatorInput input)
            : base(input)
        {
            this.Name = AddStreamsHook.ADD_STREAMS;
            this.mediator = mediator;
        }

        //Schedule the stream picker on the dispatcher and return immediately
        public override JSONObject invokeOperation(string requestId, Object operationArgs, String callbackMethod, Dispatcher dispatcher)
        {
            JSONArray keyList = operationArgs as JSONArray;
            List<string> inputStreams = new List<string>();
            // Only the keys of each object are collected and their values are ignored; for
            // [{"a":1},{"b":2,"c":3}] the list becomes a, b, c.
            foreach (JSONObject obj in keyList)
            {
                foreach (String key in obj.Keys)
                {
                    inputStreams.Add(key);
                }
            }
            AddStreamInput streamsInput = new AddStreamInput();
            streamsInput.inputStreams = inputStreams;
            streamsInput.requestId = requestId;
            streamsInput.jsCallBackMethod = callbackMethod;
            // BeginInvoke is asynchronous, so the modal dialog shown by GetStreams does not hold
            // up this call; the lambda captures streamsInput for later use.
            dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() => this.GetStreams( streamsInput ))); //Start up a dispatcher job to load the streams

            return GetSuccessResult(); //directly return the success result
        }
        
        private List<string> GetStreams( AddStreamInput streamsInput )
        {
            // If the user does not log in, the method returns before the callback is invoked, so
            // the page gets no second reply.
            if (!EditorUtil.PromptLoginDialogIfNotLoggedIn(null, this.Input.Repository))
            {
                return null;
            }

            //First launch the Springboard streams picker dialog from the core SCM library
            WorkspaceStreamPickerDataContext data = new WorkspaceStreamPickerDataContext(this.Input.Repository, false, false, false, true);
            // The page's existing stream IDs are passed to the picker as items to exclude.
            data.TobeExcludedItemIds = streamsInput.inputStreams;

            var dialog = new WorkspaceStreamPickerDialog(null, data);
            WPFUtil.ShowModalDialog(dialog);
            
            List<BasicWorkspaceDetails> components = null;
            
            //Then receive the data from the Springboard streams picker dialog
                        
            //Prepare the result
            if ((dialog.DialogResult == true) && (dialog.SelectedWorkspaces != null))
            {
                   // A cancelled dialog or a null selection leaves components null, which still
                   // produces a callback, just with an empty streamUUIDs array.
                   components = dialog.SelectedWorkspaces;
            }
            
            List<string> streams = new List<string>();
            if (components != null)
            {
                foreach (BasicWorkspaceDetails entry in components)
                {
                    streams.Add(entry.ItemId);
                }
            }

            //Invoke the callback of AddStreams
            JSONArray streamIdList = new JSONArray();
            foreach (String stream in streams)
            {
                streamIdList.Add(stream);
            }
            
            JSONObject result = new JSONObject();
            // The page receives {"streamUUIDs": [...]} holding the selected item IDs in the order
            // the picker returned them.
            result[STREAMUUIDS] = streamIdList;

            mediator.invokeCallback(streamsInput.requestId, streamsInput.jsCallBackMethod, result);
            
            // The ThreadStart wrapper discards this return value; the callback is what delivers
            // the result to the page.
            return streams;
        }
    }
}
