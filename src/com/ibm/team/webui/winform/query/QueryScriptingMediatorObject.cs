/*
 * Receives JSON text from page script through RichClientEntryPoint and turns each known op into a
 * .NET event for the query form. Parse failures and unknown ops are logged and raise nothing. Each
 * Raise method walks its event's invocation list and calls every handler with the WebBrowser given
 * to the constructor as sender. That is how subscribers reach the page. Run requests carry either
 * a query item id or a serialized expression object in QueryRunEventArgs, never both.
 */
using System.IO;
using System.Windows.Forms;
using System.Windows.Threading;

namespace com.ibm.team.webui.winform.query
{
    using com.ibm.team.foundation.json;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.process.webui.winform;
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComVisible is required for an object used as a WebBrowser's ObjectForScripting. Page script
    /// calls its public methods through window.external.
    /// </summary>
    [ComVisible(true)]
    public class QueryScriptingMediatorObject:IScriptingMediator
    {
        #region Member Fields

        /// <summary>
        /// Passed as sender to every handler. The form's handlers read the current page URL from
        /// it.
        /// </summary>
        private WebBrowser webBrowser;
        private Dispatcher dispatcher;

        #endregion

        #region Json Property constants

        /// <summary>
        /// Only op and value are read from incoming messages: op selects the switch case, and value
        /// carries the payload.
        /// </summary>
        private const string OPERATION = "op";
        private const string CALL = "call";
        private const string NAME_ARG = "name";
        private const string ARGS = "args";

        /// <summary>
        /// Constant indicating the property corresponding to values sent via JSON like operation name, Call method name, session ids, etc
        /// </summary>
        private const string VALUE = "value";

        /// <summary>
        /// JSON value of "true" in String form
        /// </summary>
        private const string TRUE = "true";

        #endregion


        #region Result property constants

        private const string OUTGOING_RESULT = "result";
        private const string SUCCEEDED = "succeeded";
        private const string RETURN = "return";
        #endregion

        #region Operation constants

        /// <summary>
        /// These names must match the strings the injected page script sends, such as query_close
        /// from the close button and query_run_id or query_run_expression from the run button. Ops
        /// the script sends that are not listed here, such as query_changed, query_deleted and
        /// query_run, reach the default case.
        /// </summary>
        private const string QUERY_EDITOR_DIRTY = "page_dirty";
        private const string QUERY_SAVE = "query_save";
        private const string QUERY_CANCEL = "query_cancel";
        private const string QUERY_CLOSE = "query_close";
        private const string RUN_QUERY_BY_ID = "query_run_id";
        private const string RUN_QUERY_BY_EXPRESSION = "query_run_expression";
        #endregion       

        #region Event definitions

        #region Query related events

        /// <summary>
        /// Raised synchronously from RichClientEntryPoint on the thread that calls it.
        /// QueryBrowserForm.Init subscribes one handler to each event.
        /// </summary>
        internal event EventHandler<PageDirtyEventArgs> WorkItemQueryChanged;
        internal event EventHandler<QuerySaveEventArgs> WorkItemQuerySave;
        internal event EventHandler<QueryRunEventArgs> WorkItemQueryRun;
        internal event EventHandler<EventArgs> WorkItemQueryCancel;
        internal event EventHandler<PageDirtyEventArgs> WorkItemQueryClose;       
        #endregion
       

        #endregion
        

        public QueryScriptingMediatorObject(WebBrowser webBrowser)
        {
            this.webBrowser = webBrowser;
            this.dispatcher = Dispatcher.CurrentDispatcher;
        }

        #region RichClientEntryPoint methods invoked from javascript in the page

        /// <summary>
        /// A parse failure leaves json null, so operation is null and the switch reaches default
        /// without raising anything. The flag ops compare value with the exact text true. For
        /// example, "true" sets dirty, while "false", "True" or a missing value gives false. The
        /// method always returns null.
        /// </summary>
        public string RichClientEntryPoint(string input)
        {
            RTCTrace.Msg(TraceLevel.Info,"RichClientEntryPoint: " + input);

            // parse the json to a JSON object
            JSONObject json = null;
            JSONObject returnValue = new JSONObject(); // The rest web ui currently doesn't support return values 

            try
            {
                TextReader reader = new StringReader(input);
                json = JSONObject.Parse(reader);
            }
            catch(Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Info, "RichClientEntryPoint: Failed to parse json -  " + ex);
            }

            string operation = json != null ? json[OPERATION] as string : null;
            RTCTrace.Msg(TraceLevel.Info, "RichClientEntryPoint: Operation: " + operation);

            switch (operation)
            {
                case QUERY_EDITOR_DIRTY:
                    {
                        string value = json[VALUE] as string;
                        RaiseQueryChangedEvent(TRUE.Equals(value));
                        GetSuccessResult();
                        RTCTrace.Msg(TraceLevel.Info, "WIRichClientEntryPoint: WorkItem Dirty bit has been set to : " + TRUE.Equals(value));
                        break;
                    }

                case QUERY_SAVE:
                    {
                        string value = json[VALUE] as string;
                        RaiseQuerySaveEvent(value);
                        GetSuccessResult();
                        RTCTrace.Msg(TraceLevel.Info, "WIRichClientEntryPoint: Query save event has been raised for ItemId : " + value);
                        break;
                    }
                case QUERY_CANCEL:
                    {
                        string value = json[VALUE] as string;
                        RaiseQueryCancelEvent();
                        GetSuccessResult();
                        RTCTrace.Msg(TraceLevel.Info, "WIRichClientEntryPoint: Query Cancel event has been raised, isPageDirty : " + value);
                        break;
                    }

                case QUERY_CLOSE:
                    {
                        string value = json[VALUE] as string;
                        RaiseQueryCloseEvent(TRUE.Equals(value));
                        GetSuccessResult();
                        RTCTrace.Msg(TraceLevel.Info, "WIRichClientEntryPoint: Query Close event has been raised, isPageDirty : " + TRUE.Equals(value));
                        break;
                    }

                case RUN_QUERY_BY_ID:
                    {
                        string value = json[VALUE] as string;
                        RaiseQueryRunEvent(value, true);
                        GetSuccessResult();
                        RTCTrace.Msg(TraceLevel.Info, "WIRichClientEntryPoint: Run query by id : " + value);
                        break;
                    }
                case RUN_QUERY_BY_EXPRESSION:
                    {
                        // For query_run_expression, value holds an object rather than a string. It
                        // is written back to JSON text and passed on as the run term.
                        string value = SerializeJson(json[VALUE] as JSONObject);
                        RaiseQueryRunEvent(value, false);
                        GetSuccessResult();
                        RTCTrace.Msg(TraceLevel.Info, "WIRichClientEntryPoint: Run query by expression : " + value);
                        break;
                    }
                default:
                    break;

            }

            return null;
        }

        public void RichClientOpenUrl(string url)
        {
        }
        #endregion

        #region Support functions

        private JSONObject GetSuccessResult()
        {
            var result = new JSONObject()
            {
                {OUTGOING_RESULT, SUCCEEDED}
            };
            return result;
        }

        /// <summary>
        /// Calls each subscriber in turn through DynamicInvoke. An exception in one handler arrives
        /// wrapped in TargetInvocationException and stops the remaining handlers and the rest of
        /// RichClientEntryPoint. The other Raise methods below follow the same pattern.
        /// </summary>
        private void RaiseQueryChangedEvent(bool isDirty)
        {
            if(WorkItemQueryChanged != null)
            {
                foreach(Delegate del in WorkItemQueryChanged.GetInvocationList())
                {
                    del.DynamicInvoke(this.webBrowser, new PageDirtyEventArgs(isDirty));
                }
            }
        }

        private void RaiseQuerySaveEvent(string itemId)
        {

            if (WorkItemQuerySave != null)
            {
                foreach (Delegate del in WorkItemQuerySave.GetInvocationList())
                {
                    del.DynamicInvoke(this.webBrowser, new QuerySaveEventArgs(itemId));
                }
            }
        }

        private void RaiseQueryCancelEvent()
        {

            if (WorkItemQueryCancel != null)
            {
                foreach (Delegate del in WorkItemQueryCancel.GetInvocationList())
                {
                    del.DynamicInvoke(this.webBrowser, new EventArgs());
                }
            }
        }

        private void RaiseQueryCloseEvent(bool isDirty)
        {

            if (WorkItemQueryClose != null)
            {
                foreach (Delegate del in WorkItemQueryClose.GetInvocationList())
                {
                    del.DynamicInvoke(this.webBrowser, new PageDirtyEventArgs(isDirty));
                }
            }
        }

        /// <summary>
        /// Puts value into exactly one of itemId or term, chosen by runById. For example, ("_Q1",
        /// true) gives ItemId _Q1 and Term null, while (text, false) gives ItemId null and Term
        /// text.
        /// </summary>
        private void RaiseQueryRunEvent(string value, bool runById)
        {
            if (WorkItemQueryRun != null)
            {
                string itemId = runById ? value : null;
                string term = runById ? null : value;

                foreach (Delegate del in WorkItemQueryRun.GetInvocationList())
                {
                    del.DynamicInvoke(this.webBrowser, new QueryRunEventArgs(itemId, term, runById));
                }
            }
        }


        #endregion

        #region Private helper routines

        /// <summary>
        /// Turns the nested value object back into text so it can travel as the string Term of
        /// QueryRunEventArgs.
        /// </summary>
        private static string SerializeJson(JSONObject json)
        {
            StringWriter writer = new StringWriter();
            json.Serialize(writer, true);

            return writer.ToString();
        }


        #endregion

        #region Nested classes

        #region Query event args
        /// <summary>
        /// Shared by the change and close events. IsDirty is true only when the message's value was
        /// exactly "true".
        /// </summary>
        internal class PageDirtyEventArgs : EventArgs
        {
            public bool IsDirty { get; private set; }

            public PageDirtyEventArgs(bool isDirty)
            {
                IsDirty = isDirty;
            }
        }

        internal class QuerySaveEventArgs : EventArgs
        {
            public string ItemId { get; private set; }
            public QuerySaveEventArgs(string itemId)
            {
                ItemId = itemId;
            }
        }

        /// <summary>
        /// RunById tells which of ItemId or Term is set. RaiseQueryRunEvent leaves the other one
        /// null.
        /// </summary>
        internal class QueryRunEventArgs : EventArgs
        {
            public bool RunById { get; private set; }
            public string ItemId { get; private set; }
            public string Term { get; private set; }

            public QueryRunEventArgs(string itemId, string term, bool runById)
            {
                ItemId = itemId;
                Term = term;
                RunById = runById;
            }
        }
        #endregion

        #endregion
    }
}
