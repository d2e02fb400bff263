/*
 * Bundles the credentials, server URL, cookie container and user id for a web connection;
 * HasCredentials reports only whether a credential object is set.
 */
using System.Net;

namespace com.ibm.team.foundation.core.web
{
    public class WebConnectionInfo
    {
        public NetworkCredential NetworkCredentials { get; set; }
        public string ServerUrl { get; set; }
        public CookieContainer CookieContainer { get; set; }

        public string UserId { get; set; }
        public bool HasCredentials()
        {
            if (this.NetworkCredentials != null)
            { return true; }
            return false;
        }
    }
}
