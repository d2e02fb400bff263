/*
 * Registers a WPF command binding that opens the new repository workspace wizard for a
 * SnapshotWrapper passed as the command parameter, seeded with that snapshot's baseline ids. The
 * can-execute handler enables the command only for a wrapper with at least one baseline id. The
 * executed handler repeats that test, resolves the repository from the wrapper's URL, copies the
 * ids into a list and shows the wizard. Any exception along the way is reported through
 * ExceptionHandler instead of leaving the handler.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using System.Windows;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Command binding that opens the new repository workspace wizard with the snapshot's
    /// baselines.
    /// </summary>
    internal class CreateNewWorkspaceFromSnapshotHandler
    {
        /// <summary>
        /// Callers add the returned binding to a control's CommandBindings; the command object is
        /// read from the current pending-changes commands provider at the moment this is called.
        /// </summary>
        public static CommandBinding GetCommandBinding()
        {
            return new CommandBinding(FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewWorksapceFromSnapshotCommand,
                                       new ExecutedRoutedEventHandler(CmdExecuted),
                                       new CanExecuteRoutedEventHandler(CmdCanExecute));
        }

        private static void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            SnapshotWrapper wrapper = e.Parameter as SnapshotWrapper;
            // RepositoryURL is not checked here; a null URL goes to GetTeamRepository, and any
            // exception it throws is caught below.
            e.CanExecute = wrapper != null && wrapper.BaselineIds != null && wrapper.BaselineIds.Length > 0;
        }

        private static void CmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SnapshotWrapper wrapper = e.Parameter as SnapshotWrapper;
            // Repeats the can-execute test; an early return here leaves e.Handled unset, unlike
            // the try path, whose finally always sets it.
            if (wrapper == null || wrapper.BaselineIds == null || wrapper.BaselineIds.Length == 0)
            {
                // bail out
                return;
            }

            try
            {
                // The repository is resolved before the ids are copied, so a failed lookup goes
                // straight to the catch without building the list.
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(
                                                                                wrapper.RepositoryURL);
                List<string> baselineIds = new List<string>(wrapper.BaselineIds.Length);
                baselineIds.AddRange(wrapper.BaselineIds);
                // The repository comes before the id list here, the reverse of the argument order
                // the stream handler uses for its wizard controller.
                NewRepositoryWorkspaceWizardController controller = new NewRepositoryWorkspaceWizardController(
                        null, repo, baselineIds);
                controller.Show();
            }
            catch (System.Exception ex)
            {
                // The title and message are resource strings, and the exception is passed along
                // with them.
                ExceptionHandler.Handle(FilesystemUIResources.NewRepositoryWorksapceFromSnapshot,
                                        FilesystemUIResources.ErrorCreatingWorksapceFromSnapshot, ex);
            }
            finally
            {
                // The event is always marked handled, including after an exception was reported.
                e.Handled = true;
            }
        }
    }
}
