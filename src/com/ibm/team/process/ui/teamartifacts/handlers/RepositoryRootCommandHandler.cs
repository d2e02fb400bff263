/*
 * Provides the binding that creates a new repository connection from the tree root. Executing it
 * hands the CustomTreeView command parameter to RepositoryConnectionUtils, and the command is
 * always enabled.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.authentication;
using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.process.ui.teamartifacts.handlers
{
    class RepositoryRootCommandHandler
    {
        public static CommandBinding CreateNewRepositoryCommandBinding()
        {
            return new CommandBinding(
                    TeamArtifactCommands.NewRepository,
                    CmdExecuted_NewRepository,
                    CmdCanExecute_NewRepository
                );
        }

        /// <summary>
        /// Any other parameter type is ignored without a message.
        /// </summary>
        static void CmdExecuted_NewRepository(object sender, ExecutedRoutedEventArgs e)
        {

            object parameter = e.Parameter;

            if (parameter is CustomTreeView)
            {
                RepositoryConnectionUtils.CreateNewRepositoryConnection(parameter as CustomTreeView);
            }
        }

        static void CmdCanExecute_NewRepository(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }


    }
}
