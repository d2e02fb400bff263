using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.utils;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.RTC.NET.diagnostic;
using mshtml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Windows.Forms;

namespace com.ibm.team.scm.ui.usercontrols {
    public class EmbeddedWebUIControl : System.Windows.Forms.UserControl {
        #region " Public Properties "
        public string RepositoryURL { get; private set; }
        #endregion " Public Properties "

        #region " Constants "
        private const String BLANK_PAGE = "about:blank";
        private const String JAVASCRIPT = "javascript:";
        private const String RESOURCE_SCHEME = "res:";

        private const String JSA_AUTH_URL_HEADER = "X-JSA-AUTHORIZATION-URL";
        private const String JAZZOP_ENDPOINT = "/endpoint/jazzop";
        private const String AUTHENTICATED_IDENTITY = "authenticated/identity";
        private const String JSA_SUFFIX = "jsa";
        private const String OIDC_SUFFIX = "oidc";
        private const String JAZZOP_SUFFIX = "jazzop";
        private const String OIDC_INTERCEPT_SERVICE = "service/com.ibm.team.repository.service.internal.oidc.IOidcUiInterceptService";
        #endregion " Constants "

        #region " Public events "
        public event WebBrowserNavigatingEventHandler Navigating;
        public event WebBrowserNavigatedEventHandler Navigated;
        #endregion " Public Event "

        /// <summary>
        /// Subscribes to global repository events so cookies are refreshed after login or
        /// connection changes; disposing() removes these handlers.
        /// </summary>
        public EmbeddedWebUIControl()
            : base() {
            InitializeComponent();

            if (components == null) {
                components = new Container();
            }

            // Adding the browser to components ensures Dispose releases it along with this
            // control.
            components.Add(WebBrowser);
            WebBrowser.WebBrowserShortcutsEnabled = false;
            WebBrowser.IsWebBrowserContextMenuEnabled = false;

            ITeamRepositoryEventMediator eventMediator = TeamPlatform.GetTeamRepositoryEventMediator();
            eventMediator.RepositoryLoggedIn += new EventHandler<RepositoryOperationEventArgs>(UpdateSessionCookies);
            eventMediator.RepositoryConnectionPropertiesChanged += new EventHandler<RepositoryOperationEventArgs>(UpdateSessionCookies);
        }

        #region " WebBrowser Properties "

        public WebBrowser WebBrowser {
            get { return webBrowser; }
        }

        /// <summary>
        /// Prefers the document URL, which reflects in-page navigation, and falls back to the
        /// browser URL before a document exists; null once disposed.
        /// </summary>
        public Uri CurrentUri {
            get {
                if ((WebBrowser != null) && !WebBrowser.IsDisposed) {
                    if (WebBrowser.Document != null) {
                        return WebBrowser.Document.Url;
                    } else {
                        return WebBrowser.Url;
                    }
                }
                return null;
            }
        }
        #endregion " WebBrowser Properties "

        #region " Public methods "

        public void SetWebUrl(string repositoryURL, string uri) {
            if ((WebBrowser != null) && !WebBrowser.IsDisposed) {
                SetBrowserUrl(repositoryURL, uri);
            }
        }

        /// <summary>
        /// Cookies are pushed before Refresh so the reloaded page carries the current session; the
        /// download handler re-injects the host script.
        /// </summary>
        public void RefreshBrowser() {
            if ((WebBrowser != null) && !WebBrowser.IsDisposed) {
                SetSessionCookies(RepositoryURL);
                WebBrowser.FileDownload += new EventHandler(webBrowser_FileDownload);
                WebBrowser.Refresh();
            }
        }

        /// <summary>
        /// Sets the browser control's scripting mediator
        /// </summary>
        public void SetScriptingMediator(EmbeddedScriptingMediator newScriptingHelper) {
            // Handlers are detached from the previous mediator first so a replaced mediator no
            // longer calls into this control.
            EmbeddedScriptingMediator oldScriptingHelper = WebBrowser.ObjectForScripting as EmbeddedScriptingMediator;
            if (oldScriptingHelper != null) {
                oldScriptingHelper.AsyncCallCompleted -= new EventHandler(scriptingHelper_AsyncCallCompleted);
                oldScriptingHelper.AddScripts -= new EventHandler(scriptingHelper_AddScripts);
            }
            WebBrowser.ObjectForScripting = newScriptingHelper;
            newScriptingHelper.AsyncCallCompleted += new EventHandler(scriptingHelper_AsyncCallCompleted);
            newScriptingHelper.AddScripts += new EventHandler(scriptingHelper_AddScripts);
        }


        // raised by the scripting mediator when an async call has completed; hands the result back to the page.
        void scriptingHelper_AsyncCallCompleted(object sender, EventArgs e) {
            CallBackArg callback = e as CallBackArg;

            if (callback == null)
                return;

            // Hand the argument we were given back to the page.
            // Supports only a single argument at the moment.
            try {
                HtmlDocument docElem = WebBrowser.Document;
                HtmlWindow window = docElem.Window;
                // Any failure here, such as no document loaded, is caught below and only traced.
                IHTMLWindow2 iWindow = (IHTMLWindow2)window.DomWindow;

                // Pull the argument
                String script = callback.callBackMethod + "('" + HttpUtility.JavaScriptStringEncode(Convert.ToString(callback.arg)) + "')";

                // Dispatch the script
                iWindow.execScript(script, "JScript");

            } catch (System.Exception) {
                // The page callback name comes from the mediator, while the argument is
                // JavaScript-string-encoded so quotes in it cannot break out of the literal.
                RTCTrace.Msg(TraceLevel.Error, String.Format("EmbeddedWebUIControl::scriptingHelper_AsyncCallCompleted: Error calling the javascript callback {0}", callback.callBackMethod));
            }
        }

        // raised by the scripting mediator; responsible for adding the window scripts into the browser DOM.
        private void scriptingHelper_AddScripts(object sender, System.EventArgs e) {
            AddWindowScript();
        }
        #endregion " Public methods "

        #region " Event handlers "
        /// <summary>
        /// Cancelling is left to subscribers; blank, javascript:, res: and authentication-prefix
        /// navigations return early and never reach them.
        /// </summary>
        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e) {
            String link = e.Url.AbsoluteUri;

            // allow internal navigation
            if (link.Equals(BLANK_PAGE) || link.StartsWith(JAVASCRIPT) || link.StartsWith(RESOURCE_SCHEME)) {
                return;
            }

            // allow navigations in the authentication locations
            if (allowedNavigationPrefixes != null) {
                foreach (String prefix in allowedNavigationPrefixes) {
                    if (link.StartsWith(prefix)) {
                        return;
                    }
                }
            }

            if (Navigating != null) {
                Navigating(sender, e);
            }
        }

        /// <summary>
        /// Re-injects the host script on every repository page because a new document loses the
        /// earlier window functions.
        /// </summary>
        void WFWebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e) {
            string newLocation = e.Url.ToString();

            if (BLANK_PAGE.Equals(newLocation) || newLocation.StartsWith(JAVASCRIPT)) {
                return;
            }

            if ((RepositoryURL != null) && newLocation.StartsWith(RepositoryURL)) {
                AddWindowScript();
            }

            // only pass along navigations that actually move the browser to a new location.
            if (String.IsNullOrEmpty(localUrl) || !(localUrl.Equals(newLocation))) {
                localUrl = newLocation;
                if (Navigated != null) {
                    Navigated(sender, e);
                }
            }
        }

        public void webBrowser_FileDownload(object sender, EventArgs e) {
            // Unsubscribes only once the script was injected; if no window exists yet it stays
            // subscribed to retry on the next download event.
            if (AddWindowScript())
                WebBrowser.FileDownload -= new EventHandler(webBrowser_FileDownload);
        }
        #endregion " Event handlers "

        #region " Protected methods "
        /// <summary>
        /// Must match the subscriptions in the constructor; otherwise the global mediator keeps
        /// this control alive after disposal.
        /// </summary>
        protected void disposing() {
            ITeamRepositoryEventMediator eventMediator = TeamPlatform.GetTeamRepositoryEventMediator();
            eventMediator.RepositoryLoggedIn -= new EventHandler<RepositoryOperationEventArgs>(UpdateSessionCookies);
            eventMediator.RepositoryConnectionPropertiesChanged -= new EventHandler<RepositoryOperationEventArgs>(UpdateSessionCookies);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            if (disposing) {
                this.disposing();
            }
            base.Dispose(disposing);
        }
        #endregion " Protected methods "

        #region " Private fields "
        private string localUrl;

        private List<String> allowedNavigationPrefixes = null;

        private IContainer components;

        private WebBrowser webBrowser;
        #endregion " Private fields "

        #region " Private methods "
        private void InitializeComponent() {
            webBrowser = new WebBrowser();
            this.SuspendLayout();
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.Location = new Point(0, 0);
            webBrowser.MinimumSize = new Size(20, 20);
            webBrowser.Name = "webBrowser1";
            webBrowser.Size = new Size(150, 150);
            webBrowser.TabIndex = 0;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(webBrowser);
            this.Name = "WebUIWFControl";
            this.ResumeLayout(false);
        }

        private void SetBrowserUrl(string repositoryURL, string uri) {
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ServerCertificateValidationCallback);
            RepositoryUtils.SetSecurityProtocol();

            // Looks up the repository by the target uri, not the repository URL, and returns null
            // when no managed repository owns it.
            ITeamRepository repository = SetSessionCookies(uri.ToString());

            // also need to handle open ID integration (or any other REST requests triggered outside of
            // the repository connection used for determining navigation paths that works around 
            // the automatic 401->authenticate challenges.    Unfortunately there doesn't seem to be
            // any other good hook into this code that still works across multiple profiles in the same
            // Java process.
            if ((repository == null) || repository.ConnectionInfo.IsOidcAuthentication) {
                if (String.IsNullOrEmpty(RepositoryURL) || !RepositoryURL.Equals(repositoryURL)) {
                    // Cleared before the async lookup so navigations during it are not allowed by
                    // prefixes of a previous repository.
                    allowedNavigationPrefixes = null;
                    RepositoryURL = repositoryURL;

                    OperationRunner<string, List<string>> runner = new OperationRunner<string, List<string>>(null);
                    // need to run this operation async in order to avoid overlapping JIT authentication calls to the repository
                    runner.Run(determineAuthURLS, uri, navigate);
                    return;
                }
                // same repository: keep the previously determined authorization urls
                navigate(uri, allowedNavigationPrefixes, false, null);
                return;
            }

            // otherwise we don't need authorization urls
            RepositoryURL = repositoryURL;
            navigate(uri, null, false, null);
        }

        /// <summary>
        /// Callback for the async prefix lookup and also called directly; a cancelled lookup leaves
        /// the browser where it is.
        /// </summary>
        private void navigate(String uri, List<String> authPrefixes, bool isCanceled, Exception exception) {

            if (isCanceled) {
                return;
            }

            allowedNavigationPrefixes = authPrefixes;

            // Going through about:blank first forces a fresh load even when uri equals the current
            // address.
            WebBrowser.Navigate(BLANK_PAGE);
            WebBrowser.Navigate(uri);

            // Remove before add so repeated calls never attach a handler twice.
            WebBrowser.Navigating -= new WebBrowserNavigatingEventHandler(webBrowser_Navigating);
            WebBrowser.Navigating += new WebBrowserNavigatingEventHandler(webBrowser_Navigating);
            WebBrowser.Navigated -= new WebBrowserNavigatedEventHandler(WFWebBrowser_Navigated);
            WebBrowser.Navigated += new WebBrowserNavigatedEventHandler(WFWebBrowser_Navigated);
        }

        /// <summary>
        /// Updates session cookies for repository url of this browser control.
        /// </summary>
        /// <param name="sender">object that sent the event</param>
        /// <param name="args">repository operation event arguments</param>
        private void UpdateSessionCookies(object sender, RepositoryOperationEventArgs args) {
            // Only the repository this browser shows, and only once it is logged in, triggers a
            // cookie refresh.
            if ((RepositoryURL != null) && (WebBrowser != null) && (!WebBrowser.IsDisposed) ) {
                
                ITeamRepository theRepository = args.repository;
                if ((RepositoryURL.Equals(theRepository.ConnectionInfo.RepositoryURI)) && (theRepository.State == TeamRepositoryState.LoggedIn)) {
                   SetSessionCookies(RepositoryURL);
                }
            }
        }

        /// <summary>
        /// Returns false when no document or DOM window exists yet, so callers can retry later.
        /// </summary>
        private bool AddWindowScript() {
            // load chunk of JavaScript into page.
            HtmlDocument docElem = WebBrowser.Document;
            HtmlWindow window = (docElem != null) ? docElem.Window : null;
            IHTMLWindow2 iWindow = (window != null) ? window.DomWindow as IHTMLWindow2 : null;

            if (iWindow != null) {
                // Pull the script
                String script = GetWindowScript();

                // Dispatch the script
                iWindow.execScript(script, "JScript");
                return true;
            }
            return false;
        }

        // we need a few things exposed by the hosting browser, including a javascript based entry point for js code,
        // a place to redirect console output, and error logging.    This script adds them to the window.
        private String GetWindowScript() {
            // The script guards on _richClientEntryPoint so injecting it again on the same page
            // does nothing; it also replays console and error entries the page queued before
            // injection.
            string script = @"
            (function() {
                if ('_richClientEntryPoint' in window)
                {
                    return;
                }

                // Hook the rich client entry point global function to the callback
                window._richClientEntryPoint = function _richClientEntryPoint(op)
                {
                    var result = window.external.RichClientEntryPoint(op);
                    return result;
                };

                // Hook in the same global function to the callback on each iFrame in the window
                for (var i = 0; i < frames.length; i++)
                {
                    try
                    {
                        frames[i]._richClientEntryPoint = window._richClientEntryPoint;
                    }
                    catch (e) {}
                }

                if (!window.console) 
                    console = {log: function() {}};
                if (console) {
                    // Hook in the console
                    console.error = function() { window.external.RichClientLog('error', JSON.stringify(arguments)); }
                    console.warn = function() { window.external.RichClientLog('warn', JSON.stringify(arguments)); }
                    console.info = function() { window.external.RichClientLog('info', JSON.stringify(arguments)); }
                    console.log = function() { window.external.RichClientLog('verbose', JSON.stringify(arguments)); }

                    //suppress alert dialogs, log an error instead
                    window.alert = console.error;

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
                }
            })();
            ";
            return script;
        }


        /// <summary>
        /// Accepts the server certificate only when it validated without errors.
        /// </summary>    
        private static bool ServerCertificateValidationCallback(Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Returns repository session cookies for the given TeamRepository. 
        /// If session cookies are not available, a login dialog is displayed. 
        /// Once logged in, this methods retrieves session cookies and returns back.
        /// </summary>
        /// <param name="repository">TeamRepository</param>
        /// <returns>CookieCollection set or null</returns>    
        private CookieCollection GetRepositorySessionCookies(ITeamRepository repository) {
            // An AuthenticationRequiredException falls through to the login path below, as does a
            // null cookie result.
            try {
                CookieCollection cookies = WebUIUtils.GetRepositorySessionCookies(repository);
                if (cookies != null) {
                    return cookies;
                }
            } catch (AuthenticationRequiredException ) {
                // Authentication required. Just eat the exception here to perform the manual login
                // so the framework will also try to detect and provide proper UIs for reauthentication
                // or delay the login attempt until later if they do not.
            }

            // Need to get log in if credential change or repository not previously logged into
            if(repository.CanReauthenticate()) {
                repository.ReAuthenticate();
            }
            else {
                CommonLoginUtils.Login(null, repository);
            }

            // May still return null if login was cancelled or failed; callers check for null.
            return WebUIUtils.GetRepositorySessionCookies(repository);
        }


        /// <summary>
        /// returns first first team repository that maps to the url prefix.
        /// </summary>
        /// <param name="url">url for the context repository.</param>
        /// <returns>the found repository or null.</returns>
        private static ITeamRepository FindRepository(string url) {
            ITeamRepository loadRepository;
            // Returns the first managed repository whose URL prefixes the given url, or null.
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out loadRepository)) {
                return loadRepository;
            }
            return null;
        }
        
        /// <summary>
        /// Retrieves cookies for login in repository and sets them against the given.
        /// </summary>
        /// <param name="url">uri</param>
        private ITeamRepository SetSessionCookies(string url) {
            // Exceptions are traced rather than thrown, and the repository found so far is still
            // returned so navigation can proceed.
            ITeamRepository repository = null;
            try {
                repository = FindRepository(url);
                if (repository == null) {
                    return null;
                }
                CookieCollection cookies = GetRepositorySessionCookies(repository);
                if (cookies != null) {
                    foreach (Cookie cookie in cookies) {
                        // Expired cookies are skipped so stale sessions are not written into the
                        // browser cookie store.
                        if (!cookie.Expired) {
                            InternetSetCookie(getURIForCookie(cookie), cookie.Name, cookie.Value);
                        }
                    }
                }
            }
            catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Error, "EmbeddedWebUIControl::SetSessionCookies() - Exception during evaluating and setting session cookies");
                RTCTrace.Exception(e);
            }

            return repository;
        }

        /// <summary>
        /// Creates and returns URI to which the cookie can be associated with. Returns
        /// https uri with domain and path from the given cookie.
        /// </summary>
        /// <param name="cookie">Cookie</param>
        /// <returns>simple uri to associate with the given cookie.</returns>
        private string getURIForCookie(Cookie cookie) {
            
        
            // just go ahead and use https.  Our security standard is to always 
            // use https, even in developement.    Services still accept cookies.
            string uri = "https://" + cookie.Domain;
            
            if (cookie.Path.StartsWith("/")) {
                uri += cookie.Path;
            }
            else {
                uri = uri + "/" + cookie.Path;
            }
            
            return uri;
        }

		/// <summary>
        /// Async operation to determine if we need custom authorization urls.
        /// This determination can include uses of the repository connection in order to determine the used authorization scheme.
        /// </summary>
        /// <param name="navigateUri">the navigation uri</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns></returns>
		List<string> determineAuthURLS(string navigateUri, IProgressMonitor monitor) {
			
            // Empty list when no repository URL is set or no authorization header is found, which
            // allows no extra navigation.
            List<string> prefixes = new List<string>();

            if (!string.IsNullOrEmpty(RepositoryURL)) {

                // make sure we end in a '/'
                string repoUri = RepositoryURL;
                if (!repoUri.EndsWith("/")) {
                    repoUri += "/";
                }

                // get the authorization url using the authenticated/identity endpoint
                String authUrl = null;
                try {
                    // A failed probe just leaves authUrl null, and no prefixes are added.
                    authUrl = getAuthUrl(repoUri + AUTHENTICATED_IDENTITY);
                } catch (Exception) {}

                // this is a heuristic to determine if we are dealing with custom JSA or OIDC authentication from a TeamConfigurationService.
                if (!string.IsNullOrEmpty(authUrl) && authUrl.EndsWith(JAZZOP_ENDPOINT)) {

                    // get the server public uri (only if the connection is already established)
                    string serverPublicUri = null;
                    ITeamRepository repository = FindRepository(repoUri);
                    if (repository != null && repository.ServerInfo != null && repository.ServerInfo.PublicUri != null) {
                        serverPublicUri = repository.ServerInfo.PublicUri;
                        if (!serverPublicUri.EndsWith("/")) {
                            serverPublicUri += "/";
                        }
                    }

                    // strip off the /endpoint/jazzop endpoint
                    String jsaLoginUrl = authUrl.Substring(0, authUrl.Length - JAZZOP_ENDPOINT.Length);
 
                    // add our first JSA/OIDC trigger URL
                    prefixes.Add(jsaLoginUrl);

                    // add our official public uri jsa
                    prefixes.Add(repoUri + JSA_SUFFIX);

                    // add our intercept service
                    prefixes.Add(repoUri + OIDC_INTERCEPT_SERVICE);

                    // The public uri is added only when it differs from the connection URL,
                    // avoiding duplicate prefixes.
                    if (serverPublicUri != null && !serverPublicUri.Equals(repoUri)) {
                        // add our official server public uri jsa.
                        prefixes.Add(serverPublicUri + JSA_SUFFIX);

                        // add our intercept service off of the public uri
                        prefixes.Add(serverPublicUri + OIDC_INTERCEPT_SERVICE);
                    }

                    // see if we have a jazzop endpoint also
                    if (jsaLoginUrl.EndsWith(OIDC_SUFFIX)) {
                        // For a login base ".../oidc" this adds ".../jazzop" as a further allowed
                        // prefix.
                        String oidcLoginUrl = jsaLoginUrl.Substring(0, jsaLoginUrl.Length - OIDC_SUFFIX.Length);
                        prefixes.Add(oidcLoginUrl + JAZZOP_SUFFIX);
                    }
                }
            }

            return prefixes;
        }


		private string getAuthUrl(string url) {

            // if we get a HTTP 401 lets try and find an authorization url we can automatically allow. 
            HttpWebRequest testConnection = WebRequest.CreateHttp(url);

            // Set per request so this probe validates certificates the same way as the global
            // callback.
            testConnection.ServerCertificateValidationCallback += 
                (Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
            testConnection.Method = "HEAD";

            // put some upper limits on these network calls in case the server isn't responsive,
            // we don't want to hang the UI in this case.
            testConnection.ReadWriteTimeout = 5000;
            // Both 5-second limits bound the blocking call, so a stalled server ends the probe
            // instead of holding the operation.
            testConnection.Timeout = 5000;

            HttpWebResponse headResponse = null;
            String ret = null;
            try {
                headResponse = (HttpWebResponse)testConnection.GetResponse();
            } catch (WebException ex) {
                if (ex.Response == null) {
                    // Only errors without an HTTP response, such as timeouts or DNS failures,
                    // propagate; HTTP error statuses are examined like success.
                    throw ex;
                }
                // exceptions such as 400, 403, notfound, etc... still return a valid response we can examine
                headResponse = (HttpWebResponse)ex.Response;
            } finally {
                if (headResponse != null) {
                    // get the url for a custom JSA or OIDC login
                    // Bug 561208: assume the header value will always be other than null
                    string tmp = headResponse.GetResponseHeader(JSA_AUTH_URL_HEADER);
                    // An absent header yields null.
                    ret = tmp.Length == 0 ? null : tmp;
                    headResponse.Close();
                    headResponse.Dispose();
                }
            }
			return ret;
		}
        #endregion " Private methods "

        #region WebBrowser interop stuff

        /// <summary>
        /// Sets the cookies with URL/COOKIE_NAME as key and COOKIE_DATA as value.
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/aa384475(v=vs.85).aspx
        /// </summary>
        /// <param name="lpszUrlName">The URL to set the cookie for.</param>
        /// <param name="lbszCookieName">The cookie name of the cookie which needs to be set. </param>
        /// <param name="lpszCookieData">The cookie that is set.</param>
        /// <returns>true does not indicate that the cookie has been accepted by the target, but only that the policy that is applied (or the lack of a policy) is not set to reject the cookie.</returns>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        #endregion
    }
}
