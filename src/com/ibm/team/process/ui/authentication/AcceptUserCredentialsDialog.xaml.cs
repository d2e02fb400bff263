#if !_CONFIG_UNIX_ONLY

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using com.ibm.team.foundation.core.encryption;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication.resources;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// Interaction logic for AcceptUserCredentialsDialog.xaml.
    /// Dialog for accepting user credentials in the case when RTC authenticates with username/password.
    /// </summary>
    public partial class AcceptUserCredentialsDialog : System.Windows.Window
    {
        private ITeamRepository repository;
        private System.Windows.Input.Cursor oldCursor;

        /// Constant to specify the accepted file type filter
        private const string CertificateLocationFileAcceptTypes = "Certificate files (*.p12)|*.p12";

        /// <summary>
        /// Creates an authentication dialog.
        /// </summary>
        /// <param name="parent">The parent window (null if none)</param>
        public AcceptUserCredentialsDialog(DependencyObject parent)
        {
            InitializeComponent();
            Button_1.IsEnabled = false;
            oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            TextBlock_top.Text = "";
            TextBlock_bottom.Text = "";
            WPFUtil.ParentToWin32Window(parent, this);
            Topmost = true;
            TextBlock_Warning.Text = AuthenticationUIResources.SAVED_PASSWORD_WARNING; // see defect 88469
            ReadSmartCardAliases();
        }

        /// <summary>
        /// Handles the Cancel button event.
        /// </summary>
        /// <param name="obj">The sender</param>
        /// <param name="args">The args</param>
        private void OnCancel(object obj, RoutedEventArgs args)
        {
            DialogResult = false;
            repository.CancelLogin();
            Mouse.OverrideCursor = oldCursor;
            Close();
        }

        /// <summary>
        /// Handles the OK button event.
        /// </summary>
        /// <param name="obj">The sender</param>
        /// <param name="args">The args</param>
        private void OnOK(object obj, RoutedEventArgs args)
        {
            TeamRepositoryConnectionInfo connectionInfo = new TeamRepositoryConnectionInfo(repository.ConnectionInfo);
            switch (repository.ConnectionInfo.AuthType)
            {
                case ConnectionInformation.AuthenticationType.USERNAME_PASSWORD:
                    connectionInfo.LoginDisplayName = TextBox_UserID.Text;
                    connectionInfo.Password = TextBox_Password.Password;
                    break;
                case ConnectionInformation.AuthenticationType.CERTIFICATE:
                    connectionInfo.CertificateLocation = TexBox_CertificateLocation.Text;
                    connectionInfo.CertificatePassword = TextBox_CertificatePassword.Password;
                    break;
                case ConnectionInformation.AuthenticationType.SMART_CARD:
                    CertificateWrapper selectedItem = ListBox_SmartCardAliases.SelectedItem as CertificateWrapper;
                    connectionInfo.ConnectionSmartCardInfo = com.ibm.team.repository.common.data.SmartCardInfo.Create(selectedItem);
                    break;
            }
            connectionInfo.SavePassword = CheckBox_Rememberpwd.IsChecked.Value;
            connectionInfo.AutoLogin = CheckBox_Autologin.IsChecked.Value;

            ITeamRepositoryClient teamRepositoryClient = TeamPlatform.GetTeamRepositoryClient();
            if (!connectionInfo.Equals(repository.ConnectionInfo))
            {
                teamRepositoryClient.ChangeTeamRepositoryProperties(repository, connectionInfo);
            }

            DialogResult = true;
            Mouse.OverrideCursor = oldCursor;
            Close();
        }

        /// <summary>
        /// Sets the repository to display
        /// </summary>
        public ITeamRepository Repository
        {
            set
            {
                this.repository = value;
                Title = AuthenticationUIResources.AuthenticationRequired;
                switch (this.repository.ConnectionInfo.AuthType)
                {
                    case ConnectionInformation.AuthenticationType.CERTIFICATE:
                        if (this.repository.ConnectionInfo.CertificateLocation != null)
                        {
                            TexBox_CertificateLocation.Text = this.repository.ConnectionInfo.CertificateLocation;
                            Button_1.IsEnabled = true;
                        }

                        if (this.repository.ConnectionInfo.SavePassword && this.repository.ConnectionInfo.CertificatePassword != null)
                        {
                            TextBox_CertificatePassword.Password = this.repository.ConnectionInfo.CertificatePassword;
                        }
                        break;
                    case ConnectionInformation.AuthenticationType.SMART_CARD:
                        // Refresh the list of certificates                        
                        ReadSmartCardAliases();
                        ListBox_SmartCardAliases.ItemsSource = smartCardAliases;

                        // Add selection in the UI for the last selected certificate
                        if (this.repository.ConnectionInfo.IsSmartCardInfoProvided())
                        {
                            int index = -1;
                            // look for the last selected
                            for (int i = 0; i < smartCardAliases.Count; i++)
                            {
                                if (repository.ConnectionInfo.ConnectionSmartCardInfo.Equals(
                                        com.ibm.team.repository.common.data.SmartCardInfo.Create(smartCardAliases[i])))
                                {
                                    index = i;
                                    break;
                                }
                            }
                            if (index >= 0)
                            {
                                ListBox_SmartCardAliases.SelectedIndex = index;
                                Button_1.IsEnabled = true;
                            }
                        }
                        break;
                    case ConnectionInformation.AuthenticationType.USERNAME_PASSWORD:
                        if (this.repository.ConnectionInfo.LoginDisplayName != null)
                        {
                            TextBox_UserID.Text = this.repository.ConnectionInfo.LoginDisplayName;
                            Button_1.IsEnabled = true;
                        }

                        if (this.repository.ConnectionInfo.SavePassword && this.repository.ConnectionInfo.Password != null)
                        {
                            TextBox_Password.Password = this.repository.ConnectionInfo.Password;
                        }
                        break;
                }
                if (this.repository.ConnectionInfo.SavePassword)
                {
                    CheckBox_Rememberpwd.IsChecked = true;
                }
                else
                {
                    CheckBox_Rememberpwd.IsChecked = false;
                }
                if (this.repository.ConnectionInfo.AutoLogin)
                {
                    CheckBox_Autologin.IsChecked = true;
                }
                else
                {
                    CheckBox_Autologin.IsChecked = false;
                }

                TextBlock_top.Text = String.Format(AuthenticationUIResources.ServerName, value.ConnectionInfo.RepositoryURI);
                TextBlock_bottom.Text = "";

                ChangeControlFocus();
                ChangeGridVisibility();
            }
        }

        /// <summary>
        /// Set the appropriate control focus
        /// </summary>
        private void ChangeControlFocus()
        {
            switch (this.repository.ConnectionInfo.AuthType)
            {
                case ConnectionInformation.AuthenticationType.USERNAME_PASSWORD:
                    if (!String.IsNullOrEmpty(this.repository.ConnectionInfo.LoginDisplayName))
                    {
                        TextBox_Password.Focus();
                    }
                    else
                    {
                        TextBox_UserID.Focus();
                    }
                    break;
                case ConnectionInformation.AuthenticationType.CERTIFICATE:
                    if (!String.IsNullOrEmpty(this.repository.ConnectionInfo.CertificateLocation))
                    {
                        TextBox_CertificatePassword.Focus();
                    }
                    else
                    {
                        TexBox_CertificateLocation.Focus();
                    }
                    break;
                case ConnectionInformation.AuthenticationType.SMART_CARD:
                    ListBox_SmartCardAliases.Focus();
                    break;
            }
            return;
        }

        /// <summary>
        /// Popup the login dialog
        /// </summary>
        /// <param name="repository">The teamRepository to log into</param>
        /// <param name="message">Extra message info (can be null)</param>
        /// <returns>True - successful login, false otherwise</returns>
        public bool ChallengeUser(ITeamRepository repository, string message)
        {
            Repository = repository;
            TextBlock_bottom.Text = null;
            if (!String.IsNullOrEmpty(message))
            {
                TextBlock_bottom.Text = message;
            }
            System.Windows.Input.Cursor oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            WPFUtil.ShowModalDialog(this);
            
            if (true.Equals(DialogResult))
            {
                Mouse.OverrideCursor = oldCursor;
                return true;
            }
            else
            {
                Mouse.OverrideCursor = oldCursor;
                return false;
            }
        }

        private void OnUserIDChanged(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(TextBox_UserID.Text))
            {
                Button_1.IsEnabled = false;
            }
            else
            {
                Button_1.IsEnabled = true;
            }
        }

        private void TexBox_CertificateLocation_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Button_1.IsEnabled = !String.IsNullOrEmpty(TexBox_CertificateLocation.Text);
        }

        /// <summary>
        /// On selection change of certificates alias. The ok button shud be enabled
        /// only when a selection has been made.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_SmartCardAliases_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                CertificateWrapper certWrapper = ListBox_SmartCardAliases.SelectedItem as CertificateWrapper;
                Button_1.IsEnabled = certWrapper != null;
            }
            catch (Exception)
            {
                Button_1.IsEnabled = false;
            }
        }

        private void Button_Browse_OnClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Title = AuthenticationUIResources.BROWSE_CERTIFICATE_STORE_TITLE,
                Filter = CertificateLocationFileAcceptTypes,
                CheckFileExists = true,
            };

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string resiliantPath = com.ibm.team.foundation.core.io.ResilientPath.GetResilientPath(openFileDialog.FileName);
                TexBox_CertificateLocation.Text = resiliantPath;
                Button_1.IsEnabled = true;
            }
            else
            {
                Button_1.IsEnabled = false;
            }
        }

        /// <summary>
        /// Change the grid visibility based on the repository connection info
        /// </summary>
        private void ChangeGridVisibility()
        {
            switch (repository.ConnectionInfo.AuthType)
            {
                case ConnectionInformation.AuthenticationType.USERNAME_PASSWORD:
                    Grid_UserName_Password.Visibility = Visibility.Visible;
                    Grid_Certificate.Visibility = Visibility.Collapsed;
                    Grid_SmartCard.Visibility = Visibility.Collapsed;
                    break;
                case ConnectionInformation.AuthenticationType.CERTIFICATE:
                    Grid_UserName_Password.Visibility = Visibility.Collapsed;
                    Grid_Certificate.Visibility = Visibility.Visible;
                    Grid_SmartCard.Visibility = Visibility.Collapsed;
                    break;
                case ConnectionInformation.AuthenticationType.SMART_CARD:
                    Grid_UserName_Password.Visibility = Visibility.Collapsed;
                    Grid_Certificate.Visibility = Visibility.Collapsed;
                    Grid_SmartCard.Visibility = Visibility.Visible;
                    break;
            }
        }

        /*
         *  Operation that returns the list of certificates in the Personal location of the store
         */

        #region Smart log in related methods
        
        private com.ibm.team.foundation.ui.WorkerThreadObservableCollection<CertificateWrapper> smartCardAliases =
                new com.ibm.team.foundation.ui.WorkerThreadObservableCollection<CertificateWrapper>();

        private void ReadSmartCardAliases()
        {
            if (smartCardAliases.Count == 0)
            {
                var certificateAliases = CertificateUtil.GetPersonalAliasesFromStore();
                foreach (var aliase in certificateAliases)
                {
                    smartCardAliases.Add(aliase);
                }
            }
        }
        #endregion        
    }

}
#endif
