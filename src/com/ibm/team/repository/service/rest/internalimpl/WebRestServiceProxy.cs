/*
 * A process-wide singleton that hands out one WebRequestServiceInterfaceManager per
 * WebConnectionInfo, creating it on first request under a lock on the cache. Each manager receives
 * ProvideCookieContainer, which keeps a cookie container on the connection info itself. As a
 * result, all requests made through one connection info share their cookies.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.core.web;
using System.Net;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    public class WebRestServiceProxy
    {
        /// <summary>
        /// Keyed by the connection info object; nothing in this class removes an entry.
        /// </summary>
        private Dictionary<WebConnectionInfo, WebRequestServiceInterfaceManager> serviceInterfaceManagers;

        private WebRestServiceProxy()
        {
            serviceInterfaceManagers = new Dictionary<WebConnectionInfo, WebRequestServiceInterfaceManager>();
        }

        /// <summary>
        /// Created eagerly during type initialization, so DefaultInstance needs no locking.
        /// </summary>
        private static WebRestServiceProxy instance = new WebRestServiceProxy();
        public static WebRestServiceProxy DefaultInstance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// The check and the insert both happen under the lock, so concurrent callers asking for
        /// the same connection info receive the same manager.
        /// </summary>
        public WebRequestServiceInterfaceManager GetServiceInterfaceManagerForConnectionInfo(WebConnectionInfo webConnectionInfo)
        {
            lock (serviceInterfaceManagers)
            {
                if (serviceInterfaceManagers.ContainsKey(webConnectionInfo))
                {
                    return serviceInterfaceManagers[webConnectionInfo];
                }
                else
                {
                    WebRequestServiceInterfaceManager serviceInterfaceManager = 
                        new WebRequestServiceInterfaceManager(webConnectionInfo, ProvideCookieContainer);
                    serviceInterfaceManagers[webConnectionInfo] = serviceInterfaceManager;
                    return serviceInterfaceManager;
                }
            }
        }

        /// <summary>
        /// Returns null for a null connection info. Otherwise it creates the container on first use
        /// and returns that same container every time after.
        /// </summary>
        private CookieContainer ProvideCookieContainer(WebConnectionInfo webConnectionInfo)
        {
            if (webConnectionInfo != null) {
                if (webConnectionInfo.CookieContainer == null)
                {
                    webConnectionInfo.CookieContainer = new CookieContainer();
                }

                return webConnectionInfo.CookieContainer;
            }

            return null;
        }
    }
}
