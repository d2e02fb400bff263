using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// Content of the message dialog shown when a login fails because client and server versions
    /// do not match: the message, the repository, the server and client versions and, when the
    /// server gave one, the link to download a matching client (opened in the default browser).
    /// Empty values are left out.
    /// </summary>
    public class RepositoryLoginErrorControl : UserControl
    {
        public RepositoryLoginErrorControl(ITeamRepository repository, string serverVersion, string clientVersion,
            string message, string downloadLink)
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(0, 5, 0, 0) };
            AddLine(panel, message);
            if (repository != null && repository.ConnectionInfo != null)
            {
                AddLine(panel, repository.ConnectionInfo.RepositoryURI);
            }
            AddLine(panel, serverVersion);
            AddLine(panel, clientVersion);
            if (!String.IsNullOrEmpty(downloadLink))
            {
                Hyperlink link = new Hyperlink(new Run(downloadLink));
                link.Click += delegate { BrowserUtil.OpenInDefaultBrowser(downloadLink); };
                panel.Children.Add(new TextBlock(link) { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 2, 0, 2) });
            }
            Content = panel;
        }

        private static void AddLine(Panel panel, string text)
        {
            if (!String.IsNullOrEmpty(text))
            {
                panel.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 2, 0, 2) });
            }
        }
    }
}
