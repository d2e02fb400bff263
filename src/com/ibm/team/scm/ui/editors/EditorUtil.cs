/*
 * Gives editors two repository checks. One reports a missing or logged-out repository in an error
 * dialog; the other offers a login and tells whether the repository is logged in afterwards.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.resources;
using System;
using System.Diagnostics;
using System.Windows;

namespace com.ibm.team.scm.ui.editors
{
    /// <summary>
    /// Static helpers only; each call writes an entry trace.
    /// </summary>
    public class EditorUtil
    {
        /// <summary>
        /// Shows an error message when the repository is missing or not logged in.
        /// </summary>
        /// <returns>true if the message was shown.</returns>
        public static bool DisplayMessageIfNotLoggedIn(DependencyObject parent, ITeamRepository Repository)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "EditorUtil: Entering DisplayMessageIfNotLoggedIn");
            // A null repository counts as not logged in, so the caller also gets true and an error
            // dialog in that case.
            if (Repository == null || Repository.State != TeamRepositoryState.LOGGED_IN)
            {
                // Stays empty for a null repository, so the message is then formatted with an
                // empty name.
                String repositoryName = String.Empty;
                if (Repository != null)
                {
                    repositoryName = Repository.ConnectionInfo.Name;
                }
                MessageDetails details = new MessageDetails(String.Format(ScmUILibrary_VSResources.REPOSITORY_NOT_LOGGED_IN_ERROR, repositoryName),
                    ScmUILibrary_VSResources.REPOSITORY_NOT_LOGGED_IN_ERROR_MessageId,
                    ScmUILibrary_VSResources.REPOSITORY_NOT_LOGGED_IN_ERROR_UserAction,
                    ScmUILibrary_VSResources.REPOSITORY_NOT_LOGGED_IN_ERROR_UserExplanation,
                    ProductHelpUtil.HelpPage.CLIENT_SERVER_CONNECTION_ERROR);
                MessageDialog.Error(parent, CommonMessages.ERROR_TITLE, details);
                // Returns before the exit trace, so only the entry trace is written on this path.
                return true;
            }
            RTCTrace.Msg(TraceLevel.Verbose, "EditorUtil: Exiting DisplayMessageIfNotLoggedIn");
            return false;
        }

        /// <summary>
        /// Prompts for login when the repository is not logged in.
        /// </summary>
        /// <returns>true if the repository is logged in afterwards.</returns>
        public static bool PromptLoginDialogIfNotLoggedIn(DependencyObject parent, ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "EditorUtil: Entering PromptLoginDialogIfNotLoggedIn");
            // A null repository is never prompted for and always gives false. A repository that is
            // already logged in skips the prompt.
            if (repository != null && repository.State != TeamRepositoryState.LOGGED_IN)
            {
                CommonLoginUtils.Login(parent, repository);
            }
            RTCTrace.Msg(TraceLevel.Verbose, "EditorUtil: Exiting PromptLoginDialogIfNotLoggedIn");
            // The state is read again after the login dialog, so a cancelled or failed login gives
            // false.
            return repository != null && repository.State == TeamRepositoryState.LOGGED_IN;
        }
    }
}
