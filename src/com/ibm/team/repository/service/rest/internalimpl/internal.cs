/*
 * Turns calls on service interfaces into REST requests through remoting proxies. Each proxy class
 * has a static factory that builds the proxy for interface T and returns its transparent proxy;
 * the class's EvaluateUriAndParameters turns each intercepted method message into a request URI
 * and body. The build-result and build-request proxies form their paths from the RestServiceName
 * attribute on the called method, and the content download proxy passes received bytes to an
 * IBytesReporter found among the call arguments. The feed proxy takes its URL from a parameter
 * wrapper and maps authentication failures to exceptions, with at most one retry. Which feed
 * factory ran sets isRepositoryKnown once, and that flag picks the HTTP method, the exception
 * types and the retry path in ConfigureRequest, CheckResponseForAuthentication and EndCall.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Reflection;
using System.Text;
using System.Net;
using System.Diagnostics;

using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.web;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.service;
using com.ibm.team.foundation.service.jsonserializer;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.service.resources;
using com.ibm.team.repository.service.transport.http;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    #region invokeProxies

    // media type
    //     application/json
    public class BuildResultPutInvocationProxy : BuildRestInvocationProxy
    {
        /// <summary>
        /// The cast to T only succeeds when T is the interface type passed to the constructor,
        /// because the transparent proxy takes on that type.
        /// </summary>
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new BuildResultPutInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }

        internal BuildResultPutInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        #region method to evaluate service provider service name and parameters to create uri and body

        /// <summary>
        /// For a call with arguments ("u1", w1, w2), where w1 and w2 are parameter wrappers, the
        /// URI ends in the attribute path built from "u1" and the body is the JSON of w1 and w2
        /// joined by a comma.
        /// </summary>
        protected override void EvaluateUriAndParameters(IMethodMessage mc, out String uri, out String body)
        {
            String uuid;
            String jsonString;
            if (GetParameters(out uuid, out jsonString, mc))
            {
                uri = BuildRestGenerateUri(mc, uuid);
                StringBuilder sb = new StringBuilder();
                sb.Append(jsonString);
                body = sb.ToString();
            }
            else
            {
                uri = body = string.Empty;
            }
        }

        /// <summary>
        /// Argument 0 counts as the uuid only when it is a string; otherwise uuid is null and
        /// argument 0 is scanned as a possible wrapper. Arguments that are not IParameterWrapper
        /// are skipped, so they never reach the body.
        /// </summary>
        private static bool GetParameters(out string uuid, out string jsonString, System.Runtime.Remoting.Messaging.IMethodMessage mc)
        {
            int i;
            jsonString = string.Empty;
            object argValue = mc.GetArg(0);
            uuid = argValue as string;

            //the uuid is optional. When the first argument is a uuid string, iteration starts at 1,
            //otherwise it starts at 0
            int begin = 1;
            if (uuid == null)
            {
                begin = 0;
            }

            for (i = begin; i < mc.ArgCount; i++)
            {
                object argObject = mc.GetArg(i);
                //only add JSONserialized parameter, as uuid was read separately, which is first element
                if (argObject is IParameterWrapper)
                {
                    jsonString += JSONSerializer.ToJSONString((IParameterWrapper)argObject);
                    jsonString += ",";
                }
            }

            //get rid of the last comma
            int commaLocation = jsonString.LastIndexOf(',');
            if (commaLocation != -1)
            {
                jsonString = jsonString.Substring(0, commaLocation);
            }
            
            return true;
        }

        // encapsulates general logic for building rest service uris
        private String BuildRestGenerateUri(IMethodMessage mc, String resultUuid)
        {
            // When the method has no RestServiceName attribute, the suffix is empty and the URI is
            // the base URI alone.
            return GetBaseURI() + EvaluateSuffix(mc, resultUuid);
        }

        /// <summary>
        /// Only the first RestServiceName attribute found is used. With Name "results", uuid "u1"
        /// and MethodName "tags" the result is "results/u1/tags". With an empty MethodName it is
        /// "results/u1", and with an empty uuid as well it is "results". A null uuid with a
        /// MethodName formats as an empty segment, giving "results//tags".
        /// </summary>
        private static String EvaluateSuffix(IMethodMessage mc, String resultUuid)
        {
            MethodBase mb = mc.MethodBase;
            Object[] a = mb.GetCustomAttributes(false);
            foreach (Object i in a)
            {
                if (i is RestServiceNameAttribute)
                {
                    if (!String.IsNullOrEmpty(((RestServiceNameAttribute)i).MethodName))
                    {
                        return String.Format("{0}/{1}/{2}",
                                             ((RestServiceNameAttribute)i).Name,
                                             resultUuid,
                                             ((RestServiceNameAttribute)i).MethodName);
                    }
                    if (!string.IsNullOrEmpty(resultUuid))
                    {
                        return String.Format("{0}/{1}",
                                             ((RestServiceNameAttribute)i).Name,
                                             resultUuid);
                    }
                    return String.Format("{0}", ((RestServiceNameAttribute)i).Name);
                }
            }
            //default, shouldn't really ever get here as we expect that the method should include a RestServiceName at the very least
            return string.Empty;
        }
        #endregion
    }

    // media type
    //     application/json
    public class BuildResultDeleteInvocationProxy : BuildRestInvocationProxy
    {
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new BuildResultDeleteInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }

        internal BuildResultDeleteInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        #region method to evaluate service provider service name and parameters to create uri and body

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out String uri, out String body)
        {
            // A delete sends no body; the result id travels only in the path.
            body = string.Empty;
            uri = GenerateUri(mc, GetParameters(mc));
        }

        private String GenerateUri(IMethodMessage mc, String resultUUID)
        {
            return GetBaseURI() + EvaluateSuffix(mc, resultUUID);
        }

        /// <summary>
        /// The argument is returned only when the method declares exactly one parameter and that
        /// argument is a string. Any other shape gives null, which String.Format writes as empty,
        /// so the suffix becomes "Name/".
        /// </summary>
        private static String GetParameters(IMethodMessage mc)
        {
            if (mc.MethodBase.GetParameters().Length != 1)
            {
                return null;
            }
            return mc.GetArg(0) as string;
        }

        /// <summary>
        /// Unlike the put proxy, this one ignores MethodName and always emits "Name/uuid".
        /// </summary>
        private static String EvaluateSuffix(IMethodMessage mc, String resultUUID)
        {
            MethodBase mb = mc.MethodBase;
            Object[] a = mb.GetCustomAttributes(false);
            foreach (Object i in a)
            {
                if (i is RestServiceNameAttribute)
                {
                    return String.Format("{0}/{1}",
                                         ((RestServiceNameAttribute)i).Name,
                                         resultUUID);
                }
            }
            //default
            return string.Empty;
        }
        #endregion
    }

    // media type
    //     application/json
    public class BuildRequestCheckInvocationProxy : BuildRestInvocationProxy
    {
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new BuildRequestCheckInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }

        internal BuildRequestCheckInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        #region method to evaluate service provider service name and parameters to create uri and body

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out String uri, out String body)
        {
            body = string.Empty;
            String itemId;
            String parms;
            GetParameters(mc, out itemId, out parms);
            uri = GenerateUri(mc, itemId, parms);
        }

        private String GenerateUri(IMethodMessage mc, String itemId, String parms)
        {
            return GetBaseURI() + EvaluateSuffix(mc, itemId, parms);
        }

        /// <summary>
        /// Both outputs start out empty, so a method with no parameters or more than two still
        /// yields "Name//MethodName". The first argument becomes null if it is not a string. A
        /// second parameter is rendered into query text by
        /// WebRequestInvocationProxy.GenerateParameters.
        /// </summary>
        private void GetParameters(IMethodMessage mc, out String itemId, out String parms)
        {
            ParameterInfo[] pis = mc.MethodBase.GetParameters();
            itemId = string.Empty;
            parms = string.Empty;
            if (pis.Length == 0 || pis.Length > 2)
            {
                return;
            }
            itemId= mc.GetArg(0) as string;
            if (pis.Length > 1)
            {
                parms = WebRequestInvocationProxy.GenerateParameters(pis[1], mc.GetArg(1));
            }
        }

        /// <summary>
        /// With Name "requests", itemId "r1", MethodName "check" and parms "a=1" the suffix is
        /// "requests/r1/check?a=1". When parms is empty, the "?" is left out.
        /// </summary>
        private static String EvaluateSuffix(IMethodMessage mc, String itemId, String parms)
        {
            MethodBase mb = mc.MethodBase;
            Object[] a = mb.GetCustomAttributes(false);
            foreach (Object i in a)
            {
                if (i is RestServiceNameAttribute)
                {
                    if (String.IsNullOrEmpty(parms))
                    {
                        return String.Format("{0}/{1}/{2}",
                                             ((RestServiceNameAttribute)i).Name,
                                             itemId,
                                             ((RestServiceNameAttribute)i).MethodName);
                    }
                    return String.Format("{0}/{1}/{2}?{3}",
                                            ((RestServiceNameAttribute)i).Name,
                                            itemId,
                                            ((RestServiceNameAttribute)i).MethodName,
                                            parms);
                }
            }
            //default
            return string.Empty;
        }
        #endregion
    }

    // media type
    //     */* (not xml formatted)
    public class ContentDownloadProxy : RepositoryRestInvocationProxy
    {
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new ContentDownloadProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }

        internal ContentDownloadProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        /// <summary>
        /// Overridden so that each request state carries the bytes reporter; HandleBytesRead reads
        /// it back by casting the state to DownloadRequestState.
        /// </summary>
        protected override RequestState CreateRequestState(MethodCallMessageWrapper mc)
        {
            return new DownloadRequestState(mc, GetMonitor(mc), GetBytesReporter(mc));
        }

        /// <summary>
        /// The first argument that implements IBytesReporter wins. If there is none, null is
        /// returned and downloaded bytes are read but passed to no one.
        /// </summary>
        protected static IBytesReporter GetBytesReporter(IMethodMessage mc)
        {
            foreach (var arg in mc.Args)
            {
                IBytesReporter reporter = arg as IBytesReporter;
                if (reporter != null)
                    return reporter;
            }
            return null;
        }

        #region method to evaluate service provider service name and parameters to create uri and body

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out String uri, out String body)
        {
            body = string.Empty;
            // The first argument is URL-encoded and added as the last path segment. For example, a
            // method named getContent called with "abc" gives the base URI plus
            // "resource/Content/" followed by encoded "abc".
            uri = GenerateUri(mc) + "/" + EncodeURLPart(mc.Args[0] as string);
        }

        protected String GenerateUri(IMethodMessage mc)
        {
            String name = null;
            int start = "get".Length;
            // The first three characters of the method name are dropped and the rest becomes the
            // resource name, so the interface methods are expected to begin with "get".
            name = mc.MethodName.Substring(start, mc.MethodName.Length - start);
            return GetBaseURI() + "resource/" + name;
        }
        #endregion

        #region process response bytes

        /// <summary>
        /// rs is expected to be the DownloadRequestState made by CreateRequestState. Only the first
        /// read bytes of the shared read buffer are valid, so they are copied into a new array for
        /// each chunk. The reporter's return value decides whether reading continues, and a
        /// canceled progress monitor stops reading either way.
        /// </summary>
        protected override void HandleBytesRead(RequestState rs, int read, out bool continueRead)
        {
            continueRead = true; //default
            DownloadRequestState req = rs as DownloadRequestState;
            List<byte> bytesRead = new List<byte>();

            Exception ex;
            for (int i = 0; i < read; i++)
            {
                bytesRead.Add(rs.ReadBuffer[i]);
            }

            if (req.BytesReporter != null)
            {
                continueRead = req.BytesReporter.ReportBytes(bytesRead.ToArray(), out ex);
            }

            if (rs.ProgressMonitor != null && rs.ProgressMonitor.Canceled)
            {
                continueRead = false;
            }
        }

        /// <summary>
        /// Downloaded content reaches the caller only through the bytes reporter, so the call
        /// itself returns null.
        /// </summary>
        protected override void HandleEndOfRead(RequestState rs)
        {
            rs.ReturnObject = null;
        }
        #endregion

    }

    /// <summary>
    /// Request state that also holds the bytes reporter for one download call, set once at
    /// construction.
    /// </summary>
    internal class DownloadRequestState : RequestState
    {

        public IBytesReporter BytesReporter { get; private set; }

        public DownloadRequestState(MethodCallMessageWrapper mc, IProgressMonitor monitor, IBytesReporter reporter)
            : base(mc, monitor)
        {
            BytesReporter = reporter;
        }
    }

    // Media type
    //    text/plain (with the url passed encoded)
    public class FeedRestInvocationProxy : WebRestInvocationProxy
    {
        /// <summary>
        /// Null when the proxy was built from a WebConnectionInfo only.
        /// </summary>
        private readonly ITeamRepository repository;
        /// <summary>
        /// True only when the repository constructor ran; it is read-only after construction.
        /// </summary>
        private readonly bool isRepositoryKnown = false;
        private RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer;

        #region initialization support

        public static T CreateServerRestProxy<T>(WebConnectionInfo webConnectionInfo, AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new FeedRestInvocationProxy(typeof(T), webConnectionInfo, acquireCookieContainer).GetTransparentProxy();
        }

        /// <summary>
        /// A new WebConnectionInfo is built on every call, so the current repository connection
        /// settings are picked up. Network credentials are set only for username/password
        /// authentication that is not OIDC, and ShouldRetry later depends on credentials being
        /// present.
        /// </summary>
        public static T CreateServerRestProxy<T>(ITeamRepository repository, RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer)
        {
            // we used to create the webConnectionInfo once per creation of the repository but
            // now we want to take into account changes to the repository's connection info.
            WebConnectionInfo webConnectionInfo = new WebConnectionInfo()
            {
                ServerUrl = repository.ConnectionInfo.ConnectURI
            };

            var method = repository.ConnectionInfo.AuthType;
            if (method == ConnectionInformation.AuthenticationType.USERNAME_PASSWORD && !repository.ConnectionInfo.IsOidcAuthentication)
            {
                webConnectionInfo.NetworkCredentials =
                    new NetworkCredential(repository.ConnectionInfo.LoginDisplayName, repository.ConnectionInfo.Password);
            } 

            if (!string.IsNullOrEmpty(repository.ConnectionInfo.LoginDisplayName))
            {
                // keep the logindisplayname available.  This used to be in the CookieContainer, but some auth mechanisms
                // like OAuth don't use the CookieContainer.
                webConnectionInfo.UserId = repository.ConnectionInfo.LoginDisplayName;
            }

            return (T)new FeedRestInvocationProxy(typeof(T), repository, webConnectionInfo, acquireCookieContainer).GetTransparentProxy();
        }

        /// <summary>
        /// The lambda ignores its argument and asks the repository-level delegate for the cookie
        /// container of this repository; it gives null when no delegate was passed.
        /// </summary>
        internal FeedRestInvocationProxy(Type myType, ITeamRepository repository, WebConnectionInfo webConnectionInfo, 
            RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer)
            : this(myType, webConnectionInfo, d => (acquireCookieContainer != null) ? acquireCookieContainer(repository): null)
        {
            this.isRepositoryKnown = true;
            this.acquireCookieContainer = acquireCookieContainer;
            this.repository = repository;
        }

        /// <summary>
        /// Used directly for web-only feeds, so isRepositoryKnown stays false and repository stays
        /// null.
        /// </summary>
        internal FeedRestInvocationProxy(Type myType, WebConnectionInfo webConnectionInfo, AcquireCookieContainer acquireCookieContainer
            )
            : base(myType, webConnectionInfo, acquireCookieContainer)
        {
        }
        #endregion

        #region method to evaluate service provider service name and parameters to create uri and body

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out String uri, out String body)
        {
            uri = GetUriFromParm(mc);
            body = string.Empty;
        }

        /// <summary>
        /// The URL comes from the value of the first public field that reflection returns for the
        /// first parameter's type; the argument object is read through that field. An empty string
        /// is returned when there are no parameters, the first parameter is not an
        /// IParameterWrapper, the type has no public fields, or the field value is null.
        /// </summary>
        protected String GetUriFromParm(IMethodMessage mc)
        {
            
            var parameters = mc.MethodBase.GetParameters();
            if (parameters.Length == 0)
                return String.Empty;

            Type parmType = parameters[0].ParameterType;
            if (!(typeof(IParameterWrapper).IsAssignableFrom(parmType)))
                return String.Empty;
            
            var unwrappedType = mc.Args[0];
            var fieldInfos = parmType.GetFields();
            if (fieldInfos.Length < 1)
                return String.Empty;

            var field = fieldInfos[0].GetValue(unwrappedType);

            if (field != null)
                return field.ToString();

            return String.Empty;
        }
        #endregion

        #region request configuration

        /// <summary>
        /// Base configuration runs first, so the method and proxy set here override it. For
        /// web-only feeds the first attempt uses GET, and the retry uses POST with an empty body so
        /// the server can demand POST for authorization. ShouldRetry relies on the first attempt
        /// being GET.
        /// </summary>
        protected override void ConfigureRequest (RequestState rs)
        {
            base.ConfigureRequest(rs);
            HttpWebRequest request = rs.Request;
            if (!isRepositoryKnown)
            {
                // This is a hack put in place to deal with the fact that Jazz supports requiring POST for 
                // authorization instead of GET.
                // General best practice is GET is used to get data... POST places data.
                // We use GET but on retry (after authorization requirement has been made to us)
                // we change to POST.
                if (rs.IsRetry)
                {
                    request.Method = "post".ToUpper();
                    request.ContentLength = 0;
                }
                else
                {
                    request.Method = "get".ToUpper();
                }
            }

            // The repository's proxy is applied only for repository-backed feeds whose connection
            // has a proxy enabled.
            if (isRepositoryKnown && repository != null && repository.ConnectionInfo.IsProxyEnabled)
            {
                request.Proxy = repository.ConnectionInfo.OptionalProxy;
            }
        }
        #endregion

        #region process response

        /// <summary>
        /// The response bytes are returned unchanged, so callers of feed methods receive raw bytes.
        /// </summary>
        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            return response;
        }
        #endregion

        #region process response

        /// <summary>
        /// A 401 gives the repository's auth-required exception, or a web failure when no
        /// repository is known. A 407 gives the proxy-auth exception only for a repository with a
        /// proxy enabled. Any other status is checked against the auth-msg response header instead.
        /// </summary>
        protected override void CheckResponseForAuthentication(RequestState rs)
        {
            if (rs.Response.StatusCode == HttpStatusCode.Unauthorized)
            {
                rs.ThrownException = isRepositoryKnown ? new AuthenticationRequiredException(repository): 
                                                         new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
            } 
            else if (rs.Response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
            {
                if (repository != null && repository.ConnectionInfo.IsProxyEnabled)
                {
                    rs.ThrownException = isRepositoryKnown ? new ProxyAuthenticationRequiredException(repository) :
                                                         new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);

                }
                else
                {
                    rs.ThrownException = new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
                }
            }
            else
            {
                // When the header is absent, no exception is set here. The values "authfailed" and
                // "authrequired" are distinct, so at most one of the two branches below applies.
                string authMsg = rs.Response.Headers["X-com-ibm-team-repository-web-auth-msg"];

                if (authMsg != null)
                {
                    if (authMsg.Equals("authfailed"))
                    {
                        rs.ThrownException = isRepositoryKnown ? new AuthenticationFailedException(repository) :
                                                                 new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
                    } 

                    if (authMsg.Equals("authrequired"))
                    {
                        rs.ThrownException = isRepositoryKnown ? new AuthenticationRequiredException(repository) :
                                                                 new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
                    }
                }
            }
        }
        #endregion

        #region end the invocation

        /// <summary>
        /// A call counts as authfailed when its exception is a TeamRepositoryException carrying the
        /// unauthorized status. For repository feeds, a transport error raises an IO error event;
        /// an auth failure while connected may raise an auth-required event and then retry once.
        /// For web feeds, an auth failure either retries as POST or becomes a
        /// WebAuthenticationFailedException.
        /// </summary>
        protected override void EndCall(RequestState requestState)
        {
            IProgressMonitor mon = requestState.ProgressMonitor;
            Exception ex = requestState.ThrownException;
            bool authfailed = false;

            if (ex is TeamRepositoryException)
            {
                if (((TeamRepositoryException) ex).StatusCode == HttpUnAuthorized)
                {
                    authfailed = true;
                }
            }

            if (isRepositoryKnown)
            {
                if (ex is RestTransportException && isRepositoryKnown)
                {
                    TransportErrorEventMediator.DefaultInstance.RaiseIOError(repository);
                }
                else if ((ex is AuthenticationRequiredException || authfailed) && repository.State == TeamRepositoryState.Connected)
                {
                    bool raiseAuthRequiredEvent = true;
                    // For OIDC connections, the current session processes the auth headers from
                    // the error response and can clear raiseAuthRequiredEvent, so the event is
                    // skipped when the session handles the challenge itself.
                    if (authfailed && repository.ConnectionInfo.IsOidcAuthentication && ex is TeamRepositoryException)
                    {
                        RepositoryHttpSession session = RepositoryRestServiceProxy.DefaultInstance.GetCurrentSessionForRepository(repository);
                        IProgressMonitor subMonitor = null;
                        if (mon != null)
                        {
                            mon.Subtask =
                                string.Format(RepositoryServiceResources.Connecting,
                                    requestState.RequestURI);
                            subMonitor = new SubProgressMonitor(mon, 1);
                        }
                        session.ProcessAuthHeaders(((TeamRepositoryException)ex).ErrorResponse, out raiseAuthRequiredEvent, subMonitor);
                    }
                    if (raiseAuthRequiredEvent)
                    {
                        TransportErrorEventMediator.DefaultInstance.RaiseAuthRequiredError(repository);
                    }

                    // The retry state is marked IsRetry, so a failure on the retry does not lead
                    // to a further retry here; a canceled request is not retried at all.
                    if (!requestState.IsRetry && !requestState.RequestCanceled)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, string.Format(
                            "RepositoryRestInvocationProxy::EndCall: Request {0}: Authentication required, retrying...",
                            requestState.RequestId));
                        IProgressMonitor monitor = null;
                        if (mon != null)
                        {
                            mon.Subtask = RepositoryServiceResources.RetryingCall;
                            monitor = new SubProgressMonitor(mon, 1);
                        }
                        // The retry runs on a fresh state for the same method call message, and
                        // its exception and return value replace those of the original. Clear runs
                        // in the finally block even if PerformRequest throws.
                        RequestState retryRequestState = new RequestState(requestState.MethodCallMessage, monitor);
                        try
                        {
                            retryRequestState.IsRetry = true;
                            PerformRequest(retryRequestState);
                            requestState.ThrownException = retryRequestState.ThrownException;
                            requestState.ReturnObject = retryRequestState.ReturnObject;
                            if (retryRequestState.ThrownException != null)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, string.Format(
                                "RepositoryRestInvocationProxy::EndCall: Request {0}: {1}",
                                retryRequestState.RequestId,
                                retryRequestState.ThrownException));
                            }
                        }
                        finally
                        {
                            retryRequestState.Clear();
                        }
                    }
                }
            }
            else
            {
                if (authfailed)
                {
                    // On a 401 from the POST retry, ShouldRetry returns false because the method
                    // is no longer GET, so the loop ends with a WebAuthenticationFailedException.
                    if (ShouldRetry(requestState))
                    {
                        // This is a hack put in place to deal with the fact that Jazz supports requiring POST for 
                        // authorization instead of GET.
                        // The retry runs on a fresh RequestState, whose outcome replaces this one's.
                        RequestState retryRequestState = new RequestState(requestState.MethodCallMessage, mon);
                        try
                        {
                            retryRequestState.IsRetry = true;
                            base.PerformRequest(retryRequestState);
                            requestState.ThrownException = retryRequestState.ThrownException;
                            requestState.ReturnObject = retryRequestState.ReturnObject;
                        }
                        finally
                        {
                            retryRequestState.Clear();
                        }
                    }
                    else
                    {
                        requestState.ThrownException = new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
                    }
                } 
                else if (ex is WebAuthenticationFailedException)
                {
                    requestState.ThrownException = ex;
                }
            }

            // Done is called once at the end on every path, including after a retry.
            if (mon != null)
            {
                mon.Done();
            }
        }
        #endregion

        #region authentication and retrying

        /// <summary>
        /// A retry is allowed only when credentials are present and the failed request used GET.
        /// For example, a first attempt sent as "GET" with credentials gives true, while a retried
        /// "POST" gives false.
        /// </summary>
        private Boolean ShouldRetry(RequestState rs)
        {
            HttpWebRequest request = rs.Request;
            // The comparison ignores case, since ConfigureRequest sets the upper-case form.
            if (webConnectionInfo.HasCredentials() && String.Equals(request.Method, "get", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Adds only a factory; request building and response handling come from
    /// RepositoryRestInvocationProxy.
    /// </summary>
    public class ModeledRestInvocationProxy : RepositoryRestInvocationProxy
    {
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            return(T) new ModeledRestInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }

        internal ModeledRestInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }
    }

    #endregion
}
