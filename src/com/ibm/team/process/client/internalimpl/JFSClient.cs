/*
 * Finds service and operation URLs on a repository by reading its XML discovery documents, keeping
 * one client per repository. GetServiceURI reads the rootservices document under the repository's
 * base URI; the operation service and operation report URLs are read from the document at the
 * security root URL, and an operation's URI from the document at the operation service URL. Each
 * found value is cached per client, keyed by service name or operation name, so later calls skip
 * the fetch. GetOperationReport just fetches a URI and decodes it as UTF-8.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.ibm.team.repository.common;
using System.Xml.XPath;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.process.client.internalimpl {
    public class JFSClient : IJFSClient {
        private static readonly object createLock;
        /// <summary>
        /// One client per repository, keyed by the ITeamRepository object's own equality.
        /// </summary>
        private static readonly IDictionary<ITeamRepository, IJFSClient> clientMap;

        private readonly object dataLock;
        /// <summary>
        /// Keys are either JFSServiceNames values or operation name strings; only non-empty URLs
        /// are stored.
        /// </summary>
        private readonly IDictionary<object, string> urlCache;

        private readonly ITeamRepository repository;

        static JFSClient() {
            clientMap = new Dictionary<ITeamRepository, IJFSClient>(1);
            createLock = new object();
        }

        public static IJFSClient GetInstance(ITeamRepository repository) {
            IJFSClient client;
            // Lookup and insert run under one lock, so concurrent callers for the same repository
            // get the same instance.
            lock ( createLock) {
                clientMap.TryGetValue(repository, out client);                
                if (client == null) {
                    client = new JFSClient(repository);
                }
                clientMap[repository] = client;
            }
            return client;
        }

        private JFSClient(ITeamRepository repository) {
            dataLock = new object();

            this.repository = repository;
            this.urlCache = new Dictionary<object, string>();
        }

        public String GetSecurityRootServiceURL(IProgressMonitor monitor) {
            return GetServiceURI(JFSXMLParserUtil.JFSServiceNames.PROCESS_SECURITY);
        }

        public String GetProjectAreaServiceURL(IProgressMonitor monitor) {
            return GetServiceURI(JFSXMLParserUtil.JFSServiceNames.PROJECT_AREA);
        }

        public String GetOperationServiceURL(IProgressMonitor monitor) {
            JFSXMLParserUtil.JFSServiceNames serviceName = JFSXMLParserUtil.JFSServiceNames.OPERATION_SERVICE;
            string url = GetCachedData(serviceName);
            // A miss fetches the document at the security root URL, itself resolved and cached
            // through GetServiceURI, and reads this service's entry from it.
            if (string.IsNullOrEmpty(url)) {

                string uri = GetSecurityRootServiceURL(monitor);
                XPathNavigator nav = JFSXMLParserUtil.GetPathNavigator(GetContentFromURI(repository, uri));
                url = JFSXMLParserUtil.GetValue(nav, JFSXMLParserUtil.GetJFSNamespaceManager(nav), JFSXMLParserUtil.GetServiceURI(serviceName));
                AddToCache(serviceName, url);
            }
            return url;
        }

        public String GetOperationReportServiceURL(IProgressMonitor monitor) {
            JFSXMLParserUtil.JFSServiceNames serviceName = JFSXMLParserUtil.JFSServiceNames.OPERATION_REPORT_SERVICE;
            string url = GetCachedData(serviceName);
            if (string.IsNullOrEmpty(url)) {
                string uri = GetSecurityRootServiceURL(monitor);
                XPathNavigator nav = JFSXMLParserUtil.GetPathNavigator(GetContentFromURI(repository, uri));
                url = JFSXMLParserUtil.GetValue(nav, JFSXMLParserUtil.GetJFSNamespaceManager(nav), JFSXMLParserUtil.GetServiceURI(serviceName));
                AddToCache(serviceName, url);
            }
            return url;
        }

        public String GetOperationURI(string operationName, IProgressMonitor monitor) {
            // Operation names share the cache with service names; a string key never equals an
            // enum key, so they cannot collide.
            string url = GetCachedData(operationName);
            if (string.IsNullOrEmpty(url)) {
                // Resolving the operation service URL may itself trigger up to two fetches:
                // rootservices and the security root document.
                string uri = GetOperationServiceURL(monitor);
                XPathNavigator nav = JFSXMLParserUtil.GetPathNavigator(GetContentFromURI(repository, uri));
                url = JFSXMLParserUtil.GetValue(nav, JFSXMLParserUtil.GetJFSNamespaceManager(nav), JFSXMLParserUtil.GetXPathForOperationID(operationName));
                AddToCache(operationName, url);
            }

            return url;
        }

        public String GetOperationReport(String uri, IProgressMonitor monitor) {
            byte[] response = GetContentFromURI( repository, uri );
            // A null response returns null here rather than throwing in GetString.
            if (response == null) {
                return null;
            }

            return UTF8Encoding.UTF8.GetString(response);
        }

        private string GetServiceURI(JFSXMLParserUtil.JFSServiceNames serviceName) {
            string url = GetCachedData(serviceName);
            if (string.IsNullOrEmpty(url)) {
                String searchTag = JFSXMLParserUtil.GetServiceURI(serviceName);
                // The rootservices document is fetched again for each uncached service name; only
                // the extracted URL is cached.
                XPathNavigator nav = JFSXMLParserUtil.GetPathNavigator(GetContentFromURI(repository, GenerateUri(repository, "rootservices")));
                url = JFSXMLParserUtil.GetValue(nav, JFSXMLParserUtil.GetJFSNamespaceManager(nav), searchTag);
                AddToCache(serviceName, url);
            }

            return url;
        }

        private static byte[] GetContentFromURI( ITeamRepository repository, string uri ) {
            return GetXmlContentService( repository ).getContent( uri );
        }

        private void AddToCache(object key, string value) {
            lock (urlCache) {
                // An empty or null value is not cached, so the next request for that key fetches
                // again.
                if (!string.IsNullOrEmpty(value)) {
                    if (urlCache.ContainsKey(key)) {
                        urlCache.Remove(key);
                    }
                    urlCache[key] = value;
                }
            }
        }

        private string GetCachedData(object key) {
            string value;
            lock (urlCache) {
                urlCache.TryGetValue(key, out value);
            }
            return value;
        }

        private static IXMLContentService GetXmlContentService( ITeamRepository repository ) {
            return RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository( repository ).GetXmlContentInterface();
        }

        private static string GenerateUri(ITeamRepository repository, string suffix) {
            string uri = GetBaseURI(repository) + suffix;
            return uri;
        }

        private static string GetBaseURI(ITeamRepository repository) {
            string uri = repository.ConnectionInfo.RepositoryURI;
            // Appends a slash when missing, so a base URI 'x/ccm' gives 'x/ccm/rootservices' in
            // GenerateUri and not 'x/ccmrootservices'.
            if (uri.EndsWith("/")) { // NOI18N
                return uri;
            }
            else {
                return uri + "/"; // NOI18N
            }
        }
    }
}
