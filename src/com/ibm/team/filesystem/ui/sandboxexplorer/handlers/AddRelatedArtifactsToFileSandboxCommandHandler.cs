/*
 * Runs the add-related-artifacts action for one sandbox file. The inherited helpers
 * GetSandboxItemWrapper and GetFilePath turn the command parameter into a wrapper and a file path.
 * That path, the wrapper's repository and context item id, the inherited sandboxPath and the
 * tree's Dispatcher are then passed to the shared RelatedArtifactsLinkedToFileCommandHandler.
 */
using System;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    internal class AddRelatedArtifactsToFileSandboxCommandHandler : RelatedArtifactsLinkedToFileSandboxCommandHandler
    {
        public AddRelatedArtifactsToFileSandboxCommandHandler(System.Windows.Controls.TreeView parentUI)
            : base(parentUI, SandboxExplorerCommands.AddRelatedArtifactsToFile)
        {

        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            SandboxItemWrapper wrapper = GetSandboxItemWrapper(e.Parameter);
            String fullName = GetFilePath(wrapper);
            // The wrapper is used without a null check, so the inherited lookup must return a
            // wrapper for whatever parameter the command carries.
            RelatedArtifactsLinkedToFileCommandHandler.AddRelatedArtifactsToFile(wrapper.Repository, wrapper.ContextItemId, fullName, sandboxPath, parentTreeView.Dispatcher);
        }

        public override string ActionTitle
        {
            // The title and the error message are fixed to the add variant, unlike the open/remove
            // handler, which picks them from a flag.
            get { return SandboxExplorerConstants.ADD_RELATED_ARTIFACTS_TO_FILE_ACTION; }
        }

        protected override string ErrorMessage
        {
            get { return SandboxExplorerResources.AddRelatedArtifactsToFileFailed; }
        }
    }
}
