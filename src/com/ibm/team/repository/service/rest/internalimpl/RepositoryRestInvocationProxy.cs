/*
 * Base proxy that turns calls on a repository service interface into HTTP requests against the
 * repository's connect URI, adding language, authentication, cookie, CSRF and proxy settings to
 * each request. The constructor picks credentials from the connection's authentication type and
 * installs a process-wide certificate check. ConfigureRequest applies the per-request headers, and
 * CheckResponseForAuthentication maps 401, 407 and the auth-message header into exceptions on the
 * shared RequestState. InitializeCall re-authenticates before a call when the repository is
 * flagged as needing it, and EndCall raises transport or authentication events and retries an
 * unauthorized call once.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Security;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.service.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    public abstract class RepositoryRestInvocationProxy : WebRequestInvocationProxy
    {
        /// <summary>
        /// Supplies the cookie container shared across requests for a repository; a null result
        /// leaves the request without a container and skips the CSRF header in ConfigureRequest.
        /// </summary>
        public delegate CookieContainer AcquireCookieContainer(ITeamRepository repository);

        protected readonly ITeamRepository repository;
        protected readonly AcquireCookieContainer acquireCookieContainer;
        /// <summary>
        /// Set only for non-OIDC username/password connections and for Kerberos or
        /// Windows-integrated ones, otherwise null; ConfigureRequest reads it only in the
        /// username/password case.
        /// </summary>
        protected NetworkCredential credentials;

        protected RepositoryRestInvocationProxy(Type myType, ITeamRepository repository,
            AcquireCookieContainer acquireCookieContainer) : base(myType)
        {
            this.repository = repository;
            this.acquireCookieContainer = acquireCookieContainer;

            // OIDC connections get no NetworkCredential here even when their auth type is
            // username/password.
            if (repository.ConnectionInfo.AuthType.Equals(ConnectionInformation.AuthenticationType.USERNAME_PASSWORD) &&
                !repository.ConnectionInfo.IsOidcAuthentication)
            {
                credentials = new NetworkCredential(repository.ConnectionInfo.LoginDisplayName,
                    repository.ConnectionInfo.Password);
            }
            if (repository.ConnectionInfo.AuthType.Equals(ConnectionInformation.AuthenticationType.KERBEROS) ||
                repository.ConnectionInfo.AuthType.Equals(ConnectionInformation.AuthenticationType.WINDOWSINTEGRATED))
            { 
                // DefaultNetworkCredentials stands for the process's logged-on user, so no
                // password is kept for these auth types.
                credentials = CredentialCache.DefaultNetworkCredentials;
            }
            // The ServicePointManager callback is static, so this assignment affects every HTTPS
            // connection in the process, and each newly constructed proxy assigns it again.
            ServicePointManager.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
            RepositoryUtils.SetSecurityProtocol();
        }

        /// <summary>
        /// Appends a slash only when it is missing, so relative paths such as "service/..." or
        /// "resource/..." can be concatenated directly; "x" becomes "x/" and "x/" is returned
        /// unchanged.
        /// </summary>
        protected override string GetBaseURI()
        {
            String baseURI = repository.ConnectionInfo.ConnectURI;
            if (baseURI.EndsWith("/"))
            {
                return baseURI;
            }
            else
            {
                return baseURI + "/";
            }
        }

        /// <summary>
        /// Builds an Accept-Language value from the current UI culture with English as a
        /// low-priority fallback: "de-DE" yields "de-DE,de;q=0.8,en;q=0.1", and a culture without a
        /// region such as "fr" yields "fr,en;q=0.1".
        /// </summary>
        private string GetAcceptLanguage()
        {
            String acceptLanguage = CultureInfo.CurrentUICulture.Name;
            StringBuilder sb = new StringBuilder(acceptLanguage);
            int ind = acceptLanguage.IndexOf('-');
            if (ind != -1)
            {
                sb.Append(',');
                sb.Append(acceptLanguage.Substring(0,ind)).Append(";q=0.8");
            }
            sb.Append(",en;q=0.1");
            return sb.ToString();
        }

        /// <summary>
        /// Applies the settings every repository call needs; subclasses call this first and then
        /// replace Accept or ContentType, so anything set here can be overridden afterwards.
        /// </summary>
        override protected void ConfigureRequest(RequestState rs)
        {
            HttpWebRequest httpWebRequest = rs.Request;

            httpWebRequest.Headers[HttpRequestHeader.AcceptLanguage] = GetAcceptLanguage();
            httpWebRequest.Headers[HttpRequestHeader.AcceptCharset] = "ISO-8859-1,utf-8;q=0.7,*;q=0.7";

            CookieContainer cookieContainer;
            if (ConnectionInformation.AuthenticationType.USERNAME_PASSWORD.Equals(repository.ConnectionInfo.AuthType)
                 && !repository.ConnectionInfo.IsOidcAuthentication)
            {
                // Sends Basic credentials up front as Base64 of UTF-8 "user:password", so the
                // first request does not depend on a 401 challenge.
                byte[] basicAuth = new UTF8Encoding().GetBytes(repository.ConnectionInfo.LoginDisplayName + ":" + repository.ConnectionInfo.Password);
                httpWebRequest.Headers.Add(HttpRequestHeader.Authorization, "Basic " + Convert.ToBase64String(basicAuth));
            }
			 
			 // The user id header is added for every auth type whenever a login name is present,
			 // including Kerberos and OIDC connections.
			 if (!string.IsNullOrEmpty(repository.ConnectionInfo.LoginDisplayName)){
                httpWebRequest.Headers.Set("X-com-ibm-team-userid", repository.ConnectionInfo.LoginDisplayName);
            }

            httpWebRequest.Accept = "text/json";
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            rs.Request.Headers["X-Requested-With"] = "XMLHttpRequest"; 
            WebRequestInvocationProxy.SetClientVersionHeaderValue(rs.Request);

            rs.Request.UserAgent = "RTC_VS_Client spnego-enabled";

            
            // The container is assigned before the CSRF step below, which reads the session cookie
            // from this same container.
            cookieContainer = acquireCookieContainer(repository);
            if (cookieContainer != null)
            {
                httpWebRequest.CookieContainer = cookieContainer;                
            }

            if (ConnectionInformation.AuthenticationType.USERNAME_PASSWORD.Equals(repository.ConnectionInfo.AuthType) && !repository.ConnectionInfo.IsOidcAuthentication)
            {
                if (credentials != null)
                {
                    httpWebRequest.Credentials = credentials;
                }
            }

            // These auth types use CredentialCache.DefaultCredentials here rather than the
            // credentials field captured in the constructor.
            if (repository.ConnectionInfo.AuthType.Equals(ConnectionInformation.AuthenticationType.KERBEROS) ||
               repository.ConnectionInfo.AuthType.Equals(ConnectionInformation.AuthenticationType.WINDOWSINTEGRATED))
            {

                httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
            }

            httpWebRequest.KeepAlive = true;

            if (cookieContainer != null)
            {
                // Only cookies the container holds for the connect URI are searched for the
                // JSESSIONID from which the CSRF header is derived.
                SetCSRFHeader(httpWebRequest, GetJsessionId(cookieContainer.GetCookies(new Uri(repository.ConnectionInfo.ConnectURI))));
            }

            // When no proxy is enabled, the request keeps HttpWebRequest's default proxy setting.
            if (repository.ConnectionInfo.IsProxyEnabled) {
                httpWebRequest.Proxy = repository.ConnectionInfo.OptionalProxy;
            }
        }

        /// <summary>
        /// Records authentication failures on the RequestState without throwing: 401 becomes
        /// AuthenticationRequiredException, 407 becomes ProxyAuthenticationRequiredException only
        /// when the connection uses a proxy, and any other status is checked for the auth-message
        /// header.
        /// </summary>
        override protected void CheckResponseForAuthentication(RequestState rs)
        {
            if (rs.Response.StatusCode == HttpStatusCode.Unauthorized)
            {
                rs.ThrownException = new AuthenticationRequiredException(repository);
            }
            else if (rs.Response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired && repository.ConnectionInfo.IsProxyEnabled)
            {
                rs.ThrownException = new ProxyAuthenticationRequiredException(repository);
            }
            else
            {
                String authResult = rs.Response.Headers["X-com-ibm-team-repository-web-auth-msg"];
                // Only the exact values "authfailed" and "authrequired" set an exception; any
                // other value or a missing header leaves ThrownException as it was.
                if (authResult != null)
                {
                    if (authResult.Equals("authfailed"))
                    {
                        rs.ThrownException = new AuthenticationFailedException(repository);
                    }
                    if (authResult.Equals("authrequired"))
                    {
                        rs.ThrownException = new AuthenticationRequiredException(repository);
                    }

                }
            }
        }

        /// <summary>
        /// Accepts a server certificate only when the platform reported no policy errors, so a
        /// self-signed, expired or name-mismatched certificate makes the TLS handshake fail.
        /// </summary>
        private static bool ServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Runs after a request with its outcome already in requestState; it reports the failure
        /// through TransportErrorEventMediator and, for authentication failures on a connected or
        /// logged-in repository, re-issues the call once and copies the retry's result and
        /// exception into the original state.
        /// </summary>
        protected override void EndCall(RequestState requestState)
        {
            IProgressMonitor monitor = requestState.ProgressMonitor;
            Exception e = requestState.ThrownException;

            Boolean retryInvocation = false;
            // A TeamRepositoryException with status 401 is handled like
            // AuthenticationRequiredException below, even though it arrives as a different
            // exception type.
            if (e is TeamRepositoryException)
            {
                int? status = (e as TeamRepositoryException).StatusCode;
                if (status == (int)HttpStatusCode.Unauthorized && status.HasValue)
                    retryInvocation = true;
            }

            // Order matters: a RestTransportException takes this first branch and is only
            // reported, never retried, whatever retryInvocation says.
            if (e is RestTransportException)
            {
                HandleRestTransportException(e as RestTransportException);
            }
            else if (e is ProxyAuthenticationRequiredException)
            {
                TransportErrorEventMediator.DefaultInstance.RaiseProxyAuthRequiredError(repository);
            }
            else if (e is AuthenticationRequiredException || retryInvocation)
            {
                if (repository.State == TeamRepositoryState.CONNECTED || repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    var retryNeeded = true;

                    // For OIDC, the current session inspects the 401 response's auth headers and
                    // can clear retryNeeded; that only suppresses the auth-required event, while
                    // the retry below still runs.
                    if (retryInvocation && repository.ConnectionInfo.IsOidcAuthentication && e is TeamRepositoryException)
                    {
                        var session = RepositoryRestServiceProxy.DefaultInstance.GetCurrentSessionForRepository(repository);
                        IProgressMonitor subMonitor = null;
                        if (monitor != null)
                        {
                            monitor.Subtask = string.Format(RepositoryServiceResources.Connecting, requestState.RequestURI);
                            subMonitor = new SubProgressMonitor(monitor, 1);
                        }
                        session.ProcessAuthHeaders(((TeamRepositoryException)e).ErrorResponse, out retryNeeded, subMonitor);
                    }

                    if (retryNeeded)
                        TransportErrorEventMediator.DefaultInstance.RaiseAuthRequiredError(repository);

                    // The retry request carries IsRetry = true, so this branch is never entered
                    // for it; a cancelled request is never repeated.
                    if (requestState.IsRetry == false && requestState.RequestCanceled == false)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, string.Format("RepositoryRestInvocationProxy::EndCall: Request {0}: Authentication required, retrying...", requestState.RequestId));
                        IProgressMonitor subMonitor = null;
                        if (monitor != null)
                        {
                            monitor.Subtask = RepositoryServiceResources.RetryingCall;
                            subMonitor = new SubProgressMonitor(monitor, 1);
                        }
                        // Perform retry
                        RequestState retryRequest = new RequestState(requestState.MethodCallMessage, subMonitor);
                        try
                        {
                            retryRequest.IsRetry = true;
                            PerformRequest(retryRequest);
                            // The retry's outcome replaces the original's, so callers see the
                            // retry's return value or its exception, not the first 401.
                            requestState.ThrownException = retryRequest.ThrownException;
                            requestState.ReturnObject = retryRequest.ReturnObject;
                            if (retryRequest.ThrownException != null)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, string.Format("RepositoryRestInvocationProxy::EndCall: Request {0}: {1}", retryRequest.RequestId, retryRequest.ThrownException));
                            }
                        }
                        finally
                        {
                            // Clear runs after the results have been copied out, and also when
                            // PerformRequest throws.
                            retryRequest.Clear();
                        }
                    }
                }
            }

            // Done is called on every path, matching the BeginWork issued in InitializeCall.
            if (monitor != null)
                monitor.Done();
        }

        /// <summary>
        /// By default every transport failure raises a global IO error event;
        /// XmlContentInvocationProxy narrows this to failures without a WebException cause.
        /// </summary>
        virtual protected void HandleRestTransportException(RestTransportException e)
        {
            TransportErrorEventMediator.DefaultInstance.RaiseIOError(repository);
        }

        /// <summary>
        /// Opens the progress monitor with 100 work units and, before the request is sent,
        /// re-authenticates a connected or logged-in repository whose error state says
        /// authentication is required, provided it reports that it can.
        /// </summary>
        protected override void InitializeCall(RequestState requestState)
        {
            IProgressMonitor monitor = requestState.ProgressMonitor;

            if (monitor != null)
                monitor.BeginWork(string.Format(RepositoryServiceResources.Connecting, repository.ConnectionInfo.ConnectURI), 100);

            if (repository.State == TeamRepositoryState.CONNECTED || repository.State == TeamRepositoryState.LOGGED_IN)
            {
                if (repository.ErrorState == TeamRepositoryErrorState.ERROR_STATE_AUTH_REQUIRED &&
                     repository.CanReauthenticate())
                {
                    RTCTrace.Msg(TraceLevel.Warning, "InitializeCall: authentication required, reautheticating");
                    if (monitor != null)
                        monitor.Subtask = RepositoryServiceResources.LoggingIn;
                    repository.ReAuthenticate();
                }
            }
        }
    }
}
