/*
 * Configures each outgoing HTTP request of a web REST proxy. It sets the base URI from the
 * connection's server URL, adds language and charset headers, Basic credentials, user id headers,
 * a JSON accept type and a form content type, and fetches cookies from a supplied provider on
 * every request. The protected constructor also replaces the process-wide certificate validation
 * callback and calls RepositoryUtils.SetSecurityProtocol, so creating an instance that way affects
 * every HTTPS connection in the process. The authentication-check, call-start and call-end hooks
 * are empty overrides.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Globalization;
using com.ibm.team.foundation.core.web;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common;


namespace com.ibm.team.repository.service.rest.internalimpl
{
    public class WebRestInvocationProxy : WebRequestInvocationProxy
    {

        // The WebConnectionInfo that provided the context for creating this Proxy.
        protected readonly WebConnectionInfo webConnectionInfo;
        /// <summary>
        /// Called for every request; when it returns null, the request keeps its own cookie
        /// container.
        /// </summary>
        public delegate CookieContainer AcquireCookieContainer(WebConnectionInfo webConnectionInfo);
        protected readonly AcquireCookieContainer cookieContainerProvider;

        protected const int HttpUnAuthorized = 401;

        protected WebRestInvocationProxy(Type myType,
            WebConnectionInfo webConnectionInfo,
            AcquireCookieContainer acquireCookieContainer)
            : base(myType)
        {

            cookieContainerProvider = acquireCookieContainer;
            this.webConnectionInfo = webConnectionInfo;
            ServicePointManager.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
            RepositoryUtils.SetSecurityProtocol();
        }

        /// <summary>
        /// Adds a trailing slash when one is missing. A URL ending in ccm becomes ccm/, and a URL
        /// already ending in a slash is returned unchanged.
        /// </summary>
        protected override String GetBaseURI()
        {
            string safeUrl = webConnectionInfo.ServerUrl;
            return safeUrl.EndsWith("/") ? safeUrl : safeUrl + '/';
        }

        /// <summary>
        /// Builds Accept-Language from the UI culture, adding the neutral language at q=0.8 and
        /// English at q=0.1. For example, de-DE gives de-DE,de;q=0.8,en;q=0.1, and fr, which has no
        /// hyphen, gives fr,en;q=0.1.
        /// </summary>
        private string GetAcceptLanguage()
        {
            string acceptLanguage = CultureInfo.CurrentUICulture.Name;
            StringBuilder headerValue = new StringBuilder(acceptLanguage);

            int index = acceptLanguage.IndexOf('-');
            if (index != -1)
            {
                headerValue.Append(",");
                headerValue.Append(acceptLanguage.Substring(0, index)).Append(";q=0.8");
            }
            headerValue.Append(",en;q=0.1");
            return headerValue.ToString();
        }

        /// <summary>
        /// Runs for each request. The cookie provider is called every time, so each request uses
        /// whatever container the provider returns at that moment.
        /// </summary>
        protected override void ConfigureRequest(RequestState rs)
        {
            HttpWebRequest request = rs.Request;
            NetworkCredential networkCredential = webConnectionInfo.NetworkCredentials;

            // Accept language header
            request.Headers[HttpRequestHeader.AcceptLanguage] = GetAcceptLanguage();

            // Accept character set header
            request.Headers[HttpRequestHeader.AcceptCharset] = "ISO-8859-1,utf-8;q=0.7,*;q=0.7";

            //Authentication credentials
            if (networkCredential != null)
            {
                // Credentials are sent up front as a Basic header: user name and password joined
                // by a colon, encoded as UTF-8 and then Base64. The user name is also sent in the
                // custom user id header.
                UTF8Encoding encoding = new UTF8Encoding();
                byte[] bytes = encoding.GetBytes(networkCredential.UserName + ":" + networkCredential.Password);
                request.Headers.Add(HttpRequestHeader.Authorization, "Basic " + Convert.ToBase64String(bytes));
                request.Headers.Set("X-com-ibm-team-userid", networkCredential.UserName);
            }
            // A non-empty UserId overrides the user id header that was set from the credentials.
            if (!String.IsNullOrEmpty(webConnectionInfo.UserId))
            {
                request.Headers.Set("X-com-ibm-team-userid", webConnectionInfo.UserId);
            }
            // the Accept header
            request.Accept = "text/json";

            // ContentType header
            request.ContentType = "application/x-www-form-urlencoded";

            // Set the added X-Requested-With header to the web client. 
            // (used by WebUI initializer to ensure unauthenticated clients are not redirected to the login page) 
            rs.Request.Headers["X-Requested-With"] = "XMLHttpRequest";

            // Set the client version header. 
            SetClientVersionHeaderValue(rs.Request);

            // Set the user agent to identify the client
            rs.Request.UserAgent = "RTC_VS_Client spnego-enabled";

            CookieContainer cookieContainer = cookieContainerProvider(webConnectionInfo);
            if (cookieContainer != null)
            {
                request.CookieContainer = cookieContainer;
            }

            // Credentials are also attached to the request, so the framework can answer an
            // authentication challenge from the server as well as sending the header up front.
            if (networkCredential != null)
            {
                request.Credentials = networkCredential;
            }
            request.KeepAlive = true;
        }

        /// <summary>
        /// Accepts a server certificate only when the platform reports no SSL policy errors.
        /// </summary>
        private static bool ServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// No-op: this proxy does not check responses for authentication.
        /// </summary>
        protected override void CheckResponseForAuthentication(RequestState rs)
        {
        }

        protected override void EndCall(RequestState requestState)
        {
        }

        /// <summary>
        /// This constructor leaves webConnectionInfo and the cookie provider null and skips the
        /// certificate callback and the security protocol setup.
        /// </summary>
        public WebRestInvocationProxy(Type myType) : base(myType)
        {
        }

        protected override void InitializeCall(RequestState requestState)
        {
        }
    }
}
