/*
 * Holds XPath expressions for process-security entries in Jazz service documents, plus helpers to
 * evaluate them. A caller loads a document with GetPathNavigator and builds a namespace manager
 * with GetJFSNamespaceManager, which resolves the rdf and jp06 prefixes. It then picks an
 * expression with GetServiceURI or GetXPathForOperationID and reads the first match with GetValue.
 * Load failures are traced and return a null navigator, so callers must check before passing it
 * on.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;

namespace com.ibm.team.foundation.core.utils
{
    public class JFSXMLParserUtil
    {
        public const String ROOT_SERVICES_URI = "rootservices";
        private const String PROCESS_SERVICE_URI = "/rdf:Description/jp06:processSecurity/@rdf:resource";
        private const String PROJECT_AREA_URI = "/rdf:Description/jp06:projectAreas/@rdf:resource";
        private const String OPERATION_SERVICE_URI = "/jp06:process-security/jp06:operations-url";
        private const String OPERATION_REPORT_SERVICE_URI = "/jp06:process-security/jp06:operation-reports-url";
        /// <summary>
        /// GetXPathForOperationID replaces {0} with the operation id, which sits inside a
        /// double-quoted XPath literal, so the id must not contain a double quote.
        /// </summary>
        private const String OPERATION_REPORT_URI = "/jp06:operations/jp06:operation[@jp06:operationId=\"{0}\"]/jp06:operation-report-url";

        public enum JFSServiceNames
        {
            PROCESS_SECURITY,
            PROJECT_AREA,
            OPERATION_SERVICE,
            OPERATION_REPORT_SERVICE
        }

        public static String GetServiceURI( JFSServiceNames serviceName)
        {
            // Each enum member maps to one expression; a value outside the enum, such as a cast
            // integer, gets null.
            switch (serviceName)
            {
                case JFSServiceNames.PROCESS_SECURITY:
                    return PROCESS_SERVICE_URI;
                case JFSServiceNames.OPERATION_SERVICE:
                    return OPERATION_SERVICE_URI;
                case JFSServiceNames.OPERATION_REPORT_SERVICE:
                    return OPERATION_REPORT_SERVICE_URI;
                case JFSServiceNames.PROJECT_AREA:
                    return PROJECT_AREA_URI; 
            }
            return null;
        }
         
        public static XPathNavigator GetPathNavigator(byte[] input)
        {
            XPathNavigator navigator = null;
            try
            {
                Stream stream = new MemoryStream(input);
                XmlDocument xmlDocument = new XmlDocument();
                // A null resolver keeps XmlDocument from fetching external DTDs or entities while
                // loading.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(stream);
                navigator = xmlDocument.CreateNavigator();
            }
            catch (System.Exception)
            {
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Error, "Error reading XML : GetPathNavigator");
            }
            return navigator;
        }
        
        public static XPathNavigator GetPathNavigator(String input)
        {
            XPathNavigator navigator = null;
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                // The string is taken as a file path or URL to load from, not as XML text; XML
                // already held in memory needs the byte overload.
                xmlDocument.Load(input);
                navigator = xmlDocument.CreateNavigator();
            }
            catch (System.Exception)
            {
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Error, "Error reading XML : GetPathNavigator");
            }
            return navigator;
        }

        public static XmlNamespaceManager GetJFSNamespaceManager(XPathNavigator navigator)
        {
            // Built on the navigator's name table, so a null navigator throws here.
            XmlNamespaceManager manager = new XmlNamespaceManager(navigator.NameTable);
            manager.AddNamespace("rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            manager.AddNamespace("dc", "http://purl.org/dc/terms/");
            manager.AddNamespace("jfs", "http://jazz.net/xmlns/prod/jazz/jfs/1.0/");
            manager.AddNamespace("jd", "http://jazz.net/xmlns/prod/jazz/discovery/1.0/");
            manager.AddNamespace("jp", "http://jazz.net/xmlns/prod/jazz/process/1.0/");
            manager.AddNamespace("jp06", "http://jazz.net/xmlns/prod/jazz/process/0.6/");
            return manager;
        }
        
        public static String GetXPathForOperationID(String operationName)
        {
            return String.Format(OPERATION_REPORT_URI, operationName);
        }

        public static String GetValue(XPathNavigator navigator, XmlNamespaceManager manager, String xQuery)
        {
            // Returns the string value of the first match, such as the text of an @rdf:resource
            // attribute, or null when nothing matches.
            XPathNavigator target = navigator.SelectSingleNode(xQuery, manager);
            if (target == null)
            {
                return null;
            }
            return target.Value;
        }
    }
}
