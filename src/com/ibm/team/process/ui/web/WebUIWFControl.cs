/*
 * User control that wraps an ExtendedWebBrowser, preloads repository session cookies before each
 * navigation and routes link clicks to the rest of the application. SetBroswerUrl installs a
 * certificate callback, copies session cookies into the WinINet store, navigates to about:blank
 * and then to the path-encoded URL. After each completed document, PostDocumentCompleted binds a
 * Click handler to the document and, once for the control, a NewWindow handler. A navigation error
 * swaps the DocumentCompleted handler so the page is retried at most once per SetBroswerUrl call.
 */
namespace com.ibm.team.process.ui.web
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using com.ibm.team.process.ui.authentication;
    using com.ibm.team.process.ui.events;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.process.ui.resources;
    using com.ibm.team.process.ui.utils;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.repository.client;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.common.exception;
    using System.Runtime.Serialization.Json;

    using System.Runtime.InteropServices;
    using System.Net;
    using com.ibm.team.foundation.core.tracing;

    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;
    using System.Web;
    using mshtml;

    /// <summary>
    /// The windows forms control that displays the WPF
    /// </summary>
    public class WebUIWFControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Unencoded URL from the last SetBroswerUrl call, reused when the error path retries.
        /// </summary>
        private string localUrl;
        /// <summary>
        /// Reset to false by each SetBroswerUrl call and set true on the retry, which limits the
        /// retries to one.
        /// </summary>
        private bool navigationReattempt;
        private System.ComponentModel.IContainer components = null;
        private ExtendedWebBrowser webBrowser1;

        public WebUIWFControl()
        {
            // Must run first, because WebBrowser returns webBrowser1, which is null until
            // InitializeComponent creates it.
            this.InitializeComponent();

            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }

            // Registering the browser in components makes Dispose dispose it too.
            components.Add(WebBrowser);
            ClickEventAdded = false;
            this.Controls.Add(WebBrowser);
            // ScriptErrorsSuppressed also serves as the state flag for error handling: true means
            // normal mode, in which the next navigation error is handled.
            WebBrowser.ScriptErrorsSuppressed = true;
            WebBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(WebBrowser_DocumentCompleted);
            WebBrowser.NavigateError += new WebBrowserNavigateErrorEventHandler(WebBrowser_NavigateError);
        }


        public string GetLocalUrl()
        {
            return this.localUrl;
        }

        void WebBrowser_NavigateError(object sender, WebBrowserNavigateErrorEventArgs e)
        {
            // Only the first error in normal mode swaps handlers; later errors while suppression
            // is off do nothing, so the error handler is never hooked twice.
            if (WebBrowser.ScriptErrorsSuppressed)
            {
                this.WebBrowser.DocumentCompleted -= WebBrowser_DocumentCompleted;
                this.WebBrowser.ScriptErrorsSuppressed = false;
                WebBrowser.Stop();
                this.WebBrowser.DocumentCompleted += WebBrowser_DocumentCompleted_Error;
            }
        }

        private void WebBrowser_DocumentCompleted_Error(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Unhooks itself and restores the normal handler, so the retried page completes
            // through the normal path, which turns suppression back on.
            this.WebBrowser.DocumentCompleted -= WebBrowser_DocumentCompleted_Error;
            this.WebBrowser.DocumentCompleted += WebBrowser_DocumentCompleted;
            // Example: first failure, then retry with the flag set; if the retry also fails, this
            // branch is skipped and no third navigation starts.
            if (!navigationReattempt)
            {
                navigationReattempt = true;
                WebBrowser.Navigate(HttpUtility.UrlPathEncode(this.localUrl));
            }
            PostDocumentCompleted();
        }

        void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Turning suppression back on re-arms the error handling for the next navigation.
            WebBrowser.ScriptErrorsSuppressed = true;
            PostDocumentCompleted();
        }

        void PostDocumentCompleted()
        {
            HtmlDocument doc = WebBrowser.Document;
            // ClickEventAdded ensures the NewWindow handler is attached at most once for the life
            // of this control. The Click handler is bound once to each loaded document.
            if (doc != null)
            {
                if (!ClickEventAdded)
                {
                    ClickEventAdded = true;
                    this.webBrowser1.NewWindow += WebBrowser1_NewWindow;
                }
                // Removing before adding keeps one doc_Click subscription even when this runs more
                // than once for the same document.
                doc.Click -= new HtmlElementEventHandler(doc_Click);
                doc.Click += new HtmlElementEventHandler(doc_Click);
            }
        }

        void WebBrowser1_NewWindow(object sender, CancelEventArgs e)
        {
            // The browser's status text is taken as the link being opened.
            string userSelectedLink = webBrowser1.StatusText;
            if (!string.IsNullOrEmpty(userSelectedLink))
            {
                try
                {
                    // Text that is not an absolute URI throws here and lands in the catch, so the
                    // new window is not cancelled and opens as usual.
                    Uri u = new Uri(userSelectedLink);
                    // Each handler is tried in order: mediator, then open-URL listeners, then the
                    // provider opens the URL. In all three cases the browser's own new window is
                    // cancelled.
                    if (!WebBrowserEventMediator.DefaultInstance.RaiseToolWinFormClickedEvent(sender, GetRepoURL(userSelectedLink), userSelectedLink))
                    {
                        if (!OpenUrlListenerRegistry.DefaultInstance.NotifyListeners(null, userSelectedLink))
                        {
                            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(userSelectedLink);
                        }
                    }
                    e.Cancel = true;
                }
                catch
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "Status text not an uri we can process, ignoring the interception");
                }
            }
        }

        void doc_Click(object sender, HtmlElementEventArgs e)
        {
            HtmlDocument doc = sender as HtmlDocument;
            // The repository is looked up from the current page's URL, not from the clicked link.
            string repoUrl = doc.Url.OriginalString;
            HtmlElement element = doc.ActiveElement;
            if (element != null)
            {
                HTMLAnchorElement anchor = element.DomElement as HTMLAnchorElement;
                if (anchor != null && !string.IsNullOrEmpty(anchor.href))
                {
                    if (!string.IsNullOrEmpty(repoUrl))
                    {
                        // Only anchors with an href are passed on; when the mediator handles the
                        // click, ReturnValue false cancels the browser's own navigation.
                        if (WebBrowserEventMediator.DefaultInstance.RaiseToolWinFormClickedEvent(element, GetRepoURL(repoUrl), anchor.href))
                        {
                            e.ReturnValue = false;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Returns null when the URL belongs to no managed repository, and the mediator then
        /// receives null.
        /// </summary>
        static string GetRepoURL(string url)
        {
            ITeamRepository repo = null;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repo))
            {
                return repo.ConnectionInfo.RepositoryURI;
            }
            return null;
        }


        /// <summary>
        /// Writes into the WinINet cookie store that the hosted browser uses, so cookies set here
        /// go with its requests.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        private bool ClickEventAdded
        {
            get; set;
        }

        public ExtendedWebBrowser WebBrowser
        {
            get
            {
                return this.webBrowser1;
            }
        }

        /// <summary>
        /// Prefers the document's URL, falls back to the browser's URL when no document is loaded,
        /// and is null once the browser is gone.
        /// </summary>
        public Uri CurrentUri
        {
            get
            {
                if (WebBrowser != null && !WebBrowser.IsDisposed)
                {
                    if (WebBrowser.Document != null)
                    {
                        return WebBrowser.Document.Url;
                    }
                    else
                    {
                        return WebBrowser.Url;
                    }
                }

                return null;
            }
        }


        /// <summary>
        /// Calls made after the browser is disposed are ignored instead of throwing.
        /// </summary>
        public void SetWebUrl(string uri)
        {
            if (WebBrowser != null && !WebBrowser.IsDisposed)
            {
                SetBroswerUrl(uri);
            }
        }

        public void SetBroswerUrl(string uri)
        {
            try
            {
                // Accepts only certificates with no SSL policy errors; the setting is process-wide
                // for connections made through ServicePointManager.
                ServicePointManager.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
                RepositoryUtils.SetSecurityProtocol();
                SetSessionCookies(uri.ToString());
                navigationReattempt = false;
                WebBrowser.Navigate("about:blank");
                this.localUrl = uri;
                WebBrowser.Navigate(HttpUtility.UrlPathEncode(this.localUrl));
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.Message);
                // The original message only goes to the trace at Warning; callers see a generic
                // resource message without the inner exception.
                throw new Exception(WebUtilsResources.WebUI_SourceError);
            }
        }

        private static bool ServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }


        /// <summary>
        /// Only AuthenticationRequiredException leads to a second attempt, after a silent
        /// re-authentication when possible and an interactive login otherwise. If that second
        /// attempt throws, the exception goes to the caller.
        /// </summary>
        CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
        {
            try
            {
                return WebUIUtils.GetRepositorySessionCookies(repository);
            }
            catch (AuthenticationRequiredException)
            {
            }
            if (repository.CanReauthenticate())
            {
                repository.ReAuthenticate();
            }
            else
            {
                CommonLoginUtils.Login(null, repository);
            }

            return WebUIUtils.GetRepositorySessionCookies(repository);
        }


        static ITeamRepository FindRepository(string url)
        {
            ITeamRepository repo = null;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repo))
            {
                return repo;
            }
            return null;
        }

        public static ITeamRepository GetRepository(string artifactUri)
        {
            ITeamRepository[] connectedRepos = TeamPlatform.GetTeamRepositoryClient().GetConnectedTeamRepositories();

            if (!string.IsNullOrEmpty(artifactUri))
            {
                foreach (var repo in connectedRepos)
                {
                    var repositoryUri = new Uri(repo.ConnectionInfo.RepositoryURI);
                    var matchPrefix = repo.ConnectionInfo.RepositoryURI.Split(new string[] { repositoryUri.AbsolutePath }, StringSplitOptions.RemoveEmptyEntries);
                    if (artifactUri.StartsWith(matchPrefix[0]))
                    {
                        return repo;
                    }
                }
            }

            return null;
        }

        private void SetSessionCookies(string url)
        {
            try
            {
                // Set Cookies into browser before navigation
                // Retrieve specific repository when a URL sent. other go to default repositories.

                ITeamRepository repository = FindRepository(url);
                string repositoryUrl = string.Empty;
                if (repository == null)
                {
                    repository = GetRepository(url);
                    if (repository == null)
                    {
                        // With no matching repository, no cookies are set and navigation proceeds
                        // without them.
                        return;
                    }
                    var u = new Uri(repository.ConnectionInfo.RepositoryURI);
                    repositoryUrl = u.AbsoluteUri.TrimEnd('/');
                }
                else
                {
                    repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                }

                CookieCollection sessionCookies = GetRepositorySessionCookies(repository);

                if (sessionCookies != null)
                {
                    foreach (Cookie cookie in sessionCookies)
                    {
                        // Expired cookies are skipped; the others are set under the repository URL
                        // with only their name and value.
                        if (!cookie.Expired)
                        {
                            InternetSetCookie(repositoryUrl, cookie.Name, cookie.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged rather than thrown, so navigation still goes ahead without
                // cookies; Error messages pass the trace gate at any switch level.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Exception during evaluating and setting session cookies");
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// Disposing components disposes the browser, which is what WebUIToolWindow.IsDisposed
        /// reports.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the browser docked to fill the control; nothing else may use WebBrowser before
        /// this runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser1 = new ExtendedWebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = DockStyle.Fill;
            this.webBrowser1.Location = new Point(0, 0);
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new Size(150, 150);
            this.webBrowser1.TabIndex = 0;
            // 
            // WebUIWFControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser1);
            this.Name = "WebUIWFControl";
            this.ResumeLayout(false);
        }
    }
}
