using System;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.authentication.resources;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// Logs a repository connection in with the login handler its authentication type needs
    /// (user id and password, certificate, smart card, Kerberos or Windows sign-in), the handler's
    /// dialogs parented to the given window or shown on the given dispatcher. The login runs
    /// through an OperationRunner with the given progress viewer, blocking the caller unless the
    /// options say otherwise.
    /// </summary>
    public static class CommonLoginUtils
    {
        public static bool IsRepoLoggedIn(ITeamRepository repository)
        {
            return repository != null && repository.State == TeamRepositoryState.LOGGED_IN;
        }

        public static void Login(DependencyObject parent, ITeamRepository repository)
        {
            Login(parent, repository, LoginOptions.DEFAULT_LOGIN_OPTIONS);
        }

        /// <summary>
        /// A background login (not Foreground, as the automatic login at start) asks the user
        /// nothing: it has no login handler.
        /// </summary>
        public static void Login(DependencyObject parent, ITeamRepository repository, LoginOptions options)
        {
            if (repository == null)
                return;
            Run(parent, repository, options.Foreground ? CreateLoginHandler(repository, parent, null) : null, options.Blocking, null);
        }

        public static void Login(DependencyObject parent, ITeamRepository repository, IProgressViewer viewer)
        {
            Login(parent, repository, true, viewer);
        }

        public static void Login(DependencyObject parent, ITeamRepository repository, bool blocking, IProgressViewer viewer)
        {
            if (repository == null)
                return;
            Run(parent, repository, CreateLoginHandler(repository, parent, null), blocking, viewer);
        }

        /// <summary>
        /// Logs in from the dispatcher's thread, the handler's dialogs shown there.
        /// </summary>
        public static void Login(Dispatcher dispatcher, ITeamRepository repository, IProgressViewer viewer)
        {
            if (repository == null)
                return;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.Invoke(new Action(() => Login(dispatcher, repository, viewer)));
                return;
            }
            Run(null, repository, CreateLoginHandler(repository, null, dispatcher), true, viewer);
        }

        /// <summary>
        /// The handler that asks the user for what the connection's authentication type needs.
        /// </summary>
        internal static ILoginHandler CreateLoginHandler(ITeamRepository repository, DependencyObject parent, Dispatcher dispatcher)
        {
            switch (repository.ConnectionInfo.AuthType)
            {
                case ConnectionInformation.AuthenticationType.CERTIFICATE:
                    return parent != null ? new CertificateAuthenticationDialog(parent) : new CertificateAuthenticationDialog(dispatcher ?? Dispatcher.CurrentDispatcher);
                case ConnectionInformation.AuthenticationType.SMART_CARD:
                    return parent != null ? new SmartCardAuthenticationDialog(parent) : new SmartCardAuthenticationDialog(dispatcher ?? Dispatcher.CurrentDispatcher);
                case ConnectionInformation.AuthenticationType.KERBEROS:
                case ConnectionInformation.AuthenticationType.WINDOWSINTEGRATED:
                    return parent != null ? new KerberosLoginHandler(parent) : new KerberosLoginHandler(dispatcher ?? Dispatcher.CurrentDispatcher);
                default:
                    return parent != null ? new AuthenticationDialog(parent) : new AuthenticationDialog(dispatcher ?? Dispatcher.CurrentDispatcher);
            }
        }

        /// <summary>
        /// A blocking login without viewer shows the login progress dialog, which keeps the UI
        /// thread pumping while the handler's dialogs are shown on it.
        /// </summary>
        private static void Run(DependencyObject parent, ITeamRepository repository, ILoginHandler handler, bool blocking, IProgressViewer viewer)
        {
            if (viewer == null && blocking)
                viewer = new ProgressMonitorDialog(parent, AuthenticationUIResources.Login);
            OperationRunner<ITeamRepository, object> runner = new OperationRunner<ITeamRepository, object>(viewer) { IsBlocking = blocking };
            runner.Run((repo, monitor) =>
                {
                    repo.Login(handler, monitor);
                    return null;
                },
                repository,
                (repo, result, canceled, error) =>
                {
                    if (error != null)
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Login to " + repo.ConnectionInfo.RepositoryURI + " failed: " + error);
                });
        }
    }
}
