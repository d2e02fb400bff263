/*
 * Wizard page where the user picks a load rule file, either a local file or one in the repository
 * workspace, plus an optional sandbox subfolder, and writes each choice into the shared
 * LoadWizardData. UpdateButtons first checks that the chosen path is usable, then calls
 * data.ValidateLoad once per selection. The dataValidated flag records that this call has run;
 * every change of path or radio button clears it so the next UpdateButtons validates again. The
 * result decides whether Finish or Next is offered.
 */
using com.ibm.team.foundation.ui.wizards;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Forms = System.Windows.Forms;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.foundation.core.io;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace {
    public partial class LoadRepositoryWorkspaceLoadRulePageFn2 : Page
    {
        public readonly LoadWizardData data;
        /// <summary>
        /// True once ValidateLoad has run for the current selection; reset by every path or radio
        /// change so validation is repeated.
        /// </summary>
        private bool dataValidated = false;

        public LoadRepositoryWorkspaceLoadRulePageFn2(LoadWizardData data)
        {
            this.data = data;
            InitializeComponent();

            localPathTextbox.Text = data.LocalLoadRuleFile;
            remotePathTextbox.Text = data.RemoteLoadRuleFile;

            // The handlers are attached before the radios are set below, so setting the checked
            // radio runs UpdateRadioGroup and applies the matching enabled states.
            chooseLocalRadio.Checked += new RoutedEventHandler(OnModification);
            chooseRemoteRadio.Checked += new RoutedEventHandler(OnModification);

            chooseLocalRadio.IsChecked = !data.UseRemoteLoadRule;
            chooseRemoteRadio.IsChecked = data.UseRemoteLoadRule;

            // Validates the initial selection so the buttons are correct when the page opens.
            UpdateButtons();

            _SubFolderControl.PopulateWorkspaceData(data, new EmbeddedProgressViewer(_StatusMessage, true, null), null);
        }

        private void BrowseLocal(Object sender, RoutedEventArgs e)
        {
            var dlg = new System.Windows.Forms.OpenFileDialog();

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                dataValidated = false;
                // Set loadrule path
                data.LocalLoadRuleFile = TrimPath(dlg.FileName);
                localPathTextbox.Text = data.LocalLoadRuleFile;
            }
        }

        private void BrowseRemote(Object sender, RoutedEventArgs e)
        {
            var dlg = new RepositoryFileSelectionDialog(this.Parent, this.data.Repository, this.data.WorkspaceItemId, null, null);
            dlg.ShowModalDialog();

            // A selection is taken only when the dialog closed with OK and a resource was picked;
            // cancelling leaves the earlier remote choice intact.
            if (dlg.DialogResult == true && dlg.SelectedResource != null)
            {
                dataValidated = false;
                // Set loadrule path
                data.RemoteLoadRuleFile = TrimPath(dlg.SelectedPath);
                remotePathTextbox.Text = data.RemoteLoadRuleFile;
                // The component and item ids of the chosen file are stored with its path for later
                // use by the load.
                data.LoadRuleComponentId = dlg.ParentComponentId;
                data.LoadRuleFileItemId = dlg.SelectedResource.ItemId;
                UpdateButtons();
            }

        }

        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            // Select subfolder (if exists) to Load As
            data.SandboxSubfolder = _SubFolderControl.GetSandboxSubfolder();
            // The next page depends on data.GetThirdPage, given the current
            // CanContinueLoadAfterPrompt value.
            NavigationService.Navigate(data.GetThirdPage(data.CanContinueLoadAfterPrompt));
        }

        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        private void OnClickCancelButton(object sender, RoutedEventArgs a)
        {
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
        }

        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            // Select subfolder (if exists) to Load As
            data.SandboxSubfolder = _SubFolderControl.GetSandboxSubfolder();

            // All Valid Complete
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data));
        }

        /// <summary>
        /// Removes surrounding whitespace first, then any trailing separators, e.g. "
        /// C:\rules\a.loadrule\ " becomes "C:\rules\a.loadrule".
        /// </summary>
        private string TrimPath(String path)
        {
            return path.Trim().TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        private void OnModification(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                UpdateRadioGroup();
            }
        }

        private void UpdateRadioGroup()
        {
            // Switching source invalidates the earlier validation result.
            dataValidated = false;

            if (chooseLocalRadio.IsChecked == true)
            {
                data.UseRemoteLoadRule = false;
                localPathTextbox.IsEnabled = true;
                browseLocalButton.IsEnabled = true;
                BrowseRemoteButton.IsEnabled = false;
                UpdateButtons();

            }
            else if (chooseRemoteRadio.IsChecked == true)
            {
                data.UseRemoteLoadRule = true;
                localPathTextbox.IsEnabled = false;
                browseLocalButton.IsEnabled = false;
                BrowseRemoteButton.IsEnabled = true;
                UpdateButtons();

            }
        }

        private void LocalFilePathModification(object sender, TextChangedEventArgs e)
        {
            // When the local file has been manually modified the local radio
            // is automatically enabled.
            chooseLocalRadio.IsChecked = true;
            data.LocalLoadRuleFile = localPathTextbox.Text;
            dataValidated = false;
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // A remote rule only needs a non-empty path, while a local rule must pass IsValidFile;
            // either failure disables both buttons without validating.
            bool isValidLoadRuleFile = data.UseRemoteLoadRule ? !string.IsNullOrEmpty(data.RemoteLoadRuleFile) :
                    LoadWizardData.IsValidFile(data.LocalLoadRuleFile);

            if (!isValidLoadRuleFile)
            {
                this._Button_Finish.IsEnabled = false;
                this._Button_Next.IsEnabled = false;
                return;
            }

            if (!dataValidated)
            {
                // ValidateLoad has three outcomes: null disables both buttons, true enables only
                // Finish, false enables only Next.
                bool? success = data.ValidateLoad(this);

                if (success == null)
                {
                    // Marked validated even on null so the same selection is not validated again
                    // until something changes.
                    this.dataValidated = true;
                    this._Button_Finish.IsEnabled = false;
                    this._Button_Next.IsEnabled = false;
                    return;
                }

                this.dataValidated = true;
                this._Button_Finish.IsEnabled = success.Value;
                this._Button_Next.IsEnabled = !success.Value;
            }
        }

        private void _Preserve_Timestamps_Checked(object sender, RoutedEventArgs e)
        {
            // Any state other than checked, including null, stores false.
            data.PreserveFileTimestamps = this._Preserve_Timestamps.IsChecked == true;
        }
    }
}
