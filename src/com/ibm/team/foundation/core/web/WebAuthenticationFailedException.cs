using System;

namespace com.ibm.team.foundation.core.web
{
    /// <summary>
    /// A web server (not a known repository) refused the credentials of a request; the message
    /// is the server's address.
    /// </summary>
    [System.Serializable]
    public class WebAuthenticationFailedException : Exception
    {
        public WebAuthenticationFailedException(String url) : base(url)
        {
        }
    }
}
