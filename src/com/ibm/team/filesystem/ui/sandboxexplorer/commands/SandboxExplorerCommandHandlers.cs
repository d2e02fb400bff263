/*
 * Builds the binding for each command on the explorer tree's item menu. Each method constructs a
 * handler around the tree and returns that handler's Binding, so the handler acts on whatever the
 * tree has selected. Every call makes a new handler, so calling a method twice yields two
 * independent bindings.
 */
using System.Windows.Input;
using com.ibm.team.filesystem.ui.sandboxexplorer.handlers;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.commands
{
    /// <summary>
    /// The command bindings of the Sandbox Explorer's item menu, each on the handler that acts on
    /// the tree's selection.
    /// </summary>
    public static class SandboxExplorerCommandHandlers
    {
        public static CommandBinding CreateShareCommandBinding(CustomTreeView treeView, ShareTypes shareType)
        {
            // The share type is passed through, so this one method serves every kind of share the
            // menu offers.
            return new ShareFromSandboxCommandHandler(treeView, shareType).Binding;
        }

        public static CommandBinding CreateCheckInCommandBinding(CustomTreeView treeView)
        {
            return new CheckInFromSandboxCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateDeliverCommandBinding(CustomTreeView treeView)
        {
            return new DeliverFromSandboxCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateAcceptCommandBinding(CustomTreeView treeView)
        {
            return new AcceptFromSandboxCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateUndoCommandBinding(CustomTreeView treeView)
        {
            return new UndoFromSandboxCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateCompareWithRemoteCommandBinding(CustomTreeView treeView)
        {
            return new CompareWithRemoteSandboxICommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateCompareWithPreviousCommandBinding(CustomTreeView treeView)
        {
            return new CompareWithPreviousInSandboxICommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateLockCommandBinding(CustomTreeView treeView)
        {
            return new LockFromSandboxCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateUnlockCommandBinding(CustomTreeView treeView)
        {
            return new UnlockFromSandboxCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateAddToIgnoreListCommandBinding(CustomTreeView treeView)
        {
            return new AddToIgnoreListSandboxCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateRemoveFromIgnoreListCommandBinding(CustomTreeView treeView)
        {
            return new RemoveFromIgnoreListSandboxCommandHandler(treeView).Binding;
        }

        /// <summary>Move of a top-level folder in the repository.</summary>
        public static CommandBinding CreateMoveInRepositoryCommandBinding(CustomTreeView treeView)
        {
            // Uses a handler distinct from CreateMoveFileOrFolderCommandBinding, which builds the
            // binding for ordinary file and folder moves.
            return new MoveInRepositoryCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateMoveFileOrFolderCommandBinding(CustomTreeView treeView)
        {
            return new MoveFileOrFolderCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateRenameFileOrFolderCommandBinding(CustomTreeView treeView)
        {
            return new RenameFileOrFolderCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateDeleteFromSandboxCommandBinding(CustomTreeView treeView)
        {
            return new DeleteFromSandboxCommandHandler(treeView).Binding;
        }

        /// <summary>Delete of a top-level folder from the repository.</summary>
        public static CommandBinding CreateDeleteFileOrFolderCommandBinding(CustomTreeView treeView)
        {
            // Despite its name, this returns the top-level folder delete handler's binding;
            // deleting within the sandbox is the binding made by
            // CreateDeleteFromSandboxCommandBinding.
            return new DeleteTopLevelFolderCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateJazzPropertiesCommandBinding(CustomTreeView treeView)
        {
            return new JazzPropertiesCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateRefreshFileOrFolderCommandBinding(CustomTreeView treeView)
        {
            return new RefreshFileOrFolderCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateDisconnectCommandBinding(CustomTreeView treeView)
        {
            return new DisconnectFromSandboxCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateOpenInWindowsExplorerCommandBinding(CustomTreeView treeView)
        {
            // This handler alone is also given the command it binds, here OpenInWindowsExplorer.
            return new OpenInWindowsExplorerCommandHandler(treeView, SandboxExplorerCommands.OpenInWindowsExplorer).Binding;
        }

        public static CommandBinding CreateOpenRelatedArtifactsLinkedToFileCommandBinding(CustomTreeView treeView)
        {
            // Shares its handler class with the remove binding below; false selects opening the
            // linked artifacts.
            return new OpenOrRemoveRelatedArtifactsLinkedToFileSandboxCommandHandler(treeView, false).Binding;
        }

        public static CommandBinding CreateRemoveRelatedArtifactsLinkedToFileCommandBinding(CustomTreeView treeView)
        {
            // True selects removing the links, so this binding and the open binding differ only in
            // that flag.
            return new OpenOrRemoveRelatedArtifactsLinkedToFileSandboxCommandHandler(treeView, true).Binding;
        }

        public static CommandBinding CreateAddRelatedArtifactsToFileCommandBinding(CustomTreeView treeView)
        {
            // Adding links uses its own handler, separate from the one that opens and removes
            // them.
            return new AddRelatedArtifactsToFileSandboxCommandHandler(treeView).Binding;
        }
    }
}
