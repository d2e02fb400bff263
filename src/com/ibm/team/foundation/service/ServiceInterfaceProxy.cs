using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;

namespace com.ibm.team.foundation.service
{
    using System;
    using System.Text;
    using System.Diagnostics;
    using System.Collections;
    using System.Reflection;
    using System.Net;
    using System.Threading;
    using System.Runtime.Remoting.Messaging;

    using com.ibm.team.foundation.core.client;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.dtos;
    using com.ibm.team.repository;
    using com.ibm.team.RTC.NET.diagnostic;

    // Use for stateless internal exceptions rather than ApplicationExceptions.
    // Be sure to still derive from ApplicationException if expecting the client
    // to handle.
    [System.Serializable]
    public class RestTransportException : Exception
    {
        public RestTransportException(String message)
            : base(message)
        {
        }

        public RestTransportException(String message, Exception innerException)
            : base(message, innerException)
        {

        }
    }

    [System.Serializable]
    public class RestHttpException : RestTransportException
    {
        public RestHttpException(String message)
            : base(message)
        {
        }

        public RestHttpException(String message, Exception innerException)
            : base(message, innerException)
        {

        }
    }

    [System.Serializable]
    public class RestAuthenticationException : RestTransportException
    {
        public RestAuthenticationException(String message)
            : base(message)
        {
        }

        public RestAuthenticationException(String message, Exception innerException)
            : base(message, innerException)
        {

        }
    }

    [System.Serializable]
    public class DaemonAuthenticationRequiredException : TeamRepositoryException
    {
        public DaemonAuthenticationRequiredException(String message)
            : base(message)
        {
        }

        public DaemonAuthenticationRequiredException(String message, Exception innerException)
            : base(message, innerException)
        {

        }

        public DaemonAuthenticationRequiredException(String message, String requestURI, int? statusCode,
            String remoteStackTrace, String remoteExceptionType, Exception innerException)
            : base(message, requestURI, statusCode, remoteStackTrace, remoteExceptionType, innerException, null)
        {
        }
    }

    /// <summary>
    /// Creates a RESTful transparent proxy
    /// </summary>
	public abstract class WebRequestInvocationProxy : System.Runtime.Remoting.Proxies.RealProxy
	{
        // Mime type and character encoding informaiton specified as part of request.  Do not modify.
        public const String REQUEST_HEADER_ACCEPT_CHARSET = "ISO-8859-1,utf-8;q=0.7,*;q=0.7";
        public const String REQUEST_HEADER_CONTENT_TYPE = "application/x-www-form-urlencoded";
        public const String REQUEST_HEADER_ACCEPT = "text/json";

        public const String USER_AGENT = "RTC_VS_Client spnego-enabled";

        public const String X_Requested_With = "X-Requested-With";

        public const String X_Requested_With_Value = "XMLHttpRequest";

        public const String Csrf_Header = "X-Jazz-CSRF-Prevent";
        
        public const String JSESSION_STR = "JSESSIONID";

        public const String JSESSION_EQUAL_STR = JSESSION_STR + "=";

        /// <summary>
        /// Line contains: header portion of what server sent: status code and any failure message.
        /// </summary>
        public const String AUTH_FAILED_MSG = "authfailed";
        /// <summary>
        /// Line contains: header portion of what server sent: status code and any failure message.
        /// </summary>
        public const String AUTH_REQUIRED_MSG = "authrequired";
        /// <summary>
        /// request and response header - authenticates the user;  non-empty string and optional key to say the authentication credentials
        /// were in the header of the response.
        /// </summary>
        public const String RESPONSE_AUTH_MSG_KEY = "X-com-ibm-team-repository-web-auth-msg";

        /// <summary>
        /// request header to allow unauthenticated programmatic login by specifying userid and password in headers.
        /// </summary>
        public const String AUTH_SPECIAL_USERAUTH = "X-com-ibm-team-userid";

        public const String BASIC_AUTHENTICATION_TYPE = "Basic";

        public const String HTTP_METHOD_GET = "GET";

        public const String HTTP_METHOD_POST = "POST";

        public const String HTTP_METHOD_PUT = "PUT";

        public const String HTTP_METHOD_DELETE = "DELETE";

        // URL concatenation separators
        public const String SLASH_SEPARATOR = "/";

        public const String PARAMETER_SEPARATOR = "&";

        public const String NAME_VALUE_CONNECTOR = "=";

        // Default servlet timeout
        private const int DEFAULT_TIMEOUT= 500;

        public const String JAZZ = "jazz";

        protected const String POST = "post";
        protected const String GET = "get";
        protected const String PUT = "put";
        protected const String DELETE = "delete";

        public static void SetClientVersionHeaderValue(HttpWebRequest request)
        {
            if (request != null && request.Headers != null)
            {
                request.Headers["X-com-ibm-team-configuration-versions"] = ClientVersion.GetClientVersionHeaderValue();
            }
        }

        protected WebRequestInvocationProxy(Type myType)
            : base(myType)
		{
        }

        protected virtual RequestState CreateRequestState(MethodCallMessageWrapper mc)
        {
            return new RequestState(mc, GetMonitor(mc));
        }


        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.Infrastructure)]
		public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage myIMessage)
		{
            // The remoting call message is wrapped so it can be handed to the request state and
            // returned with its arguments in the reply message.
            MethodCallMessageWrapper mc = new MethodCallMessageWrapper((System.Runtime.Remoting.Messaging.IMethodCallMessage)myIMessage);

            RequestState requestState = CreateRequestState(mc);
            // Every outcome, whether result, cancellation or exception, releases the request
            // state's references and closes its two events in the finally block.
            try
            {
                PerformRequest(requestState);

                // Cancellation is checked before any recorded exception, so a cancelled call
                // always surfaces as OperationCanceledException even when an abort also left an
                // error behind.
                if (requestState.RequestCanceled)
                {
                    throw new OperationCanceledException();
                }

                Exception thrown = requestState.ThrownException;
                if (thrown != null)
                {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Request {0}: {1}", requestState.RequestId, thrown)); // $NON-NLS-1$
                    // The remote exception's stack trace is copied before rethrowing, because
                    // "throw thrown" below replaces the StackTrace with this frame.
                    if (thrown is TeamRepositoryException)
                    {
                        ((TeamRepositoryException)thrown).OriginalStackTrace = thrown.StackTrace;
                    }
                    throw thrown;
                }
                
                object result = requestState.ReturnObject;
                return new System.Runtime.Remoting.Messaging.ReturnMessage(result, mc.Args, mc.ArgCount, mc.LogicalCallContext, mc);
            }
            finally
            {
                requestState.Clear();
            }
        }

        protected void PerformRequest(RequestState rs)
        {
            // Local time is taken here and used both in the start trace line and for the duration
            // measured in the finally block.
            DateTime start = DateTime.Now;
            try
            {
                // The call done by the sub class
                InitializeCall(rs);

                string method = GetRequestMethod(rs.MethodCallMessage);
                string uri;
                string body;

                // A GET call yields an empty body with the parameters put in the query string;
                // other calls yield an empty uri query and the parameters as the body.
                EvaluateUriAndParameters(rs.MethodCallMessage, out uri, out body);

                RTCTrace.Msg(TraceLevel.Info, String.Format("Executing Request {0}, {1}: {2} {3}", rs.RequestId, start, uri, GetBodyForTrace(rs, body))); // $NON-NLS-1$

                // Setting this to -1 removes the limit on how much of an error response body is
                // kept, so ProcessError can read the whole server error text.
                HttpWebRequest.DefaultMaximumErrorResponseLength = -1;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.Method = method;
                rs.Request = request;
                rs.RequestURI = uri;

                // Subclasses add headers such as cookies or the CSRF header here, after the method
                // and URI are set but before any body is written.
                ConfigureRequest(rs);
                
                // A body is sent only when there are parameters; an empty body sends no request
                // stream, even for a POST.
                if (!String.IsNullOrEmpty(body))
                {
                    rs.PostData = GenerateBodyContents(rs.MethodCallMessage,body);
                    request.ContentType = GetContentType();
                    // ContentLength must be set before BeginGetRequestStream, and it must equal
                    // the byte count written in PostCallback.
                    request.ContentLength = rs.PostData.Length;

                    request.BeginGetRequestStream(new AsyncCallback(PostCallback), rs);
                    // This blocks until PostCallback signals, and PostCallback sets the event in
                    // its finally block, so this wait returns even when the write fails.
                    rs.PostDone.WaitOne();
                }

                // No sense continuing.
                if (rs.ThrownException != null || rs.RequestCanceled)
                {
                    return;
                }

                if (rs.ProgressMonitor != null)
                {
                    // The monitor gets 10 units of work once the request, and any body, has been
                    // sent.
                    rs.ProgressMonitor.Worked(10);
                }

                IAsyncResult webRequestResult = request.BeginGetResponse(new AsyncCallback(ResponseCallback), rs);
                // The wait polls every DEFAULT_TIMEOUT milliseconds, so ScanTimeoutCallback can
                // abort the request once the monitor is cancelled.
                rs.WaitHandle = ThreadPool.RegisterWaitForSingleObject(rs.RequestDone, new WaitOrTimerCallback(ScanTimeoutCallback), rs, DEFAULT_TIMEOUT , false);

                // This is signalled by ResponseCallback on error or cancel, or by ReadCallback
                // when reading stops.
                rs.RequestDone.WaitOne();
            }
            catch (Exception e)
            {
                // Exceptions thrown on this thread are stored rather than rethrown; Invoke
                // rethrows them after the cleanup below has run.
                rs.ThrownException = e;
                return;
            }
            finally
            {
                if (rs.WaitHandle != null)
                {
                    rs.WaitHandle.Unregister(null);
                }

                // Dispose of response
                CloseRequest(rs);

                // Report done absolute progress if this is a residual split off
                ProgressMonitorUtil.IncrementParentMonitorCount(rs.ProgressMonitor, rs.RequestId);

                // The call done by the sub class
                EndCall(rs);

                TimeSpan difference = DateTime.Now - start;
                // The line after "####" gives request id, seconds and received byte count,
                // separated by colons, so it can be parsed.
                RTCTrace.Msg(TraceLevel.Info, String.Format("Request {0}: Duration {1:0.00} sec ####{2}:{3}:{4}:{5}", rs.RequestId, difference.TotalSeconds, 1, rs.RequestId, difference.TotalSeconds,rs.byteBuffer.Count )); // $NON-NLS-1$
            }

           
        }

        protected virtual byte [] GenerateBodyContents(MethodCallMessageWrapper wrapper, String body)
        {
            return System.Text.Encoding.UTF8.GetBytes(body);
        }
        protected virtual String GetContentType()
        {
            return REQUEST_HEADER_CONTENT_TYPE;
        }

        private static void CloseRequest(RequestState rs)
        {
            HttpWebResponse response = rs.Response;
            if (response != null)
            {
                try
                {
                    response.Close();
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Request {0}: Problem disposing response {1}", rs.RequestId, e)); // $NON-NLS-1$
                }
            }
        }

        /// <summary>
        /// The parameter is named uri but receives the request body. For postLogin, the value after
        /// "&amp;password=" is masked up to the next '&amp;' or the end of the text. For example,
        /// "a=1&amp;password=x&amp;b=2" becomes "a=1&amp;password=***&amp;b=2".
        /// </summary>
        protected virtual String GetBodyForTrace(RequestState rs, String uri)
        {
            if ("postLogin".Equals(rs.MethodCallMessage.MethodName))  // $NON-NLS-1$
            {
                
                // This is the password
                int pwIndex = uri.IndexOf("&password="); // $NON-NLS-1$
                if (pwIndex != -1)
                {
                    // Account for text of &password= 
                    pwIndex += "&password=".Length; // $NON-NLS-1$

                    // Skip to next parameter, or end of uri
                    int parameterIndex = uri.IndexOf('&', pwIndex);
                    if (parameterIndex == -1)
                    {
                        parameterIndex = uri.Length;
                    }
                    String bodyToPrint = uri.Substring(0, pwIndex) + "***" + uri.Substring(parameterIndex); // $NON-NLS-1$
                    return bodyToPrint;
                }
                else
                {
                    return uri;
                }

            }
            else
            {
                return uri;
            }

        }

        /// <summary>
        /// Determine HTTP method to use when sending request.
        /// 
        /// POST, GET, PUT or DELETE, taken from the prefix of the method name.
        /// </summary>
        private static String GetRequestMethod(MethodCallMessageWrapper mc)
        {
            String method = GET.ToUpper();
            if (mc.MethodName.StartsWith(POST))
            {
                method = POST.ToUpper();
            }
            else if (mc.MethodName.StartsWith(GET))
            {
                method = GET.ToUpper();
            }
            else if (mc.MethodName.StartsWith(PUT))
            {
                method = PUT.ToUpper();
            }
            else if (mc.MethodName.StartsWith(DELETE))
            {
                method = DELETE.ToUpper();
            }

            return method;
        }


        protected abstract void InitializeCall(RequestState requestState);
        protected abstract void EndCall(RequestState requestState);
        protected abstract string GetBaseURI();
        #region ResponseCallback

        /// <summary>
        /// Process the response and the POST data.
        /// </summary>
        private void ResponseCallback(IAsyncResult ar)
        {
            RequestState rs = (RequestState)ar.AsyncState;
            // Some sort of exception happen in ReadCallback and WebRequest is disposed
            if (rs.Request == null)
            {
                return;
            }
            String requestAddress = rs.Request.Address.ToString();

            try
            {
                HttpWebResponse response = (HttpWebResponse)(rs.Request.EndGetResponse(ar));
                rs.Response = response;
                // A subclass may set ThrownException or cancel here, which stops reading the body.
                CheckResponseForAuthentication(rs);
                if (rs.ThrownException != null || rs.RequestCanceled)
                {
                    return;
                }

                Stream responseStream = rs.Response.GetResponseStream();
                rs.ResponseStream = responseStream;
                // Success does not signal RequestDone here; the read chain in ReadCallback signals
                // it when reading stops.
                rs.ResponseStream.BeginRead(rs.ReadBuffer, 0, RequestState.BUF_SIZE, new AsyncCallback(ReadCallback), rs);
            }
            catch (Exception e)
            {
                // HTTP error statuses arrive as a ProtocolError WebException; the error body is
                // turned into a typed TeamRepositoryException.
                if (e is WebException && ((WebException)e).Status == WebExceptionStatus.ProtocolError)
                {
                    // This error could be caused for several reasons (needs to be authenticated, could not find the
                    // class being looked for, etc.)
                    HttpWebResponse httpWebResponse = (HttpWebResponse)(((WebException)e).Response);
                    HttpStatusCode error = httpWebResponse.StatusCode;
                    rs.ThrownException = ProcessError(error, httpWebResponse, requestAddress);
                }                
                // Something wrong deserializing the error
                else if (e is com.ibm.team.foundation.service.jsondeserializer.DeserializerException)
                {
                    rs.ThrownException = e;
                }
                else if (!rs.RequestCanceled)
                {
                    rs.ThrownException = new RestTransportException(String.Format(resources.ServiceInterfaceProxyResources.WebRequestInvocationProxy_error_exception_occured, requestAddress), e);
                    return;
                }
            }
            finally
            {
                // Wake up for exceptions but not for reads.  Incomplete read
                // drops through to ReadCallback.
                if (rs.RequestCanceled || rs.ThrownException != null)
                {
                    rs.RequestDone.Set();
                }
            }
        }

        protected virtual void ConfigureRequest(RequestState rs)
        {

        }

        protected virtual void CheckResponseForAuthentication(RequestState rs)
        {

        }


        #endregion  /*  ResponseCallback  */

        #region ReadCallback
        /// <summary>
        /// Process response stream.
        /// </summary>
        private void ReadCallback(IAsyncResult asyncResult)
        {
            RequestState rs = (RequestState)asyncResult.AsyncState;

            bool continueRead = false;
            // The stream is captured once, so the close in the finally block uses the same stream
            // that was read.
            Stream responseStream = rs.ResponseStream;

            // Some sort of exception happen in ReadCallback and Stream is disposed
            if (rs.ResponseStream == null)
            {
                return;
            }

            try
            {
                // Read the rest of the response, 1024 bytes left at a time 
                int read = responseStream.EndRead(asyncResult);

                // Read some bytes from the connection
                if (read > 0)
                {
                    // A subclass may return false for continueRead to stop early; the stream is
                    // then closed and the request finished without calling HandleEndOfRead.
                    HandleBytesRead(rs, read, out continueRead);

                    // Queue another read
                    if (continueRead)
                    {
                        responseStream.BeginRead(rs.ReadBuffer, 0, RequestState.BUF_SIZE, new AsyncCallback(ReadCallback), rs);
                    }
                }
                // All done
                else
                {
                    // Zero bytes read means end of stream, and only then is the whole buffer
                    // deserialized into the return object.
                    HandleEndOfRead(rs);
                }
            }
            catch (WebException e)
            {
                continueRead = false;
                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse httpWebResponse = (HttpWebResponse)(e.Response);
                    HttpStatusCode error = httpWebResponse.StatusCode;
                    rs.ThrownException = ProcessError(error, httpWebResponse, rs.RequestURI);
                }
                else if (!rs.RequestCanceled)
                {
                    rs.ThrownException = new RestTransportException(String.Format(resources.ServiceInterfaceProxyResources.WebRequestInvocationProxy_error_exception_occured, rs.RequestURI), e);
                }
            }
            catch (Exception e)
            {
                continueRead = false;
                // Something wrong deserializing the error
                if (e is com.ibm.team.foundation.service.jsondeserializer.DeserializerException)
                {
                    rs.ThrownException = e;
                }
                else
                {
                    rs.ThrownException = new RestTransportException(String.Format(resources.ServiceInterfaceProxyResources.WebRequestInvocationProxy_error_exception_occured, rs.RequestURI), e);
                }
            }
            finally
            {
                // Are we done?
                if (!continueRead)
                {
                    try
                    {
                        responseStream.Close();
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("Request {0}: Problem closing response stream {1}", rs.RequestId, e)); // $NON-NLS-1$
                    }

                    rs.RequestDone.Set();
                }
            }
        }

        /// <summary>
        /// The default keeps every byte and always continues, so the whole body is accumulated in
        /// byteBuffer.
        /// </summary>
        protected virtual void HandleBytesRead(RequestState rs, int read, out bool continueRead)
        {
            AppendBuffer(rs.byteBuffer, rs.ReadBuffer, read);
            continueRead = true;
        }

        protected virtual void HandleEndOfRead(RequestState rs)
        {
            rs.ReturnObject = ProcessResponse(rs.MethodCallMessage, rs.byteBuffer.ToArray());
        }


        private void AppendBuffer(List<byte> src, byte[] buffer, int read)
        {
            for (int i = 0; i < read; i++)
            {
                src.Add(buffer[i]);
            }
        }
        #endregion  /* ReadCallback */

        #region PostCallback
        /// <summary>
        /// Process request stream.
        /// </summary>
        private static void PostCallback(IAsyncResult asyncResult)
        {
            RequestState rs = (RequestState)asyncResult.AsyncState;
            HttpWebRequest request = rs.Request;

            try
            {
                // Disposing the stream finishes the body, and only then does BeginGetResponse send
                // a complete request.
                using (Stream stream = request.EndGetRequestStream(asyncResult))
                {
                    byte[] postData = rs.PostData;
                    stream.Write(postData, 0, postData.Length);
                }
            }
            catch (Exception e)
            {
                // Something wrong deserializing the error returned by server
                if (e is com.ibm.team.foundation.service.jsondeserializer.DeserializerException)
                {
                    rs.ThrownException = e;
                }
                else
                {
                    rs.ThrownException = new RestTransportException(String.Format(resources.ServiceInterfaceProxyResources.WebRequestInvocationProxy_error_exception_occured, rs.RequestURI), e);
                }
            }
            finally
            {
                rs.PostDone.Set();
            }
        }
        #endregion  /*  PostCallback  */

        #region ScanTimeoutCallback
        /// <summary>
        /// Process any timed out requests for cancellation.
        /// </summary>
        private static void ScanTimeoutCallback(object state, bool timedOut)
        {
            RequestState rs = (RequestState)state;
            if (rs != null)
            {
                // The timer fires every interval with timedOut true; it aborts only after
                // cancellation, through either the flag or the monitor. The registration repeats
                // until it is unregistered when the request ends.
                if (timedOut && rs.RequestCanceled)
                {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Request {0}: Cancelling", rs.RequestId)); // $NON-NLS-1$
                    rs.RequestCanceled = true;
                    if (rs.Request != null)
                    {
                        rs.Request.Abort();
                    }
                }
            }
        }

        #endregion  /*  ScanTimeoutCallback  */

        #region CSRFHeader
        /// <summary>
        /// The CSRF header carries the session id value; nothing is set for a null request or an
        /// empty id.
        /// </summary>
        protected void SetCSRFHeader(HttpWebRequest request, String jsessionid)
        {
            // Also set the Csrf_Header to the value of the session ID
            if (request != null && !String.IsNullOrEmpty(jsessionid))
            {
                request.Headers[Csrf_Header] = jsessionid;
            }
        }
        #endregion

        /// <summary>
        /// Returns the value of the first unexpired cookie named JSESSIONID, or null if there is
        /// none.
        /// </summary>
        protected String GetJsessionId(CookieCollection cc)
        {
            if (cc != null)
            {
                String sessionId = null;

                foreach (Cookie cookie in cc)
                {
                    if (!cookie.Expired)
                    {
                        if (JSESSION_STR.Equals(cookie.Name))
                        {
                            sessionId = cookie.Value;
                            break;
                        }

                    }
                }
                return sessionId;
            }
            return null;
        }

        /// <summary>
        /// Parses a raw Cookie header, for example "a=1; JSESSIONID=abc" gives "abc". Names are
        /// matched exactly and case sensitively.
        /// </summary>
        protected static String GetJsessionId(String cookie)
        {
            if (!String.IsNullOrEmpty(cookie))
            {
                foreach (string nextCookie in cookie.Split(';'))
                {
                    if (!String.IsNullOrEmpty(nextCookie))
                    {
                        string firstNextCookie = nextCookie.Trim();
                        if (firstNextCookie.StartsWith(JSESSION_EQUAL_STR))
                        {
                            return firstNextCookie.Substring(JSESSION_EQUAL_STR.Length);
                        }
                    }

                }
            }
            return null;
        }

        /// <summary>
        ///  Overridden by sub classes.
        /// </summary>
        protected virtual object ProcessResponse(System.Runtime.Remoting.Messaging.IMethodMessage mc, byte[] response)
        {
            string s = System.Text.Encoding.UTF8.GetString(response);
            // The response type comes from the interface method's declared return type.
            return jsondeserializer.RegExDeserializer.DeserializeToDTO(((MethodInfo)mc.MethodBase).ReturnType, s);
        }
        /// <summary>
        /// Overridden by session oriented invocation proxy.
        /// </summary>
        /// <param name="status"></param>
        /// <param name="httpWebResponse"></param>
        /// <param name="uri"></param>
        protected virtual TeamRepositoryException ProcessError(HttpStatusCode status, WebResponse httpWebResponse, String uri)
        {
            // A null result from the deserializer, meaning the body was not a recognised
            // exception, becomes a generic exception that carries the raw error text and status.
            using (StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream()))
            {
                String errorText = reader.ReadToEnd();
                TeamRepositoryException exception =
                    jsondeserializer.Deserializer.DeserializeTeamRepositoryException(errorText, uri, (int) status);
                if (exception != null)
                {
                    return exception;
                }
                else
                {
                    return new TeamRepositoryException(
                        String.Format(resources.ServiceInterfaceProxyResources.WebRequestInvocationProxy_error_remote_exception,
                            uri, status, errorText),
                        uri, (int) status, null, null, null, httpWebResponse);
                }
            }

        }

        protected virtual void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            string newUri = GenerateUri(mc);
            string parameters = GenerateParameters(mc);
            if (mc.MethodName.StartsWith(GET))
            {
                uri = newUri + "?" + parameters; // $NON-NLS-1$
                body = string.Empty;
            }
            else
            {
                uri = newUri;
                body = parameters;
            }
        }

        /// <summary>
        /// Generates a URI without parsing the arguments of the call
        /// 
        /// Supported methods are getFOO and postFOO
        /// 
        /// In these cases, FOO is substituted for the last segment of the URL
        /// Other methods are ignored.
        /// </summary>
        protected string GenerateUri(IMethodMessage mc)
        {
            String name = null;
            // This uses the same prefix order as GetRequestMethod, so URI and HTTP method agree.
            if (mc.MethodName.StartsWith(POST))
            {
                int startName = POST.Length;
                name = mc.MethodName.Substring(startName, mc.MethodName.Length - startName);
            }
            else if (mc.MethodName.StartsWith(GET))
            {
                int startName = GET.Length;
                name = mc.MethodName.Substring(startName, mc.MethodName.Length - startName);
            }

            string uri = GetBaseURI() + "service/" + EvaluateServiceName(mc) + "/" + name; // $NON-NLS-2$ $NON-NLS-1$
            return uri;
        }

        /// <summary>
        /// Serializes parameters for QueryString.  Only the first parameter is used.
        /// This method can be overridden in sub classes for specialized
        /// behavior.
        /// </summary>
        protected string GenerateParameters(IMethodMessage mc)
        {
            // Assume that the remote end can only process one, so take just the first.

            ParameterInfo[] parameters = mc.MethodBase.GetParameters();
            if (parameters.Length == 0)
            {
                return string.Empty;
            }
            return GenerateParameters(parameters[0], mc.Args[0]);
        }

        /// <summary>
        /// Generate a body or query string for parameter parm. 
        /// </summary>
        protected static string GenerateParameters(ParameterInfo parameter, Object parm)
        {
            Type parameterType = parameter.ParameterType;

            // Do not allow non service parameters to be part of the query strings
            if (!typeof(IParameterWrapper).IsAssignableFrom(parameterType))
            {
                return string.Empty;
            }
            else
            {
                FieldInfo[] fields = parameterType.GetFields();
                StringBuilder sb = new StringBuilder();

                // Each field in the parameter wrapper
                foreach (FieldInfo field in fields)
                {
                    // Ignore static fields or ReadOnly fields
                    const FieldAttributes ReadOnlyAndStatic = FieldAttributes.InitOnly | FieldAttributes.Static;
                    // Only public instance fields that are writable are sent; null fields and null
                    // array elements are left out.
                    if ((field.Attributes & ReadOnlyAndStatic) == 0)
                    {
                        Type fieldType = field.FieldType;
                        Object fieldValue = field.GetValue(parm);

                        if (fieldValue != null)
                        {
                            string encodedKey = EncodeURLPart(field.Name);
                            if (!fieldType.IsArray)
                            {
                                AppendParameter(fieldType, encodedKey, fieldValue, sb);
                            }
                            else
                            {
                                // An array is represented by the key=value sequence.
                                foreach (Object element in (Array)fieldValue)
                                {
                                    if (element != null)
                                    {
                                        AppendParameter(fieldType.GetElementType(), encodedKey, element, sb);
                                    }
                                }
                            }

                        }

                    }
                }
                return sb.ToString();
            }
        }

        protected static String EncodeURLPart(String str)
        {
            return System.Web.HttpUtility.UrlEncode(str, Encoding.UTF8);
        }

        protected static String DecodeURLPart(String str)
        {
            return System.Web.HttpUtility.UrlDecode(str, Encoding.UTF8);
        }

        private static void AppendParameter(Type parameterType, string encodedKey, object valueObj, StringBuilder sb)
        {
            string value = ConvertParameterToString(parameterType, valueObj);
            if (sb.Length != 0)
            {
                sb.Append(PARAMETER_SEPARATOR);
            }

            // Constructs name=value
            sb.Append(encodedKey).Append('=').Append(EncodeURLPart(value));
        }

        /// <summary>
        /// Searches the RestServiceNameAttribute applied to the declaring type for the Name. 
        /// If none is found, assumes the declaring type name is the same as the service name.
        /// </summary>
        protected static string EvaluateServiceName(IMethodMessage mc)
        {
            MemberInfo type = mc.MethodBase.DeclaringType;

            foreach (Attribute attr in type.GetCustomAttributes(false))
            {
                RestServiceNameAttribute rsna = attr as RestServiceNameAttribute;
                if (rsna != null)
                {
                    return rsna.Name;
                }
            }

            // Remove strong qualification.
            return mc.TypeName.Remove(mc.TypeName.IndexOf(","));
        }

        private static string ConvertParameterToString(Type declaredType, Object valueObj)
        {
            // A nested wrapper value is sent as its JSON text, which is then URL-encoded like any
            // other value.
            if (valueObj is IParameterWrapper)
            {
                return jsonserializer.JSONSerializer.ToJSONString((IParameterWrapper)valueObj);
            }
            else
            {
                return valueObj.ToString();
            }
        }

        #region Monitor is a mess
        /// <summary>
        /// The first IProgressMonitor argument found is used; without one, progress and monitor
        /// cancellation are skipped.
        /// </summary>
        protected static IProgressMonitor GetMonitor(IMethodMessage mc)
        {
            foreach (object argument in mc.Args)
            {
                if (argument is IProgressMonitor)
                {
                    return (IProgressMonitor)argument;
                }
            }
            return null;
        }
        #endregion
    }

    /// <summary>
    /// This is a tracking object I use for determining which data is associated with each request.
    /// </summary>
    public class RequestState
    {
        // Read this many bytes at a time
        public const int BUF_SIZE = 1024;

        // Next request id
        static private int requestIdCounter=0;

        /// <summary>
        /// A unique number, primarily for easier debugging with console.
        /// </summary>
        public int RequestId { get; private set; }

        /// <summary>
        /// A reference to the progress monitor if present.
        /// </summary>
        public IProgressMonitor ProgressMonitor { get; private set; }

        /// <summary>
        /// The IMsg from the Invoke so that it can be returned to our client.
        /// </summary>
        public MethodCallMessageWrapper MethodCallMessage { get; private set; }

        /// <summary>
        /// An event indicating that the response has been processed.
        /// </summary>
        public ManualResetEvent RequestDone { get; private set; }

        /// <summary>
        /// An event indicating that the post has been sent to the server.
        /// </summary>
        public ManualResetEvent PostDone {get; private set;}

        /// <summary>
        /// The URI of the data being fetched.
        /// </summary>
        public String RequestURI {get; set;}

        /// <summary>
        /// Reference to the request stream.
        /// </summary>
        public HttpWebRequest Request {get; set;}

        /// <summary>
        /// Post body, used for POST methods only
        /// </summary>
        public byte[] PostData { get; set; }

        /// <summary>
        /// Data gathered from the server.
        /// </summary>
        public StringBuilder ResponseData { get; set; }

        /// <summary>
        /// Stores our return object as it is processed by the server.
        /// </summary>
        public Object ReturnObject { get; set; }

        public List<byte> byteBuffer;
        /// <summary>
        /// Used to cancel the request if it takes too long.  Reset by callers.
        /// Can only be set true.
        /// </summary>
        private bool requestCancelled;
        /// <summary>
        /// Reads true once set, or when the monitor reports cancellation, so callbacks notice a
        /// user cancel without the flag being set.
        /// </summary>
        public bool RequestCanceled 
        {
            get
            {
                if (requestCancelled)
                {
                    return true;
                }

                IProgressMonitor mon = ProgressMonitor;
                return mon != null && mon.Canceled;
            }
            set
            {
                requestCancelled = value;
            }
        }

        /// <summary>
        /// Used internally to keep track of the HttpAsyncResult so that we can Abort() the response.
        /// </summary>
        public IAsyncResult AsyncResult { get; set; }

        /// <summary>
        /// A timeout event used by an asynchronous process.
        /// </summary>
        public RegisteredWaitHandle WaitHandle { get; set; }

        /// <summary>
        /// A reference to the underlying response from the server.
        /// </summary>
        public HttpWebResponse Response { get; set; }

        /// <summary>
        /// If this request responds to an exception, then this will be non-null.
        /// </summary>
        public Exception ThrownException {get; set;}

        /// <summary>
        /// Open response stream.  Needed during deserialization.
        /// 
        /// Mitigable by deserilializing synchronously off of a MemoryStream.
        /// </summary>
        public Stream ResponseStream {get; set;}

        /// <summary>
        /// Needed for packingup the reads when it comes it too soon.
        /// </summary>
        public Byte[] ReadBuffer { get; set; }

        /// <summary>
        /// States whether the request has been performed beforehand... For now this can 
        /// only be set from outside RequestState for other uses. Currently only used Web request proxies.
        /// </summary>
        public bool IsRetry { get; set;}

        /// <summary>
        /// Not used in RequestState, can be set outside of RequestState. Currently used by Web request proxies.
        /// Each BetweenRequestOperation can set serializable data that can be accessed by it and other BetweenRequestOperations. 
        /// The type of the data is up to every BetweenRequestOperation to define.
        /// </summary>
        public Object Data {get; set;}

        /// <summary>
        /// Initializes the request state.
        /// </summary>
        /// <param name="callMessage"></param>
        /// <param name="monitor"></param>
        public RequestState(MethodCallMessageWrapper callMessage, IProgressMonitor monitor)
        {
            // Interlocked keeps ids unique across threads that create requests at the same time.
            RequestId = Interlocked.Increment(ref requestIdCounter );

            ProgressMonitor = monitor;
            MethodCallMessage = callMessage;
            RequestDone = new ManualResetEvent(false);
            PostDone = new ManualResetEvent(false);

            RequestURI = null;
            Request = null;
            PostData = null;
            ResponseData = new StringBuilder();
            ReturnObject = null;

            requestCancelled = false;
            AsyncResult = null;
            WaitHandle = null;
            Response = null;
            ThrownException = null;
            ResponseStream = null;
            ReadBuffer = new Byte[BUF_SIZE];
            byteBuffer = new List<byte>();

            IsRetry = false;

            Data = null;
        }

        /// <summary>
        /// Remove references that we don't need without closing any outstanding resources.
        /// </summary>
        public void Clear()
        {
            ProgressMonitor = null;
            MethodCallMessage = null;
            RequestURI = null;
            Request = null;
            PostData = null;
            ResponseData = null;
            ReturnObject = null;
            AsyncResult = null;
            WaitHandle = null;
            Response = null;
            ThrownException = null;
            ResponseStream = null;
            ReadBuffer = null;
            Data = null;

            RequestDone.Close();
            PostDone.Close();
        }
    }
}
