/*
 * Undoes unresolved changes on the selected sandbox items. For each selected sandbox tree item
 * that wraps a sandbox item, the path is looked up in the sandbox information cache. Only items
 * whose sync info exists and is marked unresolved add their file id and path, which are kept in
 * two parallel lists. The share root is then taken from the first selected item, and the undo
 * utility is called with the sandbox, that root and both lists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.common.wrappers;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    class UndoFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        private String sandbox;
        private TreeView parentTreeView;

        public UndoFromSandboxCommandHandler(TreeView parentUI) :
            base(parentUI, SandboxExplorerCommands.Undo)
        {
            // Read once at construction and used to resolve every item path.
            sandbox = com.ibm.team.filesystem.client.SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            object param = e.Parameter;
            List<string> fileIdList = new List<string>();
            List<string> sandboxItemPathList = new List<string>();

            if (param is CustomTreeView)
            {
                CustomTreeView files = (CustomTreeView)param;
                List<Object> tempList = files.GetSelectedItems();

                foreach (Object item in tempList)
                {
                    if (item is SandboxTreeItem)
                    {
                        Object handle = (item as SandboxTreeItem).Handle;

                        if (handle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper siw = (SandboxItemWrapper)handle;


                            string fileId = siw.FileId;
                            string filePath = GetSandboxItemPath(siw, sandbox);

                            // A path with no cached sync info yields null and is skipped below.
                            SandboxItemSyncInfo si = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(filePath);
                            if (si != null)
                            {
                                // Resolved items are skipped; both adds happen together, so entry
                                // n of the id list and entry n of the path list describe the same
                                // item.
                                if (si.Unresolved)
                                {
                                    fileIdList.Add(fileId);
                                    sandboxItemPathList.Add(filePath);
                                }
                            }
                        }
                    }
                }

                //Get the sandbox share path so it can be used as the source while undoing.
                Object sandboxShareRoot = (tempList[0] as SandboxTreeItem).Handle;
                // The share root comes from the first selected item only, even if that item was
                // filtered out above or other items belong to different shares.
                if (sandboxShareRoot is SandboxItemWrapper)
                {
                    String sandboxRoot = com.ibm.team.filesystem.client.SandboxUtil.GetShareRoot(((SandboxItemWrapper)sandboxShareRoot).Handle.FullName);
                    // Called even when no unresolved items were found, in which case both lists
                    // are empty.
                    com.ibm.team.scm.ui.util.CheckinUndoUtility.Undo(sandbox, sandboxRoot, sandboxItemPathList, fileIdList);
                }
            }
        }

        public override string ActionTitle
        {
            get
            {
                return "UndoSandboxItem";
            }
        }

        protected override String ErrorMessage
        {
            get
            {
                // The common message is used without arguments, so unlike the other handlers it
                // names no sandbox or item.
                return String.Format(foundation.ui.util.CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE);
            }
        }
    }
}
