using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.resources;

namespace com.ibm.team.scm.workitem.util
{
	/// <summary>
	/// Checks that run before an operation: find which paths are shared, and confirm that their
	/// repositories are logged in.
	/// </summary>
	class PreOperationUtility
	{
		/// <summary>
		/// This method goes through a group of checks prior to calling the regularly scheduled operation methods.  This method
		/// will show the user the list of out of sync and disconnected resources found during prescan, or call the PostRunMethod,
		/// whichever is required first.
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="sandbox"></param>
		/// <param name="sharedirArray"></param>
		/// <param name="NoSharedPropertiesMethod">The method to call if we did not find any shared resources</param>
		/// <param name="PostRunMethod">The method to call if the pre-run checks complete to the user's satisfaction</param>
		public static void PreOperationLogin(DependencyObject parent, string sandbox, string[] sharedirArray, System.Threading.ThreadStart NoSharedPropertiesMethod, System.Threading.ThreadStart PostRunMethod)
		{
			PreOperationLogin(parent, sandbox, sharedirArray, (Delegate)NoSharedPropertiesMethod, (Delegate)PostRunMethod);
		}

		public static void PreOperationLogin(DependencyObject parent, string sandbox, string[] sharedirArray, Delegate NoSharedPropertiesMethod, Delegate PostRunMethod)
		{
			ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(parent, ScmWorkItemLibraryResources.DeliverAll);

			// The callback uses DynamicInvoke, so the delegates passed in must take no arguments.
			new OperationRunner<object, ResourcePropertiesDTO[]>(progressDialog) { IsBlocking = true, CanCancel = true }.Run(
				delegate(object inparm, IProgressMonitor monitor)
				{
					ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.Getting_Resouce_information, 100);

					// Get the properties of the directories
					FilesystemUtil.GetResourcePropertiesArgs[] getPropertiesArgs = new FilesystemUtil.GetResourcePropertiesArgs[sharedirArray.Length];
					int i = 0;
					foreach (string path in sharedirArray)
					{
						getPropertiesArgs[i] = new FilesystemUtil.GetResourcePropertiesArgs(sandbox, path);
						i++;
					}

					monitor.Worked(20);
					return FilesystemUtil.DoGetResourceProperties(getPropertiesArgs, new SubProgressMonitor(monitor, 80));
				},
				new object(),
				delegate(object inparm, ResourcePropertiesDTO[] properties, bool isCancelled, Exception error)
				{
					if (isCancelled)
						return;

					if (error != null)
					{
						// An out-of-sync workspace gets its own warning instead of the generic
						// deliver error.
						WorkspaceOutofSyncException syncException = error as WorkspaceOutofSyncException;
						if (syncException != null)
						{
							FilesystemUtil.WarnOutOfSyncWorkspaces(syncException);
							return;
						}

						ExceptionHandler.Handle(ScmWorkItemLibraryResources.DeliverAll, ScmWorkItemLibraryResources.DeliverError, error);
						return;
					}

					List<ResourcePropertiesDTO> sharedProperties = new List<ResourcePropertiesDTO>();

					Action action = () =>
					{
						foreach (ResourcePropertiesDTO resource in properties) { if (resource.Shared) sharedProperties.Add(resource); }
					}; action.DynamicInvoke();

					// If no path is shared, only NoSharedPropertiesMethod runs.
					if (sharedProperties.Count == 0)
					{
						NoSharedPropertiesMethod.DynamicInvoke();
						return;	// no shares, no deliver : done
					}

					// get the repos of the shared resources, and make sure they are logged in
					IList<string> disconnectedRepos = GetDisconnectedRepos(progressDialog.Dispatcher, sharedProperties);

					if (disconnectedRepos.Count == 0)
					{
						PostRunMethod.DynamicInvoke();
						return;
					}

					// PostRunMethod is skipped when any repository is disconnected; the user gets
					// only the list.
					ShowDisconnectedReposMessage(disconnectedRepos);
				});
		}

		private static void ShowDisconnectedReposMessage(IEnumerable<string> disconnectedRepos)
		{
			System.Text.StringBuilder message = new System.Text.StringBuilder();
			// The leading blank line puts the repository list on its own lines inside the
			// formatted message.
			message.AppendLine();

			foreach (string disconnectedRepo in disconnectedRepos) { message.AppendLine(disconnectedRepo); }
			string localMessage = string.Format(ScmWorkItemLibraryResources.REPOSITORIES_NOT_CONNECTED, message.ToString());
			MessageDialog.Info(ScmWorkItemLibraryResources.DeliverChanges, localMessage);
		}

		/// <summary>
		/// The dispatcher is passed through so the connection check can reach the UI thread.
		/// </summary>
		private static IList<string> GetDisconnectedRepos(Dispatcher d, IEnumerable<ResourcePropertiesDTO> sharedProperties)
		{
			List<string> disconnectedRepos = new List<string>();

			foreach (ResourcePropertiesDTO sharedProperty in sharedProperties)
			{
				string repoUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(sharedProperty.Share.RepositoryId);
				if (!CommonLoginUtils.IsRepoLoggedIn(RepositoryConnectionUtils.ValidateRepositoryConnection(d, repoUrl)))
				{
					disconnectedRepos.Add(repoUrl);
				}
			}

			return disconnectedRepos;
		}
	}
}
