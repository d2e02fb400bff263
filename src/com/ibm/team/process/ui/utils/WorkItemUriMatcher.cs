/*
 * Decides whether a browser can keep its current work item page for a new address by pulling a
 * work item id out of both addresses and comparing them. One lazily created shared instance
 * registers its three keys with UriHandler.DefaultInstance, and HasMyKey reports whether an
 * address contains any of them.
 */
using System.Collections.Generic;
using com.ibm.team.process.ui.web;
using System;

namespace com.ibm.team.process.ui.utils
{
    public class WorkItemUriMatcher : IUriMatcher
    {
        /// <summary>
        /// These keys are both registered with the handler and scanned by HasMyKey.
        /// </summary>
        private List<string> keys = new List<string>() { "com.ibm.team.workitem.WorkItem", "com.ibm.team.workitem.viewWorkItem", "com.ibm.team.workitem.newWorkItem" };
        private static object lockInstance = new object();
        private static WorkItemUriMatcher instance;

        public static WorkItemUriMatcher Instance
        {
            get
            {
                // The lock makes the null check and creation atomic, so concurrent first callers
                // all get the same instance.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new WorkItemUriMatcher();
                    }
                }
                return instance;
            }
        }

        public void RegisterMatcher()
        {
            UriHandler.DefaultInstance.RegisterUriMatcher(keys.ToArray(), this);
        }

        public bool UriMatches(string displayedUrl, string currentUri)
        {
            // This branch applies when the current URI has the WorkItem key, or when the current
            // URI is a view form and the displayed URL uses either the WorkItem or the view key;
            // both arguments must be non-null.
            if (currentUri.Contains("com.ibm.team.workitem.WorkItem") || (currentUri.Contains("com.ibm.team.workitem.viewWorkItem") && (displayedUrl.Contains("com.ibm.team.workitem.WorkItem") || displayedUrl.Contains("com.ibm.team.workitem.viewWorkItem"))))
            {
                if (MatchWorkItems(displayedUrl, currentUri))
                {
                    return true;
                }
            }
            // This branch applies to the same WorkItem case, or to new-form URIs paired with
            // WorkItem or new-form displayed URLs.
            if (currentUri.Contains("com.ibm.team.workitem.WorkItem") || (currentUri.Contains("com.ibm.team.workitem.newWorkItem") && (displayedUrl.Contains("com.ibm.team.workitem.WorkItem") || displayedUrl.Contains("com.ibm.team.workitem.newWorkItem"))))
            {
                if (MatchWorkItems(displayedUrl, currentUri))
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasMyKey(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return false;
            }
            foreach (string key in keys)
            {
                if (uri.Contains(key))
                {
                    return true;
                }
            }
            return false;
        }

        public string GetWorkItemId(string displayedUrlString)
        {
            string marker = string.Empty;
            int position = -1;
            // The view key is tested first, so an address with both keys takes its id from the
            // last "id=".
            if (displayedUrlString.Contains("com.ibm.team.workitem.viewWorkItem"))
            {
                marker = "id=";
                position = displayedUrlString.LastIndexOf(marker);
            }
            else if (displayedUrlString.Contains("com.ibm.team.workitem.WorkItem"))
            {
                marker = "com.ibm.team.workitem.WorkItem/";
                position = displayedUrlString.LastIndexOf(marker);

            }
            if (position >= 0)
            {
                string displayedUrl = displayedUrlString.Substring(position + marker.Length);
                // A "?" ends the id before any "&" is considered, so
                // "com.ibm.team.workitem.WorkItem/17?x=1" yields "17" and
                // "viewWorkItem&id=42&tab=a" yields "42".
                int index = displayedUrl.IndexOf("?");
                if (index < 0)
                {
                    index = displayedUrl.IndexOf("&");
                }
                string workItemId = string.Empty;
                if (index < 0)
                {
                    return displayedUrl;
                }
                workItemId = displayedUrl.Substring(0, index);
                return workItemId;
            }
            // Null is returned when neither key or marker is found, as for new-form addresses.
            return null;
        }

        private bool MatchWorkItems(string displayedUrl, string currentUri)
        {
            string workItemId = GetWorkItemId(displayedUrl);
            string currentWorkItemId = GetWorkItemId(currentUri);
            // Two null ids compare equal, so a pair with no extractable id counts as a match.
            if (string.Equals(workItemId, currentWorkItemId))
            {
                return true;
            }
            return false;
        }
    }
}
