/*
 * Defines the hooks the load-repository-workspace wizard uses around a load, plus a default
 * implementation. The default takes the load path from the sync cache's copy file area and asks
 * the user before disconnecting a different copy file area. It hands validation to LoadValidator
 * and closes file areas through SandboxUtil. LoadCompleted is virtual and empty, so subclasses can
 * add post-load behaviour.
 */
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using System;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
	public interface IScmClientLoadHelper
	{
		string GetLoadPath();

		bool ContinueDisconnect(DependencyObject parent, string dialogTitle, string loadPath, ref bool closeAll);

		/// <summary>
		/// Returns null when validation itself failed, matching what LoadValidator.Validate
		/// returns.
		/// </summary>
		bool? VaildateLoad(DependencyObject parent, LoadWizardData data);

		void LoadCompleted(LoadWizardData.LoadRepoOption option, string loadPath);

		void CloseFileAreasAndRelated(IProgressMonitor monitor);
	}

	public class DefaultScmClientLoadHelper : IScmClientLoadHelper
	{
		public string GetLoadPath()
		{
			return SyncCache.Instance.GetCopyFileArea();
		}

		public bool ContinueDisconnect(DependencyObject parent, string dialogTitle, string loadPath, ref bool closeAll)
		{
			// closeAll starts false, so the caller sees false whenever no prompt is shown or the
			// user cancels.
			closeAll = false;
			string cfa = SyncCache.Instance.GetCopyFileArea();

						
			// A null copy file area, or one equal to loadPath ignoring case, needs no disconnect;
			// for example C:\Work and c:\work count as the same.
			if (cfa != null && !string.Equals(cfa, loadPath,StringComparison.OrdinalIgnoreCase)) 
			{
				string DisconnectMessage = SCMUILibraryResources.Disonnect_cfa_dialog_message;
				MessageBoxResult mbResult = MessageDialog.OkCancel(parent, dialogTitle, DisconnectMessage, MessageBoxResult.Cancel);
				// Any answer other than OK, including closing the dialog, aborts with false.
				if (MessageBoxResult.OK != mbResult)
				{
					return false;
				}
				closeAll = true;
			}
			return true;
		}

		public bool? VaildateLoad(DependencyObject parent, LoadWizardData data)
		{
			LoadValidator loader = new LoadValidator(parent, data);
			return loader.Validate();

		}

		public virtual void LoadCompleted(LoadWizardData.LoadRepoOption option, string loadPath)
		{
			//Do nothing
		}

		public void CloseFileAreasAndRelated(IProgressMonitor monitor)
		{
			SandboxUtil.CloseFileAreas(monitor, ScmUILibraryCommonMessages.Operation_disconnecting_sandbox);
		}
	}
}
