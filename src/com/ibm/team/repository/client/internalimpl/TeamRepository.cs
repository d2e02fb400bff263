using System;
using System.Diagnostics;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.resources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.client.internalimpl
{
    /// <summary>
    /// One repository connection: its settings, the server's id for it, and its login lifecycle
    /// (INITIAL, LOGGING_IN, LOGIN_PHASE_1, LOGGED_IN, LOGGING_OUT, LOGGED_OUT), with the reason of
    /// the last failure in ErrorState. Logging in and out goes through RepositoryClientProxy and
    /// raises the events of TeamRepositoryEventMediator.
    /// </summary>
    public class TeamRepository : ITeamRepository
    {
        /// <summary>
        /// The id of a repository whose server has not been reached yet.
        /// </summary>
        public const string UNKNOWN_UUID = "UNKNOWN_UUID";

        /// <summary>
        /// The id kept for a repository whose server was renamed.
        /// </summary>
        public const string RENAMED_UUID = "RENAMED_UUID";

        private readonly object loginLock = new object();
        private string repositoryId;
        private IProxyAuthenticationHandler proxyAuthenticationHandler;
        private volatile bool loginCanceled;

        public TeamRepository(string repositoryURI)
            : this(UNKNOWN_UUID, NewConnectionInfo(repositoryURI))
        {
        }

        public TeamRepository(TeamRepositoryConnectionInfo connectionInfo)
            : this(UNKNOWN_UUID, connectionInfo)
        {
        }

        public TeamRepository(string uuid, TeamRepositoryConnectionInfo connectionInfo)
        {
            repositoryId = uuid;
            ConnectionInfo = connectionInfo;
            ServerInfo = new ServerInformation();
            State = TeamRepositoryState.STATE_INITIAL;
            ErrorState = TeamRepositoryErrorState.ERROR_STATE_NONE;
            ErrorMessage = string.Empty;
        }

        private static TeamRepositoryConnectionInfo NewConnectionInfo(string repositoryURI)
        {
            TeamRepositoryConnectionInfo info = new TeamRepositoryConnectionInfo();
            info.RepositoryURI = repositoryURI;
            info.ConnectionTimeout = ConnectionInformation.DEFAULT_TIMEOUT;
            return info;
        }

        private static TeamRepositoryEventMediator Mediator
        {
            get { return TeamRepositoryEventMediator.DefaultInstance; }
        }

        /// <summary>
        /// Setting another real id than the one known before marks the repository renamed
        /// (INVALID_RENAMED); any change is announced through RepositoryIdChanged.
        /// </summary>
        public string RepositoryId
        {
            get { return repositoryId; }
            set
            {
                string old = repositoryId;
                if (String.Equals(old, value))
                {
                    return;
                }
                if (IsRealId(old) && IsRealId(value))
                {
                    ErrorState = TeamRepositoryErrorState.INVALID_RENAMED;
                }
                repositoryId = value;
                Mediator.OnRepositoryIdChanged(this);
            }
        }

        private static bool IsRealId(string id)
        {
            return !String.IsNullOrEmpty(id) && id != UNKNOWN_UUID && id != RENAMED_UUID;
        }

        public TeamRepositoryState State { get; set; }

        public TeamRepositoryErrorState ErrorState { get; set; }

        public string ErrorMessage { get; set; }

        public ConnectionInformation ConnectionInfo { get; set; }

        public bool VirtualEndpoint { get; set; }

        public ServerInformation ServerInfo { get; set; }

        public void Login(ILoginHandler loginHandler)
        {
            Login(loginHandler, null);
        }

        /// <summary>
        /// Logs in. With a login handler, the user is asked for credentials when none are kept
        /// and again after a rejected login, and asked whether to retry after other failures;
        /// a refusal cancels (LOGGED_OUT, RepositoryLoginCanceled). Without a handler a failure
        /// is thrown after RepositoryLoginError, with State LOGGED_OUT and ErrorState telling why;
        /// a renamed server also raises ServerRenamed.
        /// Success passes LOGIN_PHASE_1 (its listeners may still fail the login) to LOGGED_IN.
        /// </summary>
        public void Login(ILoginHandler loginHandler, IProgressMonitor monitor)
        {
            lock (loginLock)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                    String.Format(RepositoryClientResources.REPOSITORY_LOGIN_MESSAGE, ConnectionInfo.DisplayName, ConnectionInfo.LoginDisplayName), 100);
                try
                {
                    loginCanceled = false;
                    ErrorState = TeamRepositoryErrorState.ERROR_STATE_NONE;
                    ErrorMessage = string.Empty;
                    State = TeamRepositoryState.STATE_LOGGING_IN;
                    Mediator.OnRepositoryLoggingIn(this);

                    if (loginHandler != null && NeedsCredentials() && !loginHandler.ChallengeUser(this))
                    {
                        Canceled();
                        return;
                    }

                    while (true)
                    {
                        if (loginCanceled)
                        {
                            Canceled();
                            return;
                        }
                        Exception invalid;
                        if (loginHandler != null && !loginHandler.ValidateUserAuthenticationInfo(this, out invalid))
                        {
                            ErrorState = TeamRepositoryErrorState.ERROR_STATE_AUTH;
                            ErrorMessage = invalid != null ? invalid.Message : RepositoryClientResources.INVALID_CREDENTIALS;
                            Failed(loginHandler, invalid);
                            return;
                        }
                        try
                        {
                            RepositoryClientProxy.DefaultInstance.Login(this, new SubProgressMonitor(monitor, 50));
                            break;
                        }
                        catch (ProxyAuthenticationRequiredException e)
                        {
                            State = TeamRepositoryState.STATE_LOGGED_OUT;
                            if (proxyAuthenticationHandler == null)
                            {
                                Failed(loginHandler, e);
                                return;
                            }
                            if (!proxyAuthenticationHandler.ChallengeNetworkUser(this))
                            {
                                Canceled();
                                return;
                            }
                        }
                        catch (Exception e)
                        {
                            State = TeamRepositoryState.STATE_LOGGED_OUT;
                            if (e is ServerRenamedException)
                            {
                                Mediator.RaiseServerRenamedError(this);
                            }
                            if (String.IsNullOrEmpty(ErrorMessage))
                            {
                                ErrorMessage = e.Message;
                            }
                            if (loginHandler == null)
                            {
                                Failed(null, e);
                                return;
                            }
                            bool rejected = ErrorState == TeamRepositoryErrorState.ERROR_STATE_AUTH
                                || ErrorState == TeamRepositoryErrorState.ERROR_STATE_AUTH_REQUIRED;
                            if (rejected ? !loginHandler.ChallengeUser(this) : !loginHandler.CheckForLoginRetries(this))
                            {
                                Failed(loginHandler, e);
                                return;
                            }
                        }
                    }

                    State = TeamRepositoryState.STATE_LOGIN_PHASE_1;
                    Mediator.OnRepositoryLoginPhase1(this, new SubProgressMonitor(monitor, 40));
                    if (loginCanceled || ErrorState != TeamRepositoryErrorState.ERROR_STATE_NONE)
                    {
                        RepositoryClientProxy.DefaultInstance.Logout(this);
                        Canceled();
                        return;
                    }
                    State = TeamRepositoryState.STATE_LOGGED_IN;
                    Mediator.OnRepositoryLogin(this);
                }
                finally
                {
                    monitor.Done();
                }
            }
        }

        /// <summary>
        /// Password logins need a password; the other kinds bring their own credentials.
        /// </summary>
        private bool NeedsCredentials()
        {
            return ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.USERNAME_PASSWORD
                && (String.IsNullOrEmpty(ConnectionInfo.LoginDisplayName) || String.IsNullOrEmpty(ConnectionInfo.Password));
        }

        private void Canceled()
        {
            State = TeamRepositoryState.STATE_LOGGED_OUT;
            Mediator.OnRepositoryLoginCanceled(this);
        }

        /// <summary>
        /// Ends a failed login: the handler shows the error, or else it is thrown.
        /// </summary>
        private void Failed(ILoginHandler loginHandler, Exception e)
        {
            State = TeamRepositoryState.STATE_LOGGED_OUT;
            RTCTrace.Msg(TraceLevel.Warning, "TeamRepository::Login failed for " + ConnectionInfo.RepositoryURI + ": " + e);
            if (loginHandler != null)
            {
                loginHandler.OnLoginError(this);
            }
            Mediator.OnRepositoryLoginError(this);
            if (loginHandler == null && e != null)
            {
                throw e is TeamRepositoryException ? e : new TeamRepositoryException(ErrorMessage, e);
            }
        }

        public void SetProxyAuthenticationHandler(IProxyAuthenticationHandler proxyAuthHandler)
        {
            proxyAuthenticationHandler = proxyAuthHandler;
        }

        /// <summary>
        /// Asks a running login to stop at its next step.
        /// </summary>
        public void CancelLogin()
        {
            loginCanceled = true;
        }

        /// <summary>
        /// A logged-in repository whose session was lost can log in again without asking the
        /// user when its credentials are kept (or are the user's own, as with Windows logins).
        /// </summary>
        public bool CanReauthenticate()
        {
            if (State != TeamRepositoryState.STATE_LOGGED_IN)
            {
                return false;
            }
            switch (ConnectionInfo.AuthType)
            {
                case ConnectionInformation.AuthenticationType.USERNAME_PASSWORD:
                    return !String.IsNullOrEmpty(ConnectionInfo.LoginDisplayName) && !String.IsNullOrEmpty(ConnectionInfo.Password);
                case ConnectionInformation.AuthenticationType.SSL_CERTIFICATE:
                    return !String.IsNullOrEmpty(ConnectionInfo.CertificateLocation);
                case ConnectionInformation.AuthenticationType.SMARTCARD:
                    return ConnectionInfo.ConnectionSmartCardInfo != null;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Opens a new server session with the kept credentials, without login events; a failure
        /// is reported through RepositoryLoginError.
        /// </summary>
        public void ReAuthenticate()
        {
            lock (loginLock)
            {
                try
                {
                    RepositoryClientProxy.DefaultInstance.Login(this, null);
                    State = TeamRepositoryState.STATE_LOGGED_IN;
                }
                catch (Exception e)
                {
                    State = TeamRepositoryState.STATE_LOGGED_OUT;
                    RTCTrace.Msg(TraceLevel.Warning, "TeamRepository::ReAuthenticate failed for " + ConnectionInfo.RepositoryURI + ": " + e);
                    Mediator.OnRepositoryLoginError(this);
                }
            }
        }

        /// <summary>
        /// Drops the server session of a repository that is (being) logged in; ErrorState is
        /// kept, so a logout forced by an error still tells why.
        /// </summary>
        public void Logout()
        {
            if (State == TeamRepositoryState.STATE_INITIAL || State == TeamRepositoryState.STATE_LOGGED_OUT
                || State == TeamRepositoryState.STATE_LOGGING_OUT)
            {
                return;
            }
            Mediator.OnRepositoryAboutToLogout(this);
            State = TeamRepositoryState.STATE_LOGGING_OUT;
            try
            {
                RepositoryClientProxy.DefaultInstance.Logout(this);
            }
            finally
            {
                State = TeamRepositoryState.STATE_LOGGED_OUT;
                Mediator.OnRepositoryLogout(this);
            }
        }

        /// <summary>
        /// Forgets the server id, when another connection has taken it over.
        /// </summary>
        public void InvalidateRepository()
        {
            repositoryId = UNKNOWN_UUID;
        }

        public bool IsARenamedRepository()
        {
            return repositoryId == RENAMED_UUID || ErrorState == TeamRepositoryErrorState.INVALID_RENAMED;
        }

        public override string ToString()
        {
            return ConnectionInfo != null ? ConnectionInfo.DisplayName : base.ToString();
        }
    }
}
