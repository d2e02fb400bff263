/*
 * Validates a planned load in a blocking operation, showing progress either in the status area of
 * one of two wizard pages or in a dialog, and then reads the outcome. For RELOAD_OUT_OF_SYNC it
 * asks the filesystem client for out-of-sync items and rebuilds data.FoldersToLoad and
 * loadProblems from them. For every other option it optionally closes file areas, creates the load
 * directory and validates the load from a load rule or a folder list. RunCompleted then sorts the
 * result into blocking errors and collisions stored on data. Validate returns null after an error,
 * otherwise the canContinueLoad flag.
 */
using com.ibm.team.foundation.core;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.status;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.resources;
using Component = com.ibm.team.scm.Component;
using System.IO;
using com.ibm.team.filesystem.client.rest;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{

	public class LoadValidator
	{
		protected readonly DependencyObject parent;
		protected readonly LoadWizardData data;
		/// <summary>
		/// Written only by RunCompleted; the out-of-sync path leaves it at its current value.
		/// </summary>
		private bool canContinueLoad;
		/// <summary>
		/// Set true when an operation finishes with an error, which makes Validate return null.
		/// </summary>
		public bool IsValidationFailed { get; set; }

		public LoadValidator(DependencyObject parent, LoadWizardData data)
		{
			this.parent = parent;
			this.data = data;

		}

		public bool? Validate()
		{
			return StartOperationRunner();
		}

		private bool? StartOperationRunner()
		{
			IProgressViewer viewer;
			//if we are running within the LoadRepositoryWorkspacePage then we will change the page to be fixed
			//else we will use the dialog
			if (parent is LoadRepositoryWorkspacePageFn1)
			{
				LoadRepositoryWorkspacePageFn1 page = (LoadRepositoryWorkspacePageFn1)parent;
				viewer = new EmbeddedProgressViewer(page._StatusMessage, false, page);
			}
			else if (parent is LoadRepositoryWorkspacePageFn2)
			{
				LoadRepositoryWorkspacePageFn2 page = (LoadRepositoryWorkspacePageFn2)parent;
				viewer = new EmbeddedProgressViewer(page._StatusMessage, false, page);
			}
			else
			{
				viewer = new ProgressMonitorDialog(parent, SCMUILibraryResources.LoadValidator_progress_dialog_title);
			}


			// Reload-out-of-sync checks sync state instead of evaluating a load; every other
			// option goes through RunOperation and RunCompleted.
			if (data.LoadOperation == LoadWizardData.LoadRepoOption.RELOAD_OUT_OF_SYNC)
			{
				OperationRunner<object, VerifyInSyncResultDTO> operationRunner = new OperationRunner<object, VerifyInSyncResultDTO>(viewer);
				operationRunner.IsBlocking = true;
				operationRunner.Run(new OperationRunner<object, VerifyInSyncResultDTO>.RunWithProgress(ReSyncOperation),
					null, new OperationRunner<object, VerifyInSyncResultDTO>.RunCompleted(ReSyncCompleted));
			}
			else
			{
				OperationRunner<object, LoadEvaluationDTO> operationRunner = new OperationRunner<object, LoadEvaluationDTO>(viewer);
				operationRunner.IsBlocking = true;
				operationRunner.Run(new OperationRunner<object, LoadEvaluationDTO>.RunWithProgress(RunOperation),
					null, new OperationRunner<object, LoadEvaluationDTO>.RunCompleted(RunCompleted));

			}

			// The flags are read right after Run, so this relies on the blocking runner having
			// finished the completion callback. Null means validation failed, false means the load
			// must stop or wait for a prompt, and true means it can proceed.
			if (IsValidationFailed)
			{
				return null;
			}
			return canContinueLoad;

		}

		/// <summary>
		/// Asks for the out-of-sync items of data.InitialComponentItemIds in the workspace at the
		/// repository URI.
		/// </summary>
		protected VerifyInSyncResultDTO ReSyncOperation(object arg, IProgressMonitor monitor)
		{
			return FilesystemClient.DefaultInstance.GetOutOfSyncItems(data.Repository.ConnectionInfo.RepositoryURI,
				data.WorkspaceItemId,
				data.InitialComponentItemIds, false, monitor);
		}

		protected void ReSyncCompleted(object arg, VerifyInSyncResultDTO result, bool isCancelled, System.Exception error)
		{
			// A cancelled check leaves data and the flags untouched.
			if (isCancelled)
			{
				return;
			}
			if (error != null)
			{
				// As in RunCompleted, an error marks validation as failed, so Validate returns null.
				ExceptionHandler.Handle(data.DialogTitle,
						error.Message,
						error);
				IsValidationFailed = true;
				return;
			}
			// When nothing is out of sync, data.FoldersToLoad and loadProblems keep their earlier
			// values.
			if (result.OutOfSyncShares != null && result.OutOfSyncShares.Length > 0)
			{
				//Client has reported that one or more shares are out of sync
				//Enable Load workspace validations and replace with foldersInComponent with out of sync items.
				data.clearLoadProblems();
				List<FilesystemClient.FoldersInComponent> foldersInComponents = new List<FilesystemClient.FoldersInComponent>();
				foreach (ShareDTO share in result.OutOfSyncShares)
				{
					PathDTO shareURI = share.Path;
					// Each path segment becomes both a load problem and a folder to load under the
					// share's component and root; a share with two segments adds two entries to
					// each list.
					foreach (string path in shareURI.Segments)
					{
						data.loadProblems.Add(new LoadProblem(path));
						foldersInComponents.Add(new FilesystemClient.FoldersInComponent(share.ComponentItemId, share.RootVersionableItemId, path));
					}

				}
				// The collected folders replace the previous FoldersToLoad entirely.
				data.FoldersToLoad = foldersInComponents.ToArray();
			}
		}

		protected void CloseFileAreaAndRelated(IProgressMonitor monitor)
		{
			SandboxUtil.CloseFileAreas(monitor, SCMUILibraryResources.Operation_disconnecting_sandbox);
		}

		/// <summary>
		/// The load rule comes either from a repository file named by component and file item ids,
		/// or from a local file, depending on UseRemoteLoadRule.
		/// </summary>
		protected LoadEvaluationDTO HandleLoadRule(IProgressMonitor monitor)
		{
			if (data.UseRemoteLoadRule)
			{
				return FilesystemClient.DefaultInstance.ValidateLoadFromLoadRule(data.LoadPath,
					data.Repository,
					data.WorkspaceItemId,
					data.LoadRuleComponentId,
					data.LoadRuleFileItemId,
					monitor);
			}
			else
			{
				return FilesystemClient.DefaultInstance.ValidateLoadFromLoadRule
					(data.LoadPath,
					data.Repository, data.WorkspaceItemId,
					data.LocalLoadRuleFile, monitor);
			}
		}

		protected virtual LoadEvaluationDTO RunOperation(object arg, IProgressMonitor monitor)
		{
			try
			{
				// Declares 150 units of work: 50 for closing file areas when requested, then 30
				// for load-rule validation or 50 for folder validation.
				monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.VALIDATING_LOAD, 150);
				if (data.closeFileAreasAndSolution)
				{
					CloseFileAreaAndRelated(new SubProgressMonitor(monitor,50));
				}

				// CreateDirectory creates any missing parent folders and does nothing if the
				// directory already exists.
				Directory.CreateDirectory(data.LoadPath);                 

				if (data.LoadOperation == LoadWizardData.LoadRepoOption.LOAD_USING_LOADRULE)   
				{
					return HandleLoadRule(new SubProgressMonitor(monitor, 30));
				}
				else
				{
					return FilesystemClient.DefaultInstance.ValidateLoadWorkspace(data.LoadPath,

						data.Repository, data.WorkspaceItemId,
						data.FoldersToLoad,
						data.SandboxSubfolder,
						new SubProgressMonitor(monitor, 50));
				}
			}
			catch (Exception ex)
			{
				// Any failure is rethrown as a CoreException with an error status and a localized
				// message, keeping the original exception as its cause.
				throw new CoreException(
					new Status(Severity.ERROR, 
					SCMUILibraryResources.Error_validating_workdspace_load) , ex);
			}

		}

		protected void RunCompleted(object arg, LoadEvaluationDTO result, bool isCancelled, System.Exception error)
		{
			// Starts true; a cancel, an error or any problem found below turns it false.
			canContinueLoad = true;

			if (isCancelled)
			{
				canContinueLoad = false;
				return;
			}
			if (error != null)
			{
				ExceptionHandler.Handle(data.DialogTitle,
						error.Message,
						error);
				canContinueLoad = false;
				IsValidationFailed = true;
				return;
			}
			try
			{
				IsValidationFailed = false;
				List<LoadProblem> errors = new List<LoadProblem>();
				List<LoadProblem> collisions = new List<LoadProblem>();
				// Any number of overlapping requests adds one generic error.
				if (null != result.OverlappingLoadRequests && 0 < result.OverlappingLoadRequests.Length)
				{
					errors.Add(new LoadProblem(SCMUILibraryResources.LoadValidator_error_overlapping_loads));
				}
				if (null != result.InvalidLoadRequests && result.InvalidLoadRequests.Length > 0)
				{
					foreach (InvalidLoadRequestDTO invalidLoad in result.InvalidLoadRequests)
					{
						// Only the first reason of each invalid request is kept; requests with an
						// empty reason list add nothing.
						if (0 < invalidLoad.Reason.Length)
						{
							errors.Add(new LoadProblem(invalidLoad.Reason[0]));
						}
					}
				}
				//you want to capture collisions differently in case of Load wizard with single component
				data.FoldersWithCollisions = new List<string>();

				// FoldersWithCollisions was just reset, so it holds only this run's
				// single-location collisions.
				if (null != result.Collisions && result.Collisions.Length > 0)
				{
					foreach (CollisionDTO collision in result.Collisions)
					{
						// A collision with more than one load location is a blocking error. A
						// single-location collision is a soft problem whose versionable item id is
						// recorded.
						if (collision.LoadLocations.Length > 1)
						{
							errors.Add(new LoadProblem(collision.Detail));
						}
						else
						{
							collisions.Add(new LoadProblem(collision.Detail));
							string versionableItemId = collision.LoadLocations[0].VersionableItemId;
							data.FoldersWithCollisions.Add(versionableItemId);
						}
					}
				}

				// The multiple-sandbox prompt runs only when data.MultipleSandboxCheckRequired is
				// set; entries without a conflicting workspace name are skipped.
				if (data.MultipleSandboxCheckRequired && null != result.MultipleSandboxLoads && result.MultipleSandboxLoads.Length > 0)
				{
					StringBuilder sb = new StringBuilder();
					foreach (MultipleSandboxLoadDTO multipleSandboxesFound in result.MultipleSandboxLoads)
					{
						if (multipleSandboxesFound.RemoteLoadConflictWorkspaceName != null)
						{
							sb.Append(FilesystemClientResourceUtil.MULTIPLE_SANDBOX_LOAD_MESSAGE);
							sb.Append("\n");
							sb.Append(FilesystemClientResourceUtil.REASON + " :");
							sb.Append("\n");
							sb.Append(string.Format(FilesystemClientResourceUtil.MULTIPLE_SANDBOX_LOAD_DETAIL,
								multipleSandboxesFound.RemoteLoadConflictWorkspaceName,
								multipleSandboxesFound.RemoteLoadConflictPath,
								multipleSandboxesFound.RemoteLoadConflictHostName));

							MessageBoxResult continueWithMultipleSanbox = MessageDialog.OkCancel(parent,
								FilesystemClientResourceUtil.MULTIPLE_SANDBOX_SHARE_TITLE,
								sb.ToString(), MessageBoxResult.Cancel);

							// Cancel clears MultipleSandboxCheckRequired and returns at once,
							// skipping the error and collision handling below.
							if (continueWithMultipleSanbox == MessageBoxResult.Cancel)
							{
								data.MultipleSandboxCheckRequired = false;
								return;
							}
							else
							{
								data.MultipleSandboxCheckRequired = true;
							}

						}
					}

				}

				//For now we are preventing overlapping loads for load to stream or workspace
				if (errors.Count > 0)
				{
					// Blocking errors take precedence: loadProblems receives only the errors and
					// CanContinueLoadAfterPrompt is cleared.
					data.loadProblems = errors;
					data.CanContinueLoadAfterPrompt = false;
					canContinueLoad = false;
					return;
				}
				else if (collisions.Count > 0)
				{
					// With only collisions, loadProblems holds them and CanContinueLoadAfterPrompt
					// is set, while Validate still returns false.
					data.loadProblems = collisions;
					data.CanContinueLoadAfterPrompt = true;
					canContinueLoad = false;
				}
			}
			catch (Exception e)
			{
				// An exception while reading the result is only traced as a warning.
				// canContinueLoad keeps whatever value it had at that moment.
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "LoadWizardData::RunCompleted " + e);
			}
		}

		#region Helpers
		/// <summary>
		/// Collects distinct component ids, in first-seen order, from collisions with exactly one
		/// load location; multi-location collisions are ignored.
		/// </summary>
		private List<string> GetAllComponentsWithCollision(CollisionDTO[] collisionDtos)
		{
			List<string> loadableComponents = new List<string>();
			foreach (CollisionDTO collision in collisionDtos)
			{
				if (collision.LoadLocations.Length == 1)
				{
					//We don't want replica module to have same load location in 2 places
					string componentItemId = collision.LoadLocations[0].ComponentItemId;
					if (!loadableComponents.Contains(componentItemId))
					{
						loadableComponents.Add(componentItemId);
					}
				}
			}
			return loadableComponents;
		}

		/// <summary>
		/// Lists each component of data's workspace as a FoldersInComponent rooted at the
		/// component's root folder and named after the component. The list is fetched in a blocking
		/// run with its own progress dialog.
		/// </summary>
		private List<FilesystemClient.FoldersInComponent> GetComponentFoldersForWorkspace()
		{
			ScmClient scmService = ScmClient.DefaultInstance;


			List<FilesystemClient.FoldersInComponent> componentsInWorkspace = null;
			IProgressViewer viewer = new ProgressMonitorDialog(parent, SCMUILibraryResources.LoadValidator_progress_dialog_title);
			OperationRunner<LoadWizardData, List<FilesystemClient.FoldersInComponent>> operationRunner = new OperationRunner<LoadWizardData, List<FilesystemClient.FoldersInComponent>>(viewer);
			operationRunner.IsBlocking = true;

			operationRunner.Run(
				delegate(LoadWizardData input, IProgressMonitor monitor)
				{
					// Ten units are declared, eight of them for fetching the components.
					monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.LoadValidator_progress_dialog_title, 10);
					Component[] components = scmService.GetComponentsByWorkspace(input.Repository, input.WorkspaceItemId,
						new SubProgressMonitor(monitor, 8));

					List<FilesystemClient.FoldersInComponent> foldersInWorkspace = new List<FilesystemClient.FoldersInComponent>(components.Length);

					foreach (Component component in components)
					{
						foldersInWorkspace.Add(new FilesystemClient.FoldersInComponent(component.ItemId, component.RootFolder.ItemId,
							component.Name));
					}

					return foldersInWorkspace;
				}, data,
				delegate(LoadWizardData input, List<FilesystemClient.FoldersInComponent> result, bool cancelled, Exception error)
				{
					componentsInWorkspace = result;
				});

			// If the completion callback received null, an empty list is returned instead.
			return componentsInWorkspace == null ? new List<FilesystemClient.FoldersInComponent>(0) : componentsInWorkspace;

		}
		#endregion Helpers


	}

}
