/*
 * Reads and rewrites the change-set links held by an OSLC change request, going through a
 * repository's generic REST content interface. GetData and PutData first address the provider
 * artifact directly and, when that fails, retry through the consumer repository's proxy endpoint.
 * A failure response carrying an OAuth URL header is turned into OslcLoginFailedException.
 * TryAddBackLink and TryRemoveBackLink both call GetUrltoPut, which loads the change request XML
 * and returns its collection URL; they then build or edit an XML body and PUT it there.
 * GetOAuthTokens pulls the OAuth query parameters out of a provider response into an '&'-prefixed
 * string, the same shape the suffix arguments accept.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using Web = System.Web;
using System.Windows;

namespace com.ibm.team.filesystem.client
{
    public class ChangeRequestUtils
    {
        /// <summary>
        /// Change set resource path relative to a repository root, where {1} is the change set id.
        /// CS_URI1 serves roots that already end in '/', and CS_URI2 inserts the slash.
        /// </summary>
        private const String CS_URI_FRG = "resource/itemOid/com.ibm.team.scm.ChangeSet/{1}";
        private const String CS_URI1 = "{0}" + CS_URI_FRG;
        private const String CS_URI2 = "{0}/" + CS_URI_FRG;
        private static DependencyObject control;

        /// <summary>
        /// Gets rtc end of the Oauthtokens sent by the provider and strips off everything else
        /// </summary>
        /// <param name="responseUri">The parameters sent by provider app</param>
        /// <returns>The oauthtokens in a url encoded format</returns>
        public static string GetOAuthTokens(string responseUri, string cookie)
        {
            // The whole string is URL-decoded first, and only the text after the first '?' is
            // parsed. For example, 'p?oauth_token=T&x=1&oauth_provider=P' with cookie 'C' gives
            // '&oauth_token=T&oauth_provider=P&oauth_consumer_key=C'. The result is empty when
            // none of the three keys is present and the cookie is null or empty.
            responseUri = Web::HttpUtility.UrlDecode(responseUri, Encoding.UTF8);
            if (responseUri.Contains("?"))
            {
                responseUri = responseUri.Substring(responseUri.IndexOf('?') + 1);
            }

            string[] parameters = responseUri.Split('&');
            Dictionary<string, string> parameterMap = new Dictionary<string, string>();
            foreach (string s in parameters)
            {
                string[] keyvalpair = s.Split('=');
                // A pair with no '=' makes keyvalpair[1] throw, and a repeated key makes Add
                // throw. Either way the pair is skipped, so the first value seen for a key is
                // kept.
                try
                {
                    parameterMap.Add(keyvalpair[0], keyvalpair[1]);
                }
                catch (Exception)
                {
                }
            }

            // The output uses a fixed key order whatever the input order is, and each pair is
            // prefixed by '&'.
            StringBuilder sb = new StringBuilder();
            if (parameterMap.ContainsKey("oauth_token"))
            {
                sb.Append(String.Format("&{0}={1}", "oauth_token", parameterMap["oauth_token"]));
            }
            if (parameterMap.ContainsKey("request_token_secret"))
            {
                sb.Append(String.Format("&{0}={1}", "request_token_secret", parameterMap["request_token_secret"]));
            }
            if (parameterMap.ContainsKey("oauth_provider"))
            {
                sb.Append(String.Format("&{0}={1}", "oauth_provider", parameterMap["oauth_provider"]));
            }
            // The cookie argument, not a response parameter, supplies oauth_consumer_key.
            if (!String.IsNullOrEmpty(cookie))
            {
                sb.Append(String.Format("&{0}={1}", "oauth_consumer_key", cookie));
            }

            return sb.ToString();
        }

        /// <summary>
        /// For root 'R/' and id 'X' this gives 'R/resource/itemOid/com.ibm.team.scm.ChangeSet/X'.
        /// Root 'R' gives the same result, because CS_URI2 adds the slash.
        /// </summary>
        private static string GetChangeSetUri(string repoURL, string ChangeSetId)
        {
            string result;
            if (repoURL.EndsWith("/"))
            {
                result = String.Format(CS_URI1, repoURL, ChangeSetId);
            }
            else
            {
                result = String.Format(CS_URI2, repoURL, ChangeSetId);
            }

            return result;
        }

        private static byte[] GetData(string consumerRepo, string providerArtifact, string suffix)
        {
            // Uses the OSLC CM change request XML type as the default accept header.
            return GetData(consumerRepo, providerArtifact, suffix, "application/x-oslc-cm-change-request+xml");
        }

        public static byte[] GetData(string consumerRepo, string providerArtifact, string suffix, string accept)
        {
            // Returns the artifact body, or an empty array when both requests fail without
            // reporting an OAuth URL. It throws OslcLoginFailedException when a failure response
            // carried the X-jazz-web-oauth-url header.
            String oauthURL = string.Empty;
		    ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(consumerRepo);
            IGenericWebService genContent = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetGenericContentInterface();
            // The accept header is set on the interface object before either request is made.
            genContent.setAcceptHeader(accept);

            //adding the suffix if it exists
            if (!String.IsNullOrEmpty(suffix))
            {
                // For the direct request, a suffix such as '&a=1&b=2' becomes '?a=1&b=2'.
                suffix = suffix.TrimStart('&');
                suffix = "?" + suffix;
            }

            try
            {
                return genContent.getContent(providerArtifact + suffix);
            }
            catch (OSLCTeamRepositoryException exception)
            {
                // When this header yields a value, the proxy attempt below is skipped and the
                // login exception is thrown.
                oauthURL = exception.httpResponse.Headers.Get("X-jazz-web-oauth-url");
            }
            catch (Exception)
            {
                //we attempt the proxy if direct doesn't work
            }

            // The proxy is tried after any non-OSLC exception from the direct request. It is also
            // tried after an OSLC failure that has no OAuth header.
            if (String.IsNullOrEmpty(oauthURL)) // Note oauthUrl may be set by the try block of the above try/catch
            {
                try
                {
                    if (!String.IsNullOrEmpty(suffix))
                    {
                        // Through the proxy, the artifact URL is itself the 'uri' query value. The
                        // suffix therefore turns back from '?a=1' into '&a=1' and joins the
                        // proxy's query. consumerRepo is joined to 'proxy' with no separator, so
                        // it must end in '/'.
                        suffix = suffix.TrimStart('?');
                        suffix = "&" + suffix;
                    }

                    // Exceptions other than OSLCTeamRepositoryException from this request are not
                    // caught and reach the caller.
                    return genContent.getContent(consumerRepo + "proxy?uri=" + providerArtifact + suffix);
                }
                catch (OSLCTeamRepositoryException exception)
                {
                    oauthURL = exception.httpResponse.Headers.Get("X-jazz-web-oauth-url");
                }
            }
            if (!String.IsNullOrEmpty(oauthURL))
            {
                throw new OslcLoginFailedException(oauthURL, consumerRepo, providerArtifact);
            }

            // Reached when both requests failed and neither failure reported an OAuth URL.
            return new byte[0];
        }

        /// <summary>
        /// Unlike GetData, any exception from the direct PUT triggers the proxy retry, and no OAuth
        /// header is examined. A failure of the proxy PUT propagates to the caller.
        /// </summary>
        private static void PutData(string consumerRepo, string providerArtifact, string body, string suffix)
        {
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(consumerRepo);
            IGenericWebService genContent = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetGenericContentInterface();
            genContent.setAcceptHeader("application/x-oslc-cm-change-request+xml");

            //adding the suffix if it exists
            if (!String.IsNullOrEmpty(suffix))
            {
                suffix = suffix.TrimStart('&');
                suffix = "?" + suffix;
            }

            try
            {
                genContent.putContent(providerArtifact + suffix, body);
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Error, exception);
                RTCTrace.Msg(TraceLevel.Error, "failed to create back link");
                //we attempt the proxy if direct doesn't work
                if (!String.IsNullOrEmpty(suffix))
                {
                    suffix = suffix.TrimStart('?');
                    suffix = "&" + suffix;
                }

                genContent.putContent(consumerRepo + "proxy?uri=" + providerArtifact + suffix, body);
                return;
            }
        }

        public static void TryAddBackLink(String consumerRepo, String oslcLink, string changeSetUri, string changeSetComment)
        {
            XmlDocument serviceDoc;
            string urlToPut = GetUrltoPut(consumerRepo, oslcLink, String.Empty, out serviceDoc);
            if (String.IsNullOrEmpty(urlToPut))
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("Failed adding change request - {0}", oslcLink));
                return;
            }

            // The new body keeps the inner XML of the existing oslc_cm:Collection elements, so
            // existing links are sent again along with the new one.
            XmlNodeList items = serviceDoc.GetElementsByTagName("oslc_cm:Collection");

            string items2 = String.Empty;
            for (int i = 0; items != null && i < items.Count; i++)
            {
                XmlElement item = items[i] as XmlElement;
                items2 += item.InnerXml;
            }

            // The wrapper declares the oslc_cm, calm and rdf prefixes used by the copied entries
            // and the new element. totalCount is written as a fixed '0'.
            String String1 = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><oslc_cm:Collection xmlns:oslc_cm=\"http://open-services.net/xmlns/cm/1.0/\" oslc_cm:totalCount=\"0\" xmlns:calm=\"http://jazz.net/xmlns/prod/jazz/calm/1.0/\" xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\" >";
            string String2 = "</oslc_cm:Collection>";

            // The URI and comment are XML-escaped before being inserted as attribute values.
            String String3 = String.Format("<calm:tracksChanges rdf:resource=\"{0}\" oslc_cm:label=\"{1}\"/>", SecurityElement.Escape(changeSetUri), SecurityElement.Escape(changeSetComment));

            // The body is the prolog and opening tag, then the existing entries, then the new
            // tracksChanges element, then the closing tag. For example, a comment 'a<b' is sent as
            // 'a&lt;b'.
            string body = String1 + items2 + String3 + String2;
            // The PUT goes to the collection URL, not to the change request itself, and carries no
            // query suffix.
            PutData(consumerRepo, urlToPut, body, String.Empty);
        }

        public static void TryRemoveBackLink(DependencyObject parentControl, String consumerRepo, String oslcLink, String changeSetId)
        {
            // Uses an empty suffix, so no query string is added to either request.
            TryRemoveBackLink(parentControl, consumerRepo, oslcLink, changeSetId, String.Empty);
        }

        public static void TryRemoveBackLink(DependencyObject parentControl, String consumerRepo, String oslcLink, String changeSetId, String suffix)
        {
            control = parentControl;
            XmlDocument serviceDoc;

            string urlToPut = GetUrltoPut(consumerRepo, oslcLink, suffix, out serviceDoc); // Note: urlToPut can be null here
            if (String.IsNullOrEmpty(urlToPut))
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("Failed removing change request - {0}", oslcLink));
                return;
            }

            // GetElementsByTagName matches the qualified name, so only elements written with
            // exactly these prefixes are found. calm:tracksChanges elements are used only when
            // there is no rtc_cm:Reference.
            XmlNodeList items = serviceDoc.GetElementsByTagName("rtc_cm:Reference");
            if (items.Count == 0)
            {
                items = serviceDoc.GetElementsByTagName("calm:tracksChanges");
            }

            List<XmlElement> removedItems = new List<XmlElement>();
            for (int i = 0; i < items.Count; i++)
            {
                XmlElement item = items[i] as XmlElement;
                string resourceDiscovered = item.GetAttribute("rdf:resource");
                if (!String.IsNullOrEmpty(resourceDiscovered))
                {
                    // The test is containment, not equality, so a resource URI with extra text
                    // around the change set URI still matches. consumerRepo serves as the root for
                    // building that URI.
                    if (resourceDiscovered.Contains(GetChangeSetUri(consumerRepo, changeSetId)))
                    {
                        removedItems.Add(item);
                        XmlNode parent = item.ParentNode;
                        parent.RemoveChild(item);
                    }
                }
            }

            if (removedItems != null && removedItems.Count == 0)
            {
                return;
            }

            // The whole document is sent as the new body, including elements that were not
            // touched.
            string body = serviceDoc.InnerXml;
            PutData(consumerRepo, urlToPut, body, suffix);
        }

        private static string GetUrltoPut(String consumerRepo, String providerArtifact, String suffix, out XmlDocument serviceDoc)

        {
            // Fetches the change request through GetData with the default change request accept
            // type. It returns the oslc_cm:collref attribute of the first calm:tracksChanges
            // element, or null when GetData returned no bytes. serviceDoc is always assigned, and
            // stays empty in the null case.
            serviceDoc = new XmlDocument();
            // With no resolver, loading does not fetch external resources such as DTDs referenced
            // by the response.
            serviceDoc.XmlResolver = null;
            byte[] data = GetData(consumerRepo, providerArtifact, suffix);

            if (data != null && data.Length != 0)
            {
                serviceDoc.Load(new MemoryStream(data));
                return (serviceDoc.GetElementsByTagName("calm:tracksChanges")[0] as XmlElement).GetAttribute("oslc_cm:collref");
            }

            return null;

        }
    }
}
