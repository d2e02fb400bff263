using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.usercontrols.processareapicker;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.dialogs
{
    /// <summary>
    /// The Team Artifacts filter: a ProcessAreaSelection over the client's repositories, where the
    /// given ids are the areas excluded so far. After OK, GetUpdatedProjectAreas and
    /// GetUpdatedTeamAreas give the areas whose inclusion changed (true = now included).
    /// </summary>
    public class ProcessAreaSelectionDialog : RTCDialog
    {
        private readonly ProcessAreaSelection selection;

        public ProcessAreaSelectionDialog(DependencyObject parent, bool showTeamAreas, List<string> excludedProcessAreas, string title)
        {
            Title = title;
            MinWidth = 400;
            MinHeight = 350;
            SizeToContent = SizeToContent.Manual;
            Width = 450;
            Height = 450;

            DockPanel panel = new DockPanel { Margin = new Thickness(10) };
            DialogButtonPanel buttonPanel = new DialogButtonPanel
            {
                PerformActionLabel = UiUtilsResources.BasicMessageDialog_button_ok,
                CancelActionLabel = UiUtilsResources.BasicMessageDialog_button_cancel,
                EnableCancelButton = true
            };
            DockPanel.SetDock(buttonPanel, Dock.Bottom);
            panel.Children.Add(buttonPanel);
            selection = new ProcessAreaSelection();
            panel.Children.Add(selection);
            Content = panel;
            buttonPanel.SetActionHandler(this);
            WPFUtil.ParentToWin32Window(parent, this);

            List<ITeamRepository> repositories = new List<ITeamRepository>(TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
            selection.SetRepositories(repositories, showTeamAreas, excludedProcessAreas);
        }

        public Dictionary<ProjectAreaWorkingCopy, bool> GetUpdatedProjectAreas()
        {
            return selection.UpdatedProjectAreas;
        }

        public Dictionary<TeamAreaWorkingCopy, bool> GetUpdatedTeamAreas()
        {
            return selection.UpdatedTeamAreas;
        }
    }
}
