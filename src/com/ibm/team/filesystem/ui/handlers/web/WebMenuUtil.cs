/*
 * Pulls a change set id and a workspace id out of link strings for the web menu listeners.
 * GetParametersFromURI reads both ids from an '&'-separated query of keyed tokens.
 * GetParametersFromURL takes the change set id from the path after the change set resource marker
 * and the workspace id from the query. Both set the outputs to null first, so a null or empty link
 * gives two nulls.
 */
using System;

namespace com.ibm.team.filesystem.ui.handlers.web
{

    /// <summary>
    /// Utility methods for parameters from url and uri.
    /// </summary>
    public class WebMenuUtil
    {

        ///<summary>
        /// The token used to identify parameters we want to get
        /// </summary>
        private const string CS_TOKEN = "changeSetItemId";
        private const string WS_TOKEN = "workspaceItemId";

        ///<summary>
        /// The location of ChangeSetItemId in Url
        /// </summary>
        private const string SCM_CS_SERVICE = "resource/itemOid/com.ibm.team.scm.ChangeSet/";
        private const string SCM_WS_TOKEN = "workspace";

        /// <summary>
        /// Gets changeSetID and workspaceID from href.
        /// </summary>
        internal static void GetParametersFromURI(string href, out string changeSetID, out string workspaceID)
        {
            changeSetID = null;
            workspaceID = null;
            if (string.IsNullOrEmpty(href))
            {
                return;
            }
            // Split the query
            string[] arguments = href.Split('&');
            foreach (string arg in arguments)
            {
                if (arg.StartsWith(CS_TOKEN) && arg.Length > CS_TOKEN.Length)
                {
                    // The value starts one character past the token, skipping the separator:
                    // "changeSetItemId=_a" gives "_a".
                    changeSetID = arg.Substring(CS_TOKEN.Length + 1);
                }
                else if (arg.StartsWith(WS_TOKEN) && arg.Length > WS_TOKEN.Length)
                {
                    workspaceID = arg.Substring(WS_TOKEN.Length + 1);
                }
                // The scan stops once both ids are non-empty; until then a repeated token
                // overwrites the earlier value.
                if (!String.IsNullOrEmpty(changeSetID) && !String.IsNullOrEmpty(workspaceID))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Gets changeSetID and workspaceID from href.
        /// </summary>
        public static void GetParametersFromURL(string url, out string changeSetID, out string workspaceID)
        {
            changeSetID = null;
            workspaceID = null;
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            int csIndexInHref = url.IndexOf(SCM_CS_SERVICE);
            int csIdIndex = url.IndexOf("?");   // may not have query
            if (csIndexInHref != -1 && csIdIndex != -1)
            {
                // The change set id is the text between the end of the marker and '?':
                // ".../com.ibm.team.scm.ChangeSet/_c1?workspace=_w1" gives "_c1".
                int length = csIdIndex - (csIndexInHref + SCM_CS_SERVICE.Length);
                changeSetID = url.Substring(csIndexInHref + SCM_CS_SERVICE.Length, length);
            }
            else if (csIdIndex == -1 && csIndexInHref != -1 && url.Length > csIndexInHref)
            {
                // With no query, everything after the marker is the change set id and workspaceID
                // stays null.
                changeSetID = url.Substring(csIndexInHref + SCM_CS_SERVICE.Length);
                return;
            }

            // Split the query
            string[] arguments = (csIdIndex != -1 ? url.Substring(csIdIndex + 1) : url).Split('&');
            foreach (string arg in arguments)
            {
                if (arg.StartsWith(SCM_WS_TOKEN) && arg.Length > SCM_WS_TOKEN.Length)
                {
                    // In the example above, "workspace=_w1" gives "_w1".
                    workspaceID = arg.Substring(SCM_WS_TOKEN.Length + 1);
                }
                if (!String.IsNullOrEmpty(workspaceID))
                {
                    break;
                }
            }
        }
    }
}
