/*
 * Fetches compact-rendering hover previews for artifact links, turns them into RichHoverData and
 * caches the results per link. GetHoverData first posts the link to the repository's
 * compact-rendering service on a blocking OperationRunner. If that reply is empty or asks for
 * authorization, GetHoverString retries with direct HTTP requests, switches to the repository's
 * proxy endpoint when needed, and as a last step opens a login browser dialog on the caller's
 * dispatcher. The cookie map, the OAuth parameter map and the proxy list are all keyed by the
 * token that the auth check returns, so later requests with the same token reuse an earlier login.
 * All of this state belongs to the one instance that GetInstance creates on first use.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.service;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.process.ui.web;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.service.transport.http;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using System.Web;
namespace com.ibm.team.process.ui.richhover
{
    // handles RTC hover data requests to the compact rendering web service endpoint
    internal class RichHoverManager
    {
        /// <summary>
        /// Guards the lazy creation in GetInstance, so concurrent first calls build only one
        /// instance.
        /// </summary>
        private static readonly object createLock = new Object();

        private static RichHoverManager instance;
        /// <summary>
        /// Returns the shared instance and creates it on the first call under createLock; every
        /// later call gets the same object.
        /// </summary>
        public static RichHoverManager GetInstance()
        {
            lock (createLock)
            {
                if (instance == null)
                {
                    instance = new RichHoverManager();
                }
            }
            return instance;
        }

        /// <summary>
        /// Mutable argument handed to the OperationRunner workers and the completion callback.
        /// Workers read linkURL, repoURL, OAuthToken and currentDispatcher, and
        /// WorkerCompletedCompactRendering writes the outcome into response, which GetHoverData
        /// reads after the run.
        /// </summary>
        class HoverResponse
        {
            public String linkURL;
            public String response;
            public string repoURL;
            /// <summary>
            /// Captured on the calling thread so GetHoverString, running as a worker, can show the
            /// login dialog on that thread; only the second, authenticated run in GetHoverData sets
            /// it.
            /// </summary>
            public Dispatcher currentDispatcher;
            /// <summary>
            /// Key returned by AuthRequired; it indexes cookieMap, oauthMap and proxyUriList.
            /// </summary>
            public String OAuthToken;
        }

        private const string CONTENT_TYPE = "application/x-www-form-urlencoded";
        private const string METHOD = "GET";
        /// <summary>
        /// Asks for either hover content type; IsHoverData later looks for one of these same two
        /// strings in the response headers.
        /// </summary>
        private const string ACCEPT_HEADER = "application/x-oslc-compact+xml,application/x-jazz-compact-rendering";
        private const string OAUTH_KEY = "X-jazz-web-oauth-url";
        private const string OSLC_Version_STRING = "oslc-core-version";
        private const string OSLC_Version_Numer = "2.0";
        /// <summary>
        /// Body that MakeRequest returns for an HTTP 401, so callers can tell a login prompt apart
        /// from real content or an 'ERROR: ' message.
        /// </summary>
        private const string RETRY = "--RETRY--";
        /// <summary>
        /// Matched as a substring of the flattened header text that ConvertResponseToString builds
        /// in 'name: value' form, which is why the name and value sit together in one string.
        /// </summary>
        public const string RESPONSE_AUTH_MSG_KEY = "X-com-ibm-team-repository-web-auth-msg: authrequired";
        private const string CONTENT_HEADER_TYPE_OSLC = "application/x-oslc-compact+xml";
        private const string CONTENT_HEADER_TYPE_CR = "application/x-jazz-compact-rendering";

        // cached values for repositories that have been authenticated
        private readonly IDictionary<string, string> cookieMap;
        /// <summary>
        /// Maps an OAuth token to the query fragment appended to proxy URLs. An empty string marks
        /// a token whose parameters still have to be parsed by GetOAuthTokens.
        /// </summary>
        private readonly IDictionary<string, string> oauthMap;
        /// <summary>
        /// Cache of validated hover data keyed by link URL; only non-null results are stored, and
        /// GetHoverData re-checks an entry on read and drops it if it no longer has a preview.
        /// </summary>
        private readonly IDictionary<string, RichHoverData> hoverDataMap;
        /// <summary>
        /// Tokens whose direct request came back with a 401 from the link itself, so later requests
        /// for that token go straight to the repository proxy.
        /// </summary>
        private readonly List<string> proxyUriList;

        /// <summary>
        /// Private, so instances come only from GetInstance.
        /// </summary>
        private RichHoverManager()
        {
            cookieMap = new System.Collections.Generic.Dictionary<string, string>();
            oauthMap = new System.Collections.Generic.Dictionary<string, string>();
            proxyUriList = new List<string>();
            hoverDataMap = new System.Collections.Generic.Dictionary<string, RichHoverData>();
        }

        /// <summary>
        /// Fetches the hover data from the given link
        /// </summary>
        /// <param name="repoURL">The repository URL for this request</param>
        /// <param name="links">The link of the object to fetch</param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public JSONObject GetHoverJson(string repoURL, String[] links, IProgressMonitor monitor)
        {
            // Reserves 100 work units; the finally block calls Done on every path, including
            // exceptions and the null return.
            monitor = ProgressMonitorUtil.BeginWork(monitor, CoreResourcesUtil.RichHoverLoadingStr, 100);
            try
            {
                // build data body
                if (links != null && links.Length > 0)
                {
                    // Builds one form body for all links, e.g. links {a, b} give 'uri=a&uri=b'
                    // with each link UTF-8 URL-encoded, so a single post fetches every rendering.
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < links.Length; i++)
                    {
                        if (i > 0)
                        {
                            sb.Append("&");
                        }
                        sb.Append("uri=" + HttpUtility.UrlEncode(links[i], Encoding.UTF8));
                    }

                    // Prepare the repo object that will be used for posting the request.
                    ITeamRepository repository = FindRepository(repoURL);
                    if (repository != null)
                    {
                        // Sends the body through the repository's REST service proxy instead of
                        // MakeRequest, so no cookie or login handling from this class applies
                        // here.
                        ServiceInterfaceManager factoryService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                        string result = factoryService.GetCompactRenderingInterface<ICompactRenderingContentService>().postCompactRender(sb.ToString());
                        if (!string.IsNullOrEmpty(result))
                        {
                            // The reply is parsed as JSON; if the top-level value is not an
                            // object, the as cast yields null.
                            return JSONObject.ParseAny(new StringReader(result)) as JSONObject;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // this is expected if the user is not logged into iwebui & we are using the Interim Login
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error fetching hover data " + e);
            }
            finally
            {
                // Runs after the return above as well, so the monitor is finished even on success.
                monitor.Done();
            }
            // Null covers no links, a repository that is unmanaged or logged out, an empty reply
            // and any exception.
            return null;
        }

        
        /// <summary>
        /// Returns hover data for one link by trying the cache, then the compact-rendering service,
        /// then the authenticated HTTP path in GetHoverString. Only non-null results are cached, so
        /// a failed lookup is tried again on the next hover.
        /// </summary>
        internal RichHoverData GetHoverData(string repoURL, string linkUrl)
        {
            // Check the cache for previously fetched Hover Data
            RichHoverData hoverData;
            if (hoverDataMap.TryGetValue(linkUrl, out hoverData))
            {
                hoverData = ValidateHoverData(hoverData); // validate shouldn't be necessary, but just to be safe...
                if(hoverData != null)
                { 
                    return hoverData; // we've previously successfully cached it, we're good!
                }
                else
                {
                     hoverDataMap.Remove(linkUrl); // something must have happened, remove invalid cached hoverData result
                }
            }

            // The first attempt needs no dispatcher because it never shows UI.
            HoverResponse hoverResponse = new HoverResponse {linkURL = linkUrl, repoURL = repoURL};
            // Without a logged-in managed repository nothing is fetched or cached.
            ITeamRepository repository = RichHoverManager.FindRepository(repoURL);
            if (repository == null)
            {
                return null;
            }
            // hoverResponse.response is read straight after Run, so this code relies on the
            // blocking run having invoked WorkerCompletedCompactRendering by then.
            OperationRunner<HoverResponse, String> operation = new OperationRunner<HoverResponse, String>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, repository.ConnectionInfo.RepositoryURI)){IsBlocking = true};
            operation.Run(WorkerRunGetCompactRendering, hoverResponse, WorkerCompletedCompactRendering);
            
            // parse response for error message and hover data URL
            string oAuthToken = null;
            string resultString = null;
            // An empty reply or an auth marker sends the request down the login path. Because ||
            // short-circuits, an empty reply skips AuthRequired and leaves oAuthToken null, so no
            // cached cookie or proxy entry can be found for it.
            if (string.IsNullOrEmpty(hoverResponse.response) || AuthRequired(hoverResponse.response, linkUrl, out oAuthToken))
            {
                // authorization required, so invoke interim login dialog
                hoverResponse = new HoverResponse{linkURL = linkUrl, repoURL = repoURL, currentDispatcher = Dispatcher.CurrentDispatcher, OAuthToken = oAuthToken};
                operation = new OperationRunner<HoverResponse, String>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, repository.ConnectionInfo.RepositoryURI)){IsBlocking = true};
                // GetHoverString's result goes through the same completion callback, which leaves
                // response null on error, cancel or an empty result.
                operation.Run(GetHoverString, hoverResponse, WorkerCompletedCompactRendering);
                // The direct HTTP reply is read with ParseResponseXML, unlike the service reply
                // below, which is parsed as JSON.
                hoverData = ParseResponseXML(hoverResponse.response);
            }
            else if(!string.IsNullOrEmpty(hoverResponse.response))
            {
                // hover data response was returned, parse results
                resultString = hoverResponse.response;
                // The service reply is JSON; ParseResponse returns null if it has no small or
                // large preview.
                hoverData = ParseResponse(resultString, linkUrl);
            }

            // Cache the new hoverData results if not null
            if(hoverData != null)
            {
                hoverDataMap[linkUrl] = hoverData; // adds new mapping or replaces existing
            }

            // Null when the repository is unavailable, login was declined or failed, or the reply
            // held no preview.
            return hoverData;
        }

        // get RTC response through service proxy, web client, or interim login web browser
        private string GetHoverString(HoverResponse argument, IProgressMonitor monitor)
        {
            // Worker for the authenticated attempt. Returns the raw hover body, or null when no
            // request succeeds, the user does not log in, or the reply is not a hover content
            // type.
            monitor = ProgressMonitorUtil.BeginWork(monitor, CoreResourcesUtil.RichHoverLoadingStr, 100);
            try
            {
                String responseUri;
                String responseHeader = null;
                String oAuthURL;
                System.Net.WebExceptionStatus requestStatus;
                // determine which linkURL to use
                bool useProxyUri = ShouldUseProxyUri(argument.OAuthToken);
                ITeamRepository repository = FindRepository(argument.repoURL);
                String requestResp = null;
                String cookie = null;
                // if cookie and oAuthToken then make request with webclient
                if (!string.IsNullOrEmpty(argument.OAuthToken) && cookieMap.ContainsKey(argument.OAuthToken))
                {
                    // A cookie from an earlier login for this token is tried first, so a returning
                    // user is not prompted again.
                    cookie = cookieMap[argument.OAuthToken];
                }
                if (!string.IsNullOrEmpty(cookie))
                {
                    if (useProxyUri)
                    {
                        string oAuthParams;
                        // With a cookie but no oauthMap entry no request is made; requestResp
                        // stays null, IsHoverData fails on the null header and the RETRY check
                        // below returns null.
                        if (oauthMap.TryGetValue(argument.OAuthToken, out oAuthParams))
                        {
                            // The proxy URL is the repository URL R plus '/proxy?uri=', the
                            // encoded link and the stored OAuth fragment F, i.e.
                            // R/proxy?uri=<link>F.
                            requestResp = MakeRequest(repository, GetProxyURL(argument.repoURL, HttpUtility.UrlEncode(argument.linkURL, Encoding.UTF8) + oAuthParams), out responseHeader, out responseUri, out requestStatus, out oAuthURL, cookie);
                        }
                    }
                    else
                    {
                        requestResp = MakeRequest(repository, argument.linkURL, out responseHeader, out responseUri, out requestStatus, out oAuthURL, cookie);
                    }
                    // if response is hover data or somehow a new error then return, otherwise retry
                    if (IsHoverData(responseHeader))
                    {
                        return requestResp;
                    }
                    // Only a 401 (RETRY) falls through to a fresh login; any other non-hover
                    // answer, including an 'ERROR: ' string, ends with null.
                    if (!RETRY.Equals(requestResp))
                    {
                        return null;
                    }
                }
                // make proxyLinkUrl or linkURL request first time
                string proxyLinkUrl = null;
                if (!useProxyUri)
                {
                    // Without a cookie, MakeRequest sends the repository's login only when the
                    // link is on the repository's own scheme, host and port, and empty credentials
                    // otherwise.
                    requestResp = MakeRequest(repository, argument.linkURL, out responseHeader, out responseUri, out requestStatus, out oAuthURL, null);
                    // A login step is considered only when the server was reached, a body and a
                    // final URI came back, and the body is RETRY or the headers carry the
                    // auth-required marker.
                    if (!(string.IsNullOrEmpty(requestResp) || string.IsNullOrEmpty(responseUri)) && (RETRY.Equals(requestResp) || responseHeader.Contains(RESPONSE_AUTH_MSG_KEY)) && requestStatus == System.Net.WebExceptionStatus.Success)
                    {
                        if (!string.IsNullOrEmpty(oAuthURL))
                        {
                            // A server-supplied OAuth URL header takes priority as the page the
                            // login dialog opens.
                            responseUri = oAuthURL;
                        }
                        else if (string.Equals(argument.linkURL, responseUri))
                        {
                            // When the 401 came from the link itself, with no redirect and no
                            // OAuth URL, the request is repeated through the repository proxy and
                            // the token is recorded so later hovers use the proxy directly.
                            proxyLinkUrl = GetProxyURL(argument.repoURL, HttpUtility.UrlEncode(argument.linkURL, Encoding.UTF8));
                            requestResp = MakeRequest(repository, proxyLinkUrl, out responseHeader, out responseUri, out requestStatus, out oAuthURL, null);
                            AddToProxyUriList(argument.OAuthToken);
                            useProxyUri = true;
                        }
                    }
                }
                else
                {
                    // This token already needed the proxy once, so the direct link is not tried.
                    proxyLinkUrl = GetProxyURL(argument.repoURL, HttpUtility.UrlEncode(argument.linkURL, Encoding.UTF8));
                    requestResp = MakeRequest(repository, proxyLinkUrl, out responseHeader, out responseUri, out requestStatus, out oAuthURL, null);
                }
                // get oauth popup response
                if (requestStatus == System.Net.WebExceptionStatus.Success && !string.IsNullOrEmpty(requestResp) && IsHoverData(responseHeader))
                {
                    // No login is needed when the unauthenticated request already returned hover
                    // content.
                    return requestResp;
                }
                // response may be oauth popup, but host url is same (this was form WebClient, no redirect url) use proxyUri so we should be able to get redirect url
                if (string.IsNullOrEmpty(responseUri))
                {
                    // Without a URI there is no page to show in the login dialog.
                    return null;
                }
                // If no cookie or cookie request failed, invoke Interim Login Dialog
                cookie = null;
                // Dispatcher.Invoke blocks this worker until the dialog returns on the
                // dispatcher's thread, so cookie is set before it is tested below.
                argument.currentDispatcher.Invoke(DispatcherPriority.Input, new ThreadStart(()=>{
                    cookie = showPickerInUIThread(responseUri);
                }));
                if (string.IsNullOrEmpty(cookie))
                {
                    return null;
                }
                // The cookie is stored under the token, and oauthMap gets an empty placeholder so
                // that GetOAuthTokens parses fresh parameters from responseUri.
                cookieMap[argument.OAuthToken] = cookie;
                oauthMap[argument.OAuthToken] = string.Empty;
                // get oauth tokens
                if (useProxyUri)
                {
                    // Proxy requests need the OAuth parameters parsed out of the login URI; plain
                    // links only need the cookie.
                    string oAuthParams = GetOAuthTokens(argument.OAuthToken, responseUri, cookie);
                    requestResp = MakeRequest(repository, GetProxyURL(argument.repoURL, HttpUtility.UrlEncode(argument.linkURL, Encoding.UTF8) + oAuthParams), out responseHeader, out responseUri, out requestStatus, out oAuthURL, cookie);
                }
                else
                {
                    requestResp = MakeRequest(repository, argument.linkURL, out responseHeader, out responseUri, out requestStatus, out oAuthURL, cookie);
                }
                // discard the response unless it is cr or oslc hover data
                if (!IsHoverData(responseHeader))
                {
                    // Login pages or error text reached after login are not passed on as hover
                    // data.
                    requestResp = null;
                }
                return requestResp;
            }
            finally
            {
                // Finishes the monitor on every return path of the worker.
                monitor.Done();
            }
        }

        // store url that have been successfully authenticated via proxy
        private void AddToProxyUriList(String oAuthToken)
        {
            // Null or empty tokens are ignored and duplicates skipped, so the list holds each
            // token at most once.
            if (!string.IsNullOrEmpty(oAuthToken) && !proxyUriList.Contains(oAuthToken))
            {
                proxyUriList.Add(oAuthToken);
            }
        }

        // check if this host/cookie pair has been authenticated via proxy link previously
        private bool ShouldUseProxyUri(string oAuthToken)
        {
            // False for a null or empty token, so calls without a token always start with the
            // direct link.
            return !string.IsNullOrEmpty(oAuthToken) && proxyUriList.Contains(oAuthToken);
        }

        // check content header of response for hover data content types
        private static bool IsHoverData(string hoverString)
        {
            // Takes the flattened header text, not a body, so either content type anywhere in the
            // headers counts; e.g. a 'Content-Type: application/x-oslc-compact+xml; charset=UTF-8'
            // line passes.
            return !string.IsNullOrEmpty(hoverString) && (hoverString.Contains(CONTENT_HEADER_TYPE_OSLC) || hoverString.Contains(CONTENT_HEADER_TYPE_CR));
        }

        // Create hover data from CRHelper JSON, called by tooltip hover clients
        public static RichHoverData CreateHoverData(string hoverJson, string linkUrl)
        {
            // For hover JSON obtained elsewhere. An auth marker gives a placeholder with
            // RequiresAuthentication set and no preview check; an empty string gives null.
            RichHoverData hoverData = null;
            if (!string.IsNullOrEmpty(hoverJson))
            {
                string oAuthToken;
                if (AuthRequired(hoverJson, linkUrl, out oAuthToken))
                {
                    hoverData = new RichHoverData {RequiresAuthentication = true};
                }
                else
                {
                    hoverData = ParseResponse(hoverJson, linkUrl);
                }
            }
            return hoverData;
        }

        /// <summary>
        /// JSONObject form used by RichHoverUtil.GetHoverData; same rules as the string overload,
        /// without the parse step.
        /// </summary>
        internal RichHoverData CreateHoverData(JSONObject hoverJson, string linkUrl)
        {
            RichHoverData hoverData = null;
            if (hoverJson != null)
            {
                string oAuthToken;
                if (AuthRequired(hoverJson, linkUrl, out oAuthToken))
                {
                    hoverData = new RichHoverData { RequiresAuthentication = true };
                }
                else
                {
                    hoverData = ParseResponse(hoverJson, linkUrl);
                }
            }
            return hoverData;
        }
        //Gets the Compact Rendering string for the given link
        private static String WorkerRunGetCompactRendering(HoverResponse argument, IProgressMonitor monitor)
        {
            // Worker for the first attempt; the repository is looked up again on the worker
            // thread, and a logged-out repository yields null.
            monitor = ProgressMonitorUtil.BeginWork(monitor, CoreResourcesUtil.RichHoverLoadingStr, 100);
            try
            {
                ITeamRepository repo = RichHoverManager.FindRepository(argument.repoURL);
                if (repo != null)
                {
                    return GetCompactRenderingData(repo, argument.linkURL);
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Posts the single-link body 'uri=&lt;encoded link&gt;', the one-link case of the body
        /// GetHoverJson builds.
        /// </summary>
        private static String GetCompactRenderingData(ITeamRepository repo, String linkUrl)
        {

            ServiceInterfaceManager factoryService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
            ICompactRenderingContentService iCompactRenderingService = factoryService.GetCompactRenderingInterface<ICompactRenderingContentService>();
            String hoverData = iCompactRenderingService.postCompactRender(string.Format("uri={0}", HttpUtility.UrlEncode(linkUrl, Encoding.UTF8)));

            return hoverData;
        }


        /// <summary>
        /// Clears response first, so a failed or canceled run or an empty result leaves it null.
        /// GetHoverData takes null after the first run as a reason to try the login path, and after
        /// the second as no data.
        /// </summary>
        private static void WorkerCompletedCompactRendering(HoverResponse argument, String result, bool iscanceled, Exception exception)
        {
            argument.response = null;
            // operation failed, or was canceled
            if ((exception != null) | iscanceled)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Problem fetching compact rendering data" + exception);
                return;
            }
            if (!string.IsNullOrEmpty(result))
            {
                argument.response = result; 
            }
        }

        // check for presence of token that indicates user needs authorization for this web request
        private static bool AuthRequired(string response, string linkURL, out string token)
        {
            // Delegates to ResourcePreviewParser; token receives the key that the cookie, OAuth
            // and proxy caches use.
            return ResourcePreviewParser.AuthRequired(response, linkURL, out token);
        }

        // check for presence of token that indicates user needs authorization for this web request
        private static bool AuthRequired(JSONObject response, String linkURL, out string token)
        {
            return ResourcePreviewParser.AuthRequired(response, linkURL, out token);
        }

        /// <summary>
        /// Applies the same preview check to the XML reply as the JSON path does.
        /// </summary>
        private RichHoverData ParseResponseXML(String response)
        {
            return ValidateHoverData(ResourcePreviewParser.ParseResponseXML(response));
        }

        /// <summary>
        /// Parses the string as JSON; a non-object value reaches the JSONObject overload as null.
        /// </summary>
        private static RichHoverData ParseResponse(String response, String linkUrl)
        {
            RichHoverData hoverData = null;
            if (!string.IsNullOrEmpty(response))
            {
                hoverData = ParseResponse(JSONObject.ParseAny(new StringReader(response)) as JSONObject, linkUrl);
            }
            return hoverData;
        }

        private static RichHoverData ParseResponse(JSONObject hoverJson, string linkUrl)
        {
            // Parser exceptions are traced and turned into null, so a malformed reply is never
            // cached.
            try
            {
                RichHoverData hoverData = ResourcePreviewParser.ParseCompactRenderingJson(hoverJson, linkUrl);
                return ValidateHoverData(hoverData);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error parsing hover JSON " + e);
            }
            return null;
        }

        // returns hoverData if parseable and at least one preview aspect is non-empty.  Otherwise returns null.
        private static RichHoverData ValidateHoverData(RichHoverData hoverData)
        {
            // E.g. empty SmallPreview with a set LargePreview keeps the data; both empty drops it.
            if (hoverData == null || (string.IsNullOrEmpty(hoverData.SmallPreview) && string.IsNullOrEmpty(hoverData.LargePreview)))
            {
                hoverData = null;
            }
            return hoverData;
        }

        /// <summary>
        /// Returns the managed repository that owns the URL only when it is logged in, so every
        /// fetch path stops early for a logged-out repository.
        /// </summary>
        private static ITeamRepository FindRepository(string url)
        {
            ITeamRepository repo;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repo) && repo != null && repo.State == TeamRepositoryState.LOGGED_IN)
            {
                return repo;
            }
            return null;
        }

        // append the proxy path to repoUrl without doubling a trailing '/'
        private static String GetProxyURL(String repoUrl, String proxyUlr)
        {
            // E.g. R/ and R both give R/proxy?uri=...
            if (repoUrl.EndsWith("/"))
            {
                return String.Format("{0}proxy?uri={1}", repoUrl, proxyUlr);
            }
            else
            {
                return String.Format("{0}/proxy?uri={1}", repoUrl, proxyUlr);
            }
        }

        
        /*
         * Notes this returns following results
         * 1. sucessful html get: reposne header not empty, oAuthUrl empty, status desribes status, and response content not empty
         * 2. web exc: response header not empty, oAuthUrl maybe empty, 'RETRY' if content empty
         * 2. unknown exc: response header has error, oAuthUrl will be empty 
         */
        private static string MakeRequest(ITeamRepository repository, String linkURI, out String header, out String reponseUri, out System.Net.WebExceptionStatus status, out String oAuthURL, String cookie)
        {
            // Every out value starts as a failure (ConnectFailure, empty strings), so all are set
            // even when creating the request throws.
            status = WebExceptionStatus.ConnectFailure;
            String str = string.Empty;
            header = string.Empty;
            reponseUri = string.Empty;
            oAuthURL = string.Empty;

            try
            {
                System.Net.HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(linkURI);
                // Announces OSLC core 2.0, matching the OSLC compact type named in ACCEPT_HEADER.
                httpWebRequest.Headers[OSLC_Version_STRING] = OSLC_Version_Numer;
                // Limits automatic redirects to four; ResponseUri later shows where the last one
                // ended.
                httpWebRequest.MaximumAutomaticRedirections = 4;
                httpWebRequest.MaximumResponseHeadersLength = 4;
                httpWebRequest.Method = METHOD;
                // -1 means no timeout, so the worker waits for the server for as long as it takes.
                httpWebRequest.Timeout = -1;
                httpWebRequest.Accept = ACCEPT_HEADER;
                httpWebRequest.ContentType = CONTENT_TYPE;
                httpWebRequest.PreAuthenticate = true;
                httpWebRequest.Headers["X-Requested-With"] = "XMLHttpRequest";
                WebRequestInvocationProxy.SetClientVersionHeaderValue(httpWebRequest);
                httpWebRequest.UserAgent = "RTC_VS_Client spnego-enabled";

                // set cookie, credential or other request settings
                if (!string.IsNullOrEmpty(cookie))
                {
                    // A stored login cookie replaces credentials, and its JSESSIONID value is
                    // echoed in the CSRF-prevention header.
                    httpWebRequest.Headers["Cookie"] = cookie;
                    string jSessionId = GetJessionId(cookie);
                    if (!string.IsNullOrEmpty(jSessionId))
                    {
                        httpWebRequest.Headers["X-Jazz-CSRF-Prevent"] = jSessionId;
                    }
                }
                else if (repository != null && IsRepositoryUri(repository, linkURI))
                {
                    // if repo is logged in and the link is on the repo's server, use its credentials
                    httpWebRequest.Credentials = new NetworkCredential(repository.ConnectionInfo.LoginDisplayName, repository.ConnectionInfo.Password);
                    var NegotiateHeader = new WebHeaderCollection();
                    NegotiateHeader.Add(HttpRequestHeader.Authorization, "Basic");
                    httpWebRequest.Headers.Add(NegotiateHeader);
                    RepositoryHttpSession session = RepositoryRestServiceProxy.DefaultInstance.GetCurrentSessionForRepository(repository);
                    httpWebRequest.CookieContainer = session.CC;
                }
                else
                {
                    // Links off the repository host get empty credentials and a new cookie
                    // container, so the repository login and session are sent only to its own
                    // scheme, host and port.
                    httpWebRequest.Credentials = new NetworkCredential();
                    var NegotiateHeader = new WebHeaderCollection();
                    NegotiateHeader.Add(HttpRequestHeader.Authorization, "Basic");
                    httpWebRequest.Headers.Add(NegotiateHeader);
                    httpWebRequest.CookieContainer = new CookieContainer();
                }

                // ServicePointManager is process-wide, so the callback is added just for this call
                // and removed in finally on every path.
                ServicePointManager.ServerCertificateValidationCallback += customXertificateValidation;
                RepositoryUtils.SetSecurityProtocol();
                HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                if (httpWebResponse != null)
                {
                    status = WebExceptionStatus.Success;
                    // The final address after any redirects; GetHoverString compares it with the
                    // original link and uses it as the login page.
                    reponseUri = httpWebResponse.ResponseUri.ToString();
                    // Flattens the headers for IsHoverData and the auth-marker check, and picks up
                    // the OAuth URL header if present.
                    header = ConvertResponseToString(httpWebResponse, out oAuthURL);

                    Stream stream = httpWebResponse.GetResponseStream();
                    if (stream != null)
                    {
                        StreamReader streamReader = new StreamReader(stream);
                        str = streamReader.ReadToEnd();
                        streamReader.Close();
                    }
                    httpWebResponse.Close();
                }
                return str;
            }
            catch (WebException e)
            {
                if (e.Response != null)
                    e.Response.Close();
                if (e.Response is HttpWebResponse)
                {
                    // A 401 counts as a reachable server: status Success, headers and final URI
                    // kept, body RETRY, so the caller can start the login flow.
                    if ((e.Response as HttpWebResponse).StatusCode == HttpStatusCode.Unauthorized)
                    {
                        status = WebExceptionStatus.Success;
                        header = ConvertResponseToString(e.Response, out oAuthURL);
                        str = RETRY;
                        reponseUri = e.Response.ResponseUri.ToString();
                        return str;
                    }
                }
                // Any other web error reports ConnectFailure with an 'ERROR: ' body and leaves the
                // header empty, so IsHoverData rejects it.
                status = WebExceptionStatus.ConnectFailure;
                str = str + "ERROR: " + e.Message;
                return str;
            }
            catch (Exception e)
            {
                status = WebExceptionStatus.ConnectFailure;
                // Non-web exceptions, such as a malformed URI from WebRequest.Create, are reported
                // the same way.
                str = str + "ERROR: " + e.Message;
                return str;
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback -= customXertificateValidation;
            }
        }

        // true if the link has the same scheme, host and port as the repository
        private static bool IsRepositoryUri(ITeamRepository repository, string linkURI)
        {
            Uri repoUri;
            Uri target;
            // E.g. the same host over https on port 443 and over http on port 80 do not match;
            // host case is ignored.
            return Uri.TryCreate(repository.ConnectionInfo.RepositoryURI, UriKind.Absolute, out repoUri)
                && Uri.TryCreate(linkURI, UriKind.Absolute, out target)
                && Uri.Compare(repoUri, target, UriComponents.SchemeAndServer, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Finds the first JSESSIONID item in a semicolon-separated cookie string, trimming spaces,
        /// e.g. 'a=1; JSESSIONID=xyz' gives 'xyz'; null when absent or the cookie is empty.
        /// </summary>
        static private string GetJessionId(string cookie)
        {
            if (!string.IsNullOrEmpty(cookie))
            {
                string[] cookieItems = cookie.Split(';');
                if (cookieItems != null)
                {
                    foreach (string item in cookieItems)
                    {
                        if (!string.IsNullOrEmpty(item) && item.Trim().StartsWith("JSESSIONID="))
                        {
                            return item.Trim().Substring("JSESSIONID=".Length);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Accepts a certificate only when no SSL policy error was reported.
        /// </summary>
        static private bool customXertificateValidation(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            return error == SslPolicyErrors.None;
        }

        /// <summary>
        /// Called through Dispatcher.Invoke, so the dialog is created on the dispatcher's thread;
        /// returns the cookie the dialog reports once show returns.
        /// </summary>
        private static String showPickerInUIThread(String oauthUri)
        {
            WebBrowserDialog dialog = new WebBrowserDialog();
            dialog.show(oauthUri);
            return dialog.ResultCookie;
        }

        /// <summary>
        /// Returns the OAuth query fragment for a token and reuses a non-empty cached one;
        /// otherwise it parses the fragment from the URL-decoded login URI and caches it with the
        /// cookie.
        /// </summary>
        private String GetOAuthTokens(String authorityURI, String responseUri, String cookie)
        {
            String oAuthParams;
            if (!oauthMap.TryGetValue(authorityURI, out oAuthParams) || string.IsNullOrEmpty(oAuthParams))
            {
                oauthMap.Remove(authorityURI);
                responseUri = HttpUtility.UrlDecode(responseUri, Encoding.UTF8);
                // Splitting on '&' then '=' means the first parameter stays glued to the path:
                // 'x?a=1&oauth_token=t' yields names 'x?a' and 'oauth_token', so the result is
                // '&oauth_token=t&oauth_provider=undefined'.
                String[] tokens = responseUri.Split('&');

                IDictionary<string, string> nameValueMap = new System.Collections.Generic.Dictionary<string, string>();

                foreach (var token in tokens)
                {
                    String[] nameValue = token.Split('=');
                    nameValueMap.Add(nameValue[0], nameValue[1]);
                }

                StringBuilder sb = new StringBuilder();
                if (nameValueMap.ContainsKey("oauth_token"))
                {
                    sb.Append(String.Format("&{0}={1}", "oauth_token", nameValueMap["oauth_token"]));
                }
                if (nameValueMap.ContainsKey("request_token_secret"))
                {
                    sb.Append(String.Format("&{0}={1}", "request_token_secret", nameValueMap["request_token_secret"]));
                }
                if (nameValueMap.ContainsKey("oauth_provider"))
                {
                    sb.Append(String.Format("&{0}={1}", "oauth_provider", nameValueMap["oauth_provider"]));
                }
                else
                {
                    // The provider entry is always appended, so the fragment is never empty.
                    sb.Append(String.Format("&{0}={1}", "oauth_provider", "undefined"));
                }

                oAuthParams = sb.ToString();

                if (!string.IsNullOrEmpty(cookie) && !string.IsNullOrEmpty(oAuthParams))
                {
                    // Storing both under the token lets the cookie-first branch of GetHoverString
                    // reuse them without another login.
                    cookieMap[authorityURI] = cookie;
                    oauthMap[authorityURI] = oAuthParams;
                }
            }
            return oAuthParams;
        }
        
        // conver web response object to a string
        private static String ConvertResponseToString(WebResponse response, out string oAuthURL)
        {
            // Writes each header as a 'name: value \r\n' line and ends with a blank line; the
            // OAUTH_KEY value is returned separately, matched by exact, case-sensitive name.
            String headerString = string.Empty;
            oAuthURL = string.Empty;

            foreach (string headerName in response.Headers.Keys)
            {
                if (OAUTH_KEY.Equals(headerName))
                {
                    oAuthURL = response.Headers[headerName];
                }
                headerString += string.Format("{0}: {1} \r\n", headerName, response.Headers[headerName]);
            }
            headerString += "\r\n";
            return headerString;
        }
    }
}
