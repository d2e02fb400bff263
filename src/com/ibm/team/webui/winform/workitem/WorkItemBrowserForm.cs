using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.service.jsondeserializer;
using com.ibm.team.process.ui.web;
using com.ibm.team.process.webui.winform;
using com.ibm.team.process.webui.winform.data;
using ContributedMenuData = com.ibm.team.process.webui.winform.data.WebLinkContributedMenuData;
using System.Collections.Specialized;
using System.Web;

namespace com.ibm.team.webui.winform.workitem
{
    /// <summary>
    /// Hosts the web work item editor and decides, per navigation, whether a link stays in the
    /// hosted control, goes to the host as a link click, or is rewritten to carry
    /// layout=contentOnly.
    /// </summary>
    public class WorkItemBrowserForm : WinFormsBrowserForm
    {
        private WIScriptingMediatorObject scriptingHelper;

        private static readonly string ASSEMBLY_PATH = "WorkItemUI";

        private const string PACK_NAME = "pack://application:,,,/"; 

        private const string COMPONENT_RESOURCE_PATH = ";component/web/";

        private static readonly string PACK_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        private const string CssFileName = "Styles_VS.css";

        private const string SEPARATOR = "separator";

        private const string SPAN = "Span";

        private const string CLASS = "className";

        private const string TITLETEXT = "TitleText";

        // time stamp length related to X_WORKITEM_TITLE_TIMESTAMP_VALUE
        private const int TIMESTAMP_LEN = 8;

        // header title format 
        // PROJECT - 000007: Unable to delete Iteration       <USER 2015-11-04-23:08:38> 
        //  '<'  is the token for the start of time stamp
        private const char OPEN_TAG = '<';

        private string workItemId;

        private string workitemItemId;

        /// <summary>
        /// Used to track if the user authenticates via OIDC. This also exists as a
        /// field in the URI handler class, but that class is created for each page
        /// load, resulting in the field resetting to false post log-in.
        /// </summary> 
        private bool isOidcAuth;

        /// <summary>
        /// Holds the URL that is currently on the top of the stack
        /// </summary>
        private string urlOnTopOfStack;

        /// <summary>
        /// The source URL for the last open in Browser redirection
        /// </summary>
        private string lastNavigationSourceUrl;

        /// <summary>
        /// The target URL for the last open in Browser redirection
        /// </summary>
        private string lastNavigationTargetUrl;

        /// <summary>
        /// Object to use for a simple lock on accessing the url stack
        /// </summary>
        private object stackLock = new object();

        public WorkItemBrowserForm() : base()
        {
            RTCTrace.Msg(TraceLevel.Info, "Creating WorkItem WebForm");
        }

        public WorkItemBrowserForm(bool isCertificateAuth) : base(isCertificateAuth)
        {
            RTCTrace.Msg(TraceLevel.Info, "Creating WorkItem WebForm");
        }

        public override void Init(string parentProcessId, string pipeKey)
        {
            RTCTrace.Msg(TraceLevel.Info, "Initializing WorkItem WebForm");

            base.Init(parentProcessId, pipeKey);

            // set up the external object for the browser
            this.scriptingHelper = new WIScriptingMediatorObject(this.WebBrowser);
            // This must be set before pages load, because the post-load script calls
            // window.external.RichClientLog and window._richClientEntryPoint through this object.
            this.WebBrowser.ObjectForScripting = this.scriptingHelper;

            // These subscriptions exist only after Init has run, so events raised by a page before
            // Init are not forwarded.
            this.scriptingHelper.WorkItemChanged += new EventHandler<WIScriptingMediatorObject.PageDirtyEventArgs>(WorkItemChangedHandler);
            this.scriptingHelper.WorkItemDeleted += new EventHandler(WorkItemDeletedHandler);

            // ask for context menu contributions
            scriptingHelper.MenuRequestedEvent += new EventHandler<WIScriptingMediatorObject.MenuRequestedEventArgs>(MenuRequestedHandler);
            scriptingHelper.MenuClickedEvent += new EventHandler<WIScriptingMediatorObject.MenuClickedEventArgs>(MenuClickedHandler);
            scriptingHelper.OpenUrl += new EventHandler<WIScriptingMediatorObject.OpenUrlEventArgs>(scriptingHelper_OpenUrl);
        }

        /// <summary>
        /// Relative links that start with "../../" are resolved against the repository root of the
        /// local page. Every occurrence is replaced, not only the leading one.
        /// </summary>
        private void scriptingHelper_OpenUrl(object sender, WIScriptingMediatorObject.OpenUrlEventArgs e)
        {
            string serverUri = GetRepoURL(localUrl);

            string uri = e.Url;
            if (uri.StartsWith("../../"))
            {
                uri = uri.Replace("../../", serverUri);
            }

            HandleUrlClick(serverUri, uri, false, false, string.Empty);
        }

        protected override void PostLoad()
        {
            // Only the view and new-work-item editor pages get the editor bridge script. Other
            // pages loaded in this window are left as they are.
            bool isNewWorkItemScreen = WebBrowser.Url.ToString().Contains("#action=com.ibm.team.workitem.newWorkItem");
            if(WebBrowser.Url.ToString().Contains("#action=com.ibm.team.workitem.viewWorkItem") || isNewWorkItemScreen)
            {
                this.AddWindowScript(GetPostLoadScript());
            }

            if (isNewWorkItemScreen)
            {
                // Only the new-work-item page reads the title timestamp here, and this runs after
                // the script has been added.
                GetWITitle();
            }
        }

        private string GetRaiseWIContextMenuChanged()
        {
            string javaScript = @"
                function raiseWorkItemContextMenuChanged(obj)
                {
                    if(dojo!=undefined)
                        dojo.publish('com/ibm/team/workitem/web/editor/workitemheadermenu/change', obj);
                }
            ";
            
            return javaScript;
        }

        /// <summary>
        /// Finds the first span whose className is TitleText and passes on the eight characters
        /// after the first '&lt;'. With "... &lt;USER 2015-11-04-23:08:38&gt;" this yields "USER
        /// 201".
        /// </summary>
        protected void GetWITitle()
        {
            foreach (HtmlElement span in WebBrowser.Document.GetElementsByTagName(SPAN))
            {
                string spanClass = span.GetAttribute(CLASS);
                if (!string.IsNullOrEmpty(spanClass) && spanClass.Equals(TITLETEXT))
                {
                    // IndexOf returns -1 when there is no '<', so index becomes 0 and the check
                    // below skips the substring.
                    int index = span.InnerText.IndexOf(OPEN_TAG) + 1;
                    if (index > 0)
                    {
                        // Substring throws ArgumentOutOfRangeException if fewer than eight
                        // characters follow '<'. Nothing here catches it.
                        string timestamp = span.InnerText.Substring(index, TIMESTAMP_LEN);
                        if (!string.IsNullOrEmpty(timestamp))
                            UpdateTitleTimestamp(timestamp);
                    }

                    break;  //found the tag, we are done
                }
            }
        }

        protected override HtmlElement FindSaveButton()
        {
            // The save button is found by the "work-item-save" marker in its markup. The first
            // match wins, and null means the page has no such button yet.
            IEnumerator buttons = WebBrowser.Document.GetElementsByTagName("button").GetEnumerator();
            while (buttons.MoveNext())
            {
                HtmlElement button = buttons.Current as HtmlElement;
                if (button != null && button.OuterHtml.Contains("work-item-save"))
                {
                    return button;
                }

            }

            return null;
        }

        protected override void CreateContextMenuOnDomElement(Object domElement)
        {
        }

        protected override void WebBrowser_Navigating(Object sender, WebBrowserNavigatingEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "WinFormsBrowserForm.WebBrowser_Navigating: Entering WinFormsBrowserForm.WebBrowser_Navigating");
            WebBrowser webbrowser = sender as WebBrowser;
            // Navigations raised before a document exists, or after disposal, skip all routing and
            // are allowed by default.
            if (webbrowser != null && !webbrowser.IsDisposed && webbrowser.Document != null && webbrowser.Document.Url != null)
            {
                RTCTrace.Msg(TraceLevel.Verbose, "********* WorkItemBrowserForm.WebBrowser_Navigating - CurrentUrl: "
                        + webbrowser.Document.Url + " &&&&&&& NavigatingUrl: " + e.Url.AbsoluteUri);

                string navigatingUrl = e.Url.AbsoluteUri;

                // Special case for SCM links picker "add artifact. In that case we need to navigate the hosted control.
                if (e.Url.ToString().Contains("com.ibm.rdm.web.RRCPicker") && e.TargetFrameName.Contains("web/dojo/resources/blank.html") && !e.Url.ToString().Contains("richclient=true"))
                {
                    //open new picker in the hosted Control
                    this.NavigateInHostedControl(navigatingUrl);
                    // Leaving Cancel false lets the picker load in this control as well as being
                    // handed to the hosted control.
                    e.Cancel = false; // For the Picker we dont to cancel nagivation
                    return;
                }
                String currentUrl = webbrowser.Document.Url.ToString();
                String navigatingToUrl = e.Url.ToString();

                // Special case for pickers to open in the hosted control for OIDC. (RTC149578) This in turn
                // keeps authentication intact. Otherwise this will cause issues when multiple OIDC services
                // are used.
                if (this.isOidcAuth)
                {
                    if (navigatingToUrl.Contains("pickers/com.ibm.team.workitem.WIPicker") || navigatingToUrl.Contains("com.ibm.rqm.oslc.TestCasePicker"))
                    {
                        // Under OIDC, pickers from another server open in the hosted control so
                        // that its authenticated session is kept. Pickers from the current
                        // repository fall through to normal handling.
                        if (!navigatingToUrl.StartsWith(this.GetRepoURL(currentUrl)) && !e.Url.ToString().Contains("richclient=true"))
                        {
                            //open the picker in the hosted control
                            this.NavigateInHostedControl(navigatingUrl);
                            e.Cancel = false; // For the Picker we don't want to cancel navigation
                            return;
                        }
                    }
                }
                
                // If this looks like an OSLC fragment URL from the RDL rHTML renderer, just allow the hosted control to traverse it
                if (e.Url.Fragment.Contains("#oslc-postMessage-") || e.Url.Fragment.Contains("#oslc-core-postMessage-"))
                {
                    // OSLC postMessage fragment changes are in-page messaging. Intercepting them
                    // would break the embedded renderer's communication.
                    return;
                }

                RTCTrace.Msg(TraceLevel.Info, "WinFormsBrowserForm.WebBrowser_Navigating: Current Uri is " + currentUrl + ", navigating to " + navigatingToUrl);

                // everything else
                if (PassLinkThroughCustomHandlers(currentUrl, navigatingToUrl, e))
                {
                    return;
                }

                /*******************
                 * 
                 * START OF URL handling logic.
                 * 
                 *******************/

                // Check if the user is trying to log in via OIDC. If so, add a
                // flag for special handling of the main RTC link picker.
                bool isOidcRedirect = UriHandler.DefaultInstance.OidcGenericRedirection(navigatingToUrl);
                // Once set, isOidcAuth stays true for the lifetime of this form. No code here
                // clears it.
                if (isOidcRedirect && !this.isOidcAuth)
                {
                    this.isOidcAuth = true;
                }

                // Allow any navigation from the blank page
                if (currentUrl.Contains("about:blank") && !navigatingToUrl.Contains("about:blank"))
                {
                    return;
                }

                if (!(UriHandler.DefaultInstance.AlwaysAllowNavigationTo(navigatingToUrl) || navigatingToUrl.Contains("about:blank") || isOidcRedirect))
                {
                    // Check if the URIs match.  If they do then this link originates
                    // from within the editor content area and doesn't need to be
                    // opened in an external browser
                    bool urisMatch = UriHandler.DefaultInstance.UriMatches(currentUrl, navigatingToUrl);

                    RTCTrace.Msg(TraceLevel.Verbose, "WinFormsBrowserForm.WebBrowser_Navigating: URIs matched = " + urisMatch.ToString());

                    // Handle case where link doesn't match the repo we're using
                    if (!urisMatch)
                    {
                        // A null id, meaning no focused element, is what GetActionHint and
                        // ShouldCancelNavigation use to recognise a save rather than a user click.
                        string actionElementId = webbrowser.Document.ActiveElement != null ? webbrowser.Document.ActiveElement.Id : null;

                        HtmlElement activeElement = webbrowser.Document.ActiveElement;

                        var shouldCancel = ShouldCancelNavigation(currentUrl, navigatingToUrl, actionElementId, activeElement);
                        // Navigations that stay in the hosted control are reported as not opening
                        // in the browser, and those that are cancelled are reported for an
                        // external browser.
                        var openInBrowser = !shouldCancel;

                        // Cancel the navigation for hosted browser if we should
                        e.Cancel = shouldCancel;

                        RTCTrace.Msg(TraceLevel.Verbose, "WinFormsBrowserForm.WebBrowser_Navigating: Navigation canceled");

                        // Check if we need to reject handling the navigation
                        string uriOnTopOfStack = null;
                        string lastNavigationSourceUrl = null;
                        string lastNavigationTargetUrl = null;
                        // The fields are copied under the lock so that the duplicate check below
                        // compares one consistent snapshot.
                        lock(this.stackLock)
                        {
                            uriOnTopOfStack = this.urlOnTopOfStack;
                            lastNavigationSourceUrl = this.lastNavigationSourceUrl;
                            lastNavigationTargetUrl = this.lastNavigationTargetUrl; 
                        }

                        bool shouldHandle = true;
                        // With nothing on the stack, every mismatched navigation is forwarded,
                        // even an exact repeat of the last one.
                        if (uriOnTopOfStack != null)
                        {
                            // If the last source and target url do not differ then assume
                            // duplicated events. Otherwise see if the eventing handling is
                            // just detecting a go back or click link.
                            if (currentUrl.Equals(lastNavigationSourceUrl, StringComparison.Ordinal) &&
                                navigatingToUrl.Equals(lastNavigationTargetUrl, StringComparison.Ordinal)) 
                            {
                                // The same source and target seen twice are treated as a repeated
                                // event, so the host gets only one link-click message.
                                shouldHandle = false;
                            }
                            else if (UriHandler.DefaultInstance.UriMatches(uriOnTopOfStack, navigatingToUrl))
                            {
                                // Navigating to the URL already on top of the stack is treated as
                                // a back step or a re-click and is not forwarded again.
                                shouldHandle = false;
                            }
                        }

                        // Open in browser if we're not cancelling (refer to assignment above)
                        if (shouldHandle)
                        {
                            string message = CreateMessageForLinkClick(GetRepoURL(currentUrl), navigatingToUrl, false, openInBrowser, GetActionHint(currentUrl, navigatingToUrl, actionElementId), navigatingToUrl);

                            // Store the fact that we have a navigation operation in 
                            // flight.
                            lock(this.stackLock)
                            {
                                // Recorded before HandleLinkClick so that a re-entrant navigation
                                // event fired during handling is seen as a duplicate.
                                this.lastNavigationSourceUrl = currentUrl;
                                this.lastNavigationTargetUrl = navigatingToUrl;
                            }

                            HandleLinkClick(message);
                        }

                    }
                    else
                    {
                        // Prevents line wrap in description (1)
                        if (!navigatingToUrl.Contains("layout=contentOnly"))
                        {
                            // Same-repository links are reloaded with layout=contentOnly so that
                            // the description keeps compact layout. Without it, text wraps badly.
                            UriBuilder builder = new UriBuilder(navigatingToUrl);

                            if (string.IsNullOrEmpty(builder.Query))
                            {
                                builder.Query = "layout=contentOnly";
                            }
                            else
                            {
                                // This will take for granted that the url does not special characters 
                                builder.Query = builder.Query.TrimStart('?') + "&layout=contentOnly";
                            }

                            // The original navigation is cancelled and replaced, so the rewritten
                            // URL passes through this handler again. The contentOnly check above
                            // stops it looping.
                            e.Cancel = true;
                            this.WebBrowser.Navigate(builder.Uri);
                        }
                    }
                }
            }

            RTCTrace.Msg(TraceLevel.Verbose, "Exiting WinFormsBrowserForm.WebBrowser_Navigating");
        }

        protected override bool ShouldInsertRichClientParameterInUri(string uri)
        {
            // The richclient parameter is not added to contentOnly pages, change set views and
            // blank pages.
            bool returnValue = (!uri.Contains("layout=contentOnly") &&
                    !uri.Contains("#action=com.ibm.team.scm.viewChangeSet") &&
                    !uri.Contains("com.ibm.team.scm.ChangeSet") &&
                    !uri.Contains("about:blank"));
            return returnValue;
        }

        protected override string GetActionHint(string currentUri, string navigatingUri, string actionElementId)
        {
            // Moving from the new-item page to a view page with no focused element is how a
            // completed create or save shows up. The host is told "save".
            if(null != currentUri && null != navigatingUri && currentUri.Contains("com.ibm.team.workitem.newWorkItem") && navigatingUri.Contains("com.ibm.team.workitem.viewWorkItem") && null == actionElementId)
            {
                return "save";
            }

            return String.Empty;
        }

        protected override bool ShouldCancelNavigation(string currentUri, string navigatingUri, string actionElementId, HtmlElement activeElement)
        {
            if (null != currentUri && null != navigatingUri)
            {
                // From the new-item page, only a save (no active element) may proceed. Any other
                // jump to a view page is cancelled and sent to the host.
                if (currentUri.Contains("com.ibm.team.workitem.newWorkItem") && navigatingUri.Contains("com.ibm.team.workitem.viewWorkItem"))
                {
                    if (null == actionElementId)
                    {
                        // This is Save/Create operation. Do not cancel navigation.
                        return false;
                    }
                    return true;
                }
                else if (currentUri.Contains("com.ibm.team.workitem.viewWorkItem") && navigatingUri.Contains("com.ibm.team.workitem.newWorkItem"))
                {
                    return false;
                }
                else if (navigatingUri.Contains("com.ibm.team.workitem.WIPicker") || navigatingUri.Contains("com.ibm.team.workitem.WICreationDialog"))
                {
                    // Special case:
                    //  - Picker: scm or requirement/quality/scrum artifact. Need to load selected content.
                    //  - Creation Dialog: defect, enhancement, etc. We need to navigate the hosted control to display the UI.
                    return false;
                }
                else if (currentUri.Contains("com.ibm.team.workitem.viewWorkItem") && navigatingUri.Contains("#action=jazz.viewPage&id=com.ibm.team.workitem"))
                {
                    // Navigating to a newly created work item from Mashup. Do not cancel navigation.
                    return false;
                }
            }
            // By default, cross-repository navigation is cancelled in the hosted control and
            // opened externally.
            return true;
        }

        /// <summary>
        /// Give specific handlers the first chance to handle link navigations. If any
        /// handler returns true when checking for handling then bail out.
        /// </summary>
        /// <returns></returns>
        protected override bool PassLinkThroughCustomHandlers(string currentUrl, string navigatingToUrl, WebBrowserNavigatingEventArgs e)
        {
            bool handled = false;

            //
            // Special handling for comment link navigation.  This handles links to the internal comments
            // page so that the custom layout can be included
            //
            if (IsInternalCommentNavigation(navigatingToUrl))
            {
                HandleCommentNavigationLink(navigatingToUrl, e);

                handled = true;
            }

            //
            // Intercept close operation when the currentUrl happens to be "For New Work Item" editor
            // tab, and currentUrl is Work Item editor. We handle this way in order for the My Project
            // tab to not be removed.
            //
            else if (IsCancelOnNewWorkItem(currentUrl, navigatingToUrl))
            {
                // A jump from the new-item editor to the work item viewPage is read as the user
                // cancelling creation, so the window closes instead of navigating.
                e.Cancel = true; // This cancels the navigation
                base.HandleClose(false);
                handled = true;
            }

            return handled;
        }

        private void HandleCommentNavigationLink(string navigatingUrl, WebBrowserNavigatingEventArgs e)
        {
            // Unlike the general rewrite, this path goes through ParseQueryString, so an existing
            // layout value is replaced and the query is re-encoded. It also keeps the target
            // frame.
            if (!navigatingUrl.Contains("layout=contentOnly"))
            {
                UriBuilder builder = new UriBuilder(navigatingUrl);

                NameValueCollection queryParam = HttpUtility.ParseQueryString(builder.Query);
                queryParam["layout"] = "contentOnly";

                builder.Query = queryParam.ToString();

                e.Cancel = true;
                this.WebBrowser.Navigate(builder.Uri, e.TargetFrameName);
            }
        }

        private bool IsCancelOnNewWorkItem(string existingUrl, string navigatingUrl)
        {
            if (existingUrl.Contains("com.ibm.team.workitem.newWorkItem") && navigatingUrl.Contains("#action=jazz.viewPage&id=com.ibm.team.workitem"))
            {
                return true;
            }
            return false;
        }

        private bool IsInternalCommentNavigation(string url)
        {
            // See if the URL is for a comment
            if (this.workItemId == null)
            {
                return false;
            }

            if ((url.Contains("path=internalComments")) && (url.Contains("#action=com.ibm.team.workitem.viewWorkItem")))
            {
                // Only the part after the viewWorkItem action marker is parsed, so
                // "&id=42&path=internalComments" gives id 42. A comment link for a different work
                // item is not treated as internal.
                NameValueCollection queryParam = HttpUtility.ParseQueryString(url.Substring(url.IndexOf("#action=com.ibm.team.workitem.viewWorkItem") + ("#action=com.ibm.team.workitem.viewWorkItem").Length));

                if (this.workItemId.Equals(queryParam["id"]))
                {
                    return true;
                }
            }

            return false;
        }

        protected override void HandleSaveEvent()
        {
            // The function calls window.vsClientWIEditor, which exists only after the post-load
            // script has run on a view or new-item page.
            base.InjectJavascript("triggerSave", CreateSaveWIEvent());
        }

        protected override void HandleSoftRefreshEvent()
        {
            base.InjectJavascript("triggerRefresh", CreateRefreshWIEvent());
        }

        private void CreateContextMenuOnChangeSetLink(String href)
        {
            CreateContextMenu(href, "com.ibm.team.scm.ChangeSet");
        }

        protected override void PreserveArtifactIdentifier(string identifier, string value)
        {
            // Identifiers other than "id" and "itemId" are ignored.
            if ("id".Equals(identifier))
            {
                this.workItemId = value;
            }
            else if ("itemId".Equals(identifier))
            {
                this.workitemItemId = value;
            }
        }

        private void CreateContextMenu(String href, String linkType)
        {
            String repoUrl = GetRepoURL(href);

            JSONObject payloadObj = new JSONObject();
            payloadObj["repoUrl"] = repoUrl;
            payloadObj["hrefLink"] = href;
            payloadObj["linkType"] = linkType;

            StringWriter writer = new StringWriter();
            payloadObj.Serialize(writer, true);
            String payload = writer.ToString();

            HandleRequestContextMenu(payload);
        }

        private void OpenWorkItemClicked(object sender, EventArgs e)
        {
            // Nothing to do.  Simply trace the fact that we clicked on the menu
            RTCTrace.Msg(TraceLevel.Info, "WinFormsBrowserForm.OpenWorkItemClicked: Clicked on open work item");
        }
        
        private void CreateContextMenuOnWorkItemNode(String href)
        {
        }

        //
        // Methods necessary to support extensibility through context menus
        //

        protected override void HandleContributeContextMenu(string menuAsJson)
        {
            try
            {
                // Any failure in deserializing or building the menu is logged and dropped, and the
                // page keeps its previous context menu.
                Object deserializedContributedMenu = Deserializer.ReadObject(menuAsJson, typeof(ContributedMenuData));

                if (deserializedContributedMenu is ContributedMenuData)
                {
                    ContributedMenuData contributedMenu = deserializedContributedMenu as ContributedMenuData;
                    // A null or empty item list leaves the current menu unchanged instead of
                    // clearing it.
                    if (null != contributedMenu.MenuItems && 0 != contributedMenu.MenuItems.Length)
                    {
                        // Translate the list to be contributed to context menu
                        List<WIScriptingMediatorObject.MenuItem> items = new List<WIScriptingMediatorObject.MenuItem>(contributedMenu.MenuItems.Length);

                        foreach (WebContributedMenuItem item in contributedMenu.MenuItems)
                        {
                            // An item is a separator only when its command is "separator" and its
                            // header is empty. A "separator" command with a header becomes an
                            // ordinary entry. A null MenuHeader throws here and is caught below.
                            if (SEPARATOR.Equals(item.CommandName) && item.MenuHeader.Equals(string.Empty))
                            {
                                // it's a separator
                                items.Add(CreateMenuItem(string.Empty, string.Empty, SEPARATOR, string.Empty));
                            }
                            else
                            {
                                string iconUrl = IconUtils.GetIconForMenuItem(item.CommandName);
                                String state = item.Enabled ? "enabled" : "disabled";
                                items.Add(CreateMenuItem(item.CommandName, item.MenuHeader, state, iconUrl));
                            }
                        }

                        this.scriptingHelper.SetContextMenu(items);
                     }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Info, "Failed to convert the contributed menu items sent over the pipe to context menu: " + e);
            }
        }

        /*
         *  Create a menu item, so that the WIScriptingMediatorObject will be able
         *  to serialize it as javascript object.
         *  Note: the variable member name in WIScriptingMediatorObject's MenuItem 
         *  need to be explicitly in lower case
         */
        private WIScriptingMediatorObject.MenuItem CreateMenuItem(string id, string name, string state, string icon)
        {
            WIScriptingMediatorObject.MenuItem item = new WIScriptingMediatorObject.MenuItem();
            item.id = id;
            item.name = name;
            item.iconurl = icon;
            item.state = state;

            return item;
        }

        private void CreateContextMenuOnWorkItemLink(String href)
        {
            CreateContextMenu(href, "com.ibm.team.workitem.WorkItem");
        }

        private void WorkItemChangedHandler(object sender, WIScriptingMediatorObject.PageDirtyEventArgs args)
        {
            // This handler, and the menu handlers below, act only when the mediator raises the
            // event with the WebBrowser as sender. Any other sender is ignored.
            WebBrowser webbrowser = sender as WebBrowser;
            if (webbrowser != null && webbrowser.Document != null && webbrowser.Document.Url != null)
            {
                String currentUrl = webbrowser.Document.Url.ToString();

                string messgage = String.Format(handlePageDirtyMessage,
                    "workitem",                                  // they type for handling pagedirty event on .Net side comes through a workitem
                    GetRepoURL(currentUrl),                      // the server url for this event
                    currentUrl,                                  // currentUrl
                    args.IsDirty);                               // flag dirty

                HandlePageDirty(messgage);
            }
        }

        private void WorkItemDeletedHandler(object sender, EventArgs args)
        {
            // Events are unregistered before the delete action is forwarded, so that later page
            // events for the deleted item do not reach the host.
            UnregisterEvents();     // remove the hook
            this.HandleDeleteAction();
        }

        private void MenuRequestedHandler(object sender, WIScriptingMediatorObject.MenuRequestedEventArgs args)
        {
            WebBrowser webbrowser = sender as WebBrowser;
            WIScriptingMediatorObject.MenuRequestedInput input = args.Input;

            if (webbrowser != null && webbrowser.Document != null && webbrowser.Document.Url != null)
            {
                String currentUrl = webbrowser.Document.Url.ToString();
                String serverUri = GetRepoURL(currentUrl);

                String[] links = null;
                String linkType = null;

                // Header menus act on the whole work item, so the page URL is the only link, with
                // a fixed link type.
                if (input.menuContextName.Equals("workitemHeaderMenuItems"))
                {
                    // do this since for native currently the function uri makes consuming
                    // cumbersome as it'll add a separator since you don't know what artifact
                    // this was right clicked on
                    links = new string[] { currentUrl };
                    linkType = "workitemHeaderMenuItems";
                }
                else
                {
                    links = GetLinksToOperateUpon(input.contextValue, input.selectedItems);
                    linkType = GetLinkType(links);
                }

                JSONArray selectedLinks = new JSONArray();
                JSONObject payloadObj = new JSONObject();
                payloadObj["repoUrl"] = serverUri;
                payloadObj["hrefLink"] = currentUrl;
                payloadObj["linkType"] = linkType;

                // This string is built but never read. The payload uses selectedLinks.
                StringBuilder sb = new StringBuilder("[");
                foreach(string link in links)
                {
                    sb.Append("\"" + link + "\"");
                    selectedLinks.Add(link);
                }
                sb.Append("]");

                payloadObj["selectedLinks"] = selectedLinks;

                StringWriter writer = new StringWriter();
                payloadObj.Serialize(writer, true);
                String payload = writer.ToString();

                HandleRequestContextMenu(payload);
            }
        }

        private void MenuClickedHandler(object sender, WIScriptingMediatorObject.MenuClickedEventArgs args)
        {
            WebBrowser webbrowser = sender as WebBrowser;
            WIScriptingMediatorObject.MenuClickedActionInput input = args.Input;

            if (webbrowser != null && webbrowser.Document != null && webbrowser.Document.Url != null)
            {
                String currentUrl = webbrowser.Document.Url.ToString();
                String serverUri = GetRepoURL(currentUrl);

                String[] links = null;
                String linkType = null;

                // This mirrors MenuRequestedHandler, so that a click reports the same links and
                // link type that the menu was built for.
                if (input.menuContextName.Equals("workitemHeaderMenuItems"))
                {
                    // do this since for native currently the function uri makes consuming
                    // cumbersome as it'll add a separator since you don't know what artifact
                    // this was right clicked on
                    links = new string[] { currentUrl };
                    linkType = "workitemHeaderMenuItems";
                }
                else
                {
                    links = GetLinksToOperateUpon(input.contextValue, input.selectedItems);
                    linkType = GetLinkType(links);
                }

                String message = this.CreateMessageForMenuClick(serverUri, currentUrl, input.id, links, linkType);

                this.HandleLinkClick(message);
            }
        }

        // Helper methods
        private String CreateSaveWIEvent()
        {
            String script = @"
            function triggerSave() 
            {
                window.vsClientWIEditor.saveWorkItem();
            }
            ";

            return script;
        }

        private String CreateRefreshWIEvent()
        {
            String script = @"
            function triggerRefresh() 
            {
                window.vsClientWIEditor.refreshWorkItem();
            }
            ";

            return script;
        }

        /// <summary>
        /// The type is taken from the first link only, so a mixed selection is labelled by its
        /// first entry. An empty array gives null.
        /// </summary>
        private String GetLinkType(String[] links)
        {
            if (0 < links.Length)
            {
                String link = links[0];
                if (link.Contains("com.ibm.team.workitem.WorkItem"))
                    return "com.ibm.team.workitem.WorkItem";
                else if (link.Contains("com.ibm.team.scm.ChangeSet"))
                    return "com.ibm.team.scm.ChangeSet";
                else
                    return "unknownLinkType";
            }
            else
                return null;
        }

        private String[] GetLinksToOperateUpon(String contextLink, List<String> selected)
        {
            // The capacity leaves room for the selected links plus the context link.
            List<String> linksToOperateUpon = new List<String>((null != selected && 0 < selected.Count) ? selected.Count + 1 : 1);

            if (null != selected && 0 < selected.Count)
            {
                foreach (string s in selected)
                {
                    linksToOperateUpon.Add(s);
                }
            }

            // only if there are no selected items that match the context
            // menu we add the context one (bi-cas tends to render the
            // selected items as links in the context already :/ )
            if ((null != contextLink) && (!linksToOperateUpon.Contains(contextLink)))
            {
                linksToOperateUpon.Add(contextLink);
            }

            return linksToOperateUpon.ToArray();
        }

        private String GetPostLoadScript()
        {
            String javaScript = @"

            dojo.provide('com.ibm.team.workitem.web.ui.view.editor.RichClientWorkItemEditor');

            dojo.declare('com.ibm.team.workitem.web.ui.view.editor.RichClientWorkItemEditor', null, 
            {
                constructor: function(parms){
                },

                subscribe: function()
                {
                    if(dojo!=undefined && window.vsClientWIEditor.eventHandle==undefined) {
                        window.vsClientWIEditor.eventHandle = dojo.subscribe('workitem/changed', this.handleWIChanged);
                    }
                    if(dojo!=undefined && window.vsClientWIEditor.deleteEventHandle==undefined) {
                        window.vsClientWIEditor.deleteEventHandle = dojo.subscribe('rtc/workitems/items/deleted', this.handleWIDeleted);
                    }
                },

                unsubscribe: function()
                {
                    if(dojo && window.vsClientWIEditor.eventHandle) {
                        dojo.unsubscribe(window.vsClientWIEditor.eventHandle);
                        window.vsClientWIEditor.eventHandle=undefined;
                    }
                },

                handleWIChanged: function(_wiWorkingCopy)
                {
                    window.vsClientWIEditor.wiWorkingCopy = _wiWorkingCopy;
                    var json = '{\'op\' : \'workitem_changed\', \'value\' : \'' + _wiWorkingCopy.isChanged() + '\'}';
                    window._richClientEntryPoint(json);

                },

                handleWIDeleted: function(workItemIds)
                {                    
                    var _wiWorkingCopy = window.vsClientWIEditor.wiWorkingCopy;
                    var ids = JSON.stringify(workItemIds);
                    var json = '{\'op\' : \'workitem_deleted\', \'currentId\' : \'' + _wiWorkingCopy.getItemId() + '\'' + ', \'value\' : \'' + ids + '\'}';
                    window._richClientEntryPoint(json);

                },

                saveWorkItem: function()
                {
                    if(dojo!=undefined)
                        dojo.publish('com/ibm/rtc/workitem/save', window.vsClientWIEditor.wiWorkingCopy);
                },

                refreshWorkItem: function()
                {
                    if(dojo!=undefined)
                        dojo.publish('com/ibm/rtc/workitem/refresh', window.vsClientWIEditor.wiWorkingCopy);
                }
            });


            if(window.vsClientWIEditor==undefined)
            {
                window.vsClientWIEditor = new com.ibm.team.workitem.web.ui.view.editor.RichClientWorkItemEditor();
                window.vsClientWIEditor.subscribe();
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

            ";

            return javaScript;
        }
    }
}
