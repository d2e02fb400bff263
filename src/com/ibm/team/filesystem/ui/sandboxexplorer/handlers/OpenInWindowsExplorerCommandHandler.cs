/*
 * Starts explorer.exe on a sandbox path. A CommandSource parameter means the current sandbox's
 * folder. A CustomTreeView parameter means its selected item: a sandbox or folder is opened, and a
 * file is passed with /select so Explorer shows its folder with the file highlighted.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    /// <summary>
    /// Opens Windows Explorer: from the toolbar button on the current sandbox, from a menu on the
    /// selected sandbox, folder (opened) or file (selected in its folder).
    /// </summary>
    public class OpenInWindowsExplorerCommandHandler : SandboxAbstractCommandHandler
    {
        public enum CommandSource { CONTEXTMENU, BUTTON }

        private string path;

        public OpenInWindowsExplorerCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command)
        {
        }

        public override string ActionTitle
        {
            get { return SandboxExplorerConstants.OPEN_IN_WINDOWS_EXPLORER_ACTION_NAME; }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Only the button case needs a current sandbox. From a tree the command is always
            // enabled, and PerformExecute does nothing when the selection is neither a sandbox nor
            // a file system item.
            if (args.Parameter is CommandSource && (CommandSource)args.Parameter == CommandSource.BUTTON)
            {
                return !String.IsNullOrEmpty(SyncCache.Instance.GetCopyFileArea());
            }
            return true;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            string arguments = null;
            if (args.Parameter is CommandSource)
            {
                path = SyncCache.Instance.GetCopyFileArea();
                arguments = Quote(path);
            }
            else if (args.Parameter is CustomTreeView)
            {
                TreeItem item = ((CustomTreeView)args.Parameter).SelectedItem as TreeItem;
                // A selection that is not a TreeItem yields a null handle, which matches none of
                // the cases below.
                object handle = item == null ? null : item.Handle;
                if (handle is SandboxWorkingCopy)
                {
                    path = ((SandboxWorkingCopy)handle).DisplayName;
                    arguments = Quote(path);
                }
                else if (handle is SandboxItemWrapper)
                {
                    FileSystemInfo info = ((SandboxItemWrapper)handle).Handle;
                    path = info.FullName;
                    // Example: the file C:\sb\a.txt gives the arguments /select,"C:\sb\a.txt".
                    arguments = info is DirectoryInfo ? Quote(path) : "/select," + Quote(path);
                }
            }
            if (arguments != null)
            {
                Process.Start("explorer.exe", arguments);
            }
        }

        private static string Quote(string path)
        {
            // The quotes keep a path that contains spaces as one argument to explorer.exe.
            return "\"" + path + "\"";
        }
    }
}
