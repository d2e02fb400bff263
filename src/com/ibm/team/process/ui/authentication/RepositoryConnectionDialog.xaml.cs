/*
 * Shows a modal dialog whose embedded ConnectionPage gathers details for a new repository
 * connection, and offers a static helper that runs the whole connect-and-login sequence. The
 * page's error, set and unset events drive the status banner and whether the action button is
 * enabled. PerformAction captures the page's NewConnectionInfo before handing off to the base
 * action, and RepositoryConnectionInfo exposes that captured value after the dialog closes.
 * CreateNewRepositoryConnection shows the dialog only when no repository is passed in, creates a
 * connection from a confirmed non-blank URI, then logs in under a progress monitor.
 */
namespace com.ibm.team.process.ui.authentication {
    using System.Windows;
    
    using com.ibm.team.repository.client;
    using com.ibm.team.repository.common;
    
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.foundation.ui.operationrunner;

    /// <summary>
    /// Interaction logic for RepositoryConnectionDialog.xaml
    /// </summary>
    public partial class RepositoryConnectionDialog : RTCDialog {
        private DependencyObject parent;

        private TeamRepositoryConnectionInfo info;

        public RepositoryConnectionDialog(DependencyObject parent, ITeamRepository repository)
            : base() {
            InitializeComponent();
            this.ButtonPanel.SetActionHandler(this);
            this.parent = parent;
            this.ConnectionPage.TeamRepository = repository;
            this.ConnectionPage.RepositoryConnectionPageErrorEvent += new System.EventHandler<RepositoryConnectionPageEventArgs>(RepositoryPageError);
            this.ConnectionPage.RepositoryConnectionPageSetEvent += new System.EventHandler<RepositoryConnectionPageEventArgs>(RepositoryPageSet);
            this.ConnectionPage.RepositoryConnectionPageUnsetEvent += new System.EventHandler<RepositoryConnectionPageEventArgs>(RepositoryPageUnset);
            WPFUtil.ParentToWin32Window(parent, this);
        }

        public RepositoryConnectionDialog(DependencyObject parent, ITeamRepository repository, string initialURI)
            : this(parent, repository) {
            ConnectionPage.InitialURI = initialURI;
        }
        
        private void RepositoryPageError(object sender, RepositoryConnectionPageEventArgs e) {
            // These identifiers mark input that cannot be submitted, so the message is shown as an
            // error and the action button is disabled until a later event re-enables it.
            if (e.id == RepositoryConnectionPageErrorID.INVALID_USER || e.id == RepositoryConnectionPageErrorID.INVALID_URI ||
                 e.id == RepositoryConnectionPageErrorID.INVALID_HOST_PART || e.id == RepositoryConnectionPageErrorID.INVALID_TIMEOUT ||
                e.id == RepositoryConnectionPageErrorID.INVALID_KERBEROS_FILE_PATH || e.id == RepositoryConnectionPageErrorID.NO_REALM_OR_KDC) {
                TopStackPanel.OnError(e.message);
                ButtonPanel.EnableActionButton = false;
            } else if (e.id == RepositoryConnectionPageErrorID.REPSITORY_EXISTS || e.id == RepositoryConnectionPageErrorID.KERBEROS_CONFIG_CHANGE_RESTART_REQUIRED) {
                TopStackPanel.OnWarning(e.message);
                ButtonPanel.EnableActionButton = true;
            }
        }

        private void RepositoryPageSet(object sender, RepositoryConnectionPageEventArgs e) {
            if (e.id == RepositoryConnectionPageErrorID.ERROR_NONE) {
                TopStackPanel.ClearError();
            } else {
                TopStackPanel.OnError(e.message);
            }
            // A Set event enables the action button even when it carries an error message, whereas
            // an Unset event always disables it.
            ButtonPanel.EnableActionButton = true;
        }

        private void RepositoryPageUnset(object sender, RepositoryConnectionPageEventArgs e) {
            if (e.id == RepositoryConnectionPageErrorID.ERROR_NONE) {
                TopStackPanel.ClearError();
            } else {
                TopStackPanel.OnError(e.message);
            }
            ButtonPanel.EnableActionButton = false;
        }

        /// <summary>
        /// Null until PerformAction has run, for example when the dialog was cancelled.
        /// </summary>
        public TeamRepositoryConnectionInfo RepositoryConnectionInfo { get { return info; } }

        /// <summary>
        /// A non-null repo skips the dialog and goes straight to login; with a null repo, a null
        /// initialiURI selects the constructor that leaves the page's InitialURI untouched.
        /// </summary>
        internal static com.ibm.team.repository.common.ITeamRepository CreateNewRepositoryConnection(DependencyObject parent, com.ibm.team.repository.common.ITeamRepository repo, string initialiURI, bool blocking) {
            if (repo == null) {
                RepositoryConnectionDialog newConnDialog;
                if (initialiURI == null) {
                    newConnDialog = new RepositoryConnectionDialog(parent, null);
                } else {
                    newConnDialog = new RepositoryConnectionDialog(parent, null, initialiURI);
                }
                WPFUtil.ShowModalDialog(newConnDialog);
                // DialogResult is a nullable bool, so a dialog closed without a result and one
                // cancelled with false are both treated as not confirmed, leaving repo null.
                if (true.Equals(newConnDialog.DialogResult)) {
                    TeamRepositoryConnectionInfo info = newConnDialog.RepositoryConnectionInfo;
                    // A URI of only whitespace creates no connection, so repo stays null, no login
                    // is attempted and null is returned.
                    if (info.RepositoryURI.Trim().Length > 0) {
                        repo = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(info);
                    }
                }
            }
            if (repo != null) {
                ProgressMonitorDialog monitor =
                    new ProgressMonitorDialog(parent as FrameworkElement,
                                              resources.AuthenticationUIResources.Login);
                CommonLoginUtils.Login(parent, repo, true, monitor);
            }
            return repo;
        }

        public override void PerformAction() {
            // The page's info must be read here, before the base action runs, because
            // RepositoryConnectionInfo only returns this captured copy.
            info = ConnectionPage.NewConnectionInfo;
            base.PerformAction();
        }

    }

}
