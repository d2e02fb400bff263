/*
 * Client hooks used around a workspace load: load path, disconnect check, validation, closing file
 * areas, and completion.
 */
using System.Windows;

using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
   public interface IScmClientLoadHelper
   {
      string GetLoadPath();
      /// <summary>
      /// closeAll is passed by ref so the implementation can update the caller's flag.
      /// </summary>
      bool ContinueDisconnect( DependencyObject parent, string dialogTitle, string loadPath, ref bool closeAll );
      bool? VaildateLoad( DependencyObject parent, LoadWizardData data );
      void CloseFileAreasAndRelated( IProgressMonitor monitor );
      void LoadCompleted( LoadWizardData.LoadRepoOption option, string loadPath );
   }
}
