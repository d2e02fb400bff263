/*
 * Adds ignore rules for the selected sandbox resources, either through a pattern dialog or as one
 * directory-local rule per resource. CmdExecuted collects the distinct non-empty relative paths
 * and builds a ParmsJazzIgnoreRule array, either from the dialog's patterns or from the paths
 * themselves after a yes/no confirmation. It then hands the array to an OperationRunner. The
 * runner calls Ignore with a progress monitor to send the rules to the filesystem client, then
 * calls RunCompleted to report failures. CmdCanExecute enables the command only for a non-empty
 * selection with a copy file area.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Encapsulates UI support for ignore/add ignore functionality 
    /// </summary>
    public class IgnoreHandler
    {
        private readonly DependencyObject parentControl;
        private readonly List<ResourceWrapper> resourceWrappers;

        /// <summary>
        /// True routes execution through the pattern dialog; false adds exact-name rules for the
        /// selected resources only, after a confirmation.
        /// </summary>
        private readonly bool addToIgnore;

        public IgnoreHandler(
            DependencyObject parentControl,
            List<ResourceWrapper> resourceWrappers,
            bool addToIgnore)
        {
            this.parentControl = parentControl;
            this.resourceWrappers = resourceWrappers;
            this.addToIgnore = addToIgnore;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs eargs)
        {
            ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(parentControl, SCMUILibraryResources.IgnoreTitle);

            try
            {
                string sandboxRoot = SyncCache.Instance.GetCopyFileArea();

                // determine target resource OS paths
                HashSet<string> resourcePathsSet = new HashSet<string>();
                // A set means a resource selected twice produces one rule, and wrappers with a
                // null or empty relative path are skipped.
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
                    // Returning here, or at the dialog and confirmation exits below, skips setting
                    // Handled at the end of the method.
                    return;
                }

                // adding ignore verbs to the ignore file
                ParmsJazzIgnoreRule[] rules = new ParmsJazzIgnoreRule[0];
                if (addToIgnore)
                {
                    // determine the OS paths of all selected resources
                    com.ibm.team.filesystem.client.FilesystemClient filesystemClient = com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance;
                    string[] osPathArray = new string[resourcePathsSet.Count];
                    int iter = 0;
                    foreach (string resourcePath in resourcePathsSet)
                    {
                        // Each relative path is resolved against the sandbox root, and the array
                        // follows the set's enumeration order.
                        osPathArray[iter++] = filesystemClient.GetOSPath(sandboxRoot, resourcePath, null);
                    }
                    // Now find the Project/Component root directly below the sandbox root
                    string projectRoot = osPathArray[0]; // initializing
                    // Walks up from the first selected path until its parent is the sandbox root.
                    // For example, sandbox S and path S\p\src\a.txt stop at S\p, which the dialog
                    // receives as the project root.
                    for (; ResilientPath.GetDirectoryName(projectRoot) != sandboxRoot; projectRoot = ResilientPath.GetDirectoryName(projectRoot))
                    {
                    }
                    IgnoreListWindow ignoreListWindow = new IgnoreListWindow(sandboxRoot, projectRoot, osPathArray);
                    WPFUtil.ParentToWin32Window(ignoreListWindow);
                    WPFUtil.ShowModalDialog(ignoreListWindow);
                    // DialogResult is a nullable bool, so a window closed without a result (null)
                    // is treated like Cancel and nothing is ignored.
                    if (ignoreListWindow.DialogResult != true)
                    {
                        return;
                    }

                    IList<Pattern> newPatterns = ignoreListWindow.NewPatterns;
                    IList<string> ignoredFiles = ignoreListWindow.IgnoredFiles;

                    // One rule per pattern chosen in the dialog, carrying that pattern's location,
                    // scope and name against the same sandbox root.
                    rules = new ParmsJazzIgnoreRule[newPatterns.Count];
                    int i = 0;
                    foreach (Pattern newPattern in newPatterns)
                    {
                        ParmsJazzIgnoreRule rule = new ParmsJazzIgnoreRule();
                        rule.sandboxRoot = sandboxRoot;
                        rule.directoryPath = newPattern.Location;
                        rule.scope = newPattern.Scope;
                        rule.pattern = newPattern.Name;
                        rules[i++] = rule;
                    }
                }
                else
                {
                    // Ignore verb added to the Ignore file for the selected resource only (no the sub-tree)
                    if (!ConfirmIgnoreOnce())
                    {
                        return;
                    }
                    // For relative path p\src\a.txt this gives directoryPath p\src and pattern
                    // a.txt with directory-local scope.
                    rules = new ParmsJazzIgnoreRule[resourcePathsSet.Count];
                    int i = 0;
                    foreach (string resourcePath in resourcePathsSet)
                    {
                        ParmsJazzIgnoreRule rule = new ParmsJazzIgnoreRule();
                        rule.sandboxRoot = sandboxRoot;
                        rule.directoryPath = ResilientPath.GetDirectoryName(resourcePath);
                        rule.scope = "directory-local";
                        rule.pattern = ResilientPath.GetFileName(resourcePath);
                        rules[i++] = rule;
                    }
                }
                OperationRunner<ParmsJazzIgnoreRule[], Object> op = new OperationRunner<ParmsJazzIgnoreRule[], Object>(progressMonitor);
                // Ignore receives the rules array as its input and RunCompleted receives the
                // outcome, with progress shown in the dialog created at the start.
                op.Run(this.Ignore, rules, this.RunCompleted);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.IgnoreTitle, SCMUILibraryResources.IgnoreFailed, e);
            }
            eargs.Handled = true;
        }

        /// <summary>
        /// Returns true only for an explicit Yes; No is the dialog's default answer.
        /// </summary>
        private bool ConfirmIgnoreOnce()
        {
            MessageBoxResult dr1 = MessageDialog.YesNo(SCMUILibraryResources.IgnoreWarningTitle, SCMUILibraryResources.IgnoreWarningMessage, MessageBoxResult.No);
            if (dr1 == MessageBoxResult.Yes)
                return true;
            return false;
        }

        private object Ignore(ParmsJazzIgnoreRule[] rules, IProgressMonitor monitor)
        {
            // Work is split into 10 units: 2 once the target repository and workspace are known,
            // and 8 delegated to the filesystem client through a sub-monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.IgnoreProgress, 10);
            try
            {
                string sandboxRoot = SyncCache.Instance.GetCopyFileArea();
                // The repository and workspace come from the first selected wrapper only and apply
                // to every rule in the batch.
                string repositoryUri = resourceWrappers[0].RepositoryURL;
                string workspaceId = resourceWrappers[0].WorkspaceId;
                monitor.Worked(2);
                // A cancellation requested during setup is checked here, before the ignore
                // patterns are written.
                ProgressMonitorUtil.CheckCancel(monitor);
                FilesystemClient filesystemClient = com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance;
                filesystemClient.AddIgnorePatterns(sandboxRoot, repositoryUri, workspaceId, rules, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                // Done runs on success, cancellation or exception, so the monitor is closed on
                // every path.
                monitor.Done();
            }
            // Returns null because RunCompleted never reads the result.
            return null;
        }

        private void RunCompleted(object input, object result, bool isCancelled, Exception exception)
        {
            // Cancellation is silent; only an exception is reported, under the same title and
            // message as failures in CmdExecuted.
            if (isCancelled)
            {
                return;
            }
            else if (exception != null)
            {
                ExceptionHandler.Handle(SCMUILibraryResources.IgnoreTitle, SCMUILibraryResources.IgnoreFailed, exception);
            } 
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled for a null or empty selection, or when the sync cache has no copy file
            // area, since both are needed to build rules.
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
