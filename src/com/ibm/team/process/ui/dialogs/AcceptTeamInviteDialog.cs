using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.process.ui.events;

namespace com.ibm.team.process.ui.dialogs
{
    /// <summary>
    /// Dialog around AcceptTeamInvitePage: the user pastes the invitation, OK connects to its
    /// repository and joins its project area; the page's status shows in the top panel and
    /// enables OK, and the dialog closes once the join has succeeded.
    /// </summary>
    public class AcceptTeamInviteDialog : RTCDialog
    {
        private readonly AcceptTeamInvitePage page = new AcceptTeamInvitePage();
        private readonly TopPanel topPanel = new TopPanel();
        private readonly DialogButtonPanel buttonPanel = new DialogButtonPanel();
        private readonly StatusBarProgressViewer progressViewer = new StatusBarProgressViewer();

        public AcceptTeamInviteDialog(DependencyObject parent)
        {
            Width = 500;
            Height = 400;
            page.InitializePage(parent, true);
            page.AcceptTeamInviteStatusChangeEvent += OnPageStatusChanged;

            buttonPanel.SetActionHandler(this);
            buttonPanel.EnableActionButton = false;

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(topPanel, Dock.Top);
            DockPanel.SetDock(buttonPanel, Dock.Bottom);
            DockPanel.SetDock(progressViewer, Dock.Bottom);
            panel.Children.Add(topPanel);
            panel.Children.Add(buttonPanel);
            panel.Children.Add(progressViewer);
            panel.Children.Add(page);
            Content = panel;
        }

        private void OnPageStatusChanged(object sender, AcceptTeamInvitePageEventArgs e)
        {
            if (!String.IsNullOrEmpty(e.message))
            {
                topPanel.OnError(e.message);
            }
            else
            {
                topPanel.ClearError();
            }
            buttonPanel.EnableActionButton = e.id == AcceptTeamInvitePageErrorID.ERROR_NONE;
            if (e.id == AcceptTeamInvitePageErrorID.ACCEPT_COMPLETED && page.JoinSuccessful)
            {
                DialogResult = true;
            }
        }

        public override void PerformAction()
        {
            buttonPanel.EnableActionButton = false;
            page.IsEnabled = false;
            page.AcceptTeamInvite(progressViewer);
        }
    }
}
