/*
 * Claims a browser link click for the change set explorer only when the web-UI-link preference is
 * on, both strings are non-empty and the URI starts with the view-change-set action fragment.
 */
using System;

using com.ibm.team.process.ui.events;
using com.ibm.team.scm.common.preferences;

namespace com.ibm.team.filesystem.changeset.ui
{
    internal class ChangeSetKeyMatcher : WebBrowserClickEventKeyMatcher
    {
        private const string CHANGESET_WEB_URI_KEY = "#action=com.ibm.team.scm.viewChangeSet";

        public bool Matches(string repositoryURL, string uri)
        {
            return ScmPreferences.Instance.ShowChangeSetFromWebUILinks &&
                (!string.IsNullOrEmpty(repositoryURL) && !string.IsNullOrEmpty(uri) && uri.StartsWith(CHANGESET_WEB_URI_KEY));
        }
    }
}
