/*
 * Removes ignore rules for the selected sandbox resources without a dialog or background
 * operation. CmdExecuted turns the distinct non-empty relative paths into OS paths under the copy
 * file area. It takes the share root of the first path as the project root and passes everything
 * to IgnoreUnignoreUtility.Unignore. CmdCanExecute enables the command only for a non-empty
 * selection with a copy file area.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Encapsulates UI support for unignore functionality 
    /// </summary>
    public class UnIgnoreHandler
    {
        private readonly DependencyObject parentControl;
        private readonly List<ResourceWrapper> resourceWrappers;

        public UnIgnoreHandler(
            DependencyObject parentControl,
            List<ResourceWrapper> resourceWrappers)
        {
            this.parentControl = parentControl;
            this.resourceWrappers = resourceWrappers;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs eargs)
        {
            string sandboxRoot = SyncCache.Instance.GetCopyFileArea();

            // determine target resource OS paths
            HashSet<string> resourcePathsSet = new HashSet<string>();
            // Duplicate paths collapse in the set and wrappers without a relative path are
            // skipped, so a selection with no relative paths does nothing.
            foreach (ResourceWrapper resourceWrapper in resourceWrappers)
            {
                string relativePath = resourceWrapper.RelativePath;
                if (!string.IsNullOrEmpty(relativePath))
                {
                    resourcePathsSet.Add(relativePath);
                }
            }
            // Reject selections without relative paths
            if (resourcePathsSet.Count == 0)
            {
                // Returning here leaves Handled unset.
                return;
            }

            // remove the ignore rules
            com.ibm.team.filesystem.client.FilesystemClient filesystemClient = com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance;
            List<string> osPaths = new List<string>();
            foreach (string resourcePath in resourcePathsSet)
            {
                osPaths.Add(filesystemClient.GetOSPath(sandboxRoot,resourcePath,null));
            }
            // Only the first path decides the project root, so every path in the list is passed
            // against that one share root.
            string projectRoot = SandboxUtil.GetShareRoot(osPaths[0]);
            com.ibm.team.scm.ui.util.IgnoreUnignoreUtility.Unignore(sandboxRoot, projectRoot, osPaths);          

            eargs.Handled = true;
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // This is the same enabling rule as IgnoreHandler: a null or empty selection, or no
            // copy file area, disables the command.
            if (resourceWrappers == null || resourceWrappers.Count == 0
                || string.IsNullOrEmpty(SyncCache.Instance.GetCopyFileArea()))
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }
    }

}
