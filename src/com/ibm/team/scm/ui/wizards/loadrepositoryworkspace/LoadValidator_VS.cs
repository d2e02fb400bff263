/*
 * Validates a repository workspace load in Visual Studio. It optionally closes file areas and the
 * open solution, makes sure the load folder exists, then asks either the load-rule path or the
 * filesystem client to evaluate the load, and wraps any exception in a CoreException carrying an
 * error status.
 */
using System;
using com.ibm.team.foundation.core;
using System.IO;
using System.Windows;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public class LoadValidator_VS : LoadValidator
    {
        public LoadValidator_VS(DependencyObject parent, LoadWizardData data):base(parent, data)
        {
        }

        protected void CloseFileAreaAndRelated(IProgressMonitor monitor) 
        {
            // Uses the disconnecting-sandbox message as the progress label.
            SandboxUtil_VS.CloseFileAreasAndSolution(monitor, ScmUILibraryCommonMessages.Operation_disconnecting_sandbox);
        }

        protected override LoadEvaluationDTO RunOperation(object arg, IProgressMonitor monitor)
        {
            try
            {
                // The task has 150 units; closing takes 50 and validation takes 30 or 50.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibraryCommonMessages.VALIDATING_LOAD, 150);
                if (data.closeFileAreasAndSolution)
                {
                    // Closing comes before the folder is created and validated, so the open
                    // sandbox and solution are released first.
                    CloseFileAreaAndRelated(new SubProgressMonitor(monitor, 50));
                }
                // Creates any missing parent folders and does nothing if the folder already
                // exists.
                Directory.CreateDirectory(data.LoadPath);
                // A load by load rule validates through the rule instead of the chosen folders.
                if (data.LoadOperation == LoadWizardData.LoadRepoOption.LOAD_USING_LOADRULE)
                {
                    return HandleLoadRule(new SubProgressMonitor(monitor, 30));
                }
                // Validates the chosen folders and sandbox subfolder of the workspace against the
                // load path.
                return FilesystemClient.DefaultInstance.ValidateLoadWorkspace(data.LoadPath, data.Repository, data.WorkspaceItemId, data.FoldersToLoad, data.SandboxSubfolder, new SubProgressMonitor(monitor, 50));
                
            }
            catch (Exception e)
            {
                // Every failure, including a CoreException raised by a callee, is rewrapped with
                // this message and keeps the original as the inner exception.
                throw new CoreException(new Status(Severity.ERROR, ScmUILibraryCommonMessages.Error_can_not_start_daemon), e);
            }
        }
    }
}
