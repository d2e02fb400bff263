/*
 * Handles the login callbacks for repositories that authenticate with a smart card. ChallengeUser
 * and CheckForLoginRetries run their private counterparts on the UI thread through a blocking
 * Dispatcher.Invoke and return the captured result, or call them directly when no dispatcher is
 * known. A challenge builds an error message from the repository's error state and delegates the
 * prompt to AcceptUserCredentialsDialog. OnLoginError shows an error dialog with help details
 * directly on the calling thread. ValidateUserAuthenticationInfo checks that the certificate named
 * by the connection's smart-card alias and public key exists in the personal store.
 */
namespace com.ibm.team.process.ui.authentication
{
	using System;
	
	using System.Text;
	
	using System.Windows;
	using System.Windows.Threading;
	using System.Threading;
	using System.Security.Authentication;
	using System.Security.Cryptography.X509Certificates;
	
	using com.ibm.team.repository.common;
	using com.ibm.team.repository.common.data;
	using com.ibm.team.repository.client;
	
	using com.ibm.team.foundation.core;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.foundation.core.encryption;

	/// <summary>
	/// Prompts the user for credentials when authenticating a user against the teamRepository with a SmartCard.
	/// </summary>
	public sealed class SmartCardAuthenticationDialog : ILoginHandler
     {
        /// <summary>
        /// Either field can be null: a null parent leaves both unset, and the Dispatcher
        /// constructor leaves _parent unset, so dialogs are then shown without an owner.
        /// </summary>
        private readonly DependencyObject _parent;
        private readonly Dispatcher _dispatcher;

        public SmartCardAuthenticationDialog(DependencyObject parent)
        {
            // With a null parent the dispatcher also stays null, so the public methods run their
            // dialogs on whatever thread calls them.
            if (parent != null)
            {
                this._parent = parent;
                this._dispatcher = parent.Dispatcher;
            }
        }

        public SmartCardAuthenticationDialog(Dispatcher dispatcher)
        {
            this._dispatcher = dispatcher;
        }

        private bool _ChallengeUser(ITeamRepository repository)
        {
			// Stays empty for error states other than AUTH_FAILURE and ERROR_STATE_IO, so the
			// prompt then appears without an error message.
			string errorMessage = string.Empty;
			String _displayName = repository.ConnectionInfo.DisplayName;
			
			if (repository.ErrorState == TeamRepositoryErrorState.AUTH_FAILURE)
			{
                errorMessage = string.Format(resources.AuthenticationUIResources.INVALID_CREDENTIALS, _displayName);
				// the error message from the server does not have the per repository information so display it separately
				if (!string.IsNullOrEmpty(repository.ErrorMessage))
				{
					// The result is two lines: the repository-specific invalid-credentials text,
					// then the server's own message.
					StringBuilder _sb = new StringBuilder();
					_sb.AppendLine(errorMessage);
					_sb.Append(repository.ErrorMessage);
					errorMessage = _sb.ToString();
				}
            }
            else if (repository.ErrorState == TeamRepositoryErrorState.ERROR_STATE_IO)
            {
                // Failed to contact server
                errorMessage = string.Format(resources.AuthenticationUIResources.FAILED_TO_CONTACT_SERVER, _displayName);
            }

            AcceptUserCredentialsDialog challengeDialog = new AcceptUserCredentialsDialog(_parent);
            return challengeDialog.ChallengeUser(repository, errorMessage);
        }

        public bool ChallengeUser(ITeamRepository repository)
        {
            bool retVal = false;

            if (this._dispatcher != null)
            {
                // Invoke blocks until the delegate has run on the dispatcher thread, so retVal
                // already holds the dialog's answer when it is returned.
                _dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate()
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

        public bool CheckForLoginRetries(ITeamRepository repository)
        {
            bool retVal = false;

            if (this._dispatcher != null)
            {
                this._dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate()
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

        private bool _CheckForLoginRetries(ITeamRepository repository)
        {
			string _displayName = repository.ConnectionInfo.DisplayName;
			MessageBoxResult result = MessageDialog.YesNo(_parent, resources.AuthenticationUIResources.LOGIN_ERROR_TITLE,
						string.Format(resources.AuthenticationUIResources.FAILED_TO_LOGIN_RETRY,
						_displayName), MessageBoxResult.Yes);

			// Only an explicit No stops retrying; Yes, the default button, or any other result
			// returns true.
			if (result == MessageBoxResult.No)
			{
				return false;
			}

			return true;
        }

        public void OnLoginError(ITeamRepository repository)
        {
            string _displayName = repository.ConnectionInfo.DisplayName;
			
            string errorMessage = string.Format(resources.AuthenticationUIResources.FAILED_TO_CONTACT_SERVER, _displayName);
			string messageId = resources.AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_MessageId;
			string userAction = resources.AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_UserAction;
			string explanation = resources.AuthenticationUIResources.FAILED_TO_CONTACT_SERVER_INVALID_CREDS_UserExplanation;

			com.ibm.team.foundation.ui.util.ProductHelpUtil.HelpPage helpPage = com.ibm.team.foundation.ui.util.ProductHelpUtil.HelpPage.CLIENT_SERVER_CONNECTION_ERROR;

            // On an auth failure only the message text changes; the message id, user action,
            // explanation and help page stay those for a failed server connection.
            if (repository.ErrorState == TeamRepositoryErrorState.AUTH_FAILURE)
            {                
                errorMessage = string.Format(resources.AuthenticationUIResources.INVALID_CREDENTIALS, _displayName);
				// the error message from the server does not have the per repository information so display it separately
				if (!string.IsNullOrEmpty(repository.ErrorMessage))
				{
					StringBuilder _sb = new StringBuilder();
					_sb.AppendLine(errorMessage);
					_sb.Append(repository.ErrorMessage);
					errorMessage = _sb.ToString();
				}
            }
			
			MessageDetails detailsError = new com.ibm.team.foundation.ui.MessageDetails(errorMessage, messageId, userAction, explanation, helpPage);

            MessageDialog.Error(_parent, resources.AuthenticationUIResources.LOGIN_ERROR_TITLE, detailsError);             
        }
		
		/// <summary>
		/// Validate SmartCard information provided as part of the TeamRepository connection info.
		/// </summary>
		/// <param name="repository">Team Repository to validate SmartCard info</param>
		/// <returns> true if the certificate was found, false otherwise</returns>
		public bool ValidateUserAuthenticationInfo(ITeamRepository repository, out Exception exp)
		{
			CertificateWrapper cw = null;
			bool encounteredException = false;
			exp = null;
			
			try
			{
				SmartCardInfo scInfo = repository.ConnectionInfo.ConnectionSmartCardInfo;
				cw = CertificateUtil.GetCertificateFromPersonalStore(scInfo.Alias, scInfo.PublicKey);
			}
			catch (Exception)
			{
				// Any failure while reading the smart-card info or searching the store counts as
				// not found, and the caught exception itself is discarded rather than passed back
				// through exp.
				encounteredException = true;
			}
			

			// check for source of cert, null if not located
			if (cw != null && (!encounteredException))
			{
			  	return true;
		}
		
			// exp is set only when smart card info was provided but no certificate was found for
			// it; without that info, false is returned with exp null.
			if (repository.ConnectionInfo.IsSmartCardInfoProvided())
		{
				exp = new InvalidCredentialException(String.Format(resources.AuthenticationUIResources.ErrorReadingCertificateForAlias, repository.ConnectionInfo.ConnectionSmartCardInfo.Alias));
			}

			return false;
		}
     }
}
