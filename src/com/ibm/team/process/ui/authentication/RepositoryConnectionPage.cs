/*
 * Collects the settings for one repository connection in a WPF user control: URI, alias,
 * authentication type with its credentials, Kerberos realm, KDC and config file, and connection
 * timeout. The TeamRepository and InitialURI setters fill the controls from remembered preference
 * values through InitializeControlValues, and InitializeFromExistingConnectionInfo fills them from
 * a given connection-info object. Every focus-loss, text-change and selection handler ends in
 * ValidateUserInputs, which raises the Error, Set or Unset event so the host can tell whether the
 * page is complete. The host then reads NewConnectionInfo, which copies the control values into
 * one reused TeamRepositoryConnectionInfo, writes non-blank entries back to preferences and may
 * apply a changed Kerberos configuration to the shared client.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using System.Diagnostics;
using System.IO;

using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.repository.common;
using com.ibm.team.repository.common.data;
using com.ibm.team.foundation.core;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui;

using com.ibm.team.process.ui.authentication.resources;

using com.ibm.team.foundation.core.encryption;
using System.Security.Cryptography;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.exception;
using System.ComponentModel;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// Interaction logic for RepositoryConnectionPage.xaml
    /// </summary>
    public partial class RepositoryConnectionPage : UserControl
    {
        /// <summary>
        /// Source of the remembered URIs, user IDs, host names, certificate stores and Kerberos
        /// values shown in the combo boxes. NewConnectionInfo writes the user's entries back
        /// through it.
        /// </summary>
        private RepositoryConnectionPagePreferencesManager prefsManager = new RepositoryConnectionPagePreferencesManager();
        /// <summary>
        /// Set only through the TeamRepository setter. InitializeControlValues(true) reads its
        /// ConnectionInfo without a null check, so that branch requires a non-null repository.
        /// </summary>
        private ITeamRepository repository;
        /// <summary>
        /// Created once in the constructor and overwritten field by field on every
        /// NewConnectionInfo read, so each caller gets the same instance. Fields of an
        /// authentication type that is not currently selected keep whatever values an earlier read
        /// left in them.
        /// </summary>
        private readonly TeamRepositoryConnectionInfo connectionInfo;
        /// <summary>
        /// The known* lists are bound directly as the combo boxes' ItemsSource, so the values added
        /// to them here become the drop-down entries.
        /// </summary>
        private List<String> knownRepositoryURIs;
        private List<String> knownRepositoryUserIDs;
        private List<String> knownCertificateLocations;
        private List<String> knownHostNames;
        /// <summary>
        /// Stays false until the URI box first loses focus, or until a non-empty URI comes from
        /// InitializeFromExistingConnectionInfo. Until then, URI text changes only update the alias
        /// and report no errors.
        /// </summary>
        private bool isUriEntered = false;
        /// <summary>
        /// Plays the same role for the user ID box: OnUserTextChanged reports an empty ID only
        /// after this is set.
        /// </summary>
        private bool isUserEntered = false;
        /// <summary>
        /// True while a smart-card certificate is selected. ValidateUserInputs unsets the page for
        /// the smart-card type when it is false.
        /// </summary>
        private bool isAliasSelected = false;
        /// <summary>
        /// True when the certificate location text is non-blank. Whitespace-only text counts as not
        /// selected.
        /// </summary>
        private bool isCerticateStoreSelected = false;
        /// <summary>
        /// The editable text box inside the URI combo's template. It is only available after the
        /// combo's Loaded event, when the template has been applied.
        /// </summary>
        private TextBox uriTextBox;
        /// <summary>
        /// Once true, typing in the URI box stops overwriting the alias unless the alias is empty.
        /// It is set only in OnHostNameEntered and is not cleared anywhere in this class.
        /// </summary>
        private bool isHostNameChanged = false;
        /// <summary>
        /// Records which branch the last InitializeControlValues call took.
        /// </summary>
        private bool propertiesExist = false;
        /// <summary>
        /// URI of the repository being edited. The Set and Unset events skip the "repository
        /// exists" flag while the URI text still equals it, so an edited connection is not reported
        /// as a duplicate of itself. For a new connection it stays null, so any registered URI gets
        /// flagged.
        /// </summary>
        private String oldRepositoryURI;
        /// <summary>
        /// Personal certificates shown in the smart-card list. ReadSmartCardAliases fills it only
        /// when it is empty, so it is read from the store once per control.
        /// </summary>
        private WorkerThreadObservableCollection<CertificateWrapper> smartCardAliases = new WorkerThreadObservableCollection<CertificateWrapper>();
        /// <summary>
        /// OpenFileDialog filter in "description|pattern" form that limits browsing to .p12 files.
        /// </summary>
        private const string CertificateLocationFileAcceptTypes = "Certificate files (*.p12)|*.p12";
        private String HTTPS = AuthenticationUIResources.HTTPS;

        // Kerberos config settings
        private List<String> knownKerberosRealms;
        /// <summary>
        /// The Kerberos lists are loaded only when an existing repository is shown; for a new
        /// connection they stay null, which ReadKerberosConfigurations checks for.
        /// </summary>
        private List<String> knownKerberosKDCs;
        private List<String> knownKerberosConfigFiles;
        /// <summary>
        /// Raised to true by the realm, KDC and config-file handlers when their text differs from
        /// the client's current Kerberos configuration. NewConnectionInfo applies a new
        /// configuration while it is true, and clears it when all three values turn out to match.
        /// </summary>
        public bool KerberosConfigurationChanged { get; private set; }

        // Connection Timeout  
        private bool isConnectionTimeoutEntered = true;

        /// <summary>
        /// Filter that limits the Kerberos configuration browse dialog to .ini files.
        /// </summary>
        private const string KerberosConfigFileAcceptTypes = "Kerberos Configuration Files (*.ini)|*.ini";

        /// <summary>
        /// Raised with a message and error ID when input is invalid or a notice such as "restart
        /// required" must be shown.
        /// </summary>
        public event EventHandler<RepositoryConnectionPageEventArgs> RepositoryConnectionPageErrorEvent;
        /// <summary>
        /// Raised when all required input is present and valid. Its args may still carry
        /// REPSITORY_EXISTS when another registered repository already uses the typed URI.
        /// </summary>
        public event EventHandler<RepositoryConnectionPageEventArgs> RepositoryConnectionPageSetEvent;
        /// <summary>
        /// Raised when required input is missing. Its args can carry the same "repository exists"
        /// notice as the Set event.
        /// </summary>
        public event EventHandler<RepositoryConnectionPageEventArgs> RepositoryConnectionPageUnsetEvent;

        /// <summary>
        /// The order matters: the connection-info object comes first, then InitializeComponent
        /// creates the named controls that every later line uses. Aliases and authentication types
        /// are loaded, TextChanged handlers are hooked once each combo's template exists, and the
        /// controls are finally filled with new-connection defaults.
        /// </summary>
        public RepositoryConnectionPage()
        {
            connectionInfo = new TeamRepositoryConnectionInfo();
            
            InitializeComponent();

            // Preloads the certificate list so it is ready if smart-card authentication is chosen
            // later. Later calls see a non-empty collection and do not read the store again.
            ReadSmartCardAliases();
            // Initialize Kerberos config settings 
            KerberosConfigurationChanged = false;

            // Only the item list is bound here. The selection is set in InitializeControlValues,
            // and changing it fires ChangedAuthenticationType.
            ComboBox_AuthType.ItemsSource = GetAuthenticationTypes();
            ComboBox_Uri.Focus();

            // "PART_EditableTextBox" is the name of the editable text part in the standard WPF
            // ComboBox template. It exists only after the template is applied, hence the Loaded
            // hook. If FindName returns null, no TextChanged handler is attached and uriTextBox
            // stays null.
            ComboBox_Uri.Loaded += delegate {
                uriTextBox = ComboBox_Uri.Template.FindName(
                    "PART_EditableTextBox", ComboBox_Uri) as TextBox;
                if (null != uriTextBox) {
                    uriTextBox.TextChanged += OnURITextChanged;
                }
            };

            // Same template lookup for the user ID box, so each keystroke reaches
            // OnUserTextChanged.
            ComboBox_UserID.Loaded += delegate {
                TextBox userIdTextBox = ComboBox_UserID.Template.FindName(
                    "PART_EditableTextBox", ComboBox_UserID) as TextBox;
                if (null != userIdTextBox) {
                    userIdTextBox.TextChanged += OnUserTextChanged;
                }
            };

            // Certificate location keystrokes update isCerticateStoreSelected and revalidate
            // through ComboBox_CertificateLocation_OnTextInput.
            ComboBox_CertificateLocation.Loaded += delegate
            {
                TextBox certTextBox = ComboBox_CertificateLocation.Template.FindName(
                    "PART_EditableTextBox", ComboBox_CertificateLocation) as TextBox;
                if (null != certTextBox)
                {
                    certTextBox.TextChanged += ComboBox_CertificateLocation_OnTextInput;
                }
            };
            // The realm, KDC and config-file boxes each get a handler that validates and compares
            // the text with the client's current Kerberos configuration.
            ComboBox_Realm.Loaded += delegate
             {
                 TextBox certTextBox = ComboBox_Realm.Template.FindName(
                     "PART_EditableTextBox", ComboBox_Realm) as TextBox;
                 if (null != certTextBox)
                 {
                     certTextBox.TextChanged += OnRealmChanged;
                 }

             };
            ComboBox_KDC.Loaded += delegate
            {
                TextBox certTextBox = ComboBox_KDC.Template.FindName(
                    "PART_EditableTextBox", ComboBox_KDC) as TextBox;
                if (null != certTextBox)
                {
                    certTextBox.TextChanged += OnKDCChanged;
                }
            };
            ComboBox_ConfigFile.Loaded += delegate
            {
                TextBox certTextBox = ComboBox_ConfigFile.Template.FindName(
                    "PART_EditableTextBox", ComboBox_ConfigFile) as TextBox;
                if (null != certTextBox)
                {
                    certTextBox.TextChanged += OnConfigFileNameChanged;
                }
            };

            // Starts as a new connection. A later TeamRepository, InitialURI or
            // InitializeFromExistingConnectionInfo call replaces these values.
            InitializeControlValues(false);
        }

        /// <summary>
        /// Initializes the comboboxes, textboxes and checkboxes with the values stored in preferences file.
        /// </summary>
        /// <param name="repositoryPropertiesExist">signifies that the teamRepository passed as argument actually exists.</param>
        private void InitializeControlValues(bool repositoryPropertiesExist)
        {
            // With true, values come from the repository field, which must already be set. With
            // false, the controls are reset to blank new-connection entries.
            propertiesExist = repositoryPropertiesExist;
            if (propertiesExist)
            {
                knownRepositoryURIs = prefsManager.GetURIs();
                // Builds slash-terminated forms of both default URIs so that a stored "abc/"
                // counts as the default "abc". This keeps the default from being added a second
                // time.
                string uriString = AuthenticationUIResources.DEFAULT_URI1;
                string uri1 = uriString;
                if (!uriString.EndsWith(ConnectionInformation.SLASH_SEPARATOR)) uri1 += ConnectionInformation.SLASH_SEPARATOR;
                uriString = AuthenticationUIResources.DEFAULT_URI2;
                string uri2 = uriString;
                if (!uriString.EndsWith(ConnectionInformation.SLASH_SEPARATOR)) uri2 += ConnectionInformation.SLASH_SEPARATOR;
                if (!knownRepositoryURIs.Contains(AuthenticationUIResources.DEFAULT_URI1) && !knownRepositoryURIs.Contains(uri1))
                {
                    knownRepositoryURIs.Add(AuthenticationUIResources.DEFAULT_URI1);
                }
                if (!knownRepositoryURIs.Contains(AuthenticationUIResources.DEFAULT_URI2) && !knownRepositoryURIs.Contains(uri2))
                {
                    knownRepositoryURIs.Add(AuthenticationUIResources.DEFAULT_URI2);
                }
                // The list is bound before AddIfNotThere moves the repository's URI to its end.
                // That URI is then selected and remembered as oldRepositoryURI for the duplicate
                // check in the Set and Unset events.
                ComboBox_Uri.ItemsSource = knownRepositoryURIs;
                AddIfNotThere(knownRepositoryURIs, repository.ConnectionInfo.RepositoryURI);
                ComboBox_Uri.SelectedItem = repository.ConnectionInfo.RepositoryURI;
                oldRepositoryURI = repository.ConnectionInfo.RepositoryURI;
                ComboBox_Uri.Focus();

                knownHostNames = prefsManager.GetHostNames();
                // Moves the repository's name to the end of the host-name list, or appends an
                // empty entry when it has none, so it can be selected below.
                AddIfNotThere(knownHostNames, repository.ConnectionInfo.Name);
                ComboBox_uriAlias.ItemsSource = knownHostNames;
                if (!String.IsNullOrEmpty(repository.ConnectionInfo.Name))
                    ComboBox_uriAlias.SelectedItem = repository.ConnectionInfo.Name;
                else
                    ComboBox_uriAlias.SelectedItem = String.Empty;

                // Maps the stored enum to its display string. Any authentication type not listed
                // here is shown as username/password.
                if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.CERTIFICATE)
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE;
                else if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.SMART_CARD)
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.SMART_CARD_AUTH_TYPE;
                else if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.HTTPS_KERBEROS)
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.KERBEROS_AUTH_TYPE;
                else if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.WINDOWS_INTEGRATED)
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.WINDOWS_INTEGRATED_AUTH_TYPE;
                else
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE;

                CheckBox_Autologin.IsChecked = repository.ConnectionInfo.AutoLogin;
                CheckBox_RememberPwd.IsChecked = repository.ConnectionInfo.SavePassword;

                // Null results from preferences leave the combo's previous item list in place.
                knownCertificateLocations = prefsManager.GetCertificateStores();
                if (knownCertificateLocations != null)
                {
                    ComboBox_CertificateLocation.ItemsSource = knownCertificateLocations;
                }

                knownRepositoryUserIDs = prefsManager.GetUserIds();
                if (knownRepositoryUserIDs != null)
                {
                    ComboBox_UserID.ItemsSource = knownRepositoryUserIDs;
                }

                // The client's current Kerberos value is moved to or added at the end, then an
                // empty entry is appended so "none" can be chosen. For example, stored [A, B] with
                // current realm A gives [B, A, ""].
                knownKerberosRealms = prefsManager.GetKerberosRealms();
                if (knownKerberosRealms != null)
                {
                    if (!string.IsNullOrEmpty(TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosRealm))
                    {
                        AddIfNotThere(knownKerberosRealms, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosRealm);
                    }
                    knownKerberosRealms.Add(string.Empty);
                    ComboBox_Realm.ItemsSource = knownKerberosRealms;
                }
                knownKerberosKDCs = prefsManager.GetKerberosKDCs();
                if (knownKerberosKDCs != null)
                {
                    if (!string.IsNullOrEmpty(TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosKDC))
                    {
                        AddIfNotThere(knownKerberosKDCs, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosKDC);
                    }
                    knownKerberosKDCs.Add(string.Empty);
                    ComboBox_KDC.ItemsSource = knownKerberosKDCs;
                }
                knownKerberosConfigFiles = prefsManager.GetKerberosConfigFiles();
                if (knownKerberosConfigFiles != null)
                {
                    if (!string.IsNullOrEmpty(TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosConfigFile))
                    {
                        AddIfNotThere(knownKerberosConfigFiles, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosConfigFile);
                    }
                    knownKerberosConfigFiles.Add(string.Empty);
                    ComboBox_ConfigFile.ItemsSource = knownKerberosConfigFiles;
                }

                // Restores the credential fields of the stored authentication type only. The other
                // groups keep the items bound above but no selection.
                if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.CERTIFICATE)
                {
                    AddIfNotThere(knownCertificateLocations, repository.ConnectionInfo.CertificateLocation);
                    ComboBox_CertificateLocation.SelectedItem = repository.ConnectionInfo.CertificateLocation;
                    isCerticateStoreSelected = true;
                    // A certificate password is shown only when passwords are saved and one
                    // exists.
                    if ((repository.ConnectionInfo.SavePassword) && repository.ConnectionInfo.CertificatePassword != null)
                    {
                        TextBox_CertificatePassword.Password = repository.ConnectionInfo.CertificatePassword;
                    }
                }

                else if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.SMART_CARD)
                {
                    //Populate the list with list of Certificates
                    ReadSmartCardAliases();
                    // Finds the first certificate whose SmartCardInfo equals the stored one. If
                    // none matches, a warning is shown and isAliasSelected stays false, which
                    // keeps the page unset until the user picks one.
                    ListBox_SmartCardAliases.ItemsSource = smartCardAliases;
                    if (repository.ConnectionInfo.IsSmartCardInfoProvided())
                    {
                        int selectedIndex = -1;
                        for (int i = 0; i < smartCardAliases.Count; i++)
                        {
                            if (repository.ConnectionInfo.ConnectionSmartCardInfo.Equals(SmartCardInfo.Create(smartCardAliases[i])))
                            {
                                selectedIndex = i;
                                break;
                            }
                        }

                        if (selectedIndex < 0)
                        {
                            MessageDialog.Warn(AuthenticationUIResources.ALIAS_DOES_NOT_EXIST_TITLE, String.Format(AuthenticationUIResources.ALIAS_DOES_NOT_EXIST, repository.ConnectionInfo.ConnectionSmartCardInfo.DisplayName));
                            isAliasSelected = false;
                        }
                        else
                        {
                            ListBox_SmartCardAliases.SelectedIndex = selectedIndex;
                            isAliasSelected = true;
                        }
                    }
                    else
                    {
                        isAliasSelected = false;
                    }   
                }
                else if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.HTTPS_KERBEROS)
                {
                    // Kerberos hides the remember-password box and forces it on, matching what
                    // ChangedAuthenticationType does for this type.
                    CheckBox_RememberPwd.Visibility = Visibility.Collapsed;
                    CheckBox_RememberPwd.IsChecked = true;
                    // Read Kerberos config file settings
                    ReadKerberosConfigurations();
                }
                else if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.WINDOWS_INTEGRATED)
                {
                    CheckBox_RememberPwd.Visibility = Visibility.Collapsed;
                    CheckBox_RememberPwd.IsChecked = true;
                }
                else
                {
                    // Moves the stored login name to the end of the ID list and selects it. The
                    // password is restored only when saved.
                    AddIfNotThere(knownRepositoryUserIDs, repository.ConnectionInfo.LoginDisplayName);
                    ComboBox_UserID.SelectedItem = repository.ConnectionInfo.LoginDisplayName;
                    isUserEntered = true;
                    if (repository.ConnectionInfo.SavePassword && repository.ConnectionInfo.Password != null)
                    {
                        TextBox_Password.Password = repository.ConnectionInfo.Password;
                    }
                }
                // The timeout is shown as its decimal string, and ValidateUserInputs later parses
                // it back.
                TextBox_connTimeout.Text = (repository.ConnectionInfo.ConnectionTimeout).ToString();
            }
            else
            {
                // New connection: default timeout, and every list gets a leading empty entry so
                // the combos start blank. The Kerberos lists are not loaded on this path.
                TextBox_connTimeout.Text = (ConnectionInformation.DEFAULT_TIMEOUT).ToString();
                knownRepositoryURIs = prefsManager.GetURIs();
                string uriString = AuthenticationUIResources.DEFAULT_URI1;
                string uri1 = uriString;
                if (!uriString.EndsWith(ConnectionInformation.SLASH_SEPARATOR)) uri1 += ConnectionInformation.SLASH_SEPARATOR;
                uriString = AuthenticationUIResources.DEFAULT_URI2;
                string uri2 = uriString;
                if (!uriString.EndsWith(ConnectionInformation.SLASH_SEPARATOR)) uri2 += ConnectionInformation.SLASH_SEPARATOR;
                if (!knownRepositoryURIs.Contains(AuthenticationUIResources.DEFAULT_URI1) && !knownRepositoryURIs.Contains(uri1))
                {
                    knownRepositoryURIs.Add(AuthenticationUIResources.DEFAULT_URI1);
                }
                if (!knownRepositoryURIs.Contains(AuthenticationUIResources.DEFAULT_URI2) && !knownRepositoryURIs.Contains(uri2))
                {
                    knownRepositoryURIs.Add(AuthenticationUIResources.DEFAULT_URI2);
                }
                knownRepositoryUserIDs = prefsManager.GetUserIds();
                knownHostNames = prefsManager.GetHostNames();
                knownCertificateLocations = prefsManager.GetCertificateStores();
                // Inserting at index 0 puts the blank entry first in each drop-down without
                // disturbing the order of the remembered values.
                knownRepositoryURIs.Insert(0, "");
                knownRepositoryUserIDs.Insert(0, "");
                knownHostNames.Insert(0, "");
                knownCertificateLocations.Insert(0, "");

                ComboBox_Uri.ItemsSource = knownRepositoryURIs;
                ComboBox_UserID.ItemsSource = knownRepositoryUserIDs;
                ComboBox_uriAlias.ItemsSource = knownHostNames;
                ComboBox_CertificateLocation.ItemsSource = knownCertificateLocations;
                // Rebinds the five authentication types in the same order as
                // GetAuthenticationTypes and selects username/password. A changed selection fires
                // ChangedAuthenticationType, which shows the matching panel and validates.
                List<String> authTypesList = new List<String>();
                authTypesList.Add(AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE);
                authTypesList.Add(AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE);
                authTypesList.Add(AuthenticationUIResources.SMART_CARD_AUTH_TYPE);
                authTypesList.Add(AuthenticationUIResources.KERBEROS_AUTH_TYPE);
                authTypesList.Add(AuthenticationUIResources.WINDOWS_INTEGRATED_AUTH_TYPE);
                ComboBox_AuthType.ItemsSource = authTypesList;
                ComboBox_AuthType.SelectedItem = AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE;
            }
        }

        /// <summary>
        /// A getter with side effects. Each read re-copies the controls into connectionInfo, stores
        /// non-blank entries in preferences and may change the shared Kerberos configuration. A
        /// preference write failure is only traced as a warning and never stops the result.
        /// </summary>
        public TeamRepositoryConnectionInfo NewConnectionInfo
        {
            get
            {
                // The URI is trimmed and, when non-blank, gets a trailing separator. For example,
                // " abc " becomes "abc/". An empty URI is kept as is and not stored.
                connectionInfo.RepositoryURI = ComboBox_Uri.Text.Trim();
                if (!String.IsNullOrEmpty(connectionInfo.RepositoryURI) && connectionInfo.RepositoryURI.Trim().Length != 0)
                {
                    if (!connectionInfo.RepositoryURI.EndsWith(ConnectionInformation.SLASH_SEPARATOR))
                    {
                        connectionInfo.RepositoryURI = connectionInfo.RepositoryURI + ConnectionInformation.SLASH_SEPARATOR;
                    }
                    try
                    {
                        prefsManager.StoreURI(connectionInfo.RepositoryURI);
                    }
                    catch (TeamFoundationException e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception writing URI to preferences file: {0}", e.ToString()));
                    }
                }
                // This uses Text, not SelectedValue. Any text that matches no known type falls
                // back to USERNAME_PASSWORD.
                string selKey = ComboBox_AuthType.Text;
                if (AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE.Equals(selKey))
                {
                    connectionInfo.AuthType = ConnectionInformation.AuthenticationType.CERTIFICATE;
                }
                else if (AuthenticationUIResources.SMART_CARD_AUTH_TYPE.Equals(selKey))
                {
                    connectionInfo.AuthType = ConnectionInformation.AuthenticationType.SMART_CARD;
                }
                else if (AuthenticationUIResources.KERBEROS_AUTH_TYPE.Equals(selKey))
                {
                    connectionInfo.AuthType = ConnectionInformation.AuthenticationType.HTTPS_KERBEROS;
                }
                else if (AuthenticationUIResources.WINDOWS_INTEGRATED_AUTH_TYPE.Equals(selKey))
                {
                    connectionInfo.AuthType = ConnectionInformation.AuthenticationType.WINDOWS_INTEGRATED;
                }
                else
                {
                    connectionInfo.AuthType = ConnectionInformation.AuthenticationType.USERNAME_PASSWORD;
                }

                // Only the fields for the chosen type are copied. Values from other types stay
                // from earlier reads because the object is reused.
                switch (connectionInfo.AuthType)
                {
                    case ConnectionInformation.AuthenticationType.USERNAME_PASSWORD:
                        // The user ID is copied untrimmed. It is stored in preferences only when
                        // it has non-whitespace content, and any exception from storing is traced
                        // and ignored.
                        connectionInfo.LoginDisplayName = ComboBox_UserID.Text;
                        if (!String.IsNullOrEmpty(connectionInfo.LoginDisplayName) && connectionInfo.LoginDisplayName.Trim().Length != 0)
                        {
                            try
                            {
                                prefsManager.StoreUserId(connectionInfo.LoginDisplayName);
                            }
                            catch (Exception e)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception writing user ID to preferences file: {0}", e.ToString()));
                            }
                        }
                        connectionInfo.Password = TextBox_Password.Password;
                        break;
                    case ConnectionInformation.AuthenticationType.CERTIFICATE:
                        // The certificate path is remembered only when non-blank, and the password
                        // is copied whether or not the path is set.
                        connectionInfo.CertificateLocation = ComboBox_CertificateLocation.Text;
                        try {
                            if (!string.IsNullOrEmpty(connectionInfo.CertificateLocation) && connectionInfo.CertificateLocation.Trim().Length != 0) {
                                prefsManager.StoreCertificateStore(connectionInfo.CertificateLocation);
                            }
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception writing certificate to preferences file: {0}", e.ToString()));
                        }
                        connectionInfo.CertificatePassword = TextBox_CertificatePassword.Password;
                        break;
                    case ConnectionInformation.AuthenticationType.SMART_CARD:
                        // The as-cast yields null when no certificate is selected, and that null
                        // is what goes to SmartCardInfo.Create.
                        CertificateWrapper selectedCertificate = ListBox_SmartCardAliases.SelectedItem as CertificateWrapper;
                        connectionInfo.ConnectionSmartCardInfo = SmartCardInfo.Create(selectedCertificate);
                        break;
                    case ConnectionInformation.AuthenticationType.HTTPS_KERBEROS:
                        // Starts from the client's current configuration. A new one is built only
                        // when the changed flag is set and at least one of realm, KDC or config
                        // file differs. If all three match, the flag is cleared instead.
                        connectionInfo.KerberosConfiguration = TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration;
                        if (KerberosConfigurationChanged)
                        {
                            if (!string.Equals(ComboBox_KDC.Text, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosKDC) ||
                                !string.Equals(ComboBox_ConfigFile.Text, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosConfigFile) ||
                                !string.Equals(ComboBox_Realm.Text, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosRealm))
                            {
                                com.ibm.team.repository.common.SharedKerberosConfiguration newKerberosConfiguration =
                                    new com.ibm.team.repository.common.SharedKerberosConfiguration();

                                // Realm and KDC are copied as typed. Each is stored in preferences
                                // only when non-empty.
                                newKerberosConfiguration.KerberosRealm = ComboBox_Realm.Text;
                                try
                                {
                                    if (!string.IsNullOrEmpty(newKerberosConfiguration.KerberosRealm))
                                    {
                                        prefsManager.StoreKerberosRealms(newKerberosConfiguration.KerberosRealm);
                                    }
                                }
                                catch (Exception e)
                                {
                                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception writing kerberos realm to preferences file: {0}", e.ToString()));
                                }
                                newKerberosConfiguration.KerberosKDC = ComboBox_KDC.Text;
                                try
                                {
                                    if (!string.IsNullOrEmpty(newKerberosConfiguration.KerberosKDC))
                                    {
                                        prefsManager.StoreKerberosKDCs(newKerberosConfiguration.KerberosKDC);
                                    }
                                }
                                catch (Exception e)
                                {
                                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception writing kerberos KDC to preferences file: {0}", e.ToString()));
                                }
                                newKerberosConfiguration.KerberosConfigFile = ComboBox_ConfigFile.Text;
                                // A null Text is normalized to empty. The config file is
                                // remembered only if File.Exists finds it, which is false for an
                                // empty path.
                                if (newKerberosConfiguration.KerberosConfigFile == null)
                                {
                                    newKerberosConfiguration.KerberosConfigFile = string.Empty;
                                }
                                try
                                {
                                    if (File.Exists(newKerberosConfiguration.KerberosConfigFile))
                                    {
                                        prefsManager.StoreKerberosConfigFiles(newKerberosConfiguration.KerberosConfigFile);
                                    }
                                }
                                catch (Exception e)
                                {
                                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception writing kerberos config file to preferences file: {0}", e.ToString()));
                                }
                                connectionInfo.KerberosConfiguration = newKerberosConfiguration;

                                // Applies the new configuration to the shared client immediately.
                                // After this, the client's current values equal the entered ones,
                                // so a repeated read does not change it again.
                                TeamPlatform.GetTeamRepositoryClient().ChangeKerberosConfiguration(newKerberosConfiguration);
                            }
                            else
                            {
                                KerberosConfigurationChanged = false;
                            }
                        }
                        break;
                }
                // The alias is saved in the connection as typed and remembered only when
                // non-blank.
                connectionInfo.Name = ComboBox_uriAlias.Text;
                if (!String.IsNullOrEmpty(connectionInfo.Name) && connectionInfo.Name.Trim().Length != 0)
                {
                    try
                    {
                        prefsManager.StoreHostName(connectionInfo.Name);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception writing host name to preferences file: {0}", e.ToString()));
                    }
                }
                // The bool casts require both check boxes to have a non-null IsChecked; a null
                // value makes the unboxing throw.
                connectionInfo.SavePassword = (bool)CheckBox_RememberPwd.IsChecked;
                connectionInfo.AutoLogin = (bool)CheckBox_Autologin.IsChecked;
                try
                {
                    // Parse failures fall back to 0 instead of propagating, so reading this
                    // property does not throw for bad timeout text.
                    connectionInfo.ConnectionTimeout = int.Parse(TextBox_connTimeout.Text);
                }
                catch (FormatException)
                {
                    // This should not happen since user input is validated for proper connection timeout vaule.
                    connectionInfo.ConnectionTimeout = 0;
                }

                catch (OverflowException)
                {
                    // This should not happen since user input is validated for proper connection timeout vaule.
                    connectionInfo.ConnectionTimeout = 0;
                }
                return connectionInfo;
            }
        }
        
        /// <summary>
        /// Write-only. A repository loads its settings into the controls; null resets them to
        /// new-connection defaults.
        /// </summary>
        public ITeamRepository TeamRepository
        {
            set
            {
                repository = value;
                if (repository != null)
                {
                    InitializeControlValues(true);
                }
                else
                {
                    InitializeControlValues(false);
                }
            }
        }

        /// <summary>
        /// Resets the controls to new-connection defaults before placing the URI. Setting it after
        /// TeamRepository therefore discards the repository's values.
        /// </summary>
        public string InitialURI
        {
            set
            {
                InitializeControlValues(false);
                ComboBox_Uri.Text = value;
            }
        }

        /// <summary>
        /// Handler for the LostFocus event of the URI combobox.
        /// </summary>
        private void OnURIEntered(object sender, RoutedEventArgs e)
        {
            // Marks the URI as entered so that later keystrokes are validated too. Parse results
            // other than NO_ERROR and the two named errors raise no event here.
            isUriEntered = true;
            string uri = ComboBox_Uri.Text;
            if (!string.IsNullOrEmpty(uri))
            {
                string redirectHost;
                int redirectPort;
                RepositoryParseResult result = RepositoryUtils.ParseRepositoryURI(uri, out redirectHost, out redirectPort);
                if (result == RepositoryParseResult.NO_ERROR)
                {
                    ValidateUserInputs();
                }
                else if (result == RepositoryParseResult.INVALID_URI)
                {
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_URL_FORMAT, RepositoryConnectionPageErrorID.INVALID_URI);
                }
                else if (result == RepositoryParseResult.INVALID_HOST_PART)
                {
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_HOST_PART, RepositoryConnectionPageErrorID.INVALID_HOST_PART); 
                }
            }
            else
            {
                // An empty URI goes straight to validation, which unsets the page because the URI
                // is required.
                ValidateUserInputs();
            }
        }

        /// <summary>
        /// Handler for the LostFocus event of the User combobox.
        /// </summary> 
        private void OnUserEntered(object sender, RoutedEventArgs e)
        {
            // After the first focus loss, OnUserTextChanged starts reporting an empty user ID as
            // an error.
            isUserEntered = true;
            ValidateUserInputs();
        }

        /// <summary>
        /// Handler for the LostFocus event of the connection timeout combobox.
        /// </summary> 
        private void OnConnectionTimeoutEntered(object sender, RoutedEventArgs e)
        {
            // The parse only checks the format. Unlike the text-change handler, bad text here
            // unsets the page instead of raising an error.
            isConnectionTimeoutEntered = true;
            try
            {
                int timeout = int.Parse(TextBox_connTimeout.Text);
                ValidateUserInputs();
            }
            catch (FormatException)
            {
                RepositoryConnectionPageUnset();
            }
            catch (OverflowException)
            {
                RepositoryConnectionPageUnset();
            }
        }

        /// <summary>
        /// Handler for the TextChanged event of the URI combobox.
        /// </summary>
        private void OnURITextChanged(object sender, TextChangedEventArgs e)
        {
            //Read the text from the ComboBox_Uri and parse it for hostname.
            string uri = ComboBox_Uri.Text;
            // Keeps the alias in step with the URI's host part. For example, a URI with host "srv"
            // puts "srv" in the alias unless the user has changed the alias and it is still
            // non-empty.
            if (!string.IsNullOrEmpty(uri))
            {
                string hostname;
                int port;
                RepositoryParseResult result = RepositoryUtils.ParseRepositoryURI(uri, out hostname, out port);
                if (result == RepositoryParseResult.NO_ERROR)
                {
                    // set the alias as the hostname if user has not entered anything in the alias ComboBox or changed the hostname
                    if (String.IsNullOrEmpty(ComboBox_uriAlias.Text) || !isHostNameChanged)
                    {
                        ComboBox_uriAlias.Text = hostname;
                    }
                }
            }
            // Errors are reported per keystroke only after the URI box has lost focus once.
            if (isUriEntered)
            {
                string redirectHost;
                int redirectPort;
                RepositoryParseResult result = RepositoryUtils.ParseRepositoryURI(ComboBox_Uri.Text, out redirectHost, out redirectPort);
                
                if (result == RepositoryParseResult.INVALID_URI)
                {
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_URL_FORMAT, RepositoryConnectionPageErrorID.INVALID_URI);
                }
                else if (result == RepositoryParseResult.INVALID_HOST_PART)
                {
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_HOST_PART, RepositoryConnectionPageErrorID.INVALID_HOST_PART); 
                }
                else
                {
                    ValidateUserInputs();
                }
            }
        }
        /// <summary>
        /// Handler for the TextChanged event of the User combobox.
        /// </summary>
        private void OnUserTextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty ID raises INVALID_USER with the current alias inserted into the message.
            // Anything else goes to full validation.
            if (isUserEntered)
            {
                if (string.IsNullOrEmpty(ComboBox_UserID.Text))
                {
                    string hostname = ComboBox_uriAlias.Text;
                    RepositoryConnectionPageError(String.Format(AuthenticationUIResources.USER_ID_REQUIRED, hostname), RepositoryConnectionPageErrorID.INVALID_USER);
                }
                else
                {
                    ValidateUserInputs();
                }
               
            }
        }

        /// <summary>
        /// Handler for the LostFocus event of the Certificate Location combobox.
        /// </summary>
        private void OnCertificateLocationEntered(object sender, RoutedEventArgs e)
        {
            // Whitespace-only text counts as no certificate, so for the certificate type
            // ValidateUserInputs unsets the page.
            if (!string.IsNullOrEmpty(ComboBox_CertificateLocation.Text) && (ComboBox_CertificateLocation.Text).Trim().Length > 0)
            {
                isCerticateStoreSelected = true;
            }
            else
            {
                isCerticateStoreSelected = false;
            }
            ValidateUserInputs();
        }

        /// <summary>
        /// Verifies that if the Kerberos Configuration file name has changed
        /// from the value which is loaded when the connection wizard started.
        /// </summary>
        private void OnConfigFileNameChanged(object sender, RoutedEventArgs e)
        {
            // Validate user input
            ValidateUserInputs();
            // Check kerberos realm, KDC, configuration file
            string newConfigFilename = this.ComboBox_ConfigFile.Text;
            // Null is normalized to empty on both sides, so a null file name and an empty current
            // value compare as equal. The flag is only raised here; only NewConnectionInfo lowers
            // it.
            if (newConfigFilename == null)
            {
                newConfigFilename = string.Empty;
            }
            string currentConfigFile = TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosConfigFile;
            if (currentConfigFile == null)
            {
                currentConfigFile = string.Empty;
            }
            if (!string.Equals(newConfigFilename, currentConfigFile))
            {
                KerberosConfigurationChanged = true;
            }
        }

        /// <summary>
        /// Handler for the TextChanged event of connection Timeout box.
        /// </summary>
        private void OnConnectionTimeoutChanged(object sender, TextChangedEventArgs e)
        {
            // The flag starts true, so validation runs from the first keystroke. A negative value
            // raises INVALID_TIMEOUT here and then again from ValidateUserInputs for non-Kerberos
            // types.
            if (isConnectionTimeoutEntered)
            {
                int timeout;
                try
                {
                   timeout = int.Parse(TextBox_connTimeout.Text);
                    if (timeout < 0)
                    {
                        RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT, RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
                    }
                    ValidateUserInputs();
                }
                catch (FormatException)
                {
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT, RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
                }
                catch (OverflowException)
                {
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT, RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
                }
            }
        }


        /// <summary>
        /// Validates the user inputs and raises the matching page event.
        /// </summary>
        private void ValidateUserInputs()
        {
            // Unset takes priority. The page is unset if the URI or timeout is empty, or if the
            // chosen type lacks its required input: a smart-card selection, a non-blank
            // certificate location, or a non-blank user ID. Kerberos and Windows integrated have
            // no required field at this step.
            bool isUriEmpty = string.IsNullOrEmpty(ComboBox_Uri.Text);
            bool isPageUnset = isUriEmpty || string.IsNullOrEmpty(TextBox_connTimeout.Text);
            // Requires an authentication type to be selected, because the Equals calls below
            // dereference this value.
            string selAuthType = ComboBox_AuthType.SelectedValue  as string;
            if (isPageUnset == false) //If Connection timeout is not empty for a URI
            {
                if ((selAuthType).Equals(AuthenticationUIResources.SMART_CARD_AUTH_TYPE))
                {
                    if (!isAliasSelected)
                        isPageUnset = true;
                }
                else if ((selAuthType).Equals(AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE))
                {
                    if (!isCerticateStoreSelected || (string.IsNullOrEmpty(ComboBox_CertificateLocation.Text)) || (!string.IsNullOrEmpty(ComboBox_CertificateLocation.Text) && (ComboBox_CertificateLocation.Text).Trim().Length == 0))
                        isPageUnset = true;
                }
                else if ((selAuthType).Equals(AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE))
                {
                    if ((string.IsNullOrEmpty(ComboBox_UserID.Text)) || ComboBox_UserID.Text.Trim().Length == 0)
                        isPageUnset = true;
                }
            }


            if (isPageUnset)
            {
                RepositoryConnectionPageUnset();
            }
            else //URI is not empty
            {
                RepositoryParseResult result = RepositoryParseResult.NO_ERROR;
                // When the URI box is hidden, the URI is not parsed and counts as valid.
                if ((ComboBox_Uri.Visibility) == Visibility.Visible) //the location is part of the UI. otherwise not
                {
                    string redirectHost;
                    int redirectPort;
                    result = RepositoryUtils.ParseRepositoryURI(ComboBox_Uri.Text, out redirectHost, out redirectPort);
                }

                if (result == RepositoryParseResult.INVALID_URI)
                {
                    //user enters the URL in the invalid format
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_URL_FORMAT, RepositoryConnectionPageErrorID.INVALID_URI);
                }
                else if (result == RepositoryParseResult.INVALID_HOST_PART)
                {
                    //user enters the URL in the invalid format
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_HOST_PART, RepositoryConnectionPageErrorID.INVALID_HOST_PART);
                }else if(selAuthType.Equals(AuthenticationUIResources.KERBEROS_AUTH_TYPE))
                {
                    // Realm and KDC must be both filled or both blank; filling only one raises
                    // NO_REALM_OR_KDC. For example, realm "R" with a blank KDC is rejected.
                    bool realmValid = false;
                    bool kdcValid = false;
                    string selRealm = ComboBox_Realm.Text;
                    string selKdc = ComboBox_KDC.Text;
                    if (!string.IsNullOrEmpty(selRealm) && (selRealm).Trim().Length != 0)
                    {
                        realmValid = true;
                    }
                    if (!string.IsNullOrEmpty(selKdc) && (selKdc).Trim().Length != 0)
                    {
                        kdcValid = true;
                    }
                    if ((realmValid && !kdcValid) || (!realmValid && kdcValid))
                    {

                        RepositoryConnectionPageError(AuthenticationUIResources.NO_REALM_OR_KDC, RepositoryConnectionPageErrorID.NO_REALM_OR_KDC);
                    }
                    string selConfigFile = ComboBox_ConfigFile.Text;
                    bool configFileValid = true;
                    // A blank config file is accepted. A non-blank one must exist on disk after
                    // trimming.
                    if (!string.IsNullOrEmpty(selConfigFile) && (selConfigFile).Trim().Length != 0 && !File.Exists(selConfigFile.Trim()))
                    {
                        configFileValid = false;
                        RepositoryConnectionPageError(AuthenticationUIResources.INVALID_KERBEROS_CONFIG_PATH, RepositoryConnectionPageErrorID.INVALID_KERBEROS_FILE_PATH);
                    }

                    // The Kerberos path reaches Set without checking the timeout range used in the
                    // branch below.
                    if (((kdcValid && realmValid) || (!kdcValid && !realmValid)) && configFileValid)
                    {
                        RepositoryConnectionPageSet();
                    }
                }
                else
                {
                    // Validate connection Timeout field
                    try
                    {
                        int timeout = int.Parse(TextBox_connTimeout.Text);
                        // Accepted range is 0 to 9999 inclusive. For example, "10000" overflows
                        // the range and raises INVALID_TIMEOUT, and whitespace-only text fails
                        // int.Parse with a FormatException.
                        if (timeout < 0 || timeout > 9999)
                        {
                            RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT, RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
                        }
                        else
                        {
                            RepositoryConnectionPageSet();
                        }
                    }
                    catch (FormatException)
                    {
                        RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT, RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
                    }
                    catch (OverflowException)
                    {
                        RepositoryConnectionPageError(AuthenticationUIResources.INVALID_TIMEOUT, RepositoryConnectionPageErrorID.INVALID_TIMEOUT);
                    }
                }
            }
        }
        
        #region Repository Connection Page events generation
        /// <summary>
        /// Uses the null check so that raising with no subscribers is a no-op.
        /// </summary>
        private void RepositoryConnectionPageError(string error, RepositoryConnectionPageErrorID errorID)
        {
            if (RepositoryConnectionPageErrorEvent != null)
            {
                RepositoryConnectionPageErrorEvent.Invoke(this, new RepositoryConnectionPageEventArgs(error, errorID));
            }
        }

        /// <summary>
        /// Looks the URI up among the client's registered repositories. When a different, non-empty
        /// URI is already registered, Set still fires, but its args carry the REPSITORY_EXISTS
        /// notice for the host to act on.
        /// </summary>
        private void RepositoryConnectionPageSet()
        {
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(ComboBox_Uri.Text);
            RepositoryConnectionPageEventArgs args = new RepositoryConnectionPageEventArgs();
            if (repo != null && !String.IsNullOrEmpty(ComboBox_Uri.Text) && !ComboBox_Uri.Text.Equals(oldRepositoryURI))
            {
                args.id = RepositoryConnectionPageErrorID.REPSITORY_EXISTS;
                args.message = AuthenticationUIResources.REPOSITORY_EXISTS;
            }
            if (RepositoryConnectionPageSetEvent != null)
            {
                RepositoryConnectionPageSetEvent.Invoke(this, args);
            }
        }

        /// <summary>
        /// Applies the same duplicate check as Set, but looks the repository up only when the URI
        /// is non-empty and differs from the one being edited.
        /// </summary>
        private void RepositoryConnectionPageUnset()
        {
            RepositoryConnectionPageEventArgs args = new RepositoryConnectionPageEventArgs();
            if (!String.IsNullOrEmpty(ComboBox_Uri.Text) && !ComboBox_Uri.Text.Equals(oldRepositoryURI))
            {
                ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(ComboBox_Uri.Text);
                if (repo != null)
                {
                    args.id = RepositoryConnectionPageErrorID.REPSITORY_EXISTS;
                    args.message = AuthenticationUIResources.REPOSITORY_EXISTS;
                }
            }
            if (RepositoryConnectionPageUnsetEvent != null)
            {
                RepositoryConnectionPageUnsetEvent.Invoke(this, args);
            }
        }
#endregion

        /// <summary>
        /// Marks the alias as user-chosen when the URI fails to parse or its host differs from the
        /// alias text. After that, URI edits leave a non-empty alias alone.
        /// </summary>
        private void OnHostNameEntered(object sender, RoutedEventArgs e)
        {
            //Check to ensure that usr(human) hased entered only the URI in the correct format in the ComboBox_Uri box.
            if ((ComboBox_Uri.Visibility) == Visibility.Visible)
            {
                string redirectHost;
                int redirectPort;
                RepositoryParseResult result = RepositoryUtils.ParseRepositoryURI(ComboBox_Uri.Text, out redirectHost, out redirectPort);

                if (result == RepositoryParseResult.INVALID_URI)
                {
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_URL_FORMAT, RepositoryConnectionPageErrorID.INVALID_URI);
                    isHostNameChanged = true;
                }
                else if (result == RepositoryParseResult.INVALID_HOST_PART)
                {
                    RepositoryConnectionPageError(AuthenticationUIResources.INVALID_HOST_PART, RepositoryConnectionPageErrorID.INVALID_HOST_PART); 
                    isHostNameChanged = true;
                }
                else
                {
                    // redirectHost comes from the successful parse above. For example, host "srv"
                    // with alias "build" sets the flag.
                    if (!redirectHost.Equals(ComboBox_uriAlias.Text))
                    {
                        isHostNameChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Initialize the UI from an already existing repository connection
        /// </summary>
        /// <param name="teamRepositoryConnectionInfo">The existing connection information to be used</param>
        public void InitializeFromExistingConnectionInfo(TeamRepositoryConnectionInfo teamRepositoryConnectionInfo)
        {
            // Fills the controls from the given info without touching preferences. It sets the
            // entered flags from non-empty values so that later keystrokes are validated.
            ComboBox_Uri.Text = teamRepositoryConnectionInfo.RepositoryURI;
            if (!String.IsNullOrEmpty(ComboBox_Uri.Text))
            {
                isUriEntered = true;
            }
            ComboBox_uriAlias.Text = teamRepositoryConnectionInfo.Name;
            switch (teamRepositoryConnectionInfo.AuthType)
            {
                case ConnectionInformation.AuthenticationType.USERNAME_PASSWORD:
                    // Setting SelectedItem fires ChangedAuthenticationType, which switches the
                    // visible panel and validates before the credentials below are filled.
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE;
                    ComboBox_UserID.Text = teamRepositoryConnectionInfo.LoginDisplayName;
                    if (!String.IsNullOrEmpty(ComboBox_UserID.Text)) { isUserEntered = true; }
                    else { isUserEntered = false; }
                    TextBox_Password.Password = teamRepositoryConnectionInfo.Password;
                    break;
                case ConnectionInformation.AuthenticationType.CERTIFICATE:
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE;
                    ComboBox_CertificateLocation.Text = teamRepositoryConnectionInfo.CertificateLocation;
                    if (!String.IsNullOrEmpty(ComboBox_CertificateLocation.Text))
                        isCerticateStoreSelected = true;
                    else
                        isCerticateStoreSelected = false;
                    TextBox_CertificatePassword.Password = teamRepositoryConnectionInfo.CertificatePassword;
                    break;
                case ConnectionInformation.AuthenticationType.SMART_CARD:
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.SMART_CARD_AUTH_TYPE;
                    
                    //Preserve the smart card alias selection
                    ReadSmartCardAliases();
                    ListBox_SmartCardAliases.ItemsSource = smartCardAliases;
                    // Uses the same first-match search as InitializeControlValues. A certificate
                    // that is no longer in the store produces a warning and leaves isAliasSelected
                    // false.
                    if (teamRepositoryConnectionInfo.IsSmartCardInfoProvided())
                    {
                        int selectedIndex = -1;
                        for (int i = 0; i < smartCardAliases.Count; i++)
                        {
                            if (teamRepositoryConnectionInfo.ConnectionSmartCardInfo.Equals(SmartCardInfo.Create(smartCardAliases[i])))
                            {
                                selectedIndex = i;
                                break;
                            }
                        }

                        if (selectedIndex >= 0)
                        {
                            ListBox_SmartCardAliases.SelectedIndex = selectedIndex;
                            isAliasSelected = true;
                        }
                        else
                        {
                            MessageDialog.Warn(AuthenticationUIResources.ALIAS_DOES_NOT_EXIST_TITLE, String.Format(AuthenticationUIResources.ALIAS_DOES_NOT_EXIST, teamRepositoryConnectionInfo.ConnectionSmartCardInfo.DisplayName));
                            isAliasSelected = false;
                        }
                    }
                    break;
                // For Kerberos and Windows integrated, only the type is restored. The Kerberos
                // fields keep whatever the controls already show.
                case ConnectionInformation.AuthenticationType.HTTPS_KERBEROS:
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.KERBEROS_AUTH_TYPE;
                    break;
                case ConnectionInformation.AuthenticationType.WINDOWS_INTEGRATED:
                    ComboBox_AuthType.SelectedItem = AuthenticationUIResources.WINDOWS_INTEGRATED_AUTH_TYPE;
                    break;
                default:
                    break;
            }
            CheckBox_Autologin.IsChecked = teamRepositoryConnectionInfo.AutoLogin;
            CheckBox_RememberPwd.IsChecked = teamRepositoryConnectionInfo.SavePassword;

            // A final validation runs once all fields are filled, so the host gets an event that
            // reflects the complete restored state.
            TextBox_connTimeout.Text = (teamRepositoryConnectionInfo.ConnectionTimeout).ToString();
            ValidateUserInputs(); //Chances are the ConnectionInfo is pointing to a non-null value. So let us validate the user inputs.
        }

        private void OnPasswordBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // Selects the whole saved password when the box gets focus, so typing replaces it.
            TextBox_Password.SelectAll();
        }

        /// <summary>
        /// Moves str to the end of the list, adding it if it is missing, so an existing entry
        /// appears only once. For example, [a, b] with "a" gives [b, a]. A null or empty str
        /// appends an empty entry even if one is already present.
        /// </summary>
        private void AddIfNotThere(List<String> list, string str)
        {
            bool found = false;
            string strFound = null;
            if (string.IsNullOrEmpty(str))
            {
                list.Add(string.Empty);
                return;
            }
            foreach (string uri in list)
            {
                if (str.Equals(uri))
                {
                    found = true;
                    strFound = uri;
                    break;
                }
            }
            if (!found)
            {
                list.Add(str);
            }
            else
            {
                // Remove drops the first equal element, which is the match found above, before the
                // value is re-added at the end.
                list.Remove(strFound);
                list.Add(str);
            }
        }
       
        /// <summary>
        /// The dialog accepts only an existing .p12 file. The chosen path goes through
        /// ResilientPath before it is shown. Validation runs even on cancel.
        /// </summary>
        private void Button_Browse_OnClick(object sender, RoutedEventArgs e)
        {
            // Open File Dialog
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog
            {
                Title = AuthenticationUIResources.BROWSE_CERTIFICATE_STORE_TITLE,
                Filter = CertificateLocationFileAcceptTypes,
                CheckFileExists = true
            };
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filename = dlg.FileName;
                filename = ResilientPath.GetResilientPath(filename);
                ComboBox_CertificateLocation.Text = filename;
                isCerticateStoreSelected = true;
            }
            ValidateUserInputs();
        }

        /// <summary>
        /// File path button browse method
        /// Displays a button to open a file browse dialog. Used for file path entries.
        /// </summary>
        private void Button_BrowseConfig_OnClick(object sender, RoutedEventArgs e)
        {
            // Open File Dialog
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog
            {
                Title = AuthenticationUIResources.BROWSE_CONFIG_FILE_TITLE,
                Filter = KerberosConfigFileAcceptTypes,
                CheckFileExists = true
            };
            // Only an existing .ini file can be chosen. Setting the text also triggers
            // OnConfigFileNameChanged through the hooked text box.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filename = dlg.FileName;
                filename = ResilientPath.GetResilientPath(filename);
                ComboBox_ConfigFile.Text = filename;
            }
            ValidateUserInputs();
        }
               
        /// <summary>
        /// Applies the same non-blank rule as OnCertificateLocationEntered, but on every keystroke.
        /// </summary>
        private void ComboBox_CertificateLocation_OnTextInput(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ComboBox_CertificateLocation.Text) && (ComboBox_CertificateLocation.Text).Trim().Length > 0)
            {
                isCerticateStoreSelected = true;
            }
            else
            {
                isCerticateStoreSelected = false;
            }
            ValidateUserInputs();
        }

        private void ListBox_SmartCardAliases_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared, which unsets the page for the
            // smart-card type.
            CertificateWrapper c = ListBox_SmartCardAliases.SelectedItem as CertificateWrapper;
            if (c != null)
            {
                isAliasSelected = true;
                ValidateUserInputs();
            }
            else
            {
                isAliasSelected = false;
                ValidateUserInputs();
            }
        }

        /// <summary>
        /// Shows exactly one of the five credential panels. Remember-password is made visible
        /// first, then hidden and forced on for Kerberos and Windows integrated. A null or
        /// unrecognized value shows the username/password panel.
        /// </summary>
        private void ChangedAuthenticationType(object sender, SelectionChangedEventArgs e)
        {
            string selKey = (string)ComboBox_AuthType.SelectedValue;
            CheckBox_RememberPwd.Visibility = Visibility.Visible;
            if (AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE.Equals(selKey))
            {
                Grid_UserName_Password.Visibility = Visibility.Collapsed;
                Grid_Certificate.Visibility = Visibility.Visible;
                Grid_SmartCard.Visibility = Visibility.Collapsed;
                Panel_Kerberos.Visibility = Visibility.Collapsed;
                Grid_WindowsIntegrated.Visibility = Visibility.Collapsed;
            }
            else if (AuthenticationUIResources.SMART_CARD_AUTH_TYPE.Equals(selKey))
            {
                Grid_UserName_Password.Visibility = Visibility.Collapsed;
                Grid_Certificate.Visibility = Visibility.Collapsed;
                Grid_SmartCard.Visibility = Visibility.Visible;
                Panel_Kerberos.Visibility = Visibility.Collapsed;
                Grid_WindowsIntegrated.Visibility = Visibility.Collapsed;

                // Loads certificates on demand the first time smart card is chosen, then binds
                // them to the list.
                ReadSmartCardAliases();
                ListBox_SmartCardAliases.ItemsSource = smartCardAliases;                                
            }
            else if (AuthenticationUIResources.KERBEROS_AUTH_TYPE.Equals(selKey))
            {
                Grid_UserName_Password.Visibility = Visibility.Collapsed;
                Grid_Certificate.Visibility = Visibility.Collapsed;
                Grid_SmartCard.Visibility = Visibility.Collapsed;
                Panel_Kerberos.Visibility = Visibility.Visible;
                CheckBox_RememberPwd.Visibility = Visibility.Collapsed;
                Grid_WindowsIntegrated.Visibility = Visibility.Collapsed;
                CheckBox_RememberPwd.IsChecked = true;
                // Selects the client's current Kerberos values in the lists when they are loaded.
                ReadKerberosConfigurations();
            }
            else if (AuthenticationUIResources.WINDOWS_INTEGRATED_AUTH_TYPE.Equals(selKey))
            {
                Grid_UserName_Password.Visibility = Visibility.Collapsed;
                Grid_Certificate.Visibility = Visibility.Collapsed;
                Grid_SmartCard.Visibility = Visibility.Collapsed;
                Panel_Kerberos.Visibility = Visibility.Collapsed;
                Grid_WindowsIntegrated.Visibility = Visibility.Visible;
                CheckBox_RememberPwd.Visibility = Visibility.Collapsed;
                CheckBox_RememberPwd.IsChecked = true;
            }
            else
            {
                Grid_UserName_Password.Visibility = Visibility.Visible;
                Grid_Certificate.Visibility = Visibility.Collapsed;
                Grid_SmartCard.Visibility = Visibility.Collapsed;
                Panel_Kerberos.Visibility = Visibility.Collapsed;
                Grid_WindowsIntegrated.Visibility = Visibility.Collapsed;
            }
            ValidateUserInputs();
        }

        /// <summary>
        /// For each list, selects the entry equal to the client's current value, or an empty entry
        /// when the current value is empty. The loops do not break, so the last match wins, for
        /// example the trailing "" entry when several empty entries exist. Null lists are skipped.
        /// </summary>
        private void ReadKerberosConfigurations()
        {
            if (knownKerberosRealms != null)
            {
                //Select the current Kerberos Realm
                foreach (string realm in knownKerberosRealms)
                {
                    if (string.Equals(realm, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosRealm) ||
                        (string.IsNullOrEmpty(realm) && string.IsNullOrEmpty(TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosRealm)))
                    {
                        ComboBox_Realm.SelectedItem = realm;
                    }
                }
            }
            if (knownKerberosKDCs != null)
            {
                //Select the current Kerberos KDC
                foreach (string kdc in knownKerberosKDCs)
                {
                    if (string.Equals(kdc, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosKDC) ||
                        (string.IsNullOrEmpty(kdc) && string.IsNullOrEmpty(TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosKDC)))
                    {
                        ComboBox_KDC.SelectedItem = kdc;
                    }
                }
            }
            if (knownKerberosConfigFiles != null)
            {
                //Select the current Kerberos configuration file
                foreach (string configFile in knownKerberosConfigFiles)
                {
                    if (string.Equals(configFile, TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosConfigFile) ||
                        (string.IsNullOrEmpty(configFile) && string.IsNullOrEmpty(TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosConfigFile)))
                    {
                        ComboBox_ConfigFile.SelectedItem = configFile;
                    }
                }
            }
        }

        private void ReadSmartCardAliases()
        {
            // The store is queried only while the collection is empty. Certificates added to the
            // store later do not appear while this control lives.
            if (smartCardAliases.Count == 0)
            {
                IList<CertificateWrapper> certificates = CertificateUtil.GetPersonalAliasesFromStore();
                foreach (var certificate in certificates)
                {
                    smartCardAliases.Add(certificate);
                }
            }
        }

        private IList<string> GetAuthenticationTypes()
        {
            // The display strings are listed in the same order as the new-connection branch of
            // InitializeControlValues.
            List<String> authenticationTypes = new List<String>();
            authenticationTypes.Add(AuthenticationUIResources.USERNAME_PASSWORD_AUTH_TYPE);
            authenticationTypes.Add(AuthenticationUIResources.SSL_CERTIFICATE_AUTH_TYPE);
            authenticationTypes.Add(AuthenticationUIResources.SMART_CARD_AUTH_TYPE);
            authenticationTypes.Add(AuthenticationUIResources.KERBEROS_AUTH_TYPE);
            authenticationTypes.Add(AuthenticationUIResources.WINDOWS_INTEGRATED_AUTH_TYPE);
            return authenticationTypes;
        }

        /// <summary>
        /// Validates first, then raises the changed flag if the KDC differs from the client's
        /// current one. Null values on either side are compared as empty.
        /// </summary>
        private void OnKDCChanged(object sender, RoutedEventArgs e)
        {
            // Validate user input
            ValidateUserInputs();
            // Check kerberos realm, KDC, configuration file
            string newKDC = this.ComboBox_KDC.Text;
            if (newKDC == null)
            {
                newKDC = string.Empty;
            }
            string currentKDC = TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosKDC;
            if (currentKDC == null)
            {
                currentKDC = string.Empty;
            }
            if (!string.Equals(newKDC, currentKDC))
            {
                KerberosConfigurationChanged = true;
            }
        }

        /// <summary>
        /// Applies the same pattern to the realm: validate, then set the flag when the realm
        /// differs from the current one after null-to-empty normalization.
        /// </summary>
        private void OnRealmChanged(object sender, RoutedEventArgs e)
        {
            // Validate user input
            ValidateUserInputs();
            // Check kerberos realm, KDC, configuration file
            string newRealm = this.ComboBox_Realm.Text;
            if (newRealm == null)
            {
                newRealm = string.Empty;
            }
            string currentRealm = TeamRepositoryClient.DefaultInstance.CurrentKerberosConfiguration.KerberosRealm;
            if (currentRealm == null)
            {
                currentRealm = string.Empty;
            }
            if (!string.Equals(newRealm, currentRealm))
            {
                KerberosConfigurationChanged = true;
            }
        }

        /// <summary>
        /// Display message that restart is required to edit kerberos configuration file.
        /// </summary>
        private void Panel_Kerberos_OnExpanded(object sender, RoutedEventArgs e)
        {
            // Each expansion raises the restart-required notice through the Error event, so the
            // host receives it every time the panel opens.
            RepositoryConnectionPageError(AuthenticationUIResources.RESTART_NEEDED_MESSAGE,
                RepositoryConnectionPageErrorID.KERBEROS_CONFIG_CHANGE_RESTART_REQUIRED);
        }
    }
}
