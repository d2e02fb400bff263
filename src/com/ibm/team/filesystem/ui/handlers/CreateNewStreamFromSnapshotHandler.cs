/*
 * Supplies the WPF command binding that opens the new-stream wizard seeded with a snapshot's
 * baselines. The command parameter must be a SnapshotWrapper. CmdCanExecute_NewStream enables the
 * command only when the wrapper has a repository URL and at least one baseline id.
 * CmdExecuted_NewStream copies those ids, resolves the repository and shows the wizard.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.wizards.newstream;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.ui.handlers
{
    internal class CreateNewStreamFromSnapshotHandler
    {
        public static CommandBinding GetCommandBinding()
        {
            return new CommandBinding(FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewStreamFromSnapshotCommand,
                                       new ExecutedRoutedEventHandler(CmdExecuted_NewStream),
                                       new CanExecuteRoutedEventHandler(CmdCanExecute_NewStream));         
        }

        private static void CmdCanExecute_NewStream(object sender, CanExecuteRoutedEventArgs e)
        {
            SnapshotWrapper wrapper = e.Parameter as SnapshotWrapper;
            // For example, a wrapper whose BaselineIds is an empty array disables the command, as
            // does any parameter that is not a SnapshotWrapper.
            e.CanExecute = wrapper != null && wrapper.RepositoryURL != null && wrapper.BaselineIds != null
                           && wrapper.BaselineIds.Length > 0;
        }

        private static void CmdExecuted_NewStream(object sender, ExecutedRoutedEventArgs e)
        {
            SnapshotWrapper wrapper = e.Parameter as SnapshotWrapper;
            if (wrapper == null || wrapper.BaselineIds == null || wrapper.BaselineIds.Length == 0)
            {
                // bail out
                return;
            }

            try
            {
                // The list is sized to the array, then the wrapper's ids are copied in for the
                // wizard controller.
                List<string> baselineIds = new List<string>(wrapper.BaselineIds.Length);
                baselineIds.AddRange(wrapper.BaselineIds);
                // Resolves the repository client for the snapshot's URL; a failure here or in the
                // wizard is reported through ExceptionHandler rather than propagated.
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
                NewStreamWizardController controller = new NewStreamWizardController(null, baselineIds, repo);
                controller.Show();
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.Handle(FilesystemUIResources.NewStreamFromSnapshot,
                                        FilesystemUIResources.ErrorCreatingStreamFromSnapshot, ex);
            }
            finally
            {
                // Set in finally, so the routed command is marked handled even after an error was
                // reported.
                e.Handled = true;
            }
        }
    }
}
