using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.encryption;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.data;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.service.transport.http.resources;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.service.transport.http
{
    /// <summary>
    /// Per-repository HTTP session that builds, signs and sends requests and maps failures to typed
    /// repository exceptions. One cookie container is kept across all requests it sends.
    /// </summary>
    public class RepositoryHttpSession
    {
        /// <summary>
        /// Not referenced in the code shown; callers pass their own timeout, and 0 means no timeout
        /// is set.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 500;
        /// <summary>
        /// Upper bound on follow-up requests in RedirectRequest; reaching it while still redirected
        /// raises a connection exception.
        /// </summary>
        private const int MAX_REDIRECTS = 20;
        private const String WWW_Authenticate = "WWW-Authenticate";
        private CookieContainer cc;
        private readonly ITeamRepository repository;

        #region Properties
        public CookieContainer CC
        {
            get { return cc; }
            set { cc = value; }
        }
        #endregion

        /// <summary>
        /// The constructor changes process-wide ServicePointManager settings, so every
        /// HttpWebRequest in the process is affected, not only this session's.
        /// </summary>
        public RepositoryHttpSession(ITeamRepository repository)
        {
            // Disables the "Expect: 100-continue" handshake, so POST bodies go out at once without
            // waiting for an interim 100 response.
            ServicePointManager.Expect100Continue = false;

            this.repository = repository;
            // Hook up trust certificates
            ServicePointManager.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
            // RepositoryUtils.SetSecurityProtocol is called after the certificate callback is set.
            RepositoryUtils.SetSecurityProtocol();
        }

        /// <summary>
        /// Creates an http web request from the specified uri.
        /// This breaks down to creating a header collection and configuring various options on the request object
        /// </summary>
        /// <param name="uri">the URI to create this request for</param>
        /// <param name="proxySettings">the proxy settings (if any) to use</param>
        /// <param name="httpMethod">a string representation of the request method</param>
        /// <param name="timeout">the timeout for the initial connection, or 0 for 'no timeout'</param>
        /// <param name="autoRedirect">determines if we should automatically follow a redirect</param>
        private HttpWebRequest CreateWebRequest(String uri, IWebProxy proxySettings, String httpMethod, int timeout, bool autoRedirect, ResponseFormat responseFormat, bool sendCredentials)
        {
            // The cast holds only for http and https URIs; other schemes make WebRequest.Create
            // return a different request type.
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
            httpWebRequest.Method = httpMethod;
            // Headers are configured before the request options, and the same order is repeated
            // for redirected requests.
            ConfigureRequestHeader(httpWebRequest, sendCredentials);
            ConfigureRequest(httpWebRequest, timeout, proxySettings, autoRedirect, responseFormat, sendCredentials);
            return httpWebRequest;
        }

        private void ConfigureRequest(HttpWebRequest httpWebRequest, int timeout, IWebProxy proxySettings, bool autoRedirect, bool sendCredentials)
        {
            ConfigureRequest(httpWebRequest, timeout, proxySettings, autoRedirect, ResponseFormat.TEXT_JSON, sendCredentials);
        }

        /// <summary>
        /// Config the HttpWebRequest with paramters including credential, proxy, uri and etc.
        /// Basically it is to configure the HttpWebRequest for HttpSessoinTransport to call RTC server so that server can authenticate the request.
        /// </summary>
        private void ConfigureRequest(HttpWebRequest httpWebRequest, int timeout, IWebProxy proxySettings, bool autoRedirect, ResponseFormat responseFormat, bool sendCredentials)
        {
            // Any format other than TEXT_PLAIN or TEXT, including unknown values, falls back to the
            // JSON accept type.
            if (responseFormat == ResponseFormat.TEXT_PLAIN || responseFormat == ResponseFormat.TEXT)
                httpWebRequest.Accept = "text/plain";
            else   
                httpWebRequest.Accept = "text/json";

            httpWebRequest.ContentType = "application/x-www-form-urlencoded; charset=utf-8";

            // if we use special characters in the userAgent we will get Gateway Timeout!!
            httpWebRequest.UserAgent = "RTC_VS_Client spnego-enabled";
            
            httpWebRequest.AllowAutoRedirect = autoRedirect;

            // set credentials
            switch (repository.ConnectionInfo.AuthType)
            {
                case ConnectionInformation.AuthenticationType.USERNAME_PASSWORD:
                    // Without sendCredentials, password users send nothing, so the server answers
                    // unauthenticated and the caller can see the challenge.
                    if (sendCredentials)
                    {
                        NetworkCredential basicCred = new NetworkCredential(repository.ConnectionInfo.LoginDisplayName, repository.ConnectionInfo.Password);
                        httpWebRequest.Credentials = basicCred;
                    }
                    break;
                
                case ConnectionInformation.AuthenticationType.WINDOWSINTEGRATED:
                case ConnectionInformation.AuthenticationType.KERBEROS:
                    // Windows logins ignore sendCredentials and always use the credentials of the
                    // current process user.
                    httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                    break;

                case ConnectionInformation.AuthenticationType.SSL_CERTIFICATE:
                    try 
                    {
                        X509Certificate2 cert = CertificateUtil.GetCertificate(this.repository.ConnectionInfo.CertificateLocation, repository.ConnectionInfo.CertificatePassword);
                        // A null certificate adds nothing, and the request goes out without a
                        // client certificate rather than failing here.
                        if (cert != null)
                            httpWebRequest.ClientCertificates.Add(cert);
                    }
                    catch (CertificateNotFoundException cnfe)
                    {
                        // A missing certificate surfaces as a login failure, so callers handle it
                        // like a bad password.
                        throw new AuthenticationFailedException(cnfe.Message, repository);
                    } 
                    break;

                case ConnectionInformation.AuthenticationType.SMARTCARD:
                    try 
                    {
                        SmartCardInfo info;
                        info = repository.ConnectionInfo.ConnectionSmartCardInfo;
                        CertificateWrapper cert = CertificateUtil.GetCertificateFromPersonalStore(info.Alias, info.PublicKey);

                        if (cert != null)
                            httpWebRequest.ClientCertificates.Add(cert.Certificate);
                    }
                    catch (CertificateNotFoundException cnfe)
                    {
                        throw new AuthenticationFailedException(cnfe.Message, repository);
                    }
                    break;
            }

            // The container is created lazily and then shared, so cookies set by one response are
            // sent with every later request, including redirects.
            if (cc == null)
            {
                cc = new CookieContainer();
            }
            
            // Add the sessions cumulative cookie container to the http request
            httpWebRequest.CookieContainer = cc;

            // Send which ever cookies we have from the container, don't close the conn
            httpWebRequest.KeepAlive = true;

            // set the timeout (if any)
            if (timeout != 0)
            {
                httpWebRequest.Timeout = timeout;
            }
            
            // attach proxy settings (if any)
            if (proxySettings != null)
            {
                httpWebRequest.Proxy = proxySettings;
            }
        }

        /// <summary>
        /// Common settings for all types of RTC http requests.
        /// </summary>
        private void ConfigureRequestHeader(HttpWebRequest httpWebRequest, bool sendCredentials)
        {

            WebHeaderCollection header = new WebHeaderCollection();
            header.Add(HttpRequestHeader.AcceptLanguage, "en-us,en;q=0.5");
            header.Add(HttpRequestHeader.AcceptCharset, "ISO-8859-1,utf-8;q=0.7,*;q=0.7");

            //DBAPI-3533: basic authentication headers must not be added unless there's an active use password, this breaks rc3 authentication (for RTC 3.x)
            if (repository.ConnectionInfo.AuthType.Equals(ConnectionInformation.AuthenticationType.USERNAME_PASSWORD) & sendCredentials)
            {
                // Example: user "a" with password "b" gives the bytes of "a:b", which are sent as
                // "Basic YTpi".
                byte[] credsBytes = new UTF8Encoding().GetBytes(repository.ConnectionInfo.LoginDisplayName + ":" + repository.ConnectionInfo.Password);
                header.Add(HttpRequestHeader.Authorization, "Basic " + Convert.ToBase64String(credsBytes));
            }
            
           // Set the X-com-ibm-team-configuration-versions header
           header.Add("X-com-ibm-team-configuration-versions", ClientVersion.GetClientVersionHeaderValue());


            // Headers are merged into the request; ConfigureRequestHeader is called again for each
            // redirected request.
            httpWebRequest.Headers.Add(header);
            header.Clear();
        }

        /// <summary>
        /// Execute the http request. The caller thread will be blocked until it gets the result or exception.
        /// A registered wait watches the progress monitor, so that the request is aborted if user has clicked cancel button
        /// </summary>
        private ServerResponse SendRequest(HttpWebRequest httpWebRequest, IProgressMonitor monitor)
        {
            // Stays null if GetResponse throws, and the WebException then passes straight to the
            // caller.
            HttpWebResponse wr = null;
            
            // Register a callback in response to automic operation cancel action
            RequestState state = new RequestState(httpWebRequest, monitor);
            // Signalled once the response arrives, which tells the registered wait to unregister
            // itself.
            AutoResetEvent autoEvent = new AutoResetEvent(false);
            // Every 2000 ms without a signal, CheckOperationCancel checks the monitor and aborts
            // the request if the user cancelled. Passing false keeps the wait repeating until it
            // is unregistered.
            state.Handle = ThreadPool.RegisterWaitForSingleObject(autoEvent, CheckOperationCancel, state, 2000, false);
            
            try
            {
                wr = (HttpWebResponse)httpWebRequest.GetResponse();
            }
            finally
            {
                // Runs on success and on failure, so the polling wait always stops after the call
                // returns.
                autoEvent.Set();
            }
            try
            {
                // Check progress monitor whether have been set cancelled
                ProgressMonitorUtil.CheckCancel(monitor);

                // ServerResponse reads the whole body and closes the response, so the Close below
                // is a second close on the same object.
                return new ServerResponse(wr);
            }
            finally
            {
                if (wr != null)
                {
                    wr.Close();
                }
            }
        }

        /// <summary>
        /// Aborts the request when the operation was cancelled, and unregisters the wait once the request has finished.
        /// </summary>
        private void CheckOperationCancel(Object state, bool timedOut)
        {
            // A callback with any other state object does nothing.
            RequestState requestState = state as RequestState;
            if (requestState != null)
            {
                // timedOut true means the 2000 ms poll elapsed; false means the event was set
                // because the request finished.
                if (timedOut)
                {
                    // If the job has been cancelled, then abort the http request
                    if (requestState.ProgressMonitor.Canceled)
                    {
                        if (requestState.Handle != null) 
                            requestState.Handle.Unregister(null);
                        // Aborting makes the blocked GetResponse throw a WebException, which the
                        // Send methods turn into OperationCanceledException when the monitor is
                        // cancelled.
                        requestState.Request.Abort();
                    }
                }
                else
                {
                    if (requestState.Handle != null) 
                    {
                        requestState.Handle.Unregister(null);
                    }
                }
            }
        }
        /// <summary>
        /// Write the encoded request body to the request stream.
        /// </summary>
        private void BuildPostRequestStream(HttpWebRequest httpWebRequest, String request)
        {
            // An empty body writes no stream, so ContentLength is left unset for a POST with no
            // parameters.
            if (!String.IsNullOrEmpty(request))
            {
                byte[] reqData = Encoding.UTF8.GetBytes(request);
                // The length is the UTF-8 byte count, not the character count. For example, "é" is
                // 1 character but 2 bytes.
                httpWebRequest.ContentLength = reqData.Length;
                Stream requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(reqData, 0, reqData.Length);
                requestStream.Close();
            }
        }

        private HttpWebRequest BuildPostRequest(ITeamRepository repository, String serviceURI, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials)
        {
            return BuildPostRequest(repository, serviceURI, true, parameters, timeout, responseFormat, sendCredentials);
        }

        /// <summary>
        /// Build the HttpWebRequest with post method for the request to RTC server
        /// </summary>
        /// <param name="addRepositoryConnectString">if true will add the repository connect uri to the serviceUri</param>
        /// <param name="responseFormat">defines the accepts http header</param>
        /// <param name="sendCredentials">defines whether the user credentials are added as authentication http headers (basic users)</param>
        private HttpWebRequest BuildPostRequest(ITeamRepository repository, String serviceURI, bool addRepositoryConnectString, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials)
        {
            String uri;
            if (addRepositoryConnectString)
            {
                // Create the uri for request
                uri = this.repository.ConnectionInfo.ConnectURI;
    
                //DBAPI-35804: repository URIs without trailing slash result in 404. Example:
                //https://server.example/cm/ receives requests (authentication, etc.)
                //https://server.example/cm is not accessible, i.e. redirected to https://server.example/cm/
                if ( ! uri.EndsWith("/"))
                {
                    uri += "/";
                }
                
                uri += serviceURI;
            }
            else
                uri = serviceURI;

	        // autoRedirect is true here, but RedirectRequest turns it off so it can count and
	        // rebuild redirects itself.
	        HttpWebRequest httpWebRequest = CreateWebRequest(uri, repository.ConnectionInfo.OptionalProxy, "POST", timeout, true, responseFormat, sendCredentials);

	        // Set the request body contents
	        // Encode URL parameters,          
            String request = string.Empty;
	        // Only values are URL-encoded. Names go in as they are, so they must already be safe
	        // for a query string.
	        if (parameters != null)
	        {
	            for (int i = 0; i < parameters.Length; i++)
	            {
	                if (i > 0)
	                    request += "&";
	                // Example: parameters a=x y and b=1 give the body "a=x+y&b=1".
	                request = request + parameters[i].Name + "=" + EncodeURLPart(parameters[i].Value);
	            }
	        }
            BuildPostRequestStream(httpWebRequest, request);

	        return httpWebRequest;
        }

        /// <summary>
        /// Build the HttpWebRequest with get method for the request to RTC server
        /// </summary>
        private HttpWebRequest BuildGetRequest(String serviceURI, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials)
        {
            return BuildGetRequest(serviceURI, true, parameters, timeout, responseFormat, sendCredentials);
        }

        /// <summary>
        /// Build the HttpWebRequest with get method for the request to RTC server
        /// </summary>
        /// <param name="addRepositoryConnectString">if true will add the repository connect uri to the serviceUri</param>
        /// <param name="responseFormat">defines the accepts http header</param>
        /// <param name="sendCredentials">defines whether the user credentials are added as authentication http headers (basic users)</param>
        private HttpWebRequest BuildGetRequest(String serviceURI, bool addRepositoryConnectString, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials)
        {
            String uri;
            if (addRepositoryConnectString)
            {
                // Create the uri for request
                uri = this.repository.ConnectionInfo.ConnectURI;

                //DBAPI-35804: repository URIs without trailing slash result in 404. Example:
                //https://server.example/cm/ receives requests (authentication, etc.)
                //https://server.example/cm is not accessible, i.e. redirected to https://server.example/cm/
                if ( ! uri.EndsWith("/"))
                {
                    uri += "/";
                }
               
                uri += serviceURI;
            }
            else
                uri = serviceURI;

	        // Encode URL parameters, 
	        if (parameters != null)
	        {
		        // No '?' is ever inserted and the first pair gets no '&', so serviceURI must
		        // already end with '?' or a query separator when parameters are passed.
		        for (int i = 0; i < parameters.Length; i++)
		        {
			        if (i > 0)
				        uri += "&";
			        uri = uri + parameters[i].Name + "=" + EncodeURLPart(parameters[i].Value);
		        }
	        }

            // The GET adds parameters to the URL only and writes no request body.
            return CreateWebRequest(uri, repository.ConnectionInfo.OptionalProxy, "GET", timeout, true, responseFormat, sendCredentials);
        }

        protected static string EncodeURLPart(string str)
        {
            // HttpUtility.UrlEncode encodes a space as '+', not as %20.
            return (HttpUtility.UrlEncode(str, Encoding.UTF8));
        }

        /// <summary>
        /// Send post request to RTC server
        /// </summary>
        public ServerResponse SendPostRequest(ITeamRepository repository, String serviceURI, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials, IProgressMonitor monitor)
        {
            return SendPostRequest(repository, serviceURI, true, parameters, timeout, responseFormat, sendCredentials, monitor);
        }

        /// <summary>
        /// Send post request to RTC server
        /// </summary>
        /// <param name="addRepositoryConnectString"> true to build full url (repo uri + serviceUri), false to use serviceUri as is</param>
        public ServerResponse SendPostRequest(ITeamRepository repository, String serviceURI, bool addRepositoryConnectString, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials, IProgressMonitor monitor)
        {
            // Stays null if building the request throws, and HandleProtocolErrors then receives
            // null.
            HttpWebRequest httpWebRequest = null;
            try
            {
                httpWebRequest = BuildPostRequest(repository, serviceURI, addRepositoryConnectString, parameters, timeout, responseFormat, sendCredentials);
                return SendRequest(httpWebRequest, monitor);
            }
            catch (WebException webException)
            {
                RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception sending post request for {0}: {1}", serviceURI, webException));
                // Timeouts are mapped before protocol errors, so a slow server is reported as a
                // timeout even during login.
                if (webException.Status == WebExceptionStatus.Timeout)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Timed out in authentication request");
                    throw new RepositoryConnectionTimedoutException(webException.Message, repository);
                }
                else if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    return HandleProtocolErrors(repository, httpWebRequest, timeout, sendCredentials, webException, monitor);
                }
                else
                {
                    // The monitor is checked only for non-protocol failures, because an abort
                    // caused by cancel shows up as a non-protocol WebException.
                    if (monitor.Canceled)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Canceled authentication request");
                        throw new System.OperationCanceledException();
                    }
                    throw new RepositoryConnectionException(webException.Message, repository);
                }
            }
        }

        /// <summary>
        /// Send get request to RTC server
        /// </summary>
        public ServerResponse SendGetRequest(String serviceURI, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials, IProgressMonitor monitor)
        {
            return SendGetRequest(serviceURI, true, parameters, timeout, responseFormat, sendCredentials, monitor);
        }

        /// <summary>
        /// Send get request to RTC server.
        /// </summary>
        public ServerResponse SendGetRequest(String serviceURI, bool addRepositoryConnectString, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, bool sendCredentials, IProgressMonitor monitor)
        {
            HttpWebRequest httpWebRequest = null;
            try
            {
                // BeginWork may replace the monitor, so the reassigned instance is the one
                // completed in finally.
                monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryHttpTransportResources.SendingRequest, 100);
                httpWebRequest = BuildGetRequest(serviceURI, addRepositoryConnectString, parameters, timeout, responseFormat, sendCredentials);
                return SendRequest(httpWebRequest, new SubProgressMonitor(monitor, 50));
            }
            catch (WebException webException)
            {
                RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception sending get request for {0}: {1}", serviceURI, webException));
                if (webException.Status == WebExceptionStatus.Timeout)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Timed out in InitializeData request");
                    throw new RepositoryConnectionTimedoutException(webException.Message, repository);
                }
                else if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    return HandleProtocolErrors(repository, httpWebRequest, timeout, sendCredentials, webException, monitor);
                }
                else
                {
                    if (monitor.Canceled)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Canceled initialization request");
                        throw new System.OperationCanceledException();
                    }
                    throw new RepositoryConnectionException(webException.Message, repository);
                }
            }
            finally
            {
                // Runs even when a redirect or another exception escapes, so the monitor always
                // finishes.
                monitor.Done();
            }
        }

        public ServerResponse SendGetRequest(String serviceURI, int timeout, ResponseFormat responseFormat, bool sendCredentials, IProgressMonitor monitor)
        {
            return SendGetRequest(serviceURI, null, timeout, responseFormat, sendCredentials, monitor);
        }

        /// <summary>
        /// Validates the server certificate. Only certificates without policy errors are accepted.
        /// </summary>
        private static bool ServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Set as the global validation callback, so any TLS policy error rejects the
            // connection for every request in the process.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        #region Http Error Code Handling 

        /// <summary>
        /// Maps a protocol error to the matching exception, or follows the redirect if the server asks for one.
        /// </summary>
        private ServerResponse HandleProtocolErrors(ITeamRepository repository, HttpWebRequest request, int timeout, bool sendCredentials, WebException e, IProgressMonitor monitor)
        {
            if (e.Response != null)
                e.Response.Close();
            // The status code is checked before the Unauthorized and proxy checks because
            // e.Response may be null or not HTTP.
            if (e.Response is HttpWebResponse)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // A 401 that carries a WWW-Authenticate header is retried by re-sending the
                    // request; a 401 without one is a login failure.
                    if (IsRedirectRequired(response))
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Login needs a redirect at the client");
                        // Send out new request with the redirected info from the last response
                        return RedirectRequest(request, timeout, sendCredentials, new SubProgressMonitor(monitor, 50));
                    }    
                    else
                    {
                        throw new AuthenticationFailedException(e.Message, repository);
                    }
                }
                else if (response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    throw new ProxyAuthenticationRequiredException(repository);
                }
            }
            
            // Every other status, such as 404 or 500, becomes a generic connection error.
            throw new RepositoryConnectionException(e.Message, repository);
        }

        /// <summary>
        /// This method will handle redirect when new request be sent.
        /// </summary>
        /// <param name="sendCredentials">If credentials should be added as HTTP headers</param>
        /// <returns>ServerResponse - The ServerResponse based on the redirected response</returns>
        private ServerResponse RedirectRequest(HttpWebRequest request, int timeout, bool sendCredentials, IProgressMonitor monitor)
        {
            // Kept outside the try so the catch can log which URI failed.
            HttpWebRequest redirectedRequest = null;
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryHttpTransportResources.RedirectingRequest, 100);
                int redirectCount = 0;
                // A new request is built from the URI only; the original body and credentials are
                // not copied, and headers are set again.
                redirectedRequest = (HttpWebRequest)WebRequest.Create(request.RequestUri);
                // Copy the method property
                redirectedRequest.Method = request.Method;

                RTCTrace.Msg(TraceLevel.Warning, "Configuring the redirect request with Uri " + request.RequestUri);
                ServerResponse serverResponse = SendRequestHandleRedirects(redirectedRequest, timeout,
                                                                sendCredentials);

                HttpWebResponse webResponse = serverResponse.WebResponse;
                // As long as we keep redirects we need to continue to redirect.
                while (IsRedirectResponse(webResponse) && redirectCount < MAX_REDIRECTS)
                {
                    // The Location header is resolved against the response URI; a missing or
                    // unusable value is reported as a connection error.
                    String location = webResponse.Headers["Location"];
                    Uri locationUri;
                    if (location == null || !Uri.TryCreate(webResponse.ResponseUri, location, out locationUri))
                        throw new RepositoryConnectionException("Redirect response has no valid Location header", repository);
                    redirectedRequest = (HttpWebRequest)WebRequest.Create(locationUri);
                    RTCTrace.Msg(TraceLevel.Warning, "Configuring the redirect request with Uri " + webResponse.ResponseUri);
                    serverResponse = SendRequestHandleRedirects(redirectedRequest, timeout,
                                                                sendCredentials);
                    webResponse = serverResponse.WebResponse;
                    // Increment the redirect count
                    redirectCount++;
                }

                if (IsRedirectResponse(webResponse) && (redirectCount >= MAX_REDIRECTS))
                {
                    // we reached the maximum redirects without getting anywhere
                    throw new RepositoryConnectionException(RepositoryHttpTransportResources.Login_Failed_Too_Many_Redirects, repository);
                }

                return serverResponse;
            }
            catch (WebException webException)
            {
                if (webException.Response != null)
                    webException.Response.Close();
                Uri requestUri = redirectedRequest == null ? null : redirectedRequest.RequestUri;
                RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception sending redirected request for {0}: {1}", requestUri, webException));
                if (webException.Status == WebExceptionStatus.Timeout)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Timed out in authentication request");
                    throw new RepositoryConnectionTimedoutException(webException.Message, repository);
                }
                
                // Within redirects a 401 is final, so a second challenge is never retried.
                if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    if (webException.Response is HttpWebResponse)
                    {
                        HttpWebResponse response = webException.Response as HttpWebResponse;
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            throw new AuthenticationFailedException(webException.Message, repository);
                        }
                        else if (response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                        {
                            throw new ProxyAuthenticationRequiredException(repository);
                        }
                    }
                    throw new RepositoryConnectionException(webException.Message, repository);
                }
                
                // Only non-protocol failures check the cancel flag, matching SendGetRequest and
                // SendPostRequest.
                if (monitor.Canceled)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Canceled authentication request");
                    throw new System.OperationCanceledException();
                }
                throw new RepositoryConnectionException(webException.Message, repository);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Based on the parameters sent it will call out to the specified webserver, with the proper and
        /// necessary credentials to make a connection.
        /// </summary>
        /// <param name="redirectedRequest">The request being made</param>
        /// <param name="timeout">Timeout for a given http request</param>
        /// <param name="sendCredentials">If credentials should be added as HTTP headers</param>
        /// <returns>ServerResponse</returns>
        private ServerResponse SendRequestHandleRedirects(HttpWebRequest redirectedRequest, int timeout, bool sendCredentials)
        {
            ConfigureRequestHeader(redirectedRequest, sendCredentials);
            // autoRedirect is false so each 3xx reaches the caller and the redirect loop counts
            // it.
            ConfigureRequest(redirectedRequest, timeout, repository.ConnectionInfo.OptionalProxy, false, sendCredentials);
            // This bypasses SendRequest, so no cancel polling is registered and a hung redirect
            // cannot be aborted by the user.
            return new ServerResponse((HttpWebResponse) redirectedRequest.GetResponse());
        }

        /// <summary>
        /// Take the given webResponse and apply to the headers.
        /// </summary>
        /// <param name="webResponse">Response from the web server</param>
        /// <returns>true if we need a redirect, false otherwise</returns>
        private bool IsRedirectRequired(HttpWebResponse webResponse)
        {
            // Only a 401 whose response carries WWW-Authenticate counts as a redirect to follow.
            if (webResponse != null && webResponse.Headers[WWW_Authenticate] != null && webResponse.StatusCode == HttpStatusCode.Unauthorized)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether the response status is one of the http redirect codes.
        /// </summary>
        private static bool IsRedirectResponse(HttpWebResponse response)
        {
            // 300, 304 and 308 are not treated as redirects.
            HttpStatusCode status = response.StatusCode;
            return status == HttpStatusCode.Found
                || status == HttpStatusCode.MovedPermanently
                || status == HttpStatusCode.SeeOther
                || status == HttpStatusCode.TemporaryRedirect;
        }

        /// <summary>
        /// Sends a test request to the repository and processes the authentication headers of the failed response.
        /// </summary>
        public bool Challenge(ITeamRepository repository, IProgressMonitor monitor)
        {
            bool authRequired = false;
            HttpWebRequest httpWebRequest = null;

            try
            {
                // A test GET to the repository root sends no credentials, so the server shows
                // which authentication scheme it expects.
                monitor = ProgressMonitorUtil.BeginWork(monitor, String.Empty, 100);
                //passing 0 for no timeout
                httpWebRequest = BuildGetRequest(String.Empty, null, 0, ResponseFormat.TEXT_PLAIN, false);

                //send a test request to see if RTC authentication is required
                SendRequest(httpWebRequest, new SubProgressMonitor(monitor, 50));

            }
            catch (WebException webException)
            {
                // process the authentication response
                ProcessAuthHeaders(webException.Response, httpWebRequest, out authRequired, monitor);
                if (webException.Response != null)
                    webException.Response.Close();
            }
            finally
            {
                monitor.Done();
            }
            return authRequired;
        }

        private void ProcessAuthHeaders(WebResponse errorResponse, HttpWebRequest request, out bool isOIDCSSO, IProgressMonitor monitor)
        {
            bool dummyAuthRequired;
            // The original request and reauthenticate=true are passed, so Negotiate retries and
            // the interactive SSO fallback both stay possible.
            ProcessAuthHeaders(errorResponse, request, true, out isOIDCSSO, out dummyAuthRequired, monitor);
        }

        /// <summary>
        /// Use this method to process the authentication reponse part of 401 response. 
        /// This method does not check whether RC3 authentication is required.To do so use Challenge method.
        /// </summary>
        /// <param name="errorResponse"> server response containing the 401 error</param>
        /// <param name="authrequired"> authrequired flag is set to false if no further authentication is required. If 
        /// set to true that may indicate automatic authentication did not work.</param>
        public void ProcessAuthHeaders(WebResponse errorResponse, out bool authrequired, IProgressMonitor monitor)
        {
            bool dummyIsOIDCSSO;
            // No request and reauthenticate=false are passed, so Negotiate is not retried and no
            // interactive SSO fallback is made.
            ProcessAuthHeaders(errorResponse, null, false, out dummyIsOIDCSSO, out authrequired, monitor);
        }

        private void ProcessAuthHeaders(WebResponse errorResponse, HttpWebRequest request, bool reauthenticate, out bool isOIDCSSO, out bool authrequired, IProgressMonitor monitor)
        {
            // The defaults mean not SSO and auth still required, which covers a null response or a
            // missing challenge header.
            isOIDCSSO = false;
            authrequired = true;

            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, String.Empty, 50);
                if (errorResponse != null)
                {
                    WebHeaderCollection headerCollection = errorResponse.Headers;
                    String authHeader = headerCollection[HttpResponseHeader.WwwAuthenticate];

                    if (!String.IsNullOrEmpty(authHeader))
                    {
                        //Since this is SSO using OIDC, the try to access resource/home page should fail and it should give a URI to
                        //use to login at SSO Provider
                        if (authHeader.ToLower().Contains("Bearer".ToLower()))
                        {
                            isOIDCSSO = true;

                            //Get the url to be used to login at SSO Provider
                            String redirectAuthURL = headerCollection.Get("X-JSA-AUTHORIZATION-REDIRECT");
                            // prompt=none asks the provider for a silent login. If the redirect
                            // header is missing, this becomes just "&prompt=none".
                            String ssoURL = redirectAuthURL + "&prompt=none";

                            //Now use this URL and make a silent login http call
                            bool silentLogin = false;
                            ServerResponse serverResponse = null;
			                    int responseCode = 0;
                            try
                            {
                                serverResponse = SendGetRequest(ssoURL, false, null, 0, ResponseFormat.TEXT_PLAIN, silentLogin, new SubProgressMonitor(monitor, 25));
                            }
                            catch (AuthenticationFailedException authException)
                            {
                                int? status = authException.StatusCode;
                                if (status.HasValue && status == (int)HttpStatusCode.Unauthorized) {
                                	responseCode = (int)HttpStatusCode.Unauthorized;
                                }
                                // Returns on an authentication failure, but the finally below
                                // still runs, so a 401 can still start the interactive retry.
                                return;
                            }
                            finally
                            {
                                // Any sign that login is still needed triggers the interactive
                                // attempt; only a clean silent response clears authrequired.
                                if ((serverResponse != null && (serverResponse.AuthRequired || serverResponse.WebResponse.StatusCode == HttpStatusCode.Unauthorized || serverResponse.WebResponse.GetResponseHeader("X-JSA-LOGIN-REQUIRED") == "true")) || (responseCode == (int)HttpStatusCode.Unauthorized))
                                {
                                    //No point in re-authenticating if no url to authenticate
                                    if (reauthenticate == true)
                                    {
                                        //Login maybe required, please do ssoURL call again and pop up a visible browser 
                                        serverResponse = SendGetRequest(redirectAuthURL, false, null, 0, ResponseFormat.TEXT_PLAIN, true, new SubProgressMonitor(monitor, 25));
                                        RTCTrace.Msg(TraceLevel.Info, serverResponse.WebResponse.Headers);
                                    }
                                }
                                else
                                {
                                    authrequired = false;
                                }
                            }
                        }

                        // set credentials and re-try request
                        if (authHeader.Equals("Negotiate", StringComparison.OrdinalIgnoreCase) && request != null)
                        {
                            // An empty CredentialCache replaces the earlier credentials before the
                            // request is sent again.
                            request.Credentials = new CredentialCache();
                            try
                            {
                                // The already-sent request object is sent again; any failure is
                                // only traced and never reaches the caller.
                                SendRequest(request, new SubProgressMonitor(monitor, 50));
                            }
                            catch (Exception e)
                            {
                                RTCTrace.Msg(TraceLevel.Info, e);
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }

            return;
        }
        #endregion
        
    /// <summary>
    /// Ties a pending request to its monitor and to the wait handle that polls for cancel.
    /// Nested, so it does not clash with the service layer's public RequestState.
    /// </summary>
    class RequestState
    {
        public HttpWebRequest Request { get; set; }
        public IProgressMonitor ProgressMonitor { get; set; }
        /// <summary>
        /// Assigned after registration, so the callback checks it for null if it fires first.
        /// </summary>
        public RegisteredWaitHandle Handle { get; set; }

        public RequestState(HttpWebRequest request, IProgressMonitor monitor)
        {
            Request = request;
            ProgressMonitor = monitor;
        }
    }
    }
}
