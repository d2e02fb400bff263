/*
 * Hosts the web query editor in a WinForms browser and connects it to the host. Init attaches a
 * QueryScriptingMediatorObject as the page's scripting object and subscribes five handlers to its
 * events. Each handler reads the current page URL from the WebBrowser passed as sender and
 * forwards a dirty, save, run or close message through base-class methods. After an edit or new
 * query page loads, PostLoad injects script that reports editor activity as JSON and replaces the
 * run and close buttons. WebBrowser_Navigating keeps the user inside the current query and
 * reissues matching navigations in content-only layout.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

using com.ibm.team.process.ui.web;
using com.ibm.team.process.webui.winform;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.webui.winform.query
{
    /// <summary>
    /// The form is customised only through overrides and the mediator events. Init must run before
    /// any page message can reach a handler, because the mediator is created and wired there.
    /// </summary>
    public class QueryBrowserForm : WinFormsBrowserForm
    {
        /// <summary>
        /// Created in Init and kept for the form's lifetime. It raises its events with the
        /// WebBrowser as sender, so each handler casts sender to reach the page instead of using
        /// this form.
        /// </summary>
        private QueryScriptingMediatorObject scriptingHelper;
        private bool isOidcAuth = false;

        /// <summary>
        /// Keys and separators that ExtractIdFromUrl uses to find the id pair in a URL fragment
        /// such as #action=...&amp;id=x.
        /// </summary>
        private const string ID = "id";
        private const char OPERATOR_AMPERSAND = '&';
        private const char OPERATOR_EQUAL = '=';

        /// <summary>
        /// The query editor stylesheet, handed to the base form through GetCssRelativePath and
        /// GetCssFileName.
        /// </summary>
        private const string CssRelativePath = @"WorkItem\WorkItemWebUIForms\";
        private const string CssFileName = @"Styles_QueryEditor.css";

        public QueryBrowserForm()
            : base()
        {
            RTCTrace.Msg(TraceLevel.Info, "Creating Query Editor WebForm");
        }

        /// <summary>
        /// Runs base.Init before touching WebBrowser, then registers the mediator as the page's
        /// scripting object. A message that arrives before the five subscriptions below finds no
        /// handler, because each Raise method in the mediator checks its event for null and then
        /// does nothing.
        /// </summary>
        public override void Init(string parentProcessId, string pipeKey)
        {
            RTCTrace.Msg(TraceLevel.Info, "Initializing WorkItem Query WebForm");
            base.Init(parentProcessId, pipeKey);
            scriptingHelper = new QueryScriptingMediatorObject(WebBrowser);
            WebBrowser.ObjectForScripting = scriptingHelper;
            scriptingHelper.WorkItemQueryChanged += EditorChangeHandler;
            scriptingHelper.WorkItemQuerySave += EditorSaveHandler;
            scriptingHelper.WorkItemQueryRun += QueryRunHandler;
            scriptingHelper.WorkItemQueryCancel += QueryCancelHandler;
            scriptingHelper.WorkItemQueryClose += QueryCloseHandler;
            RTCTrace.Msg(TraceLevel.Info, "Done initializing WorkItem Query WebForm");
        }

        /// <summary>
        /// Only edit and new query pages get the script, because it works on the query editor
        /// widget. The edit test needs the #action= prefix, while the new-query test matches the
        /// action name anywhere in the URL.
        /// </summary>
        protected override void PostLoad()
        {
            string url = this.WebBrowser.Url.ToString();

            if(url.Contains("#action=com.ibm.team.workitem.editQuery") || url.Contains("com.ibm.team.workitem.newQuery"))
            {
                this.AddWindowScript(GetPostLoadScript());
            }
        }

        /// <summary>
        /// For each navigation this decides whether to let it proceed, cancel it, close the form,
        /// or cancel it and reissue it with layout=contentOnly. When the sender is not a live
        /// WebBrowser with a loaded document URL, the navigation is left alone.
        /// </summary>
        protected override void WebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "QueryBrowserForm.WebBrowser_Navigating: Entering QueryBrowserForm.WebBrowser_Navigating");

            WebBrowser wb = sender as WebBrowser;
            if (wb != null && wb.IsDisposed == false
                && wb.Document != null && wb.Document.Url != null)
            {
                string tempUrl = e.Url.AbsoluteUri;
                string currUrl = wb.Document.Url.ToString();
                string newUrl = e.Url.ToString();

                RTCTrace.Msg(TraceLevel.Info, "WinFormsBrowserForm.WebBrowser_Navigating: Current Uri is " + currUrl +
                                                ", navigating to " + newUrl);

                // If a custom handler takes the link, processing ends here, before any URI
                // matching, and the exit trace is not written.
                if (PassLinkThroughCustomHandlers(currUrl, newUrl, e))
                {
                    return;
                }

                // OIDC redirects count as allowed navigations below, so sign-in flows are never
                // cancelled or rewritten.
                bool oidcNavigation = UriHandler.DefaultInstance.OidcGenericRedirection(newUrl);

                if (oidcNavigation && !isOidcAuth)
                {
                    isOidcAuth = true;
                }

                // Targets that UriHandler always allows, about:blank pages and OIDC redirects pass
                // through untouched. Only other targets are compared with the current URI.
                if (!(UriHandler.DefaultInstance.AlwaysAllowNavigationTo(newUrl)
                      || newUrl.Contains("about:blank")
                      || oidcNavigation))
                {

                    // A match leads to the content-only rewrite. A mismatch leads to the
                    // edit-query checks.
                    bool urisMatch = UriHandler.DefaultInstance.UriMatches(currUrl, newUrl);

                    RTCTrace.Msg(TraceLevel.Verbose, "WinFormsBrowserForm.WebBrowser_Navigating: URIs matched = " + urisMatch);

                    // A mismatched target is only stopped when the current page is a query editor;
                    // from any other page it proceeds. From an editor, a link to a query with
                    // another id and a link to the query list are cancelled, and a link that runs
                    // a saved query closes the form.
                    if (!urisMatch)
                    {
                        // This test and the next one are separate statements, so a target that has
                        // a different id and also runs a saved query is cancelled here and still
                        // closes the form below.
                        if (IsEditQuery(currUrl) && HaveDifferentId(currUrl, newUrl))
                        {
                            e.Cancel = true;
                        }
                        if (IsEditQuery(currUrl) && NavigatingToShowQueries(newUrl))
                        {
                            e.Cancel = true;
                        }
                        else if (IsEditQuery(currUrl) && NavigatingToRunSavedQuery(newUrl))
                        {
                            // Passes false for the same flag that QueryCloseHandler fills from the
                            // page's dirty state, then cancels the navigation itself.
                            base.HandleClose(false);
                            e.Cancel = true;
                        }
                    }
                    else if (!newUrl.Contains("layout=contentOnly"))
                    {
                        // Reached when the URIs match but the target lacks layout=contentOnly. The
                        // reissued navigation carries that parameter, so when it comes back
                        // through this handler it skips this branch and proceeds instead of
                        // looping.
                        UriBuilder newUri = new UriBuilder(newUrl);

                        // UriBuilder.Query returns the leading '?' and its setter adds one, so
                        // the '?' is dropped before appending: "?a=1" gives
                        // "?a=1&layout=contentOnly".
                        if (String.IsNullOrEmpty(newUri.Query))
                        {
                            newUri.Query = "layout=contentOnly";
                        }
                        else
                        {
                            newUri.Query = newUri.Query.TrimStart('?') + "&layout=contentOnly";
                        }
                        e.Cancel = true;
                        base.WebBrowser.Navigate(newUri.Uri);
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Verbose, "Exiting WinFormsBrowserForm.WebBrowser_Navigating");
        }

        /// <summary>
        /// A plain substring test. A null URL counts as not being an editor page.
        /// </summary>
        private bool IsEditQuery(string url)
        {
            return url != null && url.Contains("com.ibm.team.workitem.editQuery");
        }

        /// <summary>
        /// This test and NavigatingToRunSavedQuery both need the #action= prefix, unlike
        /// IsEditQuery.
        /// </summary>
        private bool NavigatingToShowQueries(string url)
        {
            return url != null && url.Contains("#action=com.ibm.team.workitem.viewQueries");
        }

        private bool NavigatingToRunSavedQuery(string url)
        {
            return url != null && url.Contains("#action=com.ibm.team.workitem.runSavedQuery");
        }

        /// <summary>
        /// True only when both URLs carry a non-empty id and the ids differ. For example, id=A
        /// against id=B gives true, while a target with no id gives false and is not cancelled by
        /// this test.
        /// </summary>
        private bool HaveDifferentId(string queryUrl1, string queryUrl2)
        {            
            string id1 = ExtractIdFromUrl(queryUrl1);
            string id2 = ExtractIdFromUrl(queryUrl2);

            return !String.IsNullOrEmpty(id1) && !String.IsNullOrEmpty(id2) && !id1.Equals(id2);
        }

        /// <summary>
        /// UriBuilder.Fragment keeps the leading '#', so
        /// #action=com.ibm.team.workitem.editQuery&amp;id=_Q1 splits into "#action=..." and
        /// "id=_Q1", and the second pair yields _Q1. The first pair's key is compared with its '#'
        /// still attached. A pair such as id=a=b returns a. The query string before '#' is never
        /// searched, and a fragment with no id pair returns null.
        /// </summary>
        private string ExtractIdFromUrl(string url)
        {
            UriBuilder urlBuilder = new UriBuilder(url);
            string fragment = urlBuilder.Fragment;

            if (!String.IsNullOrEmpty(fragment))
            {              
                string[] valuePairs = fragment.Split(OPERATOR_AMPERSAND);
                if (valuePairs!=null && valuePairs.Length > 0)
                {
                    foreach (string valuePair in valuePairs)
                    {
                        string[] value = valuePair.Split(OPERATOR_EQUAL);
                        if (value.Length > 1 && value[0].Equals(ID))
                        {
                            return value[1];
                        }
                    }
                }                
            }            
            return null;
        }

        /// <summary>
        /// Injects triggerSave, which calls the page's saveQuery to click the editor's save. The
        /// page then publishes builder/postSave, and its subscriber sends query_save back, which
        /// ends in EditorSaveHandler. If the editor widget was never found, saveQuery does nothing
        /// and no save message follows.
        /// </summary>
        protected override void HandleSaveEvent()
        {
            InjectJavascript("triggerSave", CreateSaveQueryEvent());
        }

        /// <summary>
        /// Works with the two overrides below, which give the folder and file name of the query
        /// editor stylesheet.
        /// </summary>
        protected override bool HasCustomStyle()
        {
            return true;
        }

        protected override string GetCssRelativePath()
        {
            return CssRelativePath;
        }

        protected override string GetCssFileName()
        {
            return CssFileName;
        }

        #region WorkItem query handlers

        /// <summary>
        /// A null or document-less sender drops the event. The base format handlePageDirtyMessage
        /// is filled with the kind "query", the repository URL derived from the page URL, the page
        /// URL itself and the dirty flag.
        /// </summary>
        private void EditorChangeHandler(object sender, QueryScriptingMediatorObject.PageDirtyEventArgs args)
        {
            WebBrowser wb = sender as WebBrowser;
            if (wb != null && wb.Document != null && wb.Document.Url != null)
            {
                string url = wb.Document.Url.ToString();
                string message = string.Format(handlePageDirtyMessage, "query", GetRepoURL(url), url, args.IsDirty);
                HandlePageDirty(message);
            }
        }

        /// <summary>
        /// Reached from the page's query_save message. ItemId comes from the saved working copy or
        /// from the last working copy the script saw. When neither exists, the script sends the
        /// text undefined. The result is reported as a link click with the action "save".
        /// </summary>
        private void EditorSaveHandler(object sender, QueryScriptingMediatorObject.QuerySaveEventArgs args)
        {
            WebBrowser wb = sender as WebBrowser;
            if (wb != null && wb.Document != null && wb.Document.Url != null)
            {
                string url = wb.Document.Url.ToString();
                string message = CreateMessageForLinkClick(GetRepoURL(url), null, false, false, "save", args.ItemId);
                HandleLinkClick(message);
            }
        }

        /// <summary>
        /// RunById chooses both the action and the value. A query_run_id message becomes runById
        /// with the item id, which is empty when the editor or its saved query is missing. A
        /// query_run_expression message becomes runByExpression, with the serialized name,
        /// expression, columns and sort settings as Term.
        /// </summary>
        private void QueryRunHandler(object sender, QueryScriptingMediatorObject.QueryRunEventArgs args)
        {
            WebBrowser wb = sender as WebBrowser;
            if (wb != null && wb.Document != null && wb.Document.Url != null)
            {
                string url = wb.Document.Url.ToString();
                string action = args.RunById ? "runById" : "runByExpression";

                string value = args.RunById ? args.ItemId : args.Term;
                string message = CreateMessageForLinkClick(GetRepoURL(url), null, false, true, action, value);
                HandleLinkClick(message);
            }
        }

        /// <summary>
        /// Reloads the page, which discards any unsaved state in the browser editor.
        /// </summary>
        private void QueryCancelHandler(object sender, EventArgs args)
        {
            WebBrowser wb = sender as WebBrowser;
            if (wb != null && wb.Document != null && wb.Document.Url != null)
            {
                wb.Refresh();
            }
        }

        /// <summary>
        /// The flag is true only when the page sent the text true. A close with no editor widget
        /// sends an empty value, so the form closes as not dirty.
        /// </summary>
        private void QueryCloseHandler(object sender, QueryScriptingMediatorObject.PageDirtyEventArgs args)
        {
            base.HandleClose(args.IsDirty);
        }

        #endregion

        #region JavaScript support functions

        /// <summary>
        /// The name triggerSave defined here is the one HandleSaveEvent passes to InjectJavascript.
        /// </summary>
        private string CreateSaveQueryEvent()
        {
            return @"
            function triggerSave() 
            {
                window.vsClientQueryEditor.saveQuery();
            }
            ";
        }

        /// <summary>
        /// The script finds the editor widget by a fixed id through an asynchronous require, so a
        /// run, close or save before that callback finds no editor and sends an empty value. The
        /// run button sends query_run_expression with the editor's current settings when the editor
        /// is dirty. Otherwise it sends query_run_id with the saved query's id. The script also
        /// routes console and window.onerror output to window.external.RichClientLog and replays
        /// anything already queued in _consoleStack and _errorStack. The cancel button is removed.
        /// </summary>
        private string GetPostLoadScript()
        {
            // Guarded by the vsClientQueryEditor check so that injecting this again does not add
            // Dojo subscriptions a second time. The run and close buttons are cloned so the clone
            // drops the Dojo-bound click handlers, then they are rewired to send query_run_* and
            // query_close to the host. Backslashes and apostrophes in names and terms are escaped,
            // so that the quoted strings of the message stay whole.
            return @"

            dojo.provide('com.ibm.team.workitem.web.ui.view.editor.RichClientQueryEditor');

            dojo.declare('com.ibm.team.workitem.web.ui.view.editor.RichClientQueryEditor', null, 
            {
                constructor: function(parms){
                },

                subscribe: function()
                {
                    if(dojo!=undefined && window.vsClientQueryEditor.changeEventHandle==undefined) {
                        window.vsClientQueryEditor.changeEventHandle = dojo.subscribe('query/editorChanged', this.handleQueryChanged);
                    }
                    if(dojo!=undefined && window.vsClientQueryEditor.deleteEventHandle==undefined) {
                        window.vsClientQueryEditor.deleteEventHandle = dojo.subscribe('query/deleted', this.handleQueryDeleted);
                    }
                    if(dojo!=undefined && window.vsClientQueryEditor.runEventHandle==undefined) {
                        window.vsClientQueryEditor.runEventHandle = dojo.subscribe('query/action/run', this.handleQueryRun);
                    }
                    if(dojo!=undefined && window.vsClientQueryEditor.dirtyEventHandle==undefined) {
                        window.vsClientQueryEditor.dirtyEventHandle = dojo.subscribe('rtc/workitems/page/menu/setPageDirty', this.handleEditorDirty);
                    }
                    if(dojo!=undefined && window.vsClientQueryEditor.saveEventHandle==undefined) {
                        window.vsClientQueryEditor.saveEventHandle = dojo.subscribe('builder/postSave', this.handleSave);
                    }
                },

                unsubscribe: function()
                {
                    if(dojo && window.vsClientQueryEditor.changeEventHandle) {
                        dojo.unsubscribe(window.vsClientQueryEditor.changeEventHandle);
                        window.vsClientQueryEditor.changeEventHandle=undefined;
                    }
                    if(dojo && window.vsClientQueryEditor.deleteEventHandle) {
                        dojo.unsubscribe(window.vsClientQueryEditor.deleteEventHandle);
                        window.vsClientQueryEditor.deleteEventHandle=undefined;
                    }
                    if(dojo && window.vsClientQueryEditor.runEventHandle) {
                        dojo.unsubscribe(window.vsClientQueryEditor.runEventHandle);
                        window.vsClientQueryEditor.runEventHandle=undefined;
                    }
                    if(dojo && window.vsClientQueryEditor.dirtyEventHandle) {
                        dojo.unsubscribe(window.vsClientQueryEditor.dirtyEventHandle);
                        window.vsClientQueryEditor.dirtyEventHandle=undefined;
                    }
                    if(dojo && window.vsClientQueryEditor.saveEventHandle) {
                        dojo.unsubscribe(window.vsClientQueryEditor.saveEventHandle);
                        window.vsClientQueryEditor.saveEventHandle=undefined;
                    }

                },

                handleQueryChanged: function(_workingCopy)
                {
                    window.vsClientQueryEditor.queryWorkingCopy = _workingCopy;                    
                    var json = '{\'op\' : \'query_changed\', \'value\' : \'true\'}';
                    window._richClientEntryPoint(json);

                },

                handleQueryDeleted: function(itemid)
                {                                        
                    var json = '{\'op\' : \'query_deleted\', \'currentId\' : \'' + itemid + '\'}';
                    window._richClientEntryPoint(json);

                },

                handleQueryRun: function(_workingCopy)
                {                                  
                    var json = '{\'op\' : \'query_run\', \'value\' : \'true\'}';
                    window._richClientEntryPoint(json);

                },

                handleEditorDirty: function(_workingCopy)
                {                                  
                    window.vsClientQueryEditor.queryWorkingCopy = _workingCopy;                          
                    var json = '{\'op\' : \'page_dirty\', \'value\' : \'' + _workingCopy.isDirty + '\'}';
                    window._richClientEntryPoint(json);

                },

                handleSave: function(_workingCopy)
                {
                    var itemId;
                    if (_workingCopy)
                        itemId = _workingCopy._itemId;
                    else if (window.vsClientQueryEditor.queryWorkingCopy)
                        itemId = window.vsClientQueryEditor.queryWorkingCopy._itemId; 

                    var json = '{\'op\' : \'query_save\', \'value\' : \'' + itemId + '\'}';
                    window._richClientEntryPoint(json);

                },

                saveQuery: function()
                {                    
                    var queryEditor = window.vsClientQueryEditor.queryEditor;
                    if (queryEditor) {
                        queryEditor._handleSaveClick();
                    }
                }

            });


            if(window.vsClientQueryEditor==undefined)
            {
                window.vsClientQueryEditor = new com.ibm.team.workitem.web.ui.view.editor.RichClientQueryEditor();
                window.vsClientQueryEditor.subscribe();
            }
            // Hook in the console
            console.error = function() { window.external.RichClientLog('error', JSON.stringify(arguments)); }
            console.warn = function() { window.external.RichClientLog('warn', JSON.stringify(arguments)); }
            console.info = function() { window.external.RichClientLog('info', JSON.stringify(arguments)); }
            console.log = function() { window.external.RichClientLog('verbose', JSON.stringify(arguments)); }

            if ('_consoleStack' in window) {
                // Playback any console information that the page kept for us before we were called to register the callbacks
                for (var idx = 0; idx < _consoleStack.length; idx++) {
                     var consoleItem = _consoleStack[idx];
                     console[consoleItem[0]].apply(console, consoleItem[1]);
                }
                _consoleStack = [];
            }

            // Hook into the window's error handler and playback any errors that happened already
            window.onerror = function() {
                console.error.apply(console, arguments);
            }

            if ('_errorStack' in window) {
                for (var idx=0; idx < _errorStack.length; idx++) {
                   window.onerror.apply(window, _errorStack[idx]);
                }
                _errorStack = [];
            }


            function validate() {                
                var queryEditor = window.vsClientQueryEditor.queryEditor;
                var empty = '';
                var json;
                if (queryEditor) {
                    if (queryEditor._isDirty) {
                        //Run query by expression                        
                        var name = queryEditor._getName();
                        var term = queryEditor._termSection.getTerm().serialize();
                        var resultColumns = queryEditor._getIds(queryEditor._resultColumns.getValues());                        
                        var sortBy = queryEditor._orderColumns.getValues();
                        var sortColumns = queryEditor._getIds(sortBy);
			            var directions= new Array();
			            for (var i= 0; i < sortBy.length; i++) {
				            directions.push(sortBy[i].ascending);
			            }
                        
                        json = '{\'op\' : \'query_run_expression\', \'value\' : {\'name\' : \'' + String(name).replace(/\\/g, '\\\\').replace(/'/g, '\\\'') + '\', \'expression\' : \'' + String(term).replace(/\\/g, '\\\\').replace(/'/g, '\\\'') + '\', \'resultColumns\' : \'' + resultColumns + '\', \'sortColumns\' : \'' + sortColumns + '\', \'sortDirections\' : \'' + directions + '\'}}';                        
                    }
                    else {
                        var queryItemId= queryEditor._query ? queryEditor._query.getItemId()  : empty;                        
                        json = '{\'op\' : \'query_run_id\', \'value\' : \'' + queryItemId + '\'}';
                    }                    
                }
                else {
                    json = '{\'op\' : \'query_run_id\', \'value\' : \'' + empty + '\'}';
                }

                window._richClientEntryPoint(json);
                return false;
            }

            function handleQueryClose() {                
                var queryEditor = window.vsClientQueryEditor.queryEditor;
                var empty = '';
                var json;
                if (queryEditor) {
                   json = '{\'op\' : \'query_close\', \'value\' : \'' + queryEditor._isDirty + '\'}';                 
                }
                else {
                    json = '{\'op\' : \'query_close\', \'value\' : \'' + empty + '\'}';
                }
                window._richClientEntryPoint(json);
                return false;
            }

            if (window.vsClientQueryEditor.queryEditor == undefined) {
                require(['dijit/registry'], function(registry){
                    var widget = registry.byId('com_ibm_team_workitem_web_ui_internal_view_queryeditor_QueryEditor_0');                    
                    if (widget) {
                        window.vsClientQueryEditor.queryEditor = widget;
                    }
                });
            }   

            
           require(['dojo/query', 'dojo/dom', 'dojo/dom-attr', 'dojo/dom-style', 'dojo/dom-construct'], function (query, dom, domAttr, domStyle, domConstruct) {                
                var node = dom.byId('com_ibm_team_workitem_web_ui_internal_view_queryeditor_QueryEditor_0');
                var runNode = query('button[dojoattachpoint=_runCmd]', node)[0];
                if (runNode) {                    
                    domAttr.remove(runNode, 'dojoattachevent');
                    domAttr.remove(runNode, 'dojoattachpoint');

                    var clone = runNode.cloneNode(true);
                    runNode.parentNode.replaceChild(clone, runNode);                        
                    clone.onclick = validate;
                }

                var cancelNode = query('button[dojoattachpoint=_cancelCmd]', node)[0];
                if (cancelNode) {
                    domConstruct.destroy(cancelNode);                    
                }

                var closeNode = query('button[dojoattachpoint=_closeCmd]', node)[0];
                if (closeNode) {                    
                    domAttr.remove(closeNode, 'dojoattachevent');
                    domAttr.remove(closeNode, 'dojoattachpoint');

                    var clone = closeNode.cloneNode(true);
                    closeNode.parentNode.replaceChild(clone, closeNode);                        
                    clone.onclick = handleQueryClose;
                }

                /* Add margin to the page */
                
                if (node) {                    
                    domStyle.set(node, {
                                        'padding' :  '20px',
                                        'visibility' : 'visible' 
                                        });
                }   
                

            });
                        




            ";

        }

        #endregion

    }
}
