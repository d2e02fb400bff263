/*
 * Generates load rule files for the current sandbox. PerformExecute asks LoadRuleGenerationData
 * for the file list and lets the user confirm the destination folder. It then hands the data to an
 * OperationRunner, which runs CreateLoadRules under a progress dialog and afterwards calls
 * CreateLoadRulesCompleted. CreateLoadRules fills the data's files with the daemon's rules and
 * writes them, while the completion only reports errors.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    /// <summary>
    /// Writes the load rules of the current sandbox, one file per loaded workspace, into a folder
    /// the user picks (from the toolbar button or the sandbox list menu). The daemon creates the
    /// rules; LoadRuleGenerationData names the files.
    /// </summary>
    public class CreateLoadRuleCommandHandler : SandboxAbstractCommandHandler
    {
        public enum CommandSource { CONTEXTMENU, BUTTON }

        public CreateLoadRuleCommandHandler(TreeView parentUI, ICommand command)
            : base(parentUI, command)
        {
        }

        public override string ActionTitle
        {
            get { return SandboxExplorerConstants.GENERATE_LOAD_RULES_ACTION_NAME; }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // The command parameter is not consulted, so the button and the menu are both enabled
            // only when a copy file area is set and SyncCache has a current sandbox.
            return !String.IsNullOrEmpty(SyncCache.Instance.GetCopyFileArea()) && SyncCache.Instance.CurrentSandbox != null;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            LoadRuleGenerationData data = new LoadRuleGenerationData(SyncCache.Instance.CurrentSandbox);
            data.Initialize();
            // With no files to write, the command ends quietly before any folder is asked for.
            if (data.LoadRuleFiles.Count == 0)
            {
                return;
            }
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.Description = SandboxExplorerResources.CREATE_LOAD_RULE;
                // The dialog opens on the folder the data proposes, and the user's choice replaces
                // it only on OK with a non-empty path.
                dialog.SelectedPath = data.DestinationFolder;
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK || String.IsNullOrEmpty(dialog.SelectedPath))
                {
                    return;
                }
                data.DestinationFolder = dialog.SelectedPath;
            }
            OperationRunner<LoadRuleGenerationData, object> runner = new OperationRunner<LoadRuleGenerationData, object>(
                new ProgressMonitorDialog(ParentControl, SandboxExplorerResources.CREATE_LOAD_RULE));
            runner.Run(CreateLoadRules, data, CreateLoadRulesCompleted);
        }

        /// <summary>Has the daemon create the rules of the sandbox's loaded workspaces and writes each to its file.</summary>
        internal static object CreateLoadRules(LoadRuleGenerationData data, IProgressMonitor monitor)
        {
            // Ten units: eight go to the daemon call and two are counted once the files are
            // written.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.CREATE_LOAD_RULE, 10);
            try
            {
                SandboxLoadRulesResultDTO result = FilesystemClient.DefaultInstance.CreateLoadRule(data.SandboxPath, null, null, new SubProgressMonitor(monitor, 8));
                data.UpdateLoadRuleContent(result == null ? null : result.LoadRules);
                // CreateDirectory builds any missing parent folders and does nothing when the
                // folder already exists.
                Directory.CreateDirectory(data.DestinationFolder);
                foreach (LoadRuleFile file in data.LoadRuleFiles)
                {
                    // Files whose content is still null after the update are skipped.
                    // File.WriteAllText replaces an existing file of the same name. An exception
                    // in this loop leaves the files written so far in place.
                    if (file.Content != null)
                    {
                        File.WriteAllText(Path.Combine(data.DestinationFolder, file.Filename), file.Content);
                    }
                }
                monitor.Worked(2);
                return null;
            }
            finally
            {
                // Done runs in the finally block, so the monitor is finished on failure too.
                monitor.Done();
            }
        }

        private void CreateLoadRulesCompleted(LoadRuleGenerationData data, object result, bool isCancelled, Exception error)
        {
            // Only failures are shown; success and cancellation end without a message.
            if (error != null)
            {
                ExceptionHandler.Handle(ParentControl, SandboxExplorerResources.CREATE_LOAD_RULE, SandboxExplorerResources.CREATE_LOAD_RULE, error);
            }
        }
    }
}
