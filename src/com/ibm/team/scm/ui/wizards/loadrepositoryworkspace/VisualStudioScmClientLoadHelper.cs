/*
 * Supplies Visual Studio behaviour to the load wizard. It picks a default load path from the
 * cached copy file area or from the solution folder, and asks before disconnecting a different
 * copy file area. It also runs LoadValidator_VS, offers to open solutions after some kinds of
 * load, and closes file areas and the solution.
 */
using System.Windows;

using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public class VisualStudioScmClientLoadHelper : IScmClientLoadHelper
    {
        public string GetLoadPath() {        
            // The cached copy file area wins, and the solution folder is looked at only when the
            // cache returns null.
            string loadPath = SyncCache.Instance.GetCopyFileArea();
            if(loadPath == null)
            {
                string solutionDirectory = ScmUtil.GetSolutionDirectory();
				// An empty solution directory leaves loadPath null.
				if (solutionDirectory.Length > 0)
				{
					loadPath = FilesystemClient.DefaultInstance.GetCopyFileArea(solutionDirectory);
				}
            }
        return loadPath;
        }

        public bool ContinueDisconnect(DependencyObject parent, string dialogTitle, string loadPath, ref bool closeAll)
        {
            closeAll = false;
            string copyFileArea = SyncCache.Instance.GetCopyFileArea();
			// The comparison ignores case, so C:\Work and c:\work count as the same area and no
			// prompt is shown.
			if (copyFileArea != null && !string.Equals(copyFileArea, loadPath, System.StringComparison.OrdinalIgnoreCase))
			{
                // The message depends on whether a solution directory is known, because an empty
                // directory gets the copy-file-area wording.
                string dialogMessage = (ScmUtil.GetSolutionDirectory() == string.Empty) ?ScmUILibraryCommonMessages.Disonnect_cfa_dialog_message: ScmUILibrary_VSResources.Disconnect_dialog_message;
                // Cancel is the default, and any answer but OK stops the disconnect with closeAll
                // still false.
                if (MessageDialog.OkCancel(parent, dialogTitle, dialogMessage, MessageBoxResult.Cancel) != MessageBoxResult.OK)
				{
					return false;
				}
				// Tells the caller that everything must be closed before the load goes on.
				closeAll = true;// close everything
			}
			return true;

        }

        public bool? VaildateLoad(DependencyObject parent, LoadWizardData data)
        {
            LoadValidator_VS validator = new LoadValidator_VS(parent, data);
            // Returns the validator's nullable result unchanged.
            return validator.Validate();
        }

        /// <summary>
        /// Only loads of components, component roots or chosen folders offer to open solutions, and only when the preference
        /// asks to prompt.
        /// </summary>
        public void LoadCompleted(LoadWizardData.LoadRepoOption option, string loadPath)
        {
            if (option == LoadWizardData.LoadRepoOption.COMPONENT_LOAD
                || option == LoadWizardData.LoadRepoOption.COMPONENT_ROOTS
                || option == LoadWizardData.LoadRepoOption.BROWSE_FOLDERS_LOAD
                )
            {
                // When the preference is off, the load ends with no question asked.
                if (ScmPreferences.Instance.PromptUserForSolutionOpen)
                {
                    string title = ScmUILibraryCommonMessages.LoadWizardData_load_dialog_title;
                    string question = ScmUILibrary_VSResources.LoadWizardData_open_multiple_solution_dialog_title;
                    if (MessageDialog.YesNo(title, question, MessageBoxResult.Yes, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        // Passes the load path so the dialog can offer the solutions found under
                        // it.
                        ScmUtil.OpenSolutionAndProjectDialog(loadPath);
                    }
                }
            }
            
        }

        public void CloseFileAreasAndRelated(IProgressMonitor monitor)
        {
            // Makes the same call as LoadValidator_VS.CloseFileAreaAndRelated, with the same
            // progress message.
            SandboxUtil_VS.CloseFileAreasAndSolution(monitor, ScmUILibraryCommonMessages.Operation_disconnecting_sandbox);
        }
    }
}
