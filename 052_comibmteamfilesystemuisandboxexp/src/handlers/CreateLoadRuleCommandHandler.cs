using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    /// <summary>
    /// Has the daemon create the load rules of the current sandbox, one for each loaded workspace
    /// (from the toolbar button or the sandbox list menu).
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
            return !String.IsNullOrEmpty(SyncCache.Instance.GetCopyFileArea());
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            string sandbox = SyncCache.Instance.GetCopyFileArea();
            OperationRunner<string, List<SandboxLoadRulesResultDTO>> runner = new OperationRunner<string, List<SandboxLoadRulesResultDTO>>(
                new ProgressMonitorDialog(ParentControl, SandboxExplorerResources.CREATE_LOAD_RULE));
            runner.Run(CreateLoadRules, sandbox, CreateLoadRulesCompleted);
        }

        private static List<SandboxLoadRulesResultDTO> CreateLoadRules(string sandbox, IProgressMonitor monitor)
        {
            List<WorkspaceWrapper> workspaces = SyncCache.Instance.GetLoadedWorkspaces();
            monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.CREATE_LOAD_RULE, workspaces.Count);
            try
            {
                List<SandboxLoadRulesResultDTO> result = new List<SandboxLoadRulesResultDTO>();
                foreach (WorkspaceWrapper workspace in workspaces)
                {
                    result.Add(FilesystemClient.DefaultInstance.CreateLoadRule(sandbox, workspace.ItemId, workspace.RepositoryURL, new SubProgressMonitor(monitor, 1)));
                }
                return result;
            }
            finally
            {
                monitor.Done();
            }
        }

        private void CreateLoadRulesCompleted(string sandbox, List<SandboxLoadRulesResultDTO> result, bool isCancelled, Exception error)
        {
            if (error != null)
            {
                ExceptionHandler.Handle(ParentControl, SandboxExplorerResources.CREATE_LOAD_RULE, SandboxExplorerResources.CREATE_LOAD_RULE, error);
            }
        }
    }
}
