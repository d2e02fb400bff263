/*
 * Splits a repository address into host name and port, and applies the configured security
 * protocol to the process. Parsing accepts only input that begins with the HTTPS or HTTP resource
 * prefix. The parse never throws; it reports problems through its RepositoryParseResult.
 */
using System;

using System.Diagnostics;
using System.Net;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common.resources;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.repository.common
{

    public class RepositoryUtils
    {
        /// <summary>
        /// This method will take a repository uri which could be as follows:
        /// http://host[:port]/jazz
        /// https://host[:port]/jazz
        /// host[:port]/jazz
        /// host[:port]
        /// host
        /// and parse it into the hostName and port if specified
        /// </summary>
        /// <param name="uri">a repository </param>
        /// <param name="hostName">this will be the parsed host name</param>
        /// <param name="port">the port will be parsed if specified by the user</param>
        /// <returns>RepositoryParseResult</returns>
        public static RepositoryParseResult ParseRepositoryURI(string uri, out string hostName, out int port)
        {
            string slash = ConnectionInformation.SLASH_SEPARATOR;
            string httpHeaderS = RepositoryCommonResources.HTTPS;
            string httpHeader = RepositoryCommonResources.HTTP;
            string colon = ":";
            string squareBracketEnding = @"]";
            // hostName and port start as null and -1 and keep those values on every failure path,
            // except that an invalid host after a valid port leaves the parsed port in place.
            bool protocolS = true;
            hostName = null;
            port = -1;
            RepositoryParseResult result = RepositoryParseResult.NO_ERROR;
            if (uri == null)
            {
                return RepositoryParseResult.INVALID_URI;
            }
            try
            {
                if (uri.StartsWith(httpHeaderS) || uri.StartsWith(httpHeader))
                {
                    if (uri.StartsWith(httpHeader))
                    {
                        protocolS = false;
                    }
                    string httpHeaderResult = null;
                    if (protocolS)
                    {
                        httpHeaderResult = uri.Substring(httpHeaderS.Length);
                    } else
                    {
                        httpHeaderResult = uri.Substring(httpHeader.Length);
                    }

                    string hostNameResult = null;

                    // Colons inside a bracketed IPv6 literal are not a port separator: in "[::1]"
                    // the last colon is at 2 and ']' at 4, so it is discarded, while in
                    // "[::1]:9443" the last colon (5) follows the bracket (4) and is kept. With no
                    // ']', IndexOf gives -1 and no colon is discarded.
                    int indexColon = httpHeaderResult.LastIndexOf(colon);
                    int indexSquareBracketEnding = httpHeaderResult.IndexOf(squareBracketEnding);
                    if (indexColon < indexSquareBracketEnding)
                    {
                        indexColon = -1;
                    }

                    if (indexColon > 0)  // host:port
                    {
                        hostNameResult = httpHeaderResult.Substring(0, indexColon);
                        // The port runs from after the colon to the first separator: a colon at 4
                        // and a separator at 9 give length 9 - 1 - 4 = 4, which is characters 5 to
                        // 8. A separator before the colon makes the length negative, so Substring
                        // throws and the catch reports INVALID_URI.
                        int endOfPort = httpHeaderResult.IndexOf(slash);
                        string portResult = null;
                        if (endOfPort > 0)
                        {
                            int length = endOfPort - 1 - indexColon;
                            portResult = httpHeaderResult.Substring(indexColon + 1, length);
                        }
                        else
                        {
                            portResult = httpHeaderResult.Substring(indexColon + 1);
                        }
                        // TryParse writes 0 on failure, so port is reset to the -1 sentinel. The
                        // host check below is skipped, so hostName stays null.
                        if (!int.TryParse(portResult, out port))
                        {
                            port = -1;
                            result = RepositoryParseResult.INVALID_URI;
                        }
                    }
                    else
                    {
                        // Without a port, the host ends at the first separator, or it is the whole
                        // remainder when there is no separator.
                        int indexEndOfHost = httpHeaderResult.IndexOf(slash);
                        if (indexEndOfHost > 0)
                        {
                            hostNameResult = httpHeaderResult.Substring(0, indexEndOfHost);
                        }
                        else
                        {
                            hostNameResult = httpHeaderResult;
                        }
                    }

                    if (result == RepositoryParseResult.NO_ERROR)
                    {
                        // Uri.CheckHostName accepts DNS names and IPv4 or IPv6 addresses. Anything
                        // else, including an empty string, leaves hostName null and reports
                        // INVALID_URI.
                        if (Uri.CheckHostName(hostNameResult) != UriHostNameType.Unknown)
                        {
                            hostName = hostNameResult;
                        }
                        else
                        {
                            result = RepositoryParseResult.INVALID_URI;
                        }
                    }

                }
                else  // no http header
                {
                    // Input that begins with the first four characters of the HTTPS resource but
                    // matched neither full prefix gets the more specific INVALID_HOST_PART. Bare
                    // host or host:port input is INVALID_URI.
                    string truncatedhttpHeaderS = httpHeaderS.Substring(0, 4);
                    if (uri.StartsWith(truncatedhttpHeaderS))
                    {
                        result = RepositoryParseResult.INVALID_HOST_PART;
                    }
                    else
                    {
                        result = RepositoryParseResult.INVALID_URI;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception, such as an out-of-range Substring, is logged as a warning and
                // mapped to INVALID_URI.
                RTCTrace.Msg(TraceLevel.Warning, "Exception parsing URI " + e);
                result = RepositoryParseResult.INVALID_URI;
            }

            return result;
        }

        /// <summary>
        /// Set the security protocol used for communication with the server.
        /// </summary>
        public static void SetSecurityProtocol()
        {
            // Sets the process-wide ServicePointManager.SecurityProtocol from the current
            // preference provider; it governs connections opened afterwards, so it has to run
            // before connecting.
            IPreferenceProvider provider = ClientEnvironment.CurrentPreferenceProvider;
            System.Net.ServicePointManager.SecurityProtocol = SecurityManager.Instance.GetSecurityProtocol(provider);
        }
    }
}
