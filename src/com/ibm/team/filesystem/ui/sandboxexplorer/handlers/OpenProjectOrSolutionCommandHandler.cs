/*
 * Opens a solution or project from the current sandbox. The command is enabled only while the sync
 * cache reports a non-empty copy file area, and executing it passes that area to the dialog that
 * opens solutions and projects. Unlike the other sandbox handlers, this one reads the area fresh
 * on each check, each execution and each error message instead of storing it, and it takes its
 * command from the caller.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;

using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    //Opens the solution if present, otherwise just opens projects.
    class OpenProjectOrSolutionCommandHandler : SandboxAbstractCommandHandler
    {
        public enum CommandSource
        {
            CONTEXTMENU,
            BUTTON
        }

        public OpenProjectOrSolutionCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command)
        {
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // A null area and an empty area both disable the command.
            if (String.IsNullOrEmpty(SyncCache.Instance.GetCopyFileArea()))
            {
                return false;
            }

            return true;
        }


        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // The area is read again here, so it reflects the sandbox current at execution time.
            ScmUtil.OpenSolutionAndProjectDialog(SyncCache.Instance.GetCopyFileArea());
        }


        public override String ActionTitle
        {
            get
            {
                return "OpenSolutionOrProjecInSandbox";
            }
        }

        protected override String ErrorMessage
        {
            get
            {
                String path = SyncCache.Instance.GetCopyFileArea();
                // A null area is formatted as an empty string, so the message can still be built.
                return String.Format(SandboxExplorerResources.OPEN_PROJECT_SOLUTION_FAILED_MESSAGE, path == null ? string.Empty : path);
            }
        }
    }
}
