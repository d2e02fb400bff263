/*
 * Delivers the selected sandbox files and folders, together with their changed descendants,
 * through DeliverFilesUtility. PerformExecute collects each selected wrapper's resolved path plus
 * the paths that SandboxInformatonCache reports as changed children. It takes the share root from
 * the first path and builds DeliverScmPreferences with the CheckinBeforeDeliver option. A callback
 * on those preferences lets the user pick change sets in a DeliverChangeSetDialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.util;
using com.ibm.team.filesystem.ui.usercontrols;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    /// <summary>
    /// Delivers selected sandbox changes into the selected sandbox (called by Deliver Into Sandbox command handler)
    /// </summary>
    internal class DeliverFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        private string sandbox;
        private TreeView parentTreeView;
        public DeliverFromSandboxCommandHandler(System.Windows.Controls.TreeView parentUI) : base(parentUI, SandboxExplorerCommands.Deliver)
        {
            // Captured once at construction and used as the sandbox argument of the delivery.
            sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            Object selected = e.Parameter;
            List<string> pathList = new List<string>();
            if (selected is com.ibm.team.foundation.ui.CustomTreeView)
            {
                foreach (Object item in ((CustomTreeView)selected).GetSelectedItems())
                {
                    if (item is SandboxTreeItem)
                    {
                        Object handle = (item as SandboxTreeItem).Handle;
                        if (handle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                            String fileOrFolderFullName = GetSandboxItemPath(wrapper, sandbox);
                            pathList.Add(fileOrFolderFullName);
                            // Changed descendants are looked up by the resolved path, with
                            // ArtifactStatus.None as the status argument; a null or empty result
                            // adds nothing. Nothing removes duplicates, so a changed child that is
                            // also selected itself appears twice in pathList.
                            List<String> changedPathList = SandboxInformatonCache.DefaultInstance.GetPathsOfChangedChildren(fileOrFolderFullName, ArtifactStatus.None);
                            if (changedPathList != null && changedPathList.Count > 0)
                            {
                                foreach (string path in changedPathList)
                                {
                                    pathList.Add(path);
                                }
                            }
                        }
                    }
                }
                // The share root comes from the first path only. If no selected item had a wrapper
                // handle, pathList is empty and indexing it throws ArgumentOutOfRangeException.
                string shareRoot = SandboxUtil.GetShareRoot(pathList[0]);
                DeliverScmPreferences scmPreferences = new DeliverScmPreferences(true, DeliverScmPreferences.PendingChangesOption.CheckinBeforeDeliver);
                // When invoked with DeliverData, the callback shows the dialog modally. It returns
                // null unless ShowModalDialog returns true; otherwise it returns the change sets
                // picked in the dialog.
                scmPreferences.PickChangeSetsCallback = delegate(DeliverData deliverData)
                {
                    DeliverChangeSetDialog dialog = new DeliverChangeSetDialog(deliverData);
                    if (WPFUtil.ShowModalDialog(dialog) != true)
                    {
                        return null;
                    }
                    return dialog.PickedChangeSets;
                };

                // The list is copied into an array; the parameter is passed only when the command
                // parameter was a CustomTreeView.
                DeliverFilesUtility.Deliver(sandbox, shareRoot, pathList.ToArray(), scmPreferences);
            }
        }

        public override string ActionTitle
        {
            get { return ScmUILibraryCommonMessages.DELIVER_TITLE; }
        }

        protected override string ErrorMessage
        {
            // string.Format with only a format string returns the message text with no arguments
            // substituted.
            get { return string.Format(CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE); }
        }
    }
}
