/*
 * Builds an accept request from the items selected in a sandbox tree and passes it to
 * AcceptVersionablesHandler to run. The constructor reads the copy file area from SyncCache once.
 * PerformExecute turns each selected sandbox item into its path plus the paths of its changed
 * shared children. It then fills in the share root, the accept preferences and the sandbox before
 * executing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;


namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers {
    internal class AcceptFromSandboxCommandHandler : SandboxAbstractCommandHandler {

        /// <summary>
        /// Read from SyncCache once in the constructor, so a later change to the copy file area is
        /// not seen by this handler instance.
        /// </summary>
        string sandbox = null;
        TreeView parentTreeView = null;

        public AcceptFromSandboxCommandHandler(TreeView parentUI) :
            base(parentUI, SandboxExplorerCommands.Accept) {
            sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        /// <summary>
        /// Acts only when the command parameter is a CustomTreeView; with any other parameter the
        /// method does nothing.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e) {

            Object tmp = e.Parameter;
            if (tmp is CustomTreeView) {
                List<Object> selectedItems = (tmp as CustomTreeView).GetSelectedItems();
                AcceptParameters ap = new AcceptParameters();
                ap.versionables = new List<string>();

                // Selected items that are not SandboxTreeItems, or whose Handle is not a
                // SandboxItemWrapper, are skipped without notice.
                foreach (Object sti in selectedItems) {
                    if (sti is SandboxTreeItem) {
                        Object handle = (sti as SandboxTreeItem).Handle;
                        if (handle is SandboxItemWrapper) {

                            SandboxItemWrapper siw = handle as SandboxItemWrapper;

                            String path = GetSandboxItemPath(siw, sandbox);

                            ap.versionables.Add(path);

                            // Each item's changed children are appended right after its own path.
                            // No duplicate check is made, so a selected folder and a selected
                            // descendant can add the same path twice.
                            System.Collections.Generic.List<String> childItems = SandboxInformatonCache.DefaultInstance.GetPathsOfChangedChildren(path,
                                com.ibm.team.filesystem.client.operations.ArtifactStatus.SHARED);
                            if (childItems != null && childItems.Count > 0) {
                                foreach (String childItem in childItems) {
                                    ap.versionables.Add(childItem);
                                }
                            }
                        }
                    }
                }


                // The share root is taken from the first collected path only. If no selected item
                // produced a path, this index throws ArgumentOutOfRangeException.
                ap.shareDir = SandboxUtil.GetShareRoot(ap.versionables[0]);
                ap.acceptScmPrefs = new AcceptScmPreferences(true, AcceptScmPreferences.PendingChangesOption.DontCheckin);
                ap.sandbox = sandbox;

                CommandHandler acceptVersionablesHandler = new AcceptVersionablesHandler(ap);
                acceptVersionablesHandler.ExecuteCommandExplicitly(sender);
            }

        }

        public override System.String ActionTitle {
            get {
                return ScmUILibraryCommonMessages.ACCEPT_TITLE;
            }
        }

        protected override System.String ErrorMessage {
            get {
                return String.Format(CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE);
            }
        }
    }
}
