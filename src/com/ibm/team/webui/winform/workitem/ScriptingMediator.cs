/*
 * Bridges script running in an embedded WebBrowser page and the rich client. The page calls the
 * public COM-visible methods with JSON strings, and the mediator turns them into .NET events
 * raised with the browser as sender. RichClientEntryPoint parses each request and dispatches on
 * its "op" and, for "call", on its "name", then returns a serialized JSON object that stays empty
 * when nothing handled the request. Menus are answered indirectly: a MenuRequestedEvent handler
 * must call SetContextMenu, while GetMenuInBackground polls the shared contributedMenu holder for
 * about five seconds and a hidden progress viewer keeps the captured dispatcher pumping.
 * RichClientLog forwards page log output to RTCTrace, and the nested classes carry event arguments
 * and menu data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using com.ibm.team.process.webui.winform;
using System.Windows.Forms;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using Microsoft.Win32;
using System.Threading;
using com.ibm.team.foundation.json;
using System.IO;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.webui.winform.Properties;
using System.Windows.Threading;


namespace com.ibm.team.webui.winform.workitem
{
    /// <summary>
    /// A work item form that differs from its base only by passing true to the base constructor and
    /// tracing its own creation.
    /// </summary>
    internal class SmarcardCustomizedWorkItemBrowserForm : WorkItemBrowserForm
    {
        public SmarcardCustomizedWorkItemBrowserForm() : base(true)
        {
            RTCTrace.Msg(TraceLevel.Info, "Creating Smartcard enabled WorkItem browser form");
        }
    }

    /// <summary>
    /// ComVisible lets the hosting browser's script reach the public methods below, which are the
    /// page's calls back into the client. Every other member is internal or private.
    /// </summary>
    [ComVisible(true)]
    public class WIScriptingMediatorObject: IScriptingMediator
    {
        /// <summary>
        /// These are values of the request's "op" property, each compared exactly and
        /// case-sensitively.
        /// </summary>
        private const string GET_FUNCTIONS = "getFunctions";
        private const string WORKITEM_CHANGED = "workitem_changed";
        private const string WORKITEM_DELETED = "workitem_deleted";

        private const string VALUE = "value";

        /// <summary>
        /// Only this exact string marks the work item dirty. "True", or a JSON boolean true (which
        /// fails the as-String cast and becomes null), counts as clean.
        /// </summary>
        private const string TRUE = "true";

        //Various request properties
        private const string OPERATION = "op";
        private const string CALL = "call";

        private const string NAME_ARG = "name";
        private const string ARGS = "args";

        /// <summary>
        /// These are values of the "name" property when op is "call". GetFunctions advertises the
        /// same four names back to the page.
        /// </summary>
        private const string INVOKE_LINK_ACTION = "invokeLinkAction";
        private const string LINK_MENUITEMS = "linkMenuItems";
        private const string INVOKE_WORKITEM_HEADER_ACTION = "invokeWorkItemHeaderAction";
        private const string WORKITEM_HEADER_MENUITEMS = "workitemHeaderMenuItems";
        private const string HEADER_MENU = "headerMenu";


        //Various response properties


        private const string OUTGOING_RESULT = "result";
        /// <summary>
        /// A handled request answers with "result" set to "succeeded", and menu requests also add a
        /// "return" payload.
        /// </summary>
        private const string SUCCEEDED = "succeeded";
        private const string RETURN = "return";

        /// <summary>
        /// These events are raised synchronously on the thread that calls the mediator, with the
        /// WebBrowser as sender.
        /// </summary>
        internal event EventHandler<PageDirtyEventArgs> WorkItemChanged;
        internal event EventHandler WorkItemDeleted;
        internal event EventHandler<OpenUrlEventArgs> OpenUrl;
        internal event EventHandler<MenuRequestedEventArgs> MenuRequestedEvent;
        internal event EventHandler<MenuClickedEventArgs> MenuClickedEvent;
        //Any UI interaction needs to be performed on the UI thread. Since contributed menu are requested from interaction callback on UI thread, menu menu receiving thread has
        //be created as a new thread. Otherwise, menu receiving thread will block the operation of UI thread.
        private WebBrowser webBrowser;
        /// <summary>
        /// This holder is shared by SetContextMenu and the polling loop. GetMenuInBackground
        /// replaces it for each request, so an answer left over from an earlier menu is never taken
        /// as the current one.
        /// </summary>
        private MenuRequestedOutput contributedMenu;
        /// <summary>
        /// Holds the dispatcher of the thread that built the mediator, captured once. It is pumped
        /// by the hidden progress viewer while a menu request waits.
        /// </summary>
        private Dispatcher dispatcher;

        public WIScriptingMediatorObject(WebBrowser webBrowser)
        {
            this.webBrowser = webBrowser;
            this.dispatcher = Dispatcher.CurrentDispatcher;
        }
        /**
        * Main entry point for calls back from the browser into the rich client
        */
        public string RichClientEntryPoint(string input)
        {
            RTCTrace.Msg(TraceLevel.Info, "WIRichClientEntryPoint: " + input);

            // result starts as an empty object. That empty object is what goes back for
            // unparseable input, an unknown op or name, or a handler that throws.
            JSONObject request = null;
            JSONObject result = new JSONObject();

            try
            {
                request = JSONObject.Parse(new StringReader(input));
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Info, "WIRichClientEntryPoint: Failed to parse json -  " + e);
            }

            if (request == null)
            {
                return this.SerializeJson(result);
            }

            // A missing or non-string op yields null, which matches none of the branches and
            // returns the empty object.
            String operation = request[OPERATION] as String;
            RTCTrace.Msg(TraceLevel.Info, "WIRichClientEntryPoint: Operation: " + operation);

            try
            {
                if (GET_FUNCTIONS.Equals(operation))
                {
                    result = this.GetFunctions();
                    RTCTrace.Msg(TraceLevel.Info, "WIRichClientEntryPoint: GetFunctions called. Returning value: " + result);
                }
                else if (CALL.Equals(operation))
                {
                    // Each call handler reads its arguments from "args". A missing or non-array
                    // value reaches the handler as null, the indexing throws, and the catch below
                    // leaves the empty result.
                    String name = request[NAME_ARG] as String;
                    if (WORKITEM_HEADER_MENUITEMS.Equals(name))
                    {
                        JSONArray args = request[ARGS] as JSONArray;
                        result = this.GetWIHeaderMenuItems(args);
                    }
                    else if (LINK_MENUITEMS.Equals(name))
                    {
                        JSONArray args = request[ARGS] as JSONArray;
                        result = this.GetLinkMenuItems(args);
                    }
                    else if (INVOKE_LINK_ACTION.Equals(name))
                    {
                        JSONArray args = request[ARGS] as JSONArray;
                        result = this.HandleLinkAction(args);
                    }
                    else if (INVOKE_WORKITEM_HEADER_ACTION.Equals(name))
                    {
                        JSONArray args = request[ARGS] as JSONArray;
                        result = this.HandleWorkItemHeaderAction(args);
                    }
                }
                // This check is independent of the branches above. Because the op constants are
                // distinct, at most one block runs per request.
                if (WORKITEM_CHANGED.Equals(operation))
                {
                    String value = request[VALUE] as String;
                    this.RaiseWorkItemChangedEvent(TRUE.Equals(value));
                    result = this.GetSuccessResult();
                    RTCTrace.Msg(TraceLevel.Info, "WIRichClientEntryPoint: WorkItem Dirty bit has been set to : " + TRUE.Equals(value));
                }
                if (WORKITEM_DELETED.Equals(operation))
                {
                    String value = request[VALUE] as String;
                    String currentId = request["currentId"] as String;
                    this.RaiseWorkItemDeletedEvent();
                    result = this.GetSuccessResult();
                    RTCTrace.Msg(TraceLevel.Info, "WIRichClientEntryPoint: WorkItem Dirty bit has been set to : " + TRUE.Equals(value));
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Info, "WIRichClientEntryPoint: An error occurred handling call back from web ui to rich client: " + e);
            }
            return this.SerializeJson(result);
        }

        /// <summary>
        /// A MenuRequestedEvent handler calls this to answer the pending request, and it may run on
        /// any thread. Setting isMenuReceived after the list is what releases the polling loop. An
        /// answer arriving after the wait has timed out goes into the holder but is not returned
        /// for that request.
        /// </summary>
        internal void SetContextMenu(List<MenuItem> menuItems)
        {
            if (contributedMenu == null)
            {
                contributedMenu = new MenuRequestedOutput();
            }
            contributedMenu.contributeMenu = menuItems;
            contributedMenu.isMenuReceived = true;
        }
        /// <summary>
        /// Forwards a click on a work item header menu item; args[0] must be an object carrying
        /// "id". No context value or selection is sent. A first argument that is not an object
        /// raises nothing but still reports success.
        /// </summary>
        private JSONObject HandleWorkItemHeaderAction(JSONArray args)
        {
            JSONObject desc = args[0] as JSONObject;
            if (desc != null)
            {
                String id = desc["id"] as String;

                MenuClickedActionInput actionInput = new MenuClickedActionInput
                {
                    contextValue = null,
                    id = id,
                    menuContextName = WORKITEM_HEADER_MENUITEMS
                };

                RaiseMenuClickedEvent(actionInput);

            }
            return this.GetSuccessResult();
        }

        /// <summary>
        /// Works like the header action but with context "link", the page's contextValue and its
        /// selectedItems list. The object must carry a selectedItems array, otherwise the foreach
        /// throws and RichClientEntryPoint returns an empty response. Non-string selections are
        /// added as null entries.
        /// </summary>
        private JSONObject HandleLinkAction(JSONArray args)
        {
            JSONObject desc = args[0] as JSONObject;
            if (desc != null)
            {
                String contextValue = desc["contextValue"] as String;
                String id = desc["id"] as String;

                MenuClickedActionInput actionInput = new MenuClickedActionInput
                {
                    contextValue = contextValue,
                    id = id,
                    menuContextName = "link"
                };

                List<String> selectedItems = new List<String>();
                JSONArray selections = desc["selectedItems"] as JSONArray;
                foreach (var si in selections)
                {
                    selectedItems.Add(si as String);
                }

                actionInput.selectedItems = selectedItems;

                RaiseMenuClickedEvent(actionInput);
            }
            return GetSuccessResult();
        }

        /// <summary>
        /// Builds a "link" menu request from args[0] (contextValue plus selectedItems), waits for
        /// contributors, and puts the converted items under "return". args[0] must be an object,
        /// otherwise indexing it throws and the caller answers with an empty object.
        /// </summary>
        private JSONObject GetLinkMenuItems(JSONArray args)
        {
            JSONObject desc = args[0] as JSONObject;

            MenuRequestedInput input = new MenuRequestedInput
            {
                menuContextName = "link",
                contextValue = desc["contextValue"] as String
            };

            List<String> selectedItems = new List<String>();
            JSONArray selections = desc["selectedItems"] as JSONArray;
            foreach (var si in selections)
            {
                selectedItems.Add(si as String);
            }

            input.selectedItems = selectedItems;

            JSONObject response = GetSuccessResult();

            List<MenuItem> menu = GetMenuInBackground(input);

            JSONObject menuJson = new JSONObject();

            JSONArray fields = convertMenuItemsToJson(menu);
            response[RETURN] = fields;
            return response;
        }

        /// <summary>
        /// The header menu request carries only its context name, with no context value or
        /// selection.
        /// </summary>
        private JSONObject GetWIHeaderMenuItems(JSONArray args)
        {
            MenuRequestedInput input = new MenuRequestedInput
            {
                menuContextName = WORKITEM_HEADER_MENUITEMS
            };

            JSONObject response = GetSuccessResult();

            List<MenuItem> menu = GetMenuInBackground(input);

            JSONArray fields = convertMenuItemsToJson(menu);
            response[RETURN] = fields;

            return response;
        }


        /// <summary>
        /// Returns the contributed items, or an empty list on timeout, error, cancellation or a
        /// null answer, so callers can convert the result without a null check.
        /// </summary>
        private List<MenuItem> GetMenuInBackground(MenuRequestedInput input)
        {
            List<MenuItem> menu = new List<MenuItem>(0);            
            try
            {
                // The hidden viewer, when shown as blocking, pumps the captured dispatcher until
                // its Finish is called. This keeps that thread processing queued dispatcher work
                // instead of freezing.
                OperationRunner<MenuRequestedInput, List<MenuItem>> pRunner = new OperationRunner<MenuRequestedInput, List<MenuItem>>(new ThreadBlockingHiddenProgressViewer(dispatcher));
                pRunner.IsBlocking = true;
                // Contributors are asked for the menu first; they answer by calling
                // SetContextMenu, which sets isMenuReceived that the loop below polls. The holder
                // is replaced before they are asked, so an answer given at once is kept.
                contributedMenu = new MenuRequestedOutput();
                this.RaiseMenuRequestedEvent(input);
                pRunner.Run(
                        (MenuRequestedInput requestMenuParms, IProgressMonitor monitor) =>
                        {
                            //Wait until the contributed menu is received. Let's wait not forever but give the contributor 5 
                            //seconds to come back with the menu. If they don't contribute a menu by then, it's their problem.

                            const int ITRRATION_DELAY_MILLIS = 50;
                            // 5000 / 50 = 100. itr starts at 1 and the loop sleeps only while itr
                            // is below 100, so a missing answer is given up after 99 sleeps, about
                            // 4.95 seconds.
                            const int ITERATIONS_STOP = 5000 / ITRRATION_DELAY_MILLIS;
                            int itr = 1;


                            while (!contributedMenu.isMenuReceived)
                            {
                                if (itr >= ITERATIONS_STOP)
                                {
                                    break;
                                }
                                else
                                {
                                    itr++;
                                    Thread.Sleep(ITRRATION_DELAY_MILLIS);
                                }
                            }

                            // The flag is checked again because the loop also exits on timeout.
                            // Returning null then tells the completion callback to keep the empty
                            // list.
                            if (contributedMenu.isMenuReceived)
                            {
                                return contributedMenu.contributeMenu;                                
                            }
                            return null;
                        }, input,
                        (MenuRequestedInput requestMenuParms, List<MenuItem> output, bool isCancelled, Exception error) =>
                        {
                            // An error or cancellation is only traced. Output is still taken below
                            // whenever it is non-null.
                            if (error != null | isCancelled)
                            {
                                RTCTrace.Msg(TraceLevel.Info, "Exception occurred while fetching contributed menu: " + error);
                            }
                            // A contributor that called SetContextMenu with null leaves output
                            // null, so menu keeps its empty list.
                            if (output != null)
                            {
                                menu = output;
                            }
                        });
            }
            catch (Exception e)
            {
                // Any failure while setting up or running the operation is traced, and the method
                // returns whatever menu holds, normally the empty list.
                RTCTrace.Msg(TraceLevel.Info, "GetMenuInBackground failed: " + e);
            }

            return menu;            
        }

     
        /// <summary>
        /// Copies the four fields of each item into a JSON object, keeping list order. The page
        /// receives id, name, iconurl and state verbatim, with state being a string such as those
        /// in MenuItemStates.
        /// </summary>
        private JSONArray convertMenuItemsToJson(List<MenuItem> menuItems)
        {
            JSONArray menuJson = new JSONArray();
            foreach (var fld in menuItems)
            {
                JSONObject fldJson = new JSONObject();
                fldJson["id"] = fld.id;
                fldJson["name"] = fld.name;
                fldJson["iconurl"] = fld.iconurl;
                fldJson["state"] = fld.state;                
                menuJson.Add(fldJson);
            }
            return menuJson;
        }

        /// <summary>
        /// Script entry point that hands a URL to the OpenUrl handlers; a null url raises nothing.
        /// </summary>
        public void RichClientOpenUrl(string url)
        {
            RaiseOpenUrlEvent(url);
        }

        /**
        * Main entry point for trace calls from any of our javascript code into the rich client.
        * For any traces logged from javascript on the webpage, we forward the same to client side logs.
        **/
        public string RichClientLog(string type, string argumentsJson)
        {
            // argumentsJson may parse to any JSON value. The branches below try to build a
            // readable trace, and the raw JSON text is the fallback.
            Object argumentsObject = JSONObject.ParseAny(new StringReader(argumentsJson));

            String trace = null;
            if (argumentsObject is JSONArray)
            {
                JSONArray argumentsArray = argumentsObject as JSONArray;
                // Get is 0-based: Get(0) is the first argument.
                if (argumentsArray.Count == 1 && argumentsArray.Get(0) is String)
                {
                    trace = argumentsArray.Get(0) as String;
                }
                else if (argumentsArray.Count >= 1)
                {
                    // Only the first element is inspected, and any further arguments are ignored
                    // unless no trace is built, in which case the whole JSON is logged.
                    Object arg1 = argumentsArray.Get(0);
                    if (arg1 is JSONObject && arg1 is JSONObject)
                    {
                        JSONObject argument = arg1 as JSONObject;
                        if (argument.Contains("message") &&
                        argument.Contains("fileName") &&
                        argument.Contains("lineNumber") &&
                        argument.Contains("columnNumber"))
                        {
                            // Line 12, column 5 prints "file.js:12:5".
                            trace = argument.Get("message") + ": " + argument.Get("fileName") + ":" + argument.Get("lineNumber") + ":" + argument.Get("columnNumber");
                            // The stack's LF line breaks become CRLF, so each frame starts its own
                            // line in the trace.
                            if (argument.Contains("stack"))
                                trace += " Stack Trace: " + argument.Get("stack").ToString().Replace("\n", "\r\n");
                        }
                    }
                }
            }
            // The fallback covers a non-array value, an empty array, several arguments starting
            // with a string, and an object lacking any of the four keys.
            if (trace == null)
            {
                trace = argumentsJson;
            }

            // type is lowercased, so "ERROR" and "Error" both map to the error level. Any other
            // type, such as "log" or "debug", is not traced at all. type must not be null, because
            // ToLower on null throws and nothing here catches it.
            switch (type.ToLower())
            {
                case "error":
                    RTCTrace.Msg(TraceLevel.Error, "Error reported from embedded browser page: " + trace);
                    break;
                case "warn":
                    RTCTrace.Msg(TraceLevel.Warning, "Warning reported from embedded browser page: " + trace);
                    break;
                case "info":
                    RTCTrace.Msg(TraceLevel.Info, "Trace information reported from embedded browser page: " + trace);
                    break;
                case "verbose":
                    RTCTrace.Msg(TraceLevel.Verbose, "Trace information reported from embedded browser page: " + trace);
                    break;
            }
            return "";
        }

        /// <summary>
        /// The event payload classes carry only the value given to their constructor. The browser
        /// reaches handlers separately, as the sender.
        /// </summary>
        internal class PageDirtyEventArgs : EventArgs
        {
            public bool IsDirty { get; private set; }


            public PageDirtyEventArgs(bool isDirty)
            {
                IsDirty = isDirty;
            }
        }

        internal class MenuRequestedEventArgs: EventArgs
        {
            public MenuRequestedInput Input { get; private set; }

            public MenuRequestedEventArgs(MenuRequestedInput input)
            {
                Input = input;
            }
        }

        internal class OpenUrlEventArgs : EventArgs
        {
            public string Url { get; private set; }

            public OpenUrlEventArgs(string url)
            {
                Url = url;
            }
        }

        internal class MenuClickedEventArgs : EventArgs
        {
            public MenuClickedActionInput Input { get; private set; }

            public MenuClickedEventArgs(MenuClickedActionInput input)
            {
                Input = input;
            }
        }

        /// <summary>
        /// Plain data rows filled in by menu contributors; the four strings pass to the page
        /// unchanged.
        /// </summary>
        internal class MenuItem
        {
            public String id, name, iconurl, state;
        }

        /// <summary>
        /// Describes the menu being asked for: either context "link", which carries contextValue
        /// and selectedItems, or the header context, which carries neither.
        /// </summary>
        internal class MenuRequestedInput
        {
            public String menuContextName, contextValue;
            public List<String> selectedItems;
        }

        /// <summary>
        /// A writer must set contributeMenu before isMenuReceived, because the polling loop reads
        /// the list as soon as it sees the flag.
        /// </summary>
        internal class MenuRequestedOutput
        {
            public bool isMenuReceived;
            public List<MenuItem> contributeMenu ;
        }

        /// <summary>
        /// Click payload; for header actions contextValue and selectedItems stay null.
        /// </summary>
        internal class MenuClickedActionInput
        {
            public String id, menuContextName, contextValue;
            public List<String> selectedItems;
        }

        /// <summary>
        /// An IProgressViewer that shows nothing. Show blocks only when asked to, Start and
        /// ProgressChanged do nothing, and Finish releases a blocked Show.
        /// </summary>
        internal class ThreadBlockingHiddenProgressViewer : IProgressViewer
        {

            private Dispatcher dispatcher;
            /// <summary>
            /// This flag starts false and is set by Finish. A Show call with blocking true returns
            /// only after Finish has run.
            /// </summary>
            private bool finished;

            public ThreadBlockingHiddenProgressViewer(Dispatcher dispatcher)
            {
                this.dispatcher = dispatcher;
                finished = false;
            }
            public void Show(bool blocking, EventHandler cancelHandler)
            {
                if (blocking)
                {
                    while (!finished)
                    {
                        // Invoking an empty delegate at Background priority on the dispatcher
                        // makes it run its pending higher-priority work first. The loop therefore
                        // pumps the thread's queue instead of freezing it, spinning without sleep
                        // until Finish is called.
                        dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(() => { return; }));
                    }
                }
            }

            public void Start()
            {
                return;
            }

            public void ProgressChanged(double progressPercentage, string task, string subTask)
            {
                return;
            }

            public void Finish(bool cancelled)
            {
                finished = true;
            }

            /// <summary>
            /// Unhandled operation exceptions are only traced, at warning level.
            /// </summary>
            public void ShowUnhandledException(string exceptionMessage, Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, exceptionMessage + "\n" + e);
            }
        }

        /// <summary>
        /// Named state strings for MenuItem.state.
        /// </summary>
        internal static class MenuItemStates
        {
            public const string StateEnabled = "enabled";
            public const string StateDisabled = "disabled";
            public const string StateSeparator = "separator";
        }


        /// <summary>
        /// Answers op "getFunctions". The "return" object maps each supported call name to itself,
        /// for example "linkMenuItems" to "linkMenuItems", listing the calls the client accepts.
        /// </summary>
        private JSONObject GetFunctions()
        {
            JSONObject result = GetSuccessResult();

            JSONObject functions = new JSONObject();

            functions[INVOKE_LINK_ACTION] = INVOKE_LINK_ACTION;
            functions[LINK_MENUITEMS] = LINK_MENUITEMS;
            functions[INVOKE_WORKITEM_HEADER_ACTION] = INVOKE_WORKITEM_HEADER_ACTION;
            functions[WORKITEM_HEADER_MENUITEMS] = WORKITEM_HEADER_MENUITEMS;

            result[RETURN] = functions;

            return result;
        }

        /// <summary>
        /// Each call builds a new object, so a handler can add "return" without touching any other
        /// response.
        /// </summary>
        private JSONObject GetSuccessResult()
        {
            JSONObject result = new JSONObject();
            result[OUTGOING_RESULT] = SUCCEEDED;
            return result;
        }

        private string SerializeJson(JSONObject json)
        {
            StringWriter writer = new StringWriter();

          
            
            json.Serialize(writer, true);
            return writer.ToString();
        }


        public void HandleSaveEvent()
        {
        
        }

        /// <summary>
        /// Each handler in the invocation list is invoked separately, with the browser as sender.
        /// DynamicInvoke wraps a handler's exception in TargetInvocationException, which propagates
        /// out of this method and skips the remaining handlers.
        /// </summary>
        private void RaiseOpenUrlEvent(string url)
        {
            if (url != null && OpenUrl != null)
            {
                foreach (var handler in OpenUrl.GetInvocationList())
                {
                    handler.DynamicInvoke(new object[] { webBrowser, new OpenUrlEventArgs(url) });
                }
            }
        }

        /// <summary>
        /// Uses the same pattern as RaiseOpenUrlEvent. A throwing handler lands in
        /// RichClientEntryPoint's catch before the success result is set, so the page gets an empty
        /// object.
        /// </summary>
        private void RaiseWorkItemChangedEvent(bool isDirty)
        {
            if (this.WorkItemChanged != null)
            {
                foreach (var handler in WorkItemChanged.GetInvocationList())
                {
                    handler.DynamicInvoke(new object[] { webBrowser, new PageDirtyEventArgs(isDirty) });
                }
            }
        }

        /// <summary>
        /// Handlers receive a fresh empty EventArgs; a throwing handler leads to the same empty
        /// response as for a change.
        /// </summary>
        private void RaiseWorkItemDeletedEvent() {
            if (this.WorkItemDeleted != null) {
                foreach (var handler in WorkItemDeleted.GetInvocationList()) {
                    handler.DynamicInvoke(new object[] { webBrowser, new EventArgs() });
                }
            }
        }

        /// <summary>
        /// Each handler runs inside its own try, so one failing contributor is traced and the
        /// others are still asked. A contributor that fails never calls SetContextMenu, so the wait
        /// times out unless another contributor answers.
        /// </summary>
        private void RaiseMenuRequestedEvent(MenuRequestedInput input)
        {
            if (MenuRequestedEvent != null)
            {
                foreach (var handler in MenuRequestedEvent.GetInvocationList())
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { webBrowser, new MenuRequestedEventArgs(input) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Failed to raise event for requesting context menus: " + e);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same per-handler isolation to clicks, and the trace names the action id of
        /// the failed click.
        /// </summary>
        private void RaiseMenuClickedEvent(MenuClickedActionInput input)
        {
            if (MenuClickedEvent != null)
            {
                foreach (var handler in MenuClickedEvent.GetInvocationList())
                {
                    try
                    {
                        handler.DynamicInvoke(new object[] { webBrowser, new MenuClickedEventArgs(input) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Failed to raise menu click event for action Id " + input.id + ": "
                            + e);
                    }
                }
            }
        }
    }
}
