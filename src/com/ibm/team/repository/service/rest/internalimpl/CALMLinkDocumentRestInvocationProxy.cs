/*
 * Routes calls on a link-document service interface through a REST proxy. A "setCookie" call is
 * handled locally and stores a cookie without making a request. While a cookie is stored, each
 * request carries it along with JSON accept, XMLHttpRequest, client-version, user-agent and CSRF
 * headers, and otherwise the base configuration applies. Error replies that carry an OAuth URL
 * header are wrapped in OSLCTeamRepositoryException.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using System.Net;
using System.CodeDom.Compiler;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.service.transport.http;
using System.Runtime.Remoting.Messaging;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest.internalimpl
{
   public class CALMLinkDocumentRestInvocationProxy : RepositoryRestInvocationProxy
   {
       public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
       {
           return (T)new CALMLinkDocumentRestInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
       }

        internal CALMLinkDocumentRestInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
           : base(myType, repository, acquireCookieContainer)
        {
            // Requests use the base configuration until setCookie supplies a cookie.
            cookie = null;
        }

        protected override void ConfigureRequest(RequestState rs)
       {
           if (cookie != null)
           {
               rs.Request.Accept = "text/json";
               rs.Request.Headers.Add(HttpRequestHeader.Cookie, this.cookie);
               rs.Request.Headers["X-Requested-With"] = "XMLHttpRequest";

               WebRequestInvocationProxy.SetClientVersionHeaderValue(rs.Request);
               rs.Request.UserAgent = "RTC_VS_Client spnego-enabled";
               // The CSRF header value is derived from the session id found in the stored cookie.
               SetCSRFHeader(rs.Request, WebRequestInvocationProxy.GetJsessionId(cookie));
           }
           else
               base.ConfigureRequest(rs);
       }
       private String cookie;
       /// <summary>
       /// Stores the cookie passed to "setCookie"; every other call is
       /// handed to the base proxy.
       /// </summary>
       /// <param name="myIMessage"></param>
       /// <returns></returns>
       public override IMessage Invoke(IMessage myIMessage)
       {
           //Check that this is not "setCookie"
           String methodName = myIMessage.Properties["__MethodName"] as String;
           if (methodName == "setCookie")
           {
               // Only the first argument is kept. A non-string argument stores null, which
               // switches requests back to the base configuration.
               Object[] args = myIMessage.Properties["__Args"] as Object[];
               if (args != null)
               {
                   this.cookie = args[0] as String;
               }
               // Returns null to the caller without sending any request.
               return new ReturnMessage(null, null);
           }
           else
           {
               return base.Invoke(myIMessage);
           }
       }

        protected override TeamRepositoryException ProcessError(HttpStatusCode status, WebResponse httpWebResponse, String uri)
        {
            // The base exception is always built first and is returned unchanged when the OAuth
            // URL header is missing or empty.
            TeamRepositoryException origException = base.ProcessError(status, httpWebResponse,  uri);
            String oauthChallegeLocation = httpWebResponse.Headers.Get("X-jazz-web-oauth-url");
            if (String.IsNullOrEmpty(oauthChallegeLocation))
            {
                return origException;
            }
            else
                return new OSLCTeamRepositoryException(origException, httpWebResponse);
        }
    }
}
