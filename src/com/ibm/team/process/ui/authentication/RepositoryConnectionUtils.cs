using System;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// Makes sure a repository the caller needs is known and logged in: an unknown URI opens the
    /// new-connection dialog with that URI filled in, a known one not logged in is logged in.
    /// Callers then test CommonLoginUtils.IsRepoLoggedIn on the result (the user may cancel).
    /// </summary>
    public static class RepositoryConnectionUtils
    {
        /// <summary>
        /// Asks the user for a new connection and logs it in; null when cancelled.
        /// </summary>
        public static ITeamRepository CreateNewRepositoryConnection(DependencyObject parent)
        {
            return RepositoryConnectionDialog.CreateNewRepositoryConnection(parent, null, null, true);
        }

        public static ITeamRepository ValidateRepositoryConnection(DependencyObject parent, string repositoryURI, IProgressViewer viewer = null)
        {
            ITeamRepository repository = string.IsNullOrEmpty(repositoryURI) ? null : TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURI);
            if (repository == null)
                return RepositoryConnectionDialog.CreateNewRepositoryConnection(parent, null, repositoryURI, true);
            if (!CommonLoginUtils.IsRepoLoggedIn(repository))
            {
                if (viewer == null)
                    CommonLoginUtils.Login(parent, repository);
                else
                    CommonLoginUtils.Login(parent, repository, viewer);
            }
            return repository;
        }

        /// <summary>
        /// The same, with the dialogs on the given dispatcher's thread.
        /// </summary>
        public static ITeamRepository ValidateRepositoryConnection(Dispatcher dispatcher, string repositoryURI)
        {
            if (dispatcher != null && !dispatcher.CheckAccess())
                return dispatcher.Invoke(new Func<ITeamRepository>(() => ValidateRepositoryConnection(dispatcher, repositoryURI)));
            return ValidateRepositoryConnection((DependencyObject) null, repositoryURI);
        }

        public static bool LoginSuccessfully(Dispatcher dispatcher, string repositoryURI)
        {
            return CommonLoginUtils.IsRepoLoggedIn(ValidateRepositoryConnection(dispatcher, repositoryURI));
        }

        /// <summary>
        /// Logs in, in the background, every known connection marked for automatic login.
        /// </summary>
        public static void AutologinAll()
        {
            foreach (ITeamRepository repository in TeamRepositoryClient.DefaultInstance.GetTeamRepositories())
            {
                if (repository.ConnectionInfo.AutoLogin && !CommonLoginUtils.IsRepoLoggedIn(repository))
                    CommonLoginUtils.Login((DependencyObject) null, repository, LoginOptions.AUTO_LOGIN_OPTIONS);
            }
        }
    }
}
