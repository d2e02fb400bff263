#if !_CONFIG_UNIX_ONLY

using System;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.core.encryption;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.ui.authentication.resources;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// Manages the login dialog.
    /// </summary>
    public class AuthenticationDialog : ILoginHandler
    {
        /// <summary>
        /// Handles windows associations.
        /// </summary>
        protected readonly DependencyObject parent;
        private readonly Dispatcher dispatcher;

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="parent">The windows parent object</param>
        public AuthenticationDialog(DependencyObject parent)
        {
            if (parent != null)
            {
                this.parent = parent;
                this.dispatcher = parent.Dispatcher;
            }
        }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="dispatcher">The object wanting a UI window. This cannot be null. it is a test outvalue</param>
        public AuthenticationDialog(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        /// <summary>
        /// Presents a login dialog.
        /// </summary>
        /// <param name="repository">The repository for which to authenticate</param>
        /// <returns>True if authenticated, false if got a cancel</returns>
        private bool _ChallengeUser(ITeamRepository repository)
        {
            string loginMessage = String.Empty;
            string serverName = repository.ConnectionInfo.DisplayName;
            if (repository.ErrorState == TeamRepositoryErrorState.AUTH_FAILURE)
            {
                loginMessage = string.Format(AuthenticationUIResources.INVALID_LOGIN_PASSWORD, serverName);
            }
            else if (repository.ErrorState == TeamRepositoryErrorState.ERROR_STATE_IO)
            {
                loginMessage = string.Format(AuthenticationUIResources.FAILED_TO_CONTACT_SERVER, serverName);
            }

            return AcceptUserCredentials(repository, loginMessage);
        }

        /// <summary>
        /// Prompt user for username/password
        /// </summary>
        /// <param name="repository">The repository to supply credentials for</param>
        /// <param name="message">An optional message to display</param>
        /// <returns>True if the user accepted the dialog, false otherwise</returns>
        protected virtual bool AcceptUserCredentials(ITeamRepository repository, String message)
        {
            AcceptUserCredentialsDialog userDialog = new AcceptUserCredentialsDialog(parent);
            return userDialog.ChallengeUser(repository, message);
        }


        /// <summary>
        /// Checks if teh requester wants to try logging in again
        /// </summary>
        /// <param name="repository">The repository trying to log in</param>
        /// <returns>True if the user wants to try again, false if the user wants to give up</returns>
        private bool _CheckForLoginRetries(ITeamRepository repository)
        {
            string serverName = repository.ConnectionInfo.DisplayName;
            MessageBoxResult result = MessageDialog.YesNo(
              parent,
              AuthenticationUIResources.LOGIN_ERROR_TITLE,
              String.Format(AuthenticationUIResources.FAILED_TO_LOGIN_RETRY, serverName),
              MessageBoxResult.Yes);

            if (result == MessageBoxResult.No)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows the login error message
        /// </summary>
        /// <param name="repository">The repository trying to log in</param>
        private void _OnLoginError(ITeamRepository repository)
        {

            string serverName = repository.ConnectionInfo.DisplayName;

            // provide additional details for authentication login error messages
            string explanation = String.Format(AuthenticationUIResources.FAILED_TO_CONTACT_SERVER, serverName);
            string messageId = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_MessageId;
            string userAction = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_UserAction;
            string userExplanation = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_UserExplanation;
            ProductHelpUtil.HelpPage helpPage = ProductHelpUtil.HelpPage.CLIENT_SERVER_CONNECTION_ERROR;

            if (repository.ErrorState == TeamRepositoryErrorState.AUTH_FAILURE)
            {
                explanation = String.Format(AuthenticationUIResources.INVALID_LOGIN_PASSWORD, serverName);
            }

            MessageDetails details = new MessageDetails(explanation, messageId, userAction, userExplanation, helpPage);

            MessageDialog.Error(
                    parent,
                    AuthenticationUIResources.LOGIN_ERROR_TITLE,
                      details);
        }

        /*
         * implementation of ILoginHandler methods
         */
        /// <summary>
        /// Presents the login dialog, on the dispatcher thread when a dispatcher is available.
        /// </summary>
        /// <param name="repository">The repository for which to authenticate</param>
        /// <returns>True if authenticated, false if got a cancel</returns>
        public  bool ChallengeUser(ITeamRepository repository)
        {
            bool retVal = false;
            if (dispatcher != null)
            {
                dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(
                                   () =>
                                   {
                                       retVal = _ChallengeUser(repository);
                                   }));
                return retVal;
            }
            else
            {
                return _ChallengeUser(repository);
            }
        }

        /// <summary>
        /// Method to check how many times, the login should be retried
        /// </summary>
        /// <param name="repository">Repository</param>
        /// <returns>True if login should be retried, false otherwise</returns>
        public  bool CheckForLoginRetries(ITeamRepository repository)
        {
            bool retVal = false;
            if (dispatcher != null)
            {
                dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(
                                   () =>
                                   {
                                       retVal = _CheckForLoginRetries(repository);
                                   }));
                return retVal;
            }
            else
            {
                return _CheckForLoginRetries(repository);
            }
        }


        /// <summary>
        /// Shows the login error message
        /// </summary>
        /// <param name="repository">Repository</param>
        public  void OnLoginError(ITeamRepository repository)
        {
            if (dispatcher != null)
            {
                dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(
                                   () =>
                                   {
                                       _OnLoginError(repository);
                                   }));
                return;
            }
            else
            {
                _OnLoginError(repository);
            }
        }

        /// <summary>
        /// No validation is performed here; the user input is always accepted.
        /// </summary>
        public bool ValidateUserAuthenticationInfo(ITeamRepository repository, out Exception exp)
        {
            exp = null;
            return true;
        }

    }

}

#endif
