#if !_CONFIG_UNIX_ONLY

using System;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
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
    /// Manages the login dialog which is dedicated to smart card and other certificate specific authentication
    /// </summary>
    public sealed class CertificateAuthenticationDialog : ILoginHandler
    {
        private readonly DependencyObject _parent;
        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="parent">The windows parent object</param>
        public CertificateAuthenticationDialog(DependencyObject parent)
        {
            if (parent != null)
            {
                _parent = parent;
                _dispatcher = parent.Dispatcher;
            }
        }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="dispatcher">The object wanting a UI window. This cannot be null. it is a test outvalue</param>
        public CertificateAuthenticationDialog(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Presents a login dialog for the supplied repository.
        /// </summary>
        /// <param name="repository">The repository for which to authenticate</param>
        /// <returns>True if authenticated, false if got a cancel</returns>
        private bool _ChallengeUser(ITeamRepository repository)
        {
            string loginMessage = String.Empty;
            string serverName = repository.ConnectionInfo.DisplayName;
            if (repository.ErrorState == TeamRepositoryErrorState.AUTH_FAILURE)
            {
                loginMessage = String.Format(AuthenticationUIResources.INVALID_CREDENTIALS, serverName);
                if (!String.IsNullOrEmpty(repository.ErrorMessage))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(loginMessage);
                    sb.Append(repository.ErrorMessage);
                    loginMessage = sb.ToString();
                }

            }
            else if (repository.ErrorState == TeamRepositoryErrorState.ERROR_STATE_IO)
            {
                loginMessage = String.Format(AuthenticationUIResources.FAILED_TO_CONTACT_SERVER, serverName);
            }

            AcceptUserCredentialsDialog userDialog = new AcceptUserCredentialsDialog(_parent);
            return userDialog.ChallengeUser(repository, loginMessage);
        }

        /// <summary>
        /// The challenge user 
        /// </summary>
        /// <param name="repository"></param>
        /// <returns></returns>
        public bool ChallengeUser(ITeamRepository repository)
        {
            bool retVal = false;
            if (_dispatcher != null)
            {
                _dispatcher.Invoke(DispatcherPriority.Normal,
                    new System.Threading.ThreadStart(
                        () => { retVal = _ChallengeUser(repository); }));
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
        public bool CheckForLoginRetries(ITeamRepository repository)
        {
            bool retVal = false;
            if (_dispatcher != null)
            {
                _dispatcher.Invoke(DispatcherPriority.Normal,
                    new System.Threading.ThreadStart(
                        () => { retVal = _CheckForLoginRetries(repository); }));
                return retVal;
            }
            else
            {
                return _CheckForLoginRetries(repository);
            }
        }


        /// <summary>
        /// Backing method for CheckForLoginRetries
        /// </summary>
        /// <param name="repository"></param>
        /// <returns></returns>
        private bool _CheckForLoginRetries(ITeamRepository repository)
        {
            string serverName = repository.ConnectionInfo.DisplayName;
            MessageBoxResult result = MessageDialog.YesNo(
              _parent,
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
        /// On login error display the dialog and present a message with possible causes
        /// </summary>
        /// <param name="repository"></param>
        public void OnLoginError(ITeamRepository repository)
        {
            string serverName = repository.ConnectionInfo.DisplayName;

            // provide additional details in the mesage for the login dialog
            string explanation = String.Format(AuthenticationUIResources.FAILED_TO_CONTACT_SERVER, serverName);
            string messageId = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_MessageId;
            string userAction = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_UserAction;
            string userExplanation = AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_INVALID_CREDS_UserExplanation;
            ProductHelpUtil.HelpPage helpPage = ProductHelpUtil.HelpPage.CLIENT_SERVER_CONNECTION_ERROR;
            if (repository.ErrorState == TeamRepositoryErrorState.AUTH_FAILURE)
            {
                explanation = String.Format(AuthenticationUIResources.INVALID_CREDENTIALS, serverName);
                if (!String.IsNullOrEmpty(repository.ErrorMessage))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(explanation);
                    sb.Append(repository.ErrorMessage);
                    explanation = sb.ToString();
                }
            }

            MessageDetails details = new MessageDetails(explanation,
                messageId,
                userAction,
                userExplanation,
                helpPage);

            MessageDialog.Error(
                _parent,
                AuthenticationUIResources.LOGIN_ERROR_TITLE,
                details);

        }

        /// <summary>
        /// This method is used while the ValidationThread executes, it is called whenever we must 
        /// be sure that all user inputs is provided and are valid, before attempting to authenticate
        /// </summary>
        public bool ValidateUserAuthenticationInfo(ITeamRepository repository, out Exception exp)
        {
            X509Certificate2 cert = null;
            bool readCertificatePasswordFailed = false;
            exp = null;
            try
            {
                cert = CertificateUtil.GetCertificate(repository.ConnectionInfo.CertificateLocation, repository.ConnectionInfo.CertificatePassword);
            }
            catch (Exception)
            {
                readCertificatePasswordFailed = true;
            }

            if (cert != null && !readCertificatePasswordFailed)
            {
                return true;
            }
            exp = new InvalidCredentialException(
                String.Format(AuthenticationUIResources.ErrorReadingCertificateFromLoc,
                    repository.ConnectionInfo.CertificateLocation));
            return false;
        }
    }
}
#endif
