/*
 * Wraps an HTTP response from the repository server in the form the session code uses. The
 * constructor first checks the server's authentication-message header, then keeps the Set-Cookie
 * header and reads the whole body as text, and finally closes the response. Callers then read
 * Payload, Cookie and AuthRequired, along with the stored response's status and headers.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.service.transport.http.resources;

namespace com.ibm.team.repository.service.transport.http
{
    public class ServerResponse
    {
        #region Constants
        /// <summary>
        /// The server reports its login state in this header. authenticate compares its value with
        /// the two constants below, case-sensitively.
        /// </summary>
        public const String RESPONSE_AUTH_MSG_KEY = "X-com-ibm-team-repository-web-auth-msg";
        public const String AUTH_FAILED_MSG = "authfailed";
        public const String AUTH_REQUIRED_MSG = "authrequired";
        #endregion

        #region Instance fields
        
        private String httpCookie;
        private String payload;
		private bool authRequired;
		private HttpWebResponse webResponse;

		#endregion
		
		#region Properties

		public String Cookie
		{
			get { return httpCookie; }
			set { httpCookie = value; }
		}

        public HttpWebResponse WebResponse
        {
            get { return webResponse; }
            set { webResponse = value; }
        }

        public String Payload{
			get 
			{ 
                return payload; 
            } 
			set 
			{ 
                payload = value; 
            } 
		}

        public bool AuthRequired
        {
            get { return authRequired; }
            set { authRequired = value;}
        }

		#endregion

		#region Constructor
        internal ServerResponse(HttpWebResponse webResponse)
		{
            this.WebResponse = webResponse;
            // This runs before the body is read, so an "authfailed" value throws
            // AuthenticationFailedException with a null repository and Payload is never filled.
            authRequired = authenticate();
            httpCookie = webResponse.Headers[HttpResponseHeader.SetCookie];
            // The the body of the response
            Encoding enc = System.Text.Encoding.GetEncoding("utf-8");
            // The body is always decoded as UTF-8, whatever charset the response declares.
            StreamReader responseStream = new StreamReader(this.WebResponse.GetResponseStream(), enc);
            payload = responseStream.ReadToEnd();
            responseStream.Close();
            this.WebResponse.Close();
        }

        /// <summary>
        /// Returns true only for exactly "authrequired". A missing header or any other value gives
        /// false.
        /// </summary>
        private bool authenticate()
        {
            bool authRequired = false;
            string key = webResponse.Headers[RESPONSE_AUTH_MSG_KEY];
            if (key != null)
                {
                    if (key.Equals(AUTH_FAILED_MSG))
                    {
                        throw new AuthenticationFailedException(RepositoryHttpTransportResources.AuthenticationFailed, null);
                    }
                    else if (key.Equals(AUTH_REQUIRED_MSG))
                    {
                        authRequired = true;
                    }
                }
            
            return authRequired;
        }
		#endregion
	}
}
