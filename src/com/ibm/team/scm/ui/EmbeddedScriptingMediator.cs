using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Threading;

using com.ibm.team.foundation.json;
using com.ibm.team.process.webui.winform;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.embeddedwebui;
using com.ibm.team.scm.ui.usercontrols.embeddedwebui;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// The object an embedded repository page reaches as <code>window.external</code>. The page
    /// asks which hooks exist (<code>{"op":"getFunctions"}</code>) and calls one
    /// (<code>{"op":"call","name":...,"args":...,"requestId":...,"callback":...}</code>); the hook's
    /// answer is returned at once, and a hook that answers later does so through
    /// <see cref="invokeCallback"/>, which the hosting control hands to the page's callback.
    /// </summary>
    [ComVisible(true)]
    public class EmbeddedScriptingMediator : IScriptingMediator
    {
        private const string OPERATION = "op";
        private const string GET_FUNCTIONS = "getFunctions";
        private const string CALL = "call";
        private const string NAME_ARG = "name";
        private const string ARGS = "args";
        private const string REQUEST_ID = "requestId";
        private const string CALLBACK = "callback";
        private const string OUTGOING_RESULT = "result";
        private const string SUCCEEDED = "succeeded";
        private const string FAILED = "failed";
        private const string RETURN = "return";

        protected ScriptingMediatorInput input;
        protected WebBrowser webBrowser;
        protected Dispatcher dispatcher;

        /// <summary>Hooks by the name the page calls them with.</summary>
        protected Dictionary<string, ScriptingHook> Hooks { get; private set; }

        /// <summary>Raised with a <see cref="CallBackArg"/> when a hook's late answer is ready.</summary>
        public event EventHandler AsyncCallCompleted;

        /// <summary>Raised when a new document is loaded, so the host adds its window script.</summary>
        public event EventHandler AddScripts;

        public EmbeddedScriptingMediator(ScriptingMediatorInput input, WebBrowser webBrowser, Dispatcher dispatcher)
        {
            this.input = input;
            this.webBrowser = webBrowser;
            this.dispatcher = dispatcher;
            this.Hooks = new Dictionary<string, ScriptingHook>();
            if (webBrowser != null)
            {
                webBrowser.DocumentCompleted += (s, e) => OnAddScripts();
            }
            populateHooks();
        }

        /// <summary>
        /// The hooks every embedded page may call; subclasses add their own after these.
        /// </summary>
        protected virtual void populateHooks()
        {
            Hooks[CreateWorkspaceFromHistoryHook.CREATE_WORKSPACE_FROM_HISTORY] = new CreateWorkspaceFromHistoryHook(input);
            Hooks[ReplaceInWorkspaceHook.REPLACE_IN_WORKSPACE] = new ReplaceInWorkspaceHook(input);
            Hooks[SelectUserHook.SELECT_USER] = new SelectUserHook(this, input);
        }

        /// <summary>Adds or replaces the hook served under the name.</summary>
        public void RegisterHook(string name, ScriptingHook hook)
        {
            Hooks[name] = hook;
        }

        public static JSONObject GetSuccessResult()
        {
            JSONObject result = new JSONObject();
            result[OUTGOING_RESULT] = SUCCEEDED;
            return result;
        }

        /// <summary>
        /// Entry point of the page's calls; answers with the JSON text of the result.
        /// </summary>
        public string RichClientEntryPoint(string request)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "EmbeddedScriptingMediator.RichClientEntryPoint: " + request);
            JSONObject result = new JSONObject();
            JSONObject json = null;
            try
            {
                json = JSONObject.Parse(new StringReader(request));
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "EmbeddedScriptingMediator: the request is not JSON: " + e.Message);
            }
            if (json == null)
            {
                return Serialize(result);
            }

            string operation = json[OPERATION] as string;
            try
            {
                if (GET_FUNCTIONS.Equals(operation))
                {
                    result = GetSuccessResult();
                    JSONObject functions = new JSONObject();
                    foreach (string name in Hooks.Keys)
                    {
                        functions[name] = name;
                    }
                    result[RETURN] = functions;
                }
                else if (CALL.Equals(operation))
                {
                    string name = json[NAME_ARG] as string;
                    ScriptingHook hook;
                    if (name != null && Hooks.TryGetValue(name, out hook))
                    {
                        JSONObject answer = hook.invokeOperation(json[REQUEST_ID] as string, json[ARGS], json[CALLBACK] as string, dispatcher);
                        if (answer != null)
                        {
                            result = answer;
                        }
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "EmbeddedScriptingMediator: no hook named " + name);
                        result[OUTGOING_RESULT] = FAILED;
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                result = new JSONObject();
                result[OUTGOING_RESULT] = FAILED;
            }
            return Serialize(result);
        }

        /// <summary>Console output of the page, into the trace.</summary>
        public void RichClientLog(string level, string message)
        {
            TraceLevel traceLevel = TraceLevel.Verbose;
            switch (level)
            {
                case "error": traceLevel = TraceLevel.Error; break;
                case "warn": traceLevel = TraceLevel.Warning; break;
                case "info": traceLevel = TraceLevel.Info; break;
            }
            RTCTrace.Msg(traceLevel, "Embedded page: " + message);
        }

        /// <summary>Pages opened from the embedded page go to the default browser.</summary>
        public void RichClientOpenUrl(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                Process.Start(url);
            }
        }

        /// <summary>
        /// Hands a hook's late answer to the page: its callback is called with
        /// <code>{"requestId":...,"return":result}</code>.
        /// </summary>
        public void invokeCallback(string requestId, string callbackMethod, object result)
        {
            if (string.IsNullOrEmpty(callbackMethod))
            {
                return;
            }
            JSONObject answer = new JSONObject();
            answer[REQUEST_ID] = requestId;
            answer[RETURN] = result;
            CallBackArg arg = new CallBackArg();
            arg.callBackMethod = callbackMethod;
            arg.arg = Serialize(answer);
            EventHandler handler = AsyncCallCompleted;
            if (handler != null)
            {
                handler(this, arg);
            }
        }

        protected void OnAddScripts()
        {
            EventHandler handler = AddScripts;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private static string Serialize(JSONObject json)
        {
            StringWriter writer = new StringWriter();
            json.Serialize(writer, true);
            return writer.ToString();
        }
    }
}
