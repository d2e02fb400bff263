/*
 * Builds a modal dialog that asks for the new owner of one or more components. The owner is either
 * a user chosen in a nested contributor dialog, or a project or team area of the one given
 * repository chosen in a process area tree. The tree's selection handler keeps SelectedTeamArea,
 * SelectedProjectArea, the team-scope checkbox and the OK button in step. Choosing a user sets
 * SelectedContributor, clears both areas and closes the dialog at once with a true result. Callers
 * construct it, may call SetLabels to reword it, then call ShowModalDialog and read the Selected
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.usercontrols.processareapicker;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Asks for the new owner of a component (or of a query, after SetLabels): a user (picked in
    /// the user dialog, which closes this one with OK), or a project or team area of the
    /// repository (picked in the tree, then OK). A team area owner may restrict the read access to
    /// the team. Exactly one of SelectedContributor, SelectedTeamArea, SelectedProjectArea is set
    /// after OK.
    /// </summary>
    public class ComponentOwnerPickerDialog : RTCDialog
    {
        private readonly ITeamRepository repository;
        private readonly TopPanel topPanel;
        private readonly ProcessAreaPicker picker;
        private readonly CheckBox restrictToTeam;
        private readonly DialogButtonPanel buttonPanel;

        /// <summary>
        /// singleComponent with a non-null componentName gives a summary that names the component;
        /// otherwise the plural message is used. Here parent only serves to set the Win32 owner.
        /// </summary>
        public ComponentOwnerPickerDialog(DependencyObject parent, ITeamRepository repository, bool singleComponent, string componentName)
        {
            this.repository = repository;
            Title = ScmUILibrary_VSResources.CHANGE_OWNER;
            MinWidth = 450;
            Height = 500;

            DockPanel panel = new DockPanel();
            topPanel = new TopPanel();
            topPanel.PanelName = ScmUILibrary_VSResources.CHANGE_OWNER;
            topPanel.PanelSummary = singleComponent && componentName != null
                ? string.Format(ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNER_MESSAGE, componentName)
                : ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNER_MESSAGE_PLURAL;
            DockPanel.SetDock(topPanel, Dock.Top);
            panel.Children.Add(topPanel);

            // OK starts disabled and only the tree's selection handler enables it, once an area is
            // chosen. The user path closes the dialog without this button.
            buttonPanel = new DialogButtonPanel
            {
                PerformActionLabel = UiUtilsResources.BasicMessageDialog_button_ok,
                CancelActionLabel = UiUtilsResources.BasicMessageDialog_button_cancel,
                EnableCancelButton = true,
                EnableActionButton = false
            };
            DockPanel.SetDock(buttonPanel, Dock.Bottom);
            panel.Children.Add(buttonPanel);

            Button userButton = new Button { Content = ScmUILibrary_VSResources.SELECT_USER_TITLE, Margin = new Thickness(10, 5, 10, 0), HorizontalAlignment = HorizontalAlignment.Left };
            userButton.Click += delegate { PickUser(); };
            DockPanel.SetDock(userButton, Dock.Top);
            panel.Children.Add(userButton);

            // It is docked at the bottom after the button panel, so it sits just above the
            // buttons. It stays disabled until a team area is selected.
            restrictToTeam = new CheckBox { Content = ScmUILibrary_VSResources.TEAM_SCOPED, Margin = new Thickness(10, 5, 10, 5), IsEnabled = false };
            DockPanel.SetDock(restrictToTeam, Dock.Bottom);
            panel.Children.Add(restrictToTeam);

            picker = new ProcessAreaPicker { Margin = new Thickness(10, 5, 10, 0) };
            // A team area takes priority: when one is selected, the project area is set to null,
            // so at most one of the two is non-null. Selecting only a project area disables the
            // checkbox but keeps OK enabled.
            picker.ProcessAreaSelected += delegate
            {
                SelectedTeamArea = picker.SelectedTeamArea;
                SelectedProjectArea = SelectedTeamArea == null ? picker.SelectedProjectArea : null;
                restrictToTeam.IsEnabled = SelectedTeamArea != null;
                buttonPanel.EnableActionButton = SelectedTeamArea != null || SelectedProjectArea != null;
            };
            // Added last with no dock, so the picker fills the space left between the top and
            // bottom items.
            panel.Children.Add(picker);
            Content = panel;

            buttonPanel.SetActionHandler(this);
            WPFUtil.ParentToWin32Window(parent, this);
            // The picker is given only the repository passed in, so areas of other repositories
            // cannot be chosen.
            picker.SetRepositories(new List<ITeamRepository> { repository }, true);
        }

        public ContributorDTO SelectedContributor { get; private set; }

        public TeamAreaWorkingCopy SelectedTeamArea { get; private set; }

        public ProjectAreaWorkingCopy SelectedProjectArea { get; private set; }

        /// <summary>
        /// A team area owner that keeps the read access to the members of the team.
        /// </summary>
        public bool RestrictedToTeamArea
        {
            // False whenever no team area is chosen, even if the checkbox was ticked before the
            // selection moved to a project area.
            get { return SelectedTeamArea != null && restrictToTeam.IsChecked == true; }
        }

        /// <summary>
        /// Only the wording changes; the picker, checkbox and results work the same.
        /// </summary>
        public void SetLabels(string title, string message)
        {
            Title = title;
            topPanel.PanelName = title;
            topPanel.PanelSummary = message;
        }

        public bool? ShowModalDialog()
        {
            return WPFUtil.ShowModalDialog(this);
        }

        private void PickUser()
        {
            ContributorSelectionDialog users = new ContributorSelectionDialog(this, repository, false,
                ScmUILibrary_VSResources.SELECT_USER_TITLE, ScmUILibrary_VSResources.SELECT_A_USER_FROM_LIST, ScmUILibrary_VSResources.SpecifyUserName_Caption);
            WPFUtil.ShowModalDialog(users);
            // The selection is read after the nested dialog closes. A cancel or an empty selection
            // returns without touching this dialog's state, so any earlier area choice stays in
            // place.
            ContributorWorkingCopy user = users.GetSingleSelectedContributor();
            if (users.DialogResult != true || user == null)
            {
                return;
            }
            // Copies the contributor's fields into a new ContributorDTO, then clears both areas so
            // that only the user remains selected. This also makes RestrictedToTeamArea false.
            SelectedContributor = new ContributorDTO { ItemId = user.ItemId, UserId = user.UserId, Name = user.Name, EmailAddress = user.EmailAddress, Archived = user.Archived };
            SelectedTeamArea = null;
            SelectedProjectArea = null;
            // Setting DialogResult closes this modal dialog at once with a true result.
            DialogResult = true;
        }
    }
}
