/*
 * One handler class serves two commands. The remove flag chosen at construction selects either the
 * RemoveRelatedArtifactsLinkedToFile or the OpenRelatedArtifactsLinkedToFile command for the base.
 * The same flag later picks the action title and the error message, and it is forwarded to the
 * shared handler. Execution follows the add variant: inherited helpers turn the parameter into a
 * wrapper and a file path. These go, with the sandbox path and the tree's Dispatcher, to
 * RelatedArtifactsLinkedToFileCommandHandler.
 */
using System;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.RTC.NET.diagnostic;


namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    internal class OpenOrRemoveRelatedArtifactsLinkedToFileSandboxCommandHandler : RelatedArtifactsLinkedToFileSandboxCommandHandler
    {
        /// <summary>
        /// Fixed for the handler's life: true means remove and false means open. It always matches
        /// the command passed to the base, because the constructor derives both from the same
        /// argument.
        /// </summary>
        private bool remove;

        public OpenOrRemoveRelatedArtifactsLinkedToFileSandboxCommandHandler(System.Windows.Controls.TreeView parentUI,
            bool remove)
            : base(parentUI, remove ? SandboxExplorerCommands.RemoveRelatedArtifactsLinkedToFile : SandboxExplorerCommands.OpenRelatedArtifactsLinkedToFile)
        {
            this.remove = remove;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            SandboxItemWrapper wrapper = GetSandboxItemWrapper(e.Parameter);
            String fullName = GetFilePath(wrapper);
            // The flag is forwarded, so the shared method decides between opening and removing the
            // links. The wrapper is used without a null check.
            RelatedArtifactsLinkedToFileCommandHandler.OpenOrRemoveRelatedArtifactsLinkedToFile(wrapper.Repository, wrapper.ContextItemId, fullName,
                sandboxPath, remove, parentTreeView.Dispatcher);
        }

        public override string ActionTitle
        {
            get
            {
                // Must stay in step with the command picked in the constructor; both branch on the
                // same flag.
                return remove ? SandboxExplorerConstants.REMOVE_RELATED_ARTIFACTS_LINKED_TO_FILE_ACTION : SandboxExplorerConstants.OPEN_RELATED_ARTIFACTS_LINKED_TO_FILE_ACTION;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // The same flag picks the remove or open failure text.
                return remove ? SandboxExplorerResources.RemoveRelatedArtifactsLinkedToFileFailed : SandboxExplorerResources.OpenRelatedArtifactsLinkedToFileFailed;
            }
        }
    }
}
