using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.usercontrols;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.dialogs
{
    /// <summary>
    /// Lets the user pick one user (or several, when multi-selection is asked for) of a repository:
    /// the header and message head the dialog, and the user search of this part fills its body.
    /// OK is enabled while a user is selected.
    /// </summary>
    public class ContributorSelectionDialog : RTCDialog
    {
        private readonly SearchUsers searchUsers;
        private readonly DialogButtonPanel buttonPanel;

        public ContributorSelectionDialog(DependencyObject parent, ITeamRepository repository, bool multiSelection,
            string title, string message, string header)
        {
            Title = title;
            MinWidth = 450;
            MinHeight = 400;
            SizeToContent = SizeToContent.Manual;
            Width = 500;
            Height = multiSelection ? 550 : 450;

            DockPanel panel = new DockPanel();
            TopPanel topPanel = new TopPanel();
            topPanel.PanelName = header;
            topPanel.PanelSummary = message;
            DockPanel.SetDock(topPanel, Dock.Top);
            panel.Children.Add(topPanel);
            buttonPanel = new DialogButtonPanel
            {
                PerformActionLabel = UiUtilsResources.BasicMessageDialog_button_ok,
                CancelActionLabel = UiUtilsResources.BasicMessageDialog_button_cancel,
                EnableCancelButton = true,
                EnableActionButton = false
            };
            DockPanel.SetDock(buttonPanel, Dock.Bottom);
            panel.Children.Add(buttonPanel);
            searchUsers = new SearchUsers(this, repository, multiSelection, title);
            searchUsers.Margin = new Thickness(10, 5, 10, 5);
            panel.Children.Add(searchUsers);
            Content = panel;

            // Selection changes of the search's lists bubble up here.
            searchUsers.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(
                delegate { buttonPanel.EnableActionButton = searchUsers.HasElementsSelected(); }));
            buttonPanel.SetActionHandler(this);
            WPFUtil.ParentToWin32Window(parent, this);
            Loaded += delegate { searchUsers.SetInitialFocus(); };
        }

        public List<ContributorWorkingCopy> GetSelectedContributors()
        {
            return searchUsers.GetSelectedContributors();
        }

        public ContributorWorkingCopy GetSingleSelectedContributor()
        {
            return searchUsers.GetSelectedContributor();
        }
    }
}
