/*
 * Builds and parses graphical baseline URLs shaped as repository URI + "ShowGraphicalBaselines" +
 * optional debug query + "#componentId=<id>&contextId=<a,b,...>". GetURL writes that shape, and
 * GetComponentId and GetContextIds read it back by splitting on '#', '&', '=' and ','. The two
 * parsers depend on the pair order that GetURL writes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.scm.ui.graphicalbaseline
{
    public class GraphicalBaselineUtil
    {

        public const string GRAPHICAL_BASELINE_PREFIX = "graph";

        public const string SHOW_GRAPHICAL_BASELINE_URL_PART = "ShowGraphicalBaselines";

        public const string DEBUGNFIREBUG = "?debug=true&firebug=true";
        public const string CONTEXTID = "&contextId=";
        public const string COMPONENTID = "#componentId=";
        public const char FRAGMENT_BEGIN = '#';
        public const char QUERY_BEGIN = '&';
        public const char VALUE_BEGIN = '=';
        public const char VALUE_DELIMITER = ',';
        public const string AMPERSAND = "&";
        public const string COMMA = ",";
        /// <summary>
        /// Gets URL from a graphical baseline input.
        /// </summary>
        public static string GetURL(GraphicalBaselineInput input, bool debug)
        {
            // Any missing piece or an empty context list makes the method log an error trace and
            // return null rather than throw.
            if (input == null || input.Repository == null || input.ComponentId == null || input.ContextIds == null || input.ContextIds.Count <=0)
            {
                RTCTrace.Msg(TraceLevel.Error, "GraphicalBaselineUtil:GetURL() - invalid input passed");
                return null;
            }

            StringBuilder sb = new StringBuilder(input.Repository.ConnectionInfo.RepositoryURI);
            sb.Append(SHOW_GRAPHICAL_BASELINE_URL_PART);
            if (debug)
            {
                // The debug flags go before the '#', so they form a query string and stay out of
                // the fragment the parsers read.
                sb.Append(DEBUGNFIREBUG);
            }
            sb.Append(COMPONENTID);
            sb.Append(input.ComponentId);
            sb.Append(CONTEXTID);
            // Example: repository URI "R/", component "c1" and context ids ["a","b"] give
            // "R/ShowGraphicalBaselines#componentId=c1&contextId=a,b".
            sb.Append(String.Join(GraphicalBaselineUtil.COMMA, input.ContextIds.ToArray()));
            
            return sb.ToString();
        }

        public static string GetComponentId(string url)
        {
            // The URL must contain a '#' or fragment[1] throws IndexOutOfRangeException. The
            // component id must be the first '&'-separated pair after it.
            String[] fragment = url.Split(FRAGMENT_BEGIN);
            String[] queryAndValues = fragment[1].Split(QUERY_BEGIN);
            String[] queryAndValue = queryAndValues[0].Split(VALUE_BEGIN);
            String componentId = queryAndValue[1];
            return componentId;
        }

        public static List<string> GetContextIds(string url)
        {
            // The context ids must be the second pair after '#'. For
            // "...#componentId=c1&contextId=a,b" this yields ["a","b"]. Ids containing '&', '=' or
            // ',' would split wrongly.
            String[] fragment = url.Split(FRAGMENT_BEGIN);
            String[] queryAndValues = fragment[1].Split(QUERY_BEGIN);
            String[] queryAndValue = queryAndValues[1].Split(VALUE_BEGIN);
            String[] contextIds = queryAndValue[1].Split(VALUE_DELIMITER);

            List<string> contextIdList = new List<string>();
            contextIdList.AddRange(contextIds);

            return contextIdList;
        }

    }

    /// <summary>
    /// Plain data holder with public fields and no logic; nothing in this file fills or reads it.
    /// </summary>
    public class HistoryGraph
    {
        public string RepositoryId;
        public string ComponentId;
        public List<string> ContextIds;
        public List<string> ExtraParams;

    }
}
