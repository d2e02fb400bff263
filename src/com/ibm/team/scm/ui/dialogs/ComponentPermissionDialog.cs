using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.workspacepermission;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Asks for the read access of a component (or, after setLabels, of another item): the
    /// visibility page edits the given VisibilityData in place, and OK is enabled while the page's
    /// choice is complete. DialogResult true means the data holds the new choice.
    /// </summary>
    public class ComponentPermissionDialog : RTCDialog
    {
        private readonly TopPanel topPanel;
        private readonly VisibilitySelectionPage page;
        private readonly DialogButtonPanel buttonPanel;

        public ComponentPermissionDialog(DependencyObject parent, VisibilityData data)
        {
            Title = ScmUILibrary_VSResources.CHANGE_ACCESS_CONTROL;
            MinWidth = 450;

            DockPanel panel = new DockPanel();
            topPanel = new TopPanel();
            topPanel.PanelName = ScmUILibrary_VSResources.CHANGE_ACCESS_CONTROL;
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
            page = new VisibilitySelectionPage();
            page.setItemType(VisibilitySelectionPage.ItemType.Component);
            page.Margin = new Thickness(10, 5, 10, 5);
            page.PermissionSelectionComplete += delegate { buttonPanel.EnableActionButton = true; };
            page.PermissionSelectionIncomplete += delegate { buttonPanel.EnableActionButton = false; };
            panel.Children.Add(page);
            Content = panel;

            page.PermissionData = data;
            buttonPanel.SetActionHandler(this);
            WPFUtil.ParentToWin32Window(parent, this);
        }

        /// <summary>
        /// The description above the choice, and the kind of item whose access is chosen.
        /// </summary>
        public void setLabels(string description, VisibilitySelectionPage.ItemType itemType)
        {
            topPanel.PanelSummary = description;
            page.setItemType(itemType);
        }

        public bool? ShowModalDialog()
        {
            return WPFUtil.ShowModalDialog(this);
        }
    }
}
