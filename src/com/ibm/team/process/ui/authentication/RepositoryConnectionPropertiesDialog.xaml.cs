using System;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.exception;

namespace com.ibm.team.process.ui.authentication
{
    // Inherit from base RTC dialog class, and implements a dialog to allow a user to manage their connection properties.
    public partial class RepositoryConnectionPropertiesDialog : RTCDialog
    {
        /// <summary>
        /// Holds the connection info only after OK is pressed. It stays null when the dialog is
        /// cancelled.
        /// </summary>
        private TeamRepositoryConnectionInfo info;

        // Constructor - passes in a team repository that contains the connection properties to load.
        public RepositoryConnectionPropertiesDialog(DependencyObject parent, ITeamRepository repository)
        {
            InitializeComponent();

            // Set action handler for button panel, which will auto-wire the buttons
            this.ButtonPanel.SetActionHandler(this);

            // Pass repository to connection page
            this.ConnectionPage.TeamRepository = repository;

            // Wire in events from the Repository Connection Page
            ConnectionPage.RepositoryConnectionPageErrorEvent += new EventHandler<RepositoryConnectionPageEventArgs>(RepositoryPageError);
            // Set means the page holds enough data, so OK is enabled even when a message is shown.
            ConnectionPage.RepositoryConnectionPageSetEvent += new EventHandler<RepositoryConnectionPageEventArgs>(RepositoryPageSet);
            // Unset always disables OK, even when the message is ERROR_NONE.
            ConnectionPage.RepositoryConnectionPageUnsetEvent += new EventHandler<RepositoryConnectionPageEventArgs>(RepositoryPageUnset);

            // Set focus to the page
            ConnectionPage.Focus();

            // Parent this dialog to the owning window
            WPFUtil.ParentToWin32Window(parent, this);
        }

        // Event handler that gets called when the errors are found in the connection page
        private void RepositoryPageError(object sender, RepositoryConnectionPageEventArgs e)
        {
            // We disable the OK button when there is an error
            // On warnings we leave it enabled

            if (e.id == RepositoryConnectionPageErrorID.INVALID_USER || 
                e.id == RepositoryConnectionPageErrorID.INVALID_TIMEOUT ||
                e.id == RepositoryConnectionPageErrorID.INVALID_URI ||
                e.id == RepositoryConnectionPageErrorID.INVALID_HOST_PART ||
                e.id == RepositoryConnectionPageErrorID.INVALID_KERBEROS_FILE_PATH ||
                e.id == RepositoryConnectionPageErrorID.NO_REALM_OR_KDC)
            {
                // Show the error but disable the buttons
                this.TopStackPanel.OnError(e.message);
                // These errors block OK until a later Set event enables it again.
                this.ButtonPanel.EnableActionButton = false;
            }
            else if (e.id == RepositoryConnectionPageErrorID.KERBEROS_CONFIG_CHANGE_RESTART_REQUIRED)
            {
                // A restart warning leaves OK usable. Any error ID not listed here leaves the
                // panels unchanged.
                this.TopStackPanel.OnWarning(e.message);
                this.ButtonPanel.EnableActionButton = true;
            }
        }

        // Event handler that gets called when the connection page is set
        private void RepositoryPageSet(object sender, RepositoryConnectionPageEventArgs e)
        {
            if (e.id == RepositoryConnectionPageErrorID.ERROR_NONE)
            {
                TopStackPanel.ClearError();
            }
            else
            {
                TopStackPanel.OnError(e.message);
            }

            ButtonPanel.EnableActionButton = true;
        }

        // Event handler that gets called when the connection page is unset
        private void RepositoryPageUnset(object sender, RepositoryConnectionPageEventArgs e)
        {
            if (e.id == RepositoryConnectionPageErrorID.ERROR_NONE)
            {
                TopStackPanel.ClearError();
            }
            else
            {
                TopStackPanel.OnError(e.message);
            }

            ButtonPanel.EnableActionButton = false;
        }

        // Handle finish - which gets called when the user presses OK to push the data back to the UI
        public override void PerformAction()
        {
            // The page's new info is read only here, when OK is pressed.
            info = ConnectionPage.NewConnectionInfo;
            this.DialogResult = true;
        }

        #region Properties
        public TeamRepositoryConnectionInfo RepoConnectionInfo
        {
            get { 
                return info;
            }
        }
        #endregion

        
        //method to change properties of an already connected repository
        public static void ChangeConnectionProperties(DependencyObject parent, ITeamRepository repo)
        {
            // Save off a copy of the current connection info
            TeamRepositoryConnectionInfo oldInfo = new TeamRepositoryConnectionInfo(repo.ConnectionInfo);

            // Build model
            RepositoryConnectionPropertiesDialog ccd = new RepositoryConnectionPropertiesDialog(parent, repo);
            
            // If the URI changes, then we need to delete the record from Team Repository Client.
            // however we dont know this untill we exit the dialog.
            // thus save off the URI when the dialog opens.
            bool URI_CHANGED = false;

            // Show dialog
            WPFUtil.ShowModalDialog(ccd);

            // If user hits OK
            if (true == ccd.DialogResult)
            {
                // connect to the repository
                ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
                // The old info is a copy taken before the dialog opened, so the page's edits
                // cannot change it and the comparison stays valid.
                TeamRepositoryConnectionInfo newInfo = ccd.RepoConnectionInfo;

                bool needToRestartLogon = false;

                //--check if URI ChangeConnectionInfo
                if (!oldInfo.RepositoryURI.Equals(newInfo.RepositoryURI))
                {
                    URI_CHANGED = true;                    
                }

                //--Check connection type changes
                bool userIDPasswordConnectionChange = false;
                bool userIDChange = false;
                bool SSLCertStoreLocationChange = false;
                bool smartCardInfoChange = false;
                
                // Switching the sign-in method always counts as a change that needs a fresh login.
                // In that case the fields of each method are not compared.
                if (oldInfo.AuthType != newInfo.AuthType)
                {
                    userIDPasswordConnectionChange = true;

                }
                else
                {
                    switch (oldInfo.AuthType)
                    {
                        case ConnectionInformation.AuthenticationType.USERNAME_PASSWORD:
                            {
                                // The user id only matters for plain login. Each case compares
                                // just the field its method uses.
                                if (!oldInfo.LoginDisplayName.Equals(newInfo.LoginDisplayName))
                                {
                                    //--Userids are different
                                    userIDChange = true;
                                }
                                break;
                            }
                        case ConnectionInformation.AuthenticationType.CERTIFICATE:
                            {
                                if (!oldInfo.CertificateLocation.Equals(newInfo.CertificateLocation))
                                {
                                    //--certificate locations are different
                                    SSLCertStoreLocationChange = true;
                                }
                                break;
                            }
                        case ConnectionInformation.AuthenticationType.SMART_CARD:
                            {
                                // A smart card change counts when the old info existed and
                                // differs, or when there was none and some is now given. Going
                                // from info to none is not counted.
                                if (oldInfo.IsSmartCardInfoProvided())
                                {
                                    if (oldInfo.ConnectionSmartCardInfo.Equals(newInfo.ConnectionSmartCardInfo) == false)
                                    {                                        
                                        smartCardInfoChange = true;
                                    }                                
                                }                               
                                else if (newInfo.IsSmartCardInfoProvided())
                                {
                                    smartCardInfoChange = true;
                                }                                
                                break;
                            }
                    }
                }                

                // If changes were made, then we need to logout of the original repo first
                if (userIDPasswordConnectionChange || userIDChange || SSLCertStoreLocationChange || smartCardInfoChange || URI_CHANGED)
                {
                    // If already logged in, logout
                    if (repo.State == TeamRepositoryState.LOGGED_IN)
                    {
                        // Set flag so that we can do login
                        needToRestartLogon = true;
                        // Logging out happens before the properties change or the connection is
                        // replaced, so the old session never runs with the new settings. Only a
                        // connection that was already signed in is signed in again afterwards.
                        repo.Logout();
                    }

                    // Remove the old connection. the new connection will be added after logon
                    if (URI_CHANGED)
                    {
                        // The old entry is dropped when the URI changes. A new connection is
                        // created below and takes its place.
                        client.RemoveTeamRepository(repo);
                    }
                }

                // We need to need to call change repo properties, but not if the URI changed
                if (false == oldInfo.Equals(newInfo))
                {
                    if (!URI_CHANGED)
                    {
                        // With the same URI, the existing connection object is updated in place.
                        client.ChangeTeamRepositoryProperties(repo, newInfo);
                    }
                    else
                    {
                        // Create the new repository connection. Use this connection info in authentication
                        repo = client.CreateNewRepositoryConnection(newInfo);
                    }
                }

                // Logon
                if (needToRestartLogon)
                {
                    // Login uses repo, which points to the new connection when the URI changed.
                    CommonLoginUtils.Login(parent, repo);
                }

            }   // end if DialogResult
        }
        
    }
}
