/*
 * Decides whether a clicked web link is a change-set link: it matches only when the preference for
 * opening change sets from web links is on, both strings are non-empty, and the link contains
 * either change-set marker.
 */
using System;
using System.Linq;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.search.events;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.process.ui.events;
using com.ibm.team.scm.common;
namespace com.ibm.team.filesystem.changesummary
{
    internal class ChangeSetKeyMatcher : WebBrowserClickEventKeyMatcher
    {
        public bool Matches(string repositoryURL, string uri)
        {
            return ScmPreferences.Instance.ShowChangeSetFromWebUILinks &&
                (!string.IsNullOrEmpty(repositoryURL) &&
                !string.IsNullOrEmpty(uri) &&
                (uri.Contains("#action=com.ibm.team.scm.viewChangeSet") || uri.Contains("com.ibm.team.scm.ChangeSet")));
        }
    }
}
