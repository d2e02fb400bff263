/*
 * Concrete proxies built on RepositoryRestInvocationProxy, each exposed through a static factory
 * that wraps a new instance with GetTransparentProxy and casts it to the service interface T, so
 * calls on T arrive here as method messages. Each subclass changes only the hooks it needs: how
 * the URI and body are built from the call's arguments, which Accept or Content-Type is sent, how
 * the raw response bytes are returned and how errors are wrapped. ResourceRestInvocationProxy is
 * the parent of most of them. GenericInvocationProxy also stores cookie, Accept and OSLC version
 * values set by intercepted calls and applies them to later requests on the same instance.
 */
using System;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Text;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Maps service methods onto URIs under the repository's "service/" path, or onto a
    /// caller-supplied relative path when the first parameter is a string, and hands back the
    /// response as raw bytes.
    /// </summary>
    public class ResourceRestInvocationProxy : RepositoryRestInvocationProxy
    {
        internal ResourceRestInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer) :
            base(myType, repository, acquireCookieContainer)
        {
        }

        /// <summary>
        /// The returned object is the transparent proxy typed as T; each call made on it is handled
        /// by this instance's overrides, and the other factories below follow the same pattern.
        /// </summary>
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new ResourceRestInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }

        /// <summary>
        /// Methods declared void get null; every other method receives the unparsed response bytes,
        /// whatever its declared return type.
        /// </summary>
        override protected Object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            return ((MethodInfo)mc.MethodBase).ReturnType == typeof(void) ? null : response;
        }

        override protected void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);
            // Runs after the base so it replaces the base's "text/json" Accept with a wildcard.
            rs.Request.Accept = "*/*";
        }

        override protected void EvaluateUriAndParameters(IMethodMessage mc, out String uri, out String body)
        {
            ParameterInfo[] paramRecords = mc.MethodBase.GetParameters();
            
            // The branch follows the declared type of the first parameter, not the runtime
            // argument: a string first parameter means the call carries a path relative to the
            // base URI, and a null value for it throws ArgumentException.
            if(paramRecords.Length > 0 && paramRecords[0].ParameterType == typeof(String))
            {
                String baseURI = GetBaseURI();
                String relativePath = mc.Args[0] as String;
                if(relativePath == null)
                    throw new System.ArgumentException();

                // Drops one leading slash to avoid a double slash: base "B/" with "/a/b" gives
                // "B/a/b", the same as with "a/b".
                if (baseURI.EndsWith("/") && relativePath.StartsWith("/"))
                    relativePath = relativePath.Substring(1);
                
                uri = baseURI + relativePath;
                body = String.Empty;
            }
            else
            {
                String baseURI = GenerateResourceUri(mc);
                String queryString = String.Empty;
                // Only a null result from GenerateParameters omits the "?"; with no arguments
                // queryString stays empty and the URI ends in "?".
                if (mc.ArgCount > 0)
                {
                    queryString = GenerateParameters(mc);
                }

                if (queryString != null)
                {
                    baseURI = baseURI + "?" + queryString;
                }
                

                uri = baseURI;
                body = String.Empty;

            }
        }

        /// <summary>
        /// Builds "&lt;base&gt;service/&lt;service name&gt;" followed by one encoded path segment
        /// per argument: a string argument adds itself, any other object adds the ToString() of
        /// each non-null public field in the order GetFields returns them. For args (x, "a", obj,
        /// y) where obj has fields f1 = 5 and f2 = null, the suffix is "/a/5".
        /// </summary>
        private String GenerateResourceUri(IMethodMessage mc)
        {
            String uri = GetBaseURI() + "service/" + WebRequestInvocationProxy.EvaluateServiceName(mc);

            StringBuilder result = new StringBuilder();
            int parameterCount = mc.Args.Length;
            // Starting at 1 and stopping before the last index skips both the first and the final
            // argument; with two or fewer arguments no segment is added.
            for (int ind = 1; ind < parameterCount - 1; ind++)
            {
                Object arg = mc.Args[ind];
                if (typeof(string) == arg.GetType())
                {
                    string argString = (string)arg;
                    result.Append('/').Append(WebRequestInvocationProxy.EncodeURLPart(argString));
                }
                else
                {
                    FieldInfo[] fields = arg.GetType().GetFields();
                    foreach (FieldInfo field in fields)
                    {
                        Object val = field.GetValue(arg);
                        if (val != null)
                        {
                            String argString = val.ToString();
                            result.Append('/').Append(WebRequestInvocationProxy.EncodeURLPart(argString));
                        }
                    }
                }
            }
            
            if (result.Length > 0)
            {
                String resultString = result.ToString();
                uri += resultString;
            }

            return uri;
        }

    }


    /// <summary>
    /// Serves content under "&lt;base&gt;resource/&lt;name&gt;", where the name is the method name
    /// without a "post" or "get" prefix; calls that do not pass exactly one string argument fall
    /// back to the parent's URI building.
    /// </summary>
    public class ResourceContentInvocationProxy : ResourceRestInvocationProxy
    {
        internal ResourceContentInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer) :
            base(myType, repository, acquireCookieContainer)
        {
        }

        public static T CreateResourceContentProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new ResourceContentInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }

        override protected void EvaluateUriAndParameters(IMethodMessage mc, out String uri, out String body)
        {
            body = String.Empty;

            if (mc.ArgCount == 1 && mc.Args[0].GetType() == typeof(String))
            {
                // Example: getIcon("a") yields "<base>resource/Icon/" followed by the encoded "a".
                uri = GenerateUri(mc) + '/' + WebRequestInvocationProxy.EncodeURLPart((String) mc.Args[0]);
            }
            else
                base.EvaluateUriAndParameters(mc, out uri, out body);
        }

        protected String GenerateUri(IMethodMessage mc)
        {
            String componentName = null;
            
            // "post" is tested before "get"; a method name with neither prefix leaves
            // componentName null, which concatenates as empty and yields "<base>resource/".
            if(mc.MethodName.StartsWith("post"))
            {
                int prefixLen = "post".Length;
                componentName = mc.MethodName.Substring(prefixLen, mc.MethodName.Length - prefixLen);
            }
            else if(mc.MethodName.StartsWith("get"))
            {
                int prefixLen = "get".Length;
                componentName = mc.MethodName.Substring(prefixLen, mc.MethodName.Length - prefixLen);
            }               
                      
            return GetBaseURI() + "resource/" + componentName;
        }
    }

    /// <summary>
    /// Uses the parent's URI handling but asks for the OSLC change-request JSON media type.
    /// </summary>
    public class ResourceContentOSLCInvocationProxy : ResourceRestInvocationProxy
    {
        internal ResourceContentOSLCInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer) :
            base(myType, repository, acquireCookieContainer)
        {
        }

        public static T CreateResourceContentOSLCProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new ResourceContentOSLCInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }

        override protected void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);
            rs.Request.Accept = "application/x-oslc-cm-change-request+json";
        }
    }

     /// <summary>
     /// Sends text as a UTF-8 form-encoded body to the "_compactRendering" endpoint and returns the
     /// reply as a string.
     /// </summary>
     public class CompactRenderingInvocationProxy : ResourceRestInvocationProxy
    {
        internal CompactRenderingInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer) :
            base(myType, repository, acquireCookieContainer)
        {
        }

        public static T CreateCompactRenderingInvocationProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new CompactRenderingInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }

        override protected string GetContentType(){
            return "application/x-www-form-urlencoded; charset=UTF-8";
        }

        override protected void EvaluateUriAndParameters(System.Runtime.Remoting.Messaging.IMethodMessage mc, out string uri, out string body)
        {
            if(mc.ArgCount == 1 && mc.Args[0].GetType() == typeof(String))
            {
                // A single string argument becomes the request body verbatim and the URI is fixed
                // to "<base>_compactRendering"; any other call shape uses the parent's URI
                // building.
                body = mc.Args[0] as String;
                uri = String.Format("{0}{1}", GetBaseURI(), "_compactRendering");
            }
            else
                base.EvaluateUriAndParameters(mc, out uri, out body);
        }

        /// <summary>
        /// Decodes the whole response as UTF-8 regardless of the method's return type or any
        /// charset the server declares.
        /// </summary>
        override protected object ProcessResponse(System.Runtime.Remoting.Messaging.IMethodMessage mc, byte[] response){
            return System.Text.Encoding.UTF8.GetString(response);
        }
     }

	/// <summary>
	/// Treats a single string argument as the complete request URI, used as given without the base
	/// URI; any other call shape leaves both URI and body empty.
	/// </summary>
	public class XmlContentInvocationProxy : ResourceRestInvocationProxy
    {
        internal XmlContentInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer) :
            base(myType, repository, acquireCookieContainer)
        {
        }

        public static T CreateXmlContentProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new XmlContentInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }

        override protected void EvaluateUriAndParameters(System.Runtime.Remoting.Messaging.IMethodMessage mc, out string uri, out string body)
        {
            body = uri = String.Empty;

            if (mc.ArgCount == 1 && mc.Args[0].GetType() == typeof(String))
            {
                uri = mc.Args[0] as String;
            }
        }

		protected override void HandleRestTransportException(RestTransportException rte)
        {
            // Transport failures caused by a WebException raise no global IO error event; only
            // failures with no inner exception or another kind of inner exception do.
            if (rte.InnerException == null || !(rte.InnerException is WebException))
            {
                com.ibm.team.repository.common.events.TransportErrorEventMediator.DefaultInstance.RaiseIOError(repository);
            }
        }
    }

    /// <summary>
    /// Sends requests to caller-chosen URIs with a caller-chosen cookie, Accept and OSLC version,
    /// all held in fields of this instance; because the fields persist, values set once apply to
    /// every later request through the same proxy until replaced.
    /// </summary>
    public class GenericInvocationProxy : XmlContentInvocationProxy
    {
        private String cookie;
        private String url;
        private String content;
        private String accept;
        private String oslcVersion;
        private String jsessionid;

        internal GenericInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer) :
            base(myType, repository, acquireCookieContainer)
        {
        }

        public static T CreateXmlContentProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new GenericInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }

        /// <summary>
        /// sets cookie related information to web request.
        /// </summary>        
        override protected void ConfigureRequest(RequestState rs)
        { 
            // Does not call base.ConfigureRequest, so the repository's authentication header,
            // credentials, cookie container, Accept-Language and proxy settings are not applied;
            // the session travels only in this explicit Cookie header and the CSRF header derived
            // from it.
            if (!string.IsNullOrEmpty(cookie))
            {
                rs.Request.Headers.Add(HttpRequestHeader.Cookie, cookie);
            }
            if (!string.IsNullOrEmpty(accept))
            {
                rs.Request.Accept = accept;
            }
            if (!string.IsNullOrEmpty(oslcVersion))
            {
                rs.Request.Headers.Add("oslc-core-Version", oslcVersion);
            }
            rs.Request.Headers["X-Requested-With"] = "XMLHttpRequest"; 
            WebRequestInvocationProxy.SetClientVersionHeaderValue(rs.Request);
            rs.Request.UserAgent = "RTC_VS_Client spnego-enabled";
            // jsessionid is parsed from the cookie string when setCookie is called, so the CSRF
            // header matches the Cookie header above; it is null if setCookie was never called.
            SetCSRFHeader(rs.Request, jsessionid);
        }

        /// <summary>
        /// The value set through setAcceptHeader also serves as the request Content-Type; without
        /// one, OSLC change-request XML is assumed.
        /// </summary>
        protected override string GetContentType(){
            if (!string.IsNullOrEmpty(accept)) {
                return accept;
            }
            return "application/x-oslc-cm-change-request+xml";
        }
        /// <summary>
        /// intercepts method calls to set cookie information;otherwise passes on method call.
        /// </summary>  
        public override IMessage Invoke(IMessage myIMessage)
        {
            // setCookie, setAcceptHeader and setOslcVersion only update fields from their first
            // argument and return an empty ReturnMessage, so they never produce a network request.
            if ((myIMessage.Properties["__MethodName"] as String) == "setCookie")
            {
                Object[] args = myIMessage.Properties["__Args"] as System.Object[];
                if (args != null)
                {
                    cookie = args[0] as String;
                }
                // Runs even when args is null, deriving jsessionid again from the unchanged
                // cookie.
                jsessionid = WebRequestInvocationProxy.GetJsessionId(cookie);
                return new ReturnMessage(null,null);

            } 
            else if ((myIMessage.Properties["__MethodName"] as String) == "putContent"){
                Object[] args = myIMessage.Properties["__Args"] as System.Object[];
                if (args != null)
                {
                    url = args[0] as String;
                    content = args[1] as String;
                }
                return base.Invoke(myIMessage);
            }
            else if ((myIMessage.Properties["__MethodName"] as String) == "setAcceptHeader"){
                Object[] args = myIMessage.Properties["__Args"] as System.Object[];
                if (args != null) {
                    accept = args[0] as String;
                }
                return new ReturnMessage(null,null);
            }
            else if ((myIMessage.Properties["__MethodName"] as String) == "setOslcVersion"){
                Object[] args = myIMessage.Properties["__Args"] as System.Object[];
                if (args != null) {
                    oslcVersion = args[0] as String;
                }
                return new ReturnMessage(null,null);
            }

            return base.Invoke(myIMessage);
        }

        /// <summary>
        /// Wraps the base error together with the raw response in OSLCTeamRepositoryException, so
        /// callers of this proxy receive that type for HTTP errors.
        /// </summary>
        override protected TeamRepositoryException ProcessError(HttpStatusCode status, WebResponse httpWebResponse, String uri)
        {
            return new OSLCTeamRepositoryException(base.ProcessError(status, httpWebResponse, uri), httpWebResponse);
        }

        /// <summary>
        /// The first string argument is the full URI and the second the body; a null or non-string
        /// argument leaves the matching value empty.
        /// </summary>
        override protected void EvaluateUriAndParameters(System.Runtime.Remoting.Messaging.IMethodMessage mc, out string uri, out string body)
        {
            body = uri = String.Empty;

            if (mc.ArgCount > 0 && mc.Args[0] != null && mc.Args[0].GetType() == typeof(String))
            {
                uri = mc.Args[0] as String;
            }

            if (mc.ArgCount > 1 && mc.Args[1] != null && mc.Args[1].GetType() == typeof(String))
            {
                body = mc.Args[1] as String;
            }
        }
     }

    
    /// <summary>
    /// Remote Content Invocation Proxy
    /// 
    /// This class is used to invoke communicate with an implementation of the 
    /// IRemoteContentService or IRemoteContentServiceOptimized which make use of
    /// this proxy via the GetResource method.
    /// 
    /// </summary>
    public class RemoteContentRestInvocationProxy : ResourceRestInvocationProxy
    {
        internal RemoteContentRestInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer) :
            base(myType, repository, acquireCookieContainer)
        {
        }

        public static T CreateRemoteContentRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new RemoteContentRestInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }

        /// <summary>
        /// Only HTTP 410 Gone is converted, into VersionedContentDeletedException wrapping the
        /// original; other errors, and a null result from the base, pass through unchanged.
        /// </summary>
        override protected TeamRepositoryException ProcessError(HttpStatusCode status, WebResponse httpWebResponse, String uri)
        {
            TeamRepositoryException e = base.ProcessError(status, httpWebResponse, uri);
            if (e != null)
            {
                int? statusCode = e.StatusCode;
                if (statusCode == (int)HttpStatusCode.Gone && statusCode.HasValue)
                    return new com.ibm.team.foundation.dtos.VersionedContentDeletedException(e);
            }

            return e;
        }
    }

    /// <summary>
    /// RichHoverUrlInvocationProxy
    /// 
    /// This class is used to invoke communicate with an implementation of the 
    /// richURL service.
    /// 
    /// </summary>    
     public class RichHoverUrlInvocationProxy : RepositoryRestInvocationProxy
     {
        private string OSLC_Version_STRING = "oslc-core-version";
        private string OSLC_Version_Numer = "2.0";
        private const string HOVER_REQUEST_HEADER_ACCEPT = "application/x-oslc-compact+xml";

        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new RichHoverUrlInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }
        
        internal RichHoverUrlInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer) :
            base(myType, repository, acquireCookieContainer)
        {
        }
        /// <summary>
        /// The first argument is the complete URI, used without the base URI or encoding; the
        /// response is requested as OSLC compact XML and returned as a UTF-8 string.
        /// </summary>
        override protected void EvaluateUriAndParameters(IMethodMessage mc, out String uri, out String body)
        {
            uri = mc.Args[0] as String;
            body = String.Empty;
        }
        override protected void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);
            rs.Request.Accept = HOVER_REQUEST_HEADER_ACCEPT;
        }

        override protected Object ProcessResponse(IMethodMessage mc, byte[] response){
            return System.Text.Encoding.UTF8.GetString(response);
        }

     }

     /// <summary>
     /// Calls one fixed script-provider service path, passes the method's arguments as a query
     /// string and exchanges plain text in both directions.
     /// </summary>
     public class ScriptProviderRestInvocationProxy : RepositoryRestInvocationProxy
     {
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new ScriptProviderRestInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }
        
        internal ScriptProviderRestInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer) :
            base(myType, repository, acquireCookieContainer)
        {
        }
        override protected void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);
            HttpWebRequest httpWebRequest = rs.Request;
            httpWebRequest.ContentType = "text/plain";
            httpWebRequest.Accept = "text/plain";
        }

        override protected void EvaluateUriAndParameters(IMethodMessage mc, out String uri, out String body)
        {
            String restGenerateUri = BuildRestGenerateUri(mc);
            string queryString = GenerateParameters(mc);
            // Unlike the resource proxy, the "?" is appended whatever GenerateParameters returns.
            uri = restGenerateUri + "?" + queryString;
            body = String.Empty;
        }

        /// <summary>
        /// Ignores the method message, so every call on this proxy targets the same service name.
        /// </summary>
        protected String BuildRestGenerateUri(IMethodMessage mc)
        {
            return GetBaseURI() + "service/" + "com.ibm.team.workitem.service.internal.rest.IScriptProviderService";
        }

        override protected Object ProcessResponse(IMethodMessage mc, byte[] response){
            return System.Text.Encoding.UTF8.GetString(response);
        }

        static readonly Encoding EncodingUtf8 = Encoding.UTF8;
     }

}
