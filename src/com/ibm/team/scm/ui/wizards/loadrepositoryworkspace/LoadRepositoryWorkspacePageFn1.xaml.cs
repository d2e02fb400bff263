/*
 * Runs the first page of a load wizard, where the user picks a load location and, outside the
 * LOAD_AS mode, a load operation, and stores those choices in the shared LoadWizardData object.
 * The constructor lays out the page according to data.LoadOperation, fills the controls from data,
 * attaches OnModification to each editable control, and validates once. Each edit writes the
 * operation, the relative path and the trimmed load path back into data, then UpdateStatus
 * revalidates the location and recomputes which of Next and Finish are enabled. Next and Finish
 * hand validation and the following pages to data, and Finish or Cancel end the wizard through
 * data.OnReturn.
 */
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.status;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Forms = System.Windows.Forms;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    /// <summary>
    /// Interaction logic for LoadRepositoryWorkspacePageFn1.xaml
    /// </summary>
    public partial class LoadRepositoryWorkspacePageFn1 : Page
    {
        /// <summary>
        /// Shared with the other wizard pages; this page both reads and changes it, so later pages
        /// see the choices made here.
        /// </summary>
        readonly private LoadWizardData data;
        /// <summary>
        /// Taken before any edit, so that clearing the folder box in LOAD_AS mode falls back to the
        /// relative path the wizard started with.
        /// </summary>
        readonly private string defaultRelativeLoadPath;

        // our status
        Status currentStatus;

        public LoadRepositoryWorkspacePageFn1(LoadWizardData data)
        {
            this.data = data;
            defaultRelativeLoadPath = data.RelativePath;

            InitializeComponent();

            // LOAD_AS hides all five radio buttons and shows the folder box instead; every other
            // mode checks the radio button that matches the current operation.
            switch (data.LoadOperation)
            {
                case LoadWizardData.LoadRepoOption.LOAD_AS:
                    this.WindowTitle = data.Title;
                    this._Label_Title.Content = data.Title;
                    this._Label_SubTitle.Content = data.SubTitle;
                    this._RadioButton_BrowseComponents.Visibility = Visibility.Hidden;
                    this._RadioButton_ComponentRoots.Visibility = Visibility.Hidden;
                    this._RadioButton_BrowseFolders.Visibility = Visibility.Hidden;
                    this._RadioButton_LoadRule.Visibility = Visibility.Hidden;
                    this._RadioButton_ReloadOutOfSync.Visibility = Visibility.Hidden;
                    this._Label_Folder.Visibility = Visibility.Visible;
                    this._Text_Folder.Visibility = Visibility.Visible;
                    this._Preserve_Timestamps.Visibility = Visibility.Visible;
                    this._Text_Folder.Text = data.RelativePath;
                    // Subscribed after the text is assigned, so filling the box does not run
                    // OnModification; the radio buttons below follow the same order.
                    this._Text_Folder.TextChanged += OnModification;
                    break;

                default:
                    this._RadioButton_BrowseComponents.IsChecked = data.LoadOperation == LoadWizardData.LoadRepoOption.COMPONENT_LOAD;
                    this._RadioButton_ComponentRoots.IsChecked = data.LoadOperation == LoadWizardData.LoadRepoOption.COMPONENT_ROOTS;
                    this._RadioButton_BrowseFolders.IsChecked = data.LoadOperation == LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD;
                    this._RadioButton_LoadRule.IsChecked = data.LoadOperation == LoadWizardData.LoadRepoOption.LOAD_USING_LOADRULE;
                    this._RadioButton_ReloadOutOfSync.IsChecked = data.LoadOperation == LoadWizardData.LoadRepoOption.RELOAD_OUT_OF_SYNC;

                    this._RadioButton_BrowseComponents.Checked += OnModification;
                    this._RadioButton_ComponentRoots.Checked += OnModification;
                    this._RadioButton_BrowseFolders.Checked += OnModification;
                    this._RadioButton_LoadRule.Checked += OnModification;
                    this._RadioButton_ReloadOutOfSync.Checked += OnModification;
                    // No case above matches TRACK_STREAM, so no radio button is checked and the
                    // operation stays TRACK_STREAM until the user picks one; only the component
                    // roots and load rule choices stay enabled.
                    if ((data.LoadOperation == LoadWizardData.LoadRepoOption.TRACK_STREAM))
                    {
                        _RadioButton_BrowseComponents.IsEnabled = false;
                        _RadioButton_BrowseFolders.IsEnabled = false;
                        _RadioButton_ReloadOutOfSync.IsEnabled = false;
                        this.WindowTitle = SCMUILibraryResources.TRACK_STREAM_TITLE;
                        this._Label_Title.Content = SCMUILibraryResources.TRACK_STREAM_TITLE;
                        this._Label_SubTitle.Content = SCMUILibraryResources.TRACK_STREAM_IN_PC;

                    }
                    break;
            }
            this._Area_Location.Text = this.data.LoadPath;
            this._Area_Location.TextChanged += OnModification;

            _Area_Location.Focus();

            // The location handler was attached after the text was set, so the first validation
            // and button state are computed here explicitly.
            UpdateStatus();
        }



        /// <summary>
        /// A reload of out-of-sync content first asks data.populateDiscords; if it reports nothing
        /// to reload, both buttons are disabled and the page stays. A load rule goes straight to
        /// the second page; other operations go there whenever ValidateLoad returns true or false,
        /// and stay when it returns null.
        /// </summary>
        private void OnClickNextButton(object sender, RoutedEventArgs e)
        {
            ClearStatus();

            if (data.LoadOperation == LoadWizardData.LoadRepoOption.RELOAD_OUT_OF_SYNC)
            {
                if (!data.populateDiscords(this))
                {
                    System.Windows.MessageBox.Show(SCMUILibraryResources.NOT_OUT_OF_SYNC, SCMUILibraryResources.NOT_OUT_OF_SYNC_TITLE);
                    this._Button_Finish.IsEnabled = false;
                    this._Button_Next.IsEnabled = false;
                    return;

                }
            } 
            if (data.LoadOperation == LoadWizardData.LoadRepoOption.LOAD_USING_LOADRULE)
            {
                NavigationService.Navigate(data.GetSecondPage());
            }
            else if (data.ValidateLoad(this) != null)
            {
                NavigationService.Navigate(data.GetSecondPage());

            }

        }

        /// <summary>
        /// The flag is set for the validation only and reset in the finally block, even after an
        /// early return or an exception. Navigation happens only if ValidateLoad returns a value
        /// and leaves the flag set: true finishes the wizard, false opens the third page for
        /// LOAD_AS and the second page otherwise.
        /// </summary>
        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            try
            {
                ClearStatus();
                if (data.LoadOperation == LoadWizardData.LoadRepoOption.RELOAD_OUT_OF_SYNC)
                {
                    if (!data.populateDiscords(this))
                    {
                        System.Windows.MessageBox.Show(SCMUILibraryResources.NOT_OUT_OF_SYNC, SCMUILibraryResources.NOT_OUT_OF_SYNC_TITLE);
                        this._Button_Finish.IsEnabled = false;
                        this._Button_Next.IsEnabled = false;
                        return;

                    }
                }
                data.MultipleSandboxCheckRequired= true;
                bool? loadStatus = data.ValidateLoad(this);

                if (loadStatus != null && data.MultipleSandboxCheckRequired)
                {
                    if (loadStatus.Value)
                    {
                        // on load, we are done
                        data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data));
                    }
                    else if (data.LoadOperation == LoadWizardData.LoadRepoOption.LOAD_AS)
                    {
                        NavigationService.Navigate(data.GetThirdPage(data.CanContinueLoadAfterPrompt));
                    }
                    else
                    {
                        NavigationService.Navigate(data.GetSecondPage());
                    }
                }
            }
            finally
            {
                data.MultipleSandboxCheckRequired= false;
            }
        }
        private void OnClickCancelButton(object sender, RoutedEventArgs a)
        {
            // Ends the wizard as canceled without touching the entered values.
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
        }
      
        private void OnBrowseLocation(object sender, RoutedEventArgs e)
        {
            /* For folder browsing, you can only set the initial selected path so you can't use it to open up on a
            * particular folder unless its explicitly specified 
            * (see http://social.msdn.microsoft.com/Forums/en/clr/thread/c1b0c220-c94d-44fb-8ef7-cccdd551f746)
            */ 
            var dialog = new Forms.FolderBrowserDialog();
            // Starts the dialog on the current load path, since that initial selection is the only
            // way to choose where it opens.
            dialog.SelectedPath = data.LoadPath;

            if (dialog.ShowDialog() == Forms.DialogResult.OK)
            {
                UpdateLoadPath(dialog.SelectedPath);
                // Writing the text box raises TextChanged, so OnModification runs again and
                // revalidates with the trimmed path.
                _Area_Location.Text = data.LoadPath;
            }
        }

        private string TrimPath(String path)
        {
            // Strips whitespace, then trailing separators of either kind; for example " C:\work\ "
            // becomes "C:\work".
            return path.Trim().TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        private void UpdateLoadPath(String newPath)
        {
            newPath = TrimPath(newPath);

            // transform it
            data.LoadPath = newPath;
        }

        /// <summary>
        /// Shared by the radio buttons, the folder box and the location box. Outside LOAD_AS the
        /// buttons are tested in a fixed order and the first checked one sets the operation; with
        /// none checked, the operation is left as it was.
        /// </summary>
        private void OnModification(object sender, RoutedEventArgs e)
        {

            if ( data.LoadOperation != LoadWizardData.LoadRepoOption.LOAD_AS)
            {
                if (_RadioButton_BrowseComponents.IsChecked == true)
                {
                    data.LoadOperation = LoadWizardData.LoadRepoOption.COMPONENT_LOAD;
                }
                else if (_RadioButton_ComponentRoots.IsChecked == true)
                {
                    data.LoadOperation = LoadWizardData.LoadRepoOption.COMPONENT_ROOTS;
                }
                else if (_RadioButton_BrowseFolders.IsChecked == true)
                {
                    data.LoadOperation = LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD;
                }
                else if (_RadioButton_LoadRule.IsChecked == true)
                {
                    data.LoadOperation = LoadWizardData.LoadRepoOption.LOAD_USING_LOADRULE;
                }
                else if (_RadioButton_ReloadOutOfSync.IsChecked == true)
                {
                    data.LoadOperation = LoadWizardData.LoadRepoOption.RELOAD_OUT_OF_SYNC;
                }
                // Reset on every modification, including location edits, so a folder selection
                // made earlier has to be made again.
                data.FoldersToLoad = null;
            } 
            else
            {
                // For example "  src/ " becomes "src", while a blank box restores
                // defaultRelativeLoadPath.
                data.RelativePath = TrimPath(_Text_Folder.Text);
                data.RelativePath = String.IsNullOrEmpty(data.RelativePath) ? defaultRelativeLoadPath : data.RelativePath;
            }
            // Runs in both branches because the location box also uses this handler, so
            // data.LoadPath always follows the box.
            UpdateLoadPath(_Area_Location.Text);
            UpdateStatus();
        }

        private void ClearStatus()
        {
            // Empties the message and icon before Next or Finish, so only messages raised by that
            // action remain.
            _StatusMessage.Text = String.Empty;
            _StatusIcon.Source = null;
        }

        /// <summary>
        /// Validates the raw location text rather than data.LoadPath against data.TargetPath. Next
        /// is enabled only without an error and only for the five selectable operations, so it
        /// stays off for LOAD_AS and TRACK_STREAM.
        /// </summary>
        private void UpdateStatus()
        {
            /* load status */
            currentStatus = SandboxUtil.ValidateAreaLocation(_Area_Location.Text, data.TargetPath);


            /* update text */
            _StatusMessage.Text = currentStatus.Message;
            // Any severity other than warning or error shows no icon, though its message text is
            // still displayed.
            switch (currentStatus.Severity)
            {

                case Severity.WARNING:
                    {
                        _StatusIcon.Source = new System.Windows.Media.Imaging.BitmapImage(ImagePool.GetImageUri("warning.gif"));
                    }
                    break;
                case Severity.ERROR:
                    {
                        _StatusIcon.Source = new System.Windows.Media.Imaging.BitmapImage(ImagePool.GetImageUri("error.gif"));
                    }
                    break;

                default:
                    {
                        _StatusIcon.Source = null;
                    }
                    break;
            }
            /* update buttons */

            bool canLoad = (data.LoadOperation == LoadWizardData.LoadRepoOption.COMPONENT_LOAD || data.LoadOperation == LoadWizardData.LoadRepoOption.COMPONENT_ROOTS);
            // When initial component ids are already set and a component operation is chosen,
            // Finish is disabled, leaving Next as the way forward.
            bool isInitialComponent = (data.InitialComponentItemIds != null && canLoad);
            
            // always disable "Finish" if the current status is an error
                this._Button_Finish.IsEnabled = (currentStatus.Severity != Severity.ERROR) && !isInitialComponent && (data.LoadOperation != LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD) ;

            // special case: load rule, "Finish" also needs a remote load rule or a valid local load rule file
            if (data.LoadOperation == LoadWizardData.LoadRepoOption.LOAD_USING_LOADRULE)
            {
                // Combined with &=, so these checks can only turn Finish off: a remote rule needs
                // a non-empty file name and a local rule a file that IsValidFile accepts.
                if (data.UseRemoteLoadRule)
                {
                    this._Button_Finish.IsEnabled &= !String.IsNullOrEmpty(data.RemoteLoadRuleFile);
                }
                else
                {
                    this._Button_Finish.IsEnabled &= LoadWizardData.IsValidFile(data.LocalLoadRuleFile);
                }
            }
            
            // enable next for all "next" scenarios as long as the status is not an error
            this._Button_Next.IsEnabled = (currentStatus.Severity != Severity.ERROR)
               && (data.LoadOperation == LoadWizardData.LoadRepoOption.COMPONENT_LOAD
                    || data.LoadOperation == LoadWizardData.LoadRepoOption.COMPONENT_ROOTS
                    || data.LoadOperation == LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD
                    || data.LoadOperation == LoadWizardData.LoadRepoOption.RELOAD_OUT_OF_SYNC
                    || data.LoadOperation == LoadWizardData.LoadRepoOption.LOAD_USING_LOADRULE)
                && (data.LoadOperation != LoadWizardData.LoadRepoOption.LOAD_AS);
        }

        private void _Preserve_Timestamps_Checked(object sender, RoutedEventArgs e)
        {
            // Compares with true, so an unchecked or indeterminate box stores false.
            data.PreserveFileTimestamps = _Preserve_Timestamps.IsChecked == true;
        }
    }
}
