/*
 * Parses pasted team-invitation text into repository URI, user id, user name and project area
 * name, then connects to that repository and joins the named project area. Every text change
 * reruns ValidateUserInputs, which refills the private fields and reports the result through
 * AcceptTeamInviteStatusChangeEvent. AcceptTeamInvite reads those fields, logs in, and hands a
 * worker to an OperationRunner that finds the project area by name and connects it. The runner's
 * completion callback, WorkerComplete, marshals onto the UI thread to set JoinSuccessful and
 * Repository, or to report the error. InitializePage supplies the parent used by the
 * connect-to-project-area link.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.resources;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.dialogs
{
    /// <summary>
    /// Page that reads a team invitation, connects to its repository and joins its project area.
    /// </summary>
    public partial class AcceptTeamInvitePage : UserControl
    {
        private string _repositoryURI;
        private string _userName;
        private string _userId;
        private string _projectAreaName;
        private string _hostName;
        private const char EQUALS = '=';
        /// <summary>
        /// Set by InitializePage and passed to the project-area wizard when the link is clicked.
        /// </summary>
        private DependencyObject _parent;
        private RepositoryConnectionPagePreferencesManager prefsManager;

        /// <summary>
        /// Wraps the completion work that WorkerComplete runs through Dispatcher.Invoke.
        /// </summary>
        public delegate void UIThread();

        /// <summary>
        /// InitializePage resets this to false, and only the success branch of WorkerComplete sets
        /// it to true.
        /// </summary>
        public bool JoinSuccessful { get; private set; }

        /// <summary>
        /// Carries an error message and id; an argument built with no values is raised to clear the
        /// status.
        /// </summary>
        public event EventHandler<AcceptTeamInvitePageEventArgs> AcceptTeamInviteStatusChangeEvent;

        public AcceptTeamInvitePage()
        {
            InitializeComponent();
            prefsManager = new RepositoryConnectionPagePreferencesManager();
        }

        /// <summary>
        /// Each call adds another hyperlink to the text block's inlines and resets JoinSuccessful.
        /// </summary>
        public void InitializePage(DependencyObject parent, bool showConnect2ProjectArea)
        {
            _parent = parent;
            CreateConnectToProjectAreaLink(showConnect2ProjectArea);
            JoinSuccessful = false;
        }

        /// <summary>
        /// Uses the fields last filled by ValidateUserInputs and returns the connection created
        /// here, whatever the join outcome; the outcome itself is reported through WorkerComplete,
        /// JoinSuccessful and the status event.
        /// </summary>
        public ITeamRepository AcceptTeamInvite(IProgressViewer progressViewer)
        {
            ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
            TeamRepositoryConnectionInfo connectionInfo = new TeamRepositoryConnectionInfo();
            connectionInfo.RepositoryURI = _repositoryURI;
            if (!connectionInfo.RepositoryURI.EndsWith("/") && connectionInfo.RepositoryURI.Length != 0)
            {
                connectionInfo.RepositoryURI = connectionInfo.RepositoryURI + "/";
            }

            string hostName;
            int port;
            // The parse result is ignored because ValidateUserInputs already checked it; the
            // parsed host name becomes both the connection name and _hostName.
            RepositoryUtils.ParseRepositoryURI(_repositoryURI, out hostName, out port);
            connectionInfo.LoginDisplayName = _userId;
            connectionInfo.Name = hostName;
            _hostName = connectionInfo.Name;
            connectionInfo.ConnectionTimeout = ConnectionInformation.DEFAULT_TIMEOUT;

            ITeamRepository repository = client.CreateNewRepositoryConnection(connectionInfo);
            // Login runs on the calling thread before the worker is started.
            CommonLoginUtils.Login(this, repository, progressViewer);

            OperationRunner<ITeamRepository, object> runner = new OperationRunner<ITeamRepository, object>(progressViewer);
            runner.IsBlocking = true;
            runner.Run(new OperationRunner<ITeamRepository, object>.RunWithProgress((repo, monitor) =>
            {
                // The monitor is given a budget of 100 units, and 80 of them are passed to the
                // sub-monitor that fetches the project areas.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.CONNECT_TO_PROJECT_AREA_MESSAGE, 100);
                try
                {
                    monitor.Worked(10);
                    List<ProjectAreaWorkingCopy> projectAreas = ProcessFactory.GetProcessClient().GetAllProjectAreas(repo, new SubProgressMonitor(monitor, 80));
                    monitor.Worked(50);

                    ProjectAreaWorkingCopy invitedProjectArea = null;
                    foreach (ProjectAreaWorkingCopy projectArea in projectAreas)
                    {
                        // Case-sensitive exact match against the trimmed name from the invitation;
                        // the first matching area wins.
                        if (_projectAreaName.Equals(projectArea.DTO.Name))
                        {
                            invitedProjectArea = projectArea;
                            break;
                        }
                    }

                    if (invitedProjectArea != null)
                    {
                        List<ProjectAreaWorkingCopy> toConnect = new List<ProjectAreaWorkingCopy>();
                        toConnect.Add(invitedProjectArea);
                        ProcessFactory.GetProcessClient().ConnectProjectAreas(toConnect);
                    }
                    else
                    {
                        string message = string.Format(ProcessUIResources.TEAM_INVITE_PROJECT_AREA_NOT_FOUND_ERROR, _projectAreaName);
                        // A missing area fails the operation instead of returning; the formatted
                        // message names the area that was not found.
                        throw new TeamRepositoryException(message);
                    }
                    return null;
                }
                finally
                {
                    // Runs after both success and a throw, so the monitor is always marked done.
                    monitor.Worked(10);
                    monitor.Done();
                }
            }), repository, new OperationRunner<ITeamRepository, object>.RunCompleted(WorkerComplete));

            return repository;
        }

        /// <summary>
        /// Click handler of the link added by CreateConnectToProjectAreaLink; it reports completion
        /// once the wizard launcher call returns.
        /// </summary>
        private void ConnectToProjectAreas(object sender, RoutedEventArgs e)
        {
            ProcessWizardLauncher.ConnectToProjectAreas(_parent);
            e.Handled = true;
            SetPageStatus(string.Empty, AcceptTeamInvitePageErrorID.CONNECT_PROJECT_AREA_COMPLETED);
        }

        /// <summary>
        /// Only error chooses the branch; returnValue and isCancelled are not read.
        /// Dispatcher.Invoke runs the update on the UI thread.
        /// </summary>
        private void WorkerComplete(ITeamRepository repository, object returnValue, bool isCancelled, Exception error)
        {
            UIThread update = new UIThread(() =>
            {
                this.IsEnabled = true;
                if (error != null)
                {
                    try
                    {
                        // Any exception from raising the status or storing the values is traced as
                        // a warning and swallowed, so it does not escape the dispatcher call.
                        SetPageStatus(error.Message, AcceptTeamInvitePageErrorID.INVALID_URI);
                        // On failure, the entered URI, user id and host name are written to the
                        // preferences manager that Prefmanager exposes.
                        prefsManager.StoreURI(_repositoryURI);
                        prefsManager.StoreUserId(_userId);
                        prefsManager.StoreHostName(_hostName);
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "AcceptTeamInviteDialog::WorkerComplete: " + ex.ToString());
                    }
                }
                else
                {
                    JoinSuccessful = true;
                    Repository = repository;
                    SetPageStatus(string.Empty, AcceptTeamInvitePageErrorID.ACCEPT_COMPLETED);
                }
            });
            this.Dispatcher.Invoke(DispatcherPriority.Normal, update);
        }

        private void CreateConnectToProjectAreaLink(bool showConnect2ProjectArea)
        {
            string text = ProcessUIResources.TEAM_INVITE_CONNECT_TO_PROJECT_AREA_MESSAGE;
            text += "\n";
            Run run = new Run(text);
            Hyperlink link = new Hyperlink(run);
            link.Name = "ConnectToProjectAreaLink";
            link.Click += new RoutedEventHandler(ConnectToProjectAreas);
            _TextBox_ConnectToProjectArea.Inlines.Add(link);
            // The link is collapsed rather than removed when hidden.
            _TextBox_ConnectToProjectArea.Visibility = showConnect2ProjectArea ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// All four fields are emptied first, so a value from earlier text never survives a change.
        /// Later duplicate keys overwrite earlier ones, except that an empty repository or
        /// project-area value leaves the earlier value in place. Checks run in the order URI, user
        /// id, user name, project area, and only the first failure is reported; text with a
        /// repository and userId but no userName yields INVALID_USER with the no-user-name message.
        /// </summary>
        private void ValidateUserInputs()
        {
            _repositoryURI = string.Empty;
            _userName = string.Empty;
            _userId = string.Empty;
            _projectAreaName = string.Empty;
            ResetPageErrorStatus();

            string invite = _TextBox_TeamInvite.Text;
            if (string.IsNullOrEmpty(invite))
            {
                SetPageStatus(ProcessUIResources.TEAM_INVITE_NO_URI_ERROR, AcceptTeamInvitePageErrorID.INVALID_URI);
                return;
            }

            // Splits on Environment.NewLine, so text that uses another line-break form stays one
            // line and is then skipped by the '=' count check.
            string[] lines = invite.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                string[] pair = line.Split(new char[] { EQUALS });
                if (pair != null && pair.Length == 2)
                {
                    // Keys are not trimmed. Each key matches its localized resource text exactly
                    // or its English name case-insensitively, so " userId=x" matches nothing.
                    if (pair[0].Equals(ProcessUIResources.TEAM_INVITE_REPOSITORY) || pair[0].Equals("teamRepository", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (!string.IsNullOrEmpty(pair[1]))
                        {
                            _repositoryURI = pair[1].Trim();
                        }
                    }
                    else if (pair[0].Equals(ProcessUIResources.TEAM_INVITE_USER_ID) || pair[0].Equals("userId", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // User id and user name are stored untrimmed, unlike the URI and project
                        // area name.
                        _userId = pair[1];
                    }
                    else if (pair[0].Equals(ProcessUIResources.TEAM_INVITE_USER_NAME) || pair[0].Equals("userName", StringComparison.InvariantCultureIgnoreCase))
                    {
                        _userName = pair[1];
                    }
                    else if (pair[0].Equals(ProcessUIResources.TEAM_INVITE_PROJECT_AREA) || pair[0].Equals("projectAreaName", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (!string.IsNullOrEmpty(pair[1]))
                        {
                            _projectAreaName = pair[1].Trim();
                        }
                    }
                }
            }

            if (_repositoryURI.Equals(string.Empty) || _repositoryURI.Trim().Length == 0)
            {
                SetPageStatus(ProcessUIResources.TEAM_INVITE_NO_URI_ERROR, AcceptTeamInvitePageErrorID.INVALID_URI);
                return;
            }
            if (_userId.Equals(string.Empty) || _userId.Trim().Length == 0)
            {
                SetPageStatus(ProcessUIResources.TEAM_INVITE_NO_USER_ID_ERROR, AcceptTeamInvitePageErrorID.INVALID_USER);
                return;
            }
            if (_userName.Equals(string.Empty) || _userName.Trim().Length == 0)
            {
                SetPageStatus(ProcessUIResources.TEAM_INVITE_NO_USER_NAME_ERROR, AcceptTeamInvitePageErrorID.INVALID_USER);
                return;
            }
            if (_projectAreaName.Equals(string.Empty) || _projectAreaName.Trim().Length == 0)
            {
                SetPageStatus(ProcessUIResources.TEAM_INVITE_NO_PROJECT_AREA_NAME_ERROR, AcceptTeamInvitePageErrorID.INVALID_PROJECTAREA);
                return;
            }

            string hostName;
            int port;
            // Final syntax check of the URI; when it passes, no status beyond the earlier reset is
            // raised, so a cleared status means the input is valid.
            RepositoryParseResult parseResult = RepositoryUtils.ParseRepositoryURI(_repositoryURI, out hostName, out port);
            if (parseResult != RepositoryParseResult.NO_ERROR)
            {
                SetPageStatus(ProcessUIResources.TEAM_INVITE_NO_URI_ERROR, AcceptTeamInvitePageErrorID.INVALID_URI);
            }
        }

        /// <summary>
        /// Validation reruns on every keystroke.
        /// </summary>
        private void _TextBox_TeamInvite_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateUserInputs();
        }

        /// <summary>
        /// Does nothing when nobody subscribes.
        /// </summary>
        private void SetPageStatus(string error, AcceptTeamInvitePageErrorID errorID)
        {
            if (AcceptTeamInviteStatusChangeEvent != null)
            {
                AcceptTeamInviteStatusChangeEvent(this, new AcceptTeamInvitePageEventArgs(error, errorID));
            }
        }

        private void ResetPageErrorStatus()
        {
            if (AcceptTeamInviteStatusChangeEvent != null)
            {
                AcceptTeamInviteStatusChangeEvent(this, new AcceptTeamInvitePageEventArgs());
            }
        }

        /// <summary>
        /// Set only in the success branch of WorkerComplete.
        /// </summary>
        public ITeamRepository Repository { get; private set; }

        public string UserName
        {
            get { return _userName; }
        }

        public string UserId
        {
            get { return _userId; }
        }

        public string ProjectAreaName
        {
            get { return _projectAreaName; }
        }

        public string HostName
        {
            get { return _hostName; }
        }

        public RepositoryConnectionPagePreferencesManager Prefmanager
        {
            get { return prefsManager; }
        }
    }
}
