/*
 * Repairs sandbox metadata after making sure every known team repository is logged in, and offers
 * repair and migration prompts that lead into that same repair. RepairMetadata logs in each
 * repository in turn and stops with an error dialog at the first one left logged out, telling a
 * cancelled login (no error message) apart from a failed one. It then runs the filesystem client's
 * Repair on a blocking operation runner under a progress dialog. RepairRequired and
 * MigrateRequired show windows that carry the sandbox in ModelessData and route button clicks to
 * one shared handler, which starts RepairMetadata when OK is chosen.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using System;
using System.Drawing;
using System.Windows;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Repair utility
    /// </summary>
    public class RepairUtil
    {

        /// <summary>
        /// Static field initializers, so these strings are read from the resources once, when the
        /// class is first initialized.
        /// </summary>
        public static string CRASH_DETECTED_TITLE = SCMUILibraryResources.CRASH_DETECTED_TITLE;
        public static string REBUILD_MESSAGE = SCMUILibraryResources.REBUILD_MESSAGE_PART1;

        public static string MIGRATION_REQUIRED_TITLE = SCMUILibraryResources.MIGRATION_REQUIRED_TITLE;
        public static string MIGRATE_MESSAGE = SCMUILibraryResources.MIGRATE_MESSAGE_PART1;

        /// <summary>
        /// Repair meta data
        /// </summary>
        public static void RepairMetadata(DependencyObject parent, string sandbox)
        {
            // The repository array is also captured by the completion callback, where its length
            // decides whether the no-sharing message appears.
            TeamRepositoryClient repo = TeamRepositoryClient.DefaultInstance;
            ITeamRepository[] repositories = repo.GetTeamRepositories();
            foreach (ITeamRepository repository in repositories)
            {
                // CRFHR42L8D, if user cancels, return
                CommonLoginUtils.Login(parent, repository);
                // The state is checked after each login attempt; the first repository that is not
                // logged in ends the method, so later repositories are not tried and Repair never
                // runs.
                if (repository.State != TeamRepositoryState.LOGGED_IN)
                {

                    string title = repository.ConnectionInfo.Name;
                    string textFormattedExplanation = null;
                    string messageId = null;
                    string action = null;
                    string explanation = null;
                    // A null or empty error message is taken to mean the user cancelled the login;
                    // a non-empty one means the login failed, and its text goes into the message.
                    bool loginCanceled = string.IsNullOrEmpty(repository.ErrorMessage);
                    if (loginCanceled)
                    {
                        // login cancelled
                        textFormattedExplanation = string.Format(SCMUILibraryResources.REPAIR_FAILED_LOGIN_CANCEL, title);
                        messageId = SCMUILibraryResources.REPAIR_FAILED_LOGIN_CANCEL_MessageId;
                        action = SCMUILibraryResources.REPAIR_FAILED_LOGIN_CANCEL_UserAction;
                        explanation = SCMUILibraryResources.REPAIR_FAILED_LOGIN_CANCEL_UserExplanation;
                    }
                    else
                    {
                        // login error
                        textFormattedExplanation = string.Format(SCMUILibraryResources.REPAIR_FAILED_LOGIN_ERROR, title, repository.ErrorMessage);
                        messageId = SCMUILibraryResources.REPAIR_FAILED_LOGIN_ERROR_MessageId;
                        action = SCMUILibraryResources.REPAIR_FAILED_LOGIN_ERROR_UserAction;
                        explanation = SCMUILibraryResources.REPAIR_FAILED_LOGIN_ERROR_UserExplanation;
                    }

                    // Bundles the formatted text with the message id, user action and explanation
                    // chosen above.
                    MessageDetails details = new MessageDetails(textFormattedExplanation, messageId, action, explanation);

                    MessageDialog.Error(SCMUILibraryResources.REPAIR_FAILED_TITLE, details);
                    return;
                }
            }


            // The parent passed in owns the progress dialog; the click handler below passes null.
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(parent, SCMUILibraryResources.PROGRESS_INFORMATION);
            OperationRunner<object, bool> operationRunner = new OperationRunner<object, bool>(dialog);
            // Blocking, so the caller waits for the repair.
            operationRunner.IsBlocking = true;
            operationRunner.Run((nullObject, monitor) =>
            {
                // The 10 units are all handed to the SubProgressMonitor given to Repair.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REPAIRING_METADATA, 10);
                try
                {
                    // Repair
                    return FilesystemClient.DefaultInstance.Repair(sandbox, new SubProgressMonitor(monitor, 10));
                }
                finally
                {
                    // Closes the monitor even if Repair throws.
                    monitor.Done();
                }
            },
            null, (nullObj, result, isCancelled, error) =>
            {
                // A cancelled repair ends silently.
                if (isCancelled)
                {
                    return;
                }
                if (error != null)
                {
                    // The error text names the sandbox that failed.
                    ExceptionHandler.Handle(SCMUILibraryResources.REPAIR_FAILED_TITLE, String.Format(SCMUILibraryResources.REPAIR_ERROR, sandbox), error);
                    return;
                }

                // With no repositories the login loop is skipped and the repair still runs; on
                // success the user is told there is no sharing information, with Visual Studio
                // wording when the client context is Visual Studio.
                if (repositories.Length == 0)
                {
                    MessageDialog.Info(SCMUILibraryResources.NO_SHARING_INFO_TITLE, ClientEnvironment.ClientContext == ClientContext.VisualStudio ? SCMUILibraryResources.NO_SHARING_INFO_MESSAGE_VS : SCMUILibraryResources.NO_SHARING_INFO_MESSAGE);
                }
            }
            );

        }
        
        /// <summary>
        /// Prompt the user to repair meta data
        /// </summary>
        public static void RepairRequired(string sandbox)
        {
            // The message is PART1 formatted with the sandbox, followed by PART2; the OK and
            // Cancel buttons get the repair-now and repair-later labels, and OK is the default.
            BasicMessageDialog dialog = new BasicMessageDialog(null, SCMUILibraryResources.CRASH_DETECTED_TITLE, String.Format(SCMUILibraryResources.REBUILD_MESSAGE_PART1, sandbox) + SCMUILibraryResources.REBUILD_MESSAGE_PART2, SystemIcons.Question, BasicMessageDialog.OK_Cancel, MessageBoxResult.OK, new[] {
            	SCMUILibraryResources.REPAIR_NOW,
            	SCMUILibraryResources.REPAIR_LATER
            	});
            // The click handler is static and shared, so the sandbox travels with the dialog and
            // is read back from the event args.
            dialog.ModelessData = sandbox;
            dialog.ButtonClickEvent += new EventHandler<BasicMessageDialog.ButtonClickEventArgs>(Rebuild_ButtonClickEvent);
            WPFUtil.ShowWindow(dialog);
        }

        /// <summary>
        /// Prompt the user to migrate to LSDM
        /// </summary>
        public static void MigrateRequired(string sandbox)
        {
            // Uses the same PART2 text and the same handler as RepairRequired, so choosing to
            // migrate runs RepairMetadata.
            BasicMessageDialog dialog = new BasicMessageDialog(null, SCMUILibraryResources.MIGRATION_REQUIRED_TITLE, String.Format(SCMUILibraryResources.MIGRATE_MESSAGE_PART1, sandbox) + SCMUILibraryResources.REBUILD_MESSAGE_PART2, SystemIcons.Question, BasicMessageDialog.OK_Cancel, MessageBoxResult.OK, new[] {
            	SCMUILibraryResources.MIGRATE_NOW,
            	SCMUILibraryResources.MIGRATE_LATER
            	});
            dialog.ModelessData = sandbox;
            dialog.ButtonClickEvent += new EventHandler<BasicMessageDialog.ButtonClickEventArgs>(Rebuild_ButtonClickEvent);
            WPFUtil.ShowWindow(dialog);
        }
        
        /// <summary>
        /// Rebuild_ButtonClickEvent
        /// </summary>
        private static void Rebuild_ButtonClickEvent(object sender, BasicMessageDialog.ButtonClickEventArgs e)
        {
            // Only OK starts the repair; the later button does nothing.
            if(e.Result == MessageBoxResult.OK)
            {
                // The sandbox comes back from ModelessData; a non-string value would become null.
                // No parent window is passed.
                RepairMetadata(null, e.ModelessData as string);
            }
        }

    }
}
