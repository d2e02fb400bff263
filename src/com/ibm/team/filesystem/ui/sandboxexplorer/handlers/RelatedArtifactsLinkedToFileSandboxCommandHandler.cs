/*
 * Lets a sandbox explorer command run only when exactly one sandbox item is selected, and resolves
 * that item's file path. GetSandboxItemWrapper extracts the single selected wrapper, and
 * EvaluateCanExecute uses it to set the enabled state. GetFilePath turns a wrapper into a path
 * using the sandbox path read from SyncCache at construction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.util;
using com.ibm.team.foundation.ui;


namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers {
    internal class RelatedArtifactsLinkedToFileSandboxCommandHandler : SandboxAbstractCommandHandler {

        protected String sandboxPath = null;
        protected TreeView parentTreeView = null;

        public RelatedArtifactsLinkedToFileSandboxCommandHandler(TreeView parentUI, ICommand command) :
            base(parentUI, command) {
            sandboxPath = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {

            SandboxItemWrapper wrapper = GetSandboxItemWrapper(args.Parameter);
            if (wrapper != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns null when the parameter is not a CustomTreeView, when zero or several items are
        /// selected, or when the one item is not a SandboxTreeItem holding a SandboxItemWrapper.
        /// </summary>
        protected SandboxItemWrapper GetSandboxItemWrapper(Object parameter) {
            if (parameter is CustomTreeView) {
                List<Object> selectedItems = (parameter as CustomTreeView).GetSelectedItems();
                if (selectedItems.Count == 1 && selectedItems[0] is SandboxTreeItem) {
                    Object handle = (selectedItems[0] as SandboxTreeItem).Handle;
                    if (handle is SandboxItemWrapper) {
                        return handle as SandboxItemWrapper;
                    }
                }
            }

            return null;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e) { }
        
        /// <summary>
        /// An item with a symlink parent gets a canonical path resolved against sandboxPath instead
        /// of its handle's FullName.
        /// </summary>
        protected String GetFilePath(SandboxItemWrapper wrapper) {
            if (!wrapper.HasSymlinkParent) {
                return wrapper.Handle.FullName;
            } else {
                return SandboxItemUtil.GetCanonicalPath(wrapper, sandboxPath);
            }
        }

        public override System.String ActionTitle {
            get {
                return "";
            }
        }

        protected override System.String ErrorMessage {
            get {
                return "";
            }
        }
    }
}
