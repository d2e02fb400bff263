using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.web
{
    /// <summary>
    /// Decides whether a link in a web editor stays in that editor. Matchers registered under a
    /// key (a text the URLs they know contain) judge the URLs that hold their key; other URLs
    /// stay when they lead to the same page (scheme, host, port and path).
    /// </summary>
    public class UriHandler
    {
        private static readonly object lockInstance = new object();
        private static UriHandler instance;

        /// <summary>
        /// Parts of login pages: the server's form login and OIDC providers.
        /// </summary>
        private static readonly string[] AuthenticationMarkers = { "/authenticated/", "j_security_check", "/auth/authrequired", "/jts/auth" };

        private readonly Dictionary<string, IUriMatcher> matchers = new Dictionary<string, IUriMatcher>();

        private UriHandler()
        {
        }

        public static UriHandler DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new UriHandler();
                    }
                }
                return instance;
            }
        }

        public void RegisterUriMatcher(string[] keys, IUriMatcher matcher)
        {
            lock (matchers)
            {
                foreach (string key in keys)
                {
                    matchers[key] = matcher;
                }
            }
        }

        /// <summary>
        /// True when the page showing displayedUrl can go on to navigatingUrl itself.
        /// </summary>
        public bool UriMatches(string displayedUrl, string navigatingUrl)
        {
            if (displayedUrl == null || navigatingUrl == null)
            {
                return false;
            }
            List<IUriMatcher> relevant = new List<IUriMatcher>();
            lock (matchers)
            {
                foreach (KeyValuePair<string, IUriMatcher> entry in matchers)
                {
                    if ((navigatingUrl.Contains(entry.Key) || displayedUrl.Contains(entry.Key)) && !relevant.Contains(entry.Value))
                    {
                        relevant.Add(entry.Value);
                    }
                }
            }
            if (relevant.Count > 0)
            {
                foreach (IUriMatcher matcher in relevant)
                {
                    if (matcher.UriMatches(displayedUrl, navigatingUrl))
                    {
                        return true;
                    }
                }
                return false;
            }

            Uri displayed, navigating;
            if (!Uri.TryCreate(displayedUrl, UriKind.Absolute, out displayed) || !Uri.TryCreate(navigatingUrl, UriKind.Absolute, out navigating))
            {
                return false;
            }
            bool same = string.Equals(displayed.GetLeftPart(UriPartial.Path), navigating.GetLeftPart(UriPartial.Path), StringComparison.OrdinalIgnoreCase);
            RTCTrace.Msg(TraceLevel.Verbose, "UriHandler.UriMatches: " + displayedUrl + " and " + navigatingUrl + ": " + same);
            return same;
        }

        /// <summary>
        /// True for the redirect of an OpenID Connect login: an authorization request
        /// (client_id and response_type) or a provider's /oidc/ endpoint.
        /// </summary>
        public bool OidcGenericRedirection(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            return url.IndexOf("/oidc/", StringComparison.OrdinalIgnoreCase) >= 0
                || (url.Contains("client_id=") && url.Contains("response_type="));
        }

        /// <summary>
        /// Script links and login pages load where they are asked for.
        /// </summary>
        public bool AlwaysAllowNavigationTo(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            foreach (string marker in AuthenticationMarkers)
            {
                if (url.IndexOf(marker, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
