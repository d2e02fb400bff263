/*
 * Returns the cookies the repository's REST session holds for the repository URI, or null when the
 * repository is logged out, has no session or cookie store, or has no unexpired cookie.
 */
using com.ibm.team.repository.service.rest.internalimpl;
using System;
using System.Net;

namespace com.ibm.team.process.ui.utils
{
    public class WebUIUtils
    {
        public static CookieCollection GetRepositorySessionCookies(com.ibm.team.repository.common.ITeamRepository repository)
        {
            if (repository.State == com.ibm.team.repository.common.TeamRepositoryState.LOGGED_IN)
            {
                var session = RepositoryRestServiceProxy.DefaultInstance.GetCurrentSessionForRepository(repository);
                if (session != null && session.CC != null)
                {
                    var cookies = session.CC.GetCookies(new Uri(repository.ConnectionInfo.RepositoryURI));
                    foreach (Cookie cookie in cookies)
                    {
                        // One unexpired cookie is enough to return the whole collection, expired
                        // entries included; an empty collection gives null.
                        if (!cookie.Expired)
                        {
                            return cookies;
                        }
                    }
                }
            }
            return null;
        }
    }
}
