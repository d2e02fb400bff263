using System.Collections.Generic;

namespace com.ibm.team.filesystem.client
{
	using IProgressMonitor = com.ibm.team.foundation.core.operationrunner.IProgressMonitor;
	using ParmsSandboxListening = com.ibm.team.filesystem.client.rest.parameters.ParmsSandboxListening;
	using ParmsSetVersionablePermissionsRequest = com.ibm.team.filesystem.client.rest.parameters.ParmsSetVersionablePermissionsRequest;
	using FilesystemClientResources = com.ibm.team.filesystem.client.resources.FilesystemClientResources;
	using ParmsGetShares = com.ibm.team.filesystem.client.rest.parameters.ParmsGetShares;
	using IFilesystemRestClient = com.ibm.team.filesystem.service.rest.IFilesystemRestClient;
	using ShareDTO = com.ibm.team.filesystem.rest.client.core.ShareDTO;
	using TeamRepositoriesDTO = com.ibm.team.filesystem.rest.client.core.TeamRepositoriesDTO;
	using TeamRepositoryDTO = com.ibm.team.filesystem.rest.client.core.TeamRepositoryDTO;
	using ResilientPath = com.ibm.team.foundation.core.io.ResilientPath;
	using ProgressMonitorUtil = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil;
	using SubProgressMonitor = com.ibm.team.foundation.core.operationrunner.SubProgressMonitor;
	using PathUtil = com.ibm.team.foundation.dtos.PathUtil;
	using CommonMessages = com.ibm.team.foundation.ui.util.CommonMessages;
	using ITeamRepository = com.ibm.team.repository.common.ITeamRepository;
	using TeamRepositoryState = com.ibm.team.repository.common.TeamRepositoryState;
	using TeamRepositoryClient = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient;
	using ParmsTeamRepository = com.ibm.team.filesystem.client.rest.parameters.ParmsTeamRepository;
	using SyncViewFiltersDTO = com.ibm.team.filesystem.rest.client.sync.SyncViewFiltersDTO;
	using ParmsSyncViewFilters = com.ibm.team.filesystem.client.rest.parameters.ParmsSyncViewFilters;
	using ParmsGetAcceptQueue = com.ibm.team.filesystem.client.rest.parameters.ParmsGetAcceptQueue;
	using AcceptQueueDTO = com.ibm.team.filesystem.rest.client.patch.AcceptQueueDTO;
	using ParmsAbortCurrentPatch = com.ibm.team.filesystem.client.rest.parameters.ParmsAbortCurrentPatch;
	using AbortCurrentPatchResultDTO = com.ibm.team.filesystem.rest.client.patch.AbortCurrentPatchResultDTO;
	using ParmsCompleteCurrentPatch = com.ibm.team.filesystem.client.rest.parameters.ParmsCompleteCurrentPatch;
	using CompleteCurrentPatchResultDTO = com.ibm.team.filesystem.rest.client.patch.CompleteCurrentPatchResultDTO;
	using ParmsRemoveFromAcceptQueue = com.ibm.team.filesystem.client.rest.parameters.ParmsRemoveFromAcceptQueue;
	using ParmsReorderAcceptQueue = com.ibm.team.filesystem.client.rest.parameters.ParmsReorderAcceptQueue;
	using ParmsProcessAcceptQueue = com.ibm.team.filesystem.client.rest.parameters.ParmsProcessAcceptQueue;
	using ProcessAcceptQueueResultDTO = com.ibm.team.filesystem.rest.client.patch.ProcessAcceptQueueResultDTO;
	using ParmsUpdateCurrentPatch = com.ibm.team.filesystem.client.rest.parameters.ParmsUpdateCurrentPatch;
	using UpdateCurrentPatchResultDTO = com.ibm.team.filesystem.rest.client.patch.UpdateCurrentPatchResultDTO;
	using ParmsCreateCurrentPatch = com.ibm.team.filesystem.client.rest.parameters.ParmsCreateCurrentPatch;
	using ParmsResolveLocalConflicts = com.ibm.team.filesystem.client.rest.parameters.ParmsResolveLocalConflicts;
	using AutoResolveLocalConflictsResultDTO = com.ibm.team.filesystem.rest.client.conflict.AutoResolveLocalConflictsResultDTO;

	/// <summary>
	/// Common client API to the Filesystem REST services.
	/// 
	/// Contains methods which perform common client operations.
	/// Error and cancellation handling is included.
	/// </summary>
	public partial class FilesystemClient
	{
		/// <summary>
		/// Disable Sandbox Listeners </summary>
		/// <param name="monitor"> progress dialog </param>
		public virtual void DisableSandboxListening(IProgressMonitor monitor)
		{
			// Out of 10 units of work, 2 go to obtaining the REST client and 8 go to the request
			// itself.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.DisableSandboxListening, 10);
			ParmsSandboxListening parms = new ParmsSandboxListening();
			// Sending false switches sandbox listening off. This method has no way to switch it
			// back on.
			parms.enable = false;

			try
			{
				FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).postSandboxListeningEnablement(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				// Done runs in the finally block, so the monitor is closed even when the request
				// throws.
				monitor.Done();
			}
		}

		public virtual void SetVersionablePermissions(ParmsSetVersionablePermissionsRequest parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.AccessPermission_SetAccess, 10);
			try
			{
				FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).postSetVersionablePermissions(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Get the URL of the repository. </summary>
		/// <param name="repositoryId"> id of the team repository to find. </param>
		/// <returns> url of the team repository or null if not logged in. </returns>
		public virtual string GetRepositoryUrl(string repositoryId)
		{
			// The lookup covers only repositories known to this client session. Null means no
			// repository with that id is known.
			ITeamRepository teamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(repositoryId);
			if (teamRepository != null)
			{
				return teamRepository.ConnectionInfo.RepositoryURI;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns all of the Sandbox shares' top level folders.
		/// This is the first level of sub folders in the sandbox on disk.
		/// This method is used to identify a sandbox folder.
		/// </summary>
		/// <param name="monitor"> </param>
		/// <returns> array of paths which exists in the shares of the provided sandbox.
		/// The paths are relative to the sandbox root. </returns>
		public virtual string[] GetTopLevelFolders(string sandbox, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 10);
			ParmsGetShares parms = new ParmsGetShares();
			parms.sandboxPath = sandbox;
			try
			{
				ShareDTO[] dtos = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).getShares(parms, new SubProgressMonitor(monitor, 8));
				// Returns null, not an empty array, when the sandbox has no shares, so callers
				// must check for null.
				if (dtos != null && dtos.Length > 0)
				{
					string[] result = new string[dtos.Length];
					int count = 0;
					foreach (ShareDTO share in dtos)
					{
						// Share paths are converted with PathUtil.GetResourcePath, so the result
						// is in resource-path form, relative to the sandbox root.
						result[count] = PathUtil.GetResourcePath(share.Path);
						count += 1;
					}
					return result;
				}
			}
			finally
			{
				monitor.Done();
			}
			return null;
		}

		/// <summary>
		/// Returns the Root VersionableItemId for the Sandbox shares.
		/// This method is used to identify a sandbox folder.
		/// </summary>
		/// <param name="monitor"> </param>
		/// <returns> array of RootVersionableItemId which exists in the shares of the provided sandbox.
		///  </returns>
		public virtual string[] GetRootVersionableIds(string sandbox, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 10);
			ParmsGetShares parms = new ParmsGetShares();
			parms.sandboxPath = sandbox;
			try
			{
				ShareDTO[] dtos = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).getShares(parms, new SubProgressMonitor(monitor, 8));
				// Returns null, not an empty array, when the sandbox has no shares. Otherwise the
				// result has one entry per share, in the same order as the shares.
				if (dtos != null && dtos.Length > 0)
				{
					string[] result = new string[dtos.Length];
					int count = 0;
					foreach (ShareDTO share in dtos)
					{
						result[count] = share.RootVersionableItemId;
						count += 1;
					}
					return result;
				}
			}
			finally
			{
				monitor.Done();
			}
			return null;
		}

		/// <summary>
		/// Returns true if the resilientPath is a known sandbox folder.
		/// The boolean parameter "loadedAsAnotherName" is an output parameter.
		/// If it returns true, then the resilientPath parameter really is a folder,
		/// but it was loaded using a nickname. The user can only use this to rename the folder.
		/// </summary>
		/// <param name="resilientPath"> Path of the folder, made relative to the sandbox root. </param>
		/// <param name="monitor">
		/// @return </param>
		public virtual bool IsTopLevelFolder(string sandbox, string resilientPath, out bool loadedAsAnotherName, IProgressMonitor monitor)
		{
			// The out value must be set before any early return, so it starts as false and changes
			// only when a share matches.
			loadedAsAnotherName = false;

			monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 10);
			ParmsGetShares parms = new ParmsGetShares();
			parms.sandboxPath = sandbox;
			try
			{
				ShareDTO[] dtos = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).getShares(parms, new SubProgressMonitor(monitor, 8));
				if (dtos != null && dtos.Length > 0)
				{
					string[] result = new string[dtos.Length];
					int count = 0;
					foreach (ShareDTO share in dtos)
					{
						result[count] = PathUtil.GetResourcePath(share.Path);
						// The given path is made relative to the sandbox and made resilient, so it
						// can be compared with the share paths. The value does not depend on the
						// share, so it is the same on every pass through the loop.
						string canonicalPath = ResilientPath.GetResilientPath(ResilientPath.GetRelativePath(resilientPath, sandbox));
						// Both sides go through GetResilientPath, so the comparison uses the same
						// form for each. The first matching share decides the result and the out
						// flag.
						if (ResilientPath.Equals(ResilientPath.GetResilientPath(result[count]), canonicalPath))
						{
							loadedAsAnotherName = share.IsLoadedWithAnotherName;
							return true;
						}
						count += 1;
					}
					// Shares were returned but none matched. When no shares are returned at all,
					// the method still returns false through the code after the finally block.
					return false;
				}
			}
			finally
			{
				monitor.Done();
			}
			return false;
		}

		/// <summary>
		/// Returns all of the repositories known to the Sandbox repositories file.
		/// This means that a sandbox has already been loaded or an explicit login has occurred.
		/// </summary>
		/// <param name="monitor"> progress dialog </param>
		/// <returns> list of the known repositories which are available in the current session. </returns>
		public virtual List<com.ibm.team.repository.common.ITeamRepository> GetKnownRepositories(IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 10);
			try
			{
				List<com.ibm.team.repository.common.ITeamRepository> list = new List<com.ibm.team.repository.common.ITeamRepository>();

				TeamRepositoriesDTO dtos = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).getTeamRepositories(new SubProgressMonitor(monitor, 5));
				// Sandbox repositories that this client cannot find by id are skipped, so the list
				// can be shorter than the sandbox list.
				if (dtos.Repositories != null && dtos.Repositories.Length > 0)
				{
					foreach (TeamRepositoryDTO dto in dtos.Repositories)
					{
						com.ibm.team.repository.common.ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(dto.RepositoryId);
						if (repo != null)
						{
							list.Add(repo);
						}
					}
				}
				return list;
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Compares the repositories this client is logged into with the repositories recorded by
		/// the sandboxes. A repository is returned when no sandbox knows it, or when it is logged
		/// in here while the matching sandbox entry is not logged in. When no sandbox lists any
		/// repository, only the currently logged-in repositories are returned. Never returns null;
		/// it returns an empty list when there is nothing to log out of.
		/// </summary>
		public virtual List<com.ibm.team.repository.common.ITeamRepository> GetRepositoriesToLogoutFrom(IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 10);
			try
			{
				// The client logins are read before the service call, so both lists describe the
				// same moment only if no login changes while the request runs.
				ITeamRepository[] currentLogins = TeamRepositoryClient.DefaultInstance.GetTeamRepositories();

				List<ITeamRepository> list = new List<ITeamRepository>();

				TeamRepositoriesDTO sandboxLogins = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).getTeamRepositories(new SubProgressMonitor(monitor, 5));

				if (currentLogins != null && currentLogins.Length > 0)
				{
					foreach (ITeamRepository repo in currentLogins)
					{
						// This check does not depend on repo, but it is repeated for each login.
						// It chooses between matching against the sandbox list and the fallback
						// that keeps only logged-in repositories.
						if (sandboxLogins.Repositories != null && sandboxLogins.Repositories.Length > 0)
						{
							bool matchedButNotLoggedIn = false;
							bool matched = false;
							foreach (TeamRepositoryDTO dto in sandboxLogins.Repositories)
							{
								// Ids are compared exactly with Equals, so differences in case or
								// format count as different repositories.
								if (dto.RepositoryId.Equals(repo.RepositoryId))
								{
									matched = true;
									// A match whose sandbox entry is logged in while this client
									// is not logged in is not returned.
									if (repo.State == TeamRepositoryState.LOGGED_IN && !dto.StateLoggedIn)
									{
										matchedButNotLoggedIn = true;
									}
									// Only the first sandbox entry with the same id is considered.
									break;
								}
							}
							// Add repos unknown to the sandboxes, or logged in here but not in the sandbox.
							if (!matched || matchedButNotLoggedIn)
							{
								list.Add(repo);
							}
						}
						else
						{
							// There are no sandboxes defining repositories. Only add the repositories which are currently logged in.
							if (repo.State == TeamRepositoryState.LOGGED_IN)
							{
								list.Add(repo);
							}
						}
					}
				}
				return list;
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Obtains the current contributor id for the current session. </summary>
		/// <param name="repoUrl">
		/// @return
		///  </param>
		public virtual string GetCurrentContributor(string repoUrl, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GETTING_CURRENT_CONTRIBUTOR, 10);
			try
			{
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				// The repository is identified by its URL, not by its id.
				ParmsTeamRepository parms = new ParmsTeamRepository { repositoryUrl = repoUrl };
				TeamRepositoryDTO teamRepoDTO = service.getTeamRepository(parms, new SubProgressMonitor(monitor, 7));
				// A null DTO gives a null result. A DTO without a logged-in contributor passes on
				// whatever value that field holds.
				if (teamRepoDTO != null)
				{
					return teamRepoDTO.ContributorItemIdLoggedInContributor;
				}
			}
			finally
			{
				monitor.Done();
			}
			return null;
		}

		/// <summary>
		/// Splits completeList into consecutive chunks of at most size items, keeping the original
		/// order. The input list is consumed: every item is removed from completeList, so it is
		/// always empty on return. For 7 items and size 3 the result is [3 items], [3 items], [1
		/// item]. An empty input yields an empty outer list.
		/// </summary>
		public static List<List<T>> GetSmallLists<T>(List<T> completeList, int size)
		{
			List<List<T>> results = new List<List<T>>();

			// Each pass removes the items it copied, so the loop ends once the list is empty. A
			// size of zero or less never shrinks the list, so callers must pass a positive size.
			while (completeList.Count > 0)
			{
				// The last chunk takes whatever remains when fewer than size items are left.
				int nbToRetrieve = completeList.Count > size ? size : completeList.Count;
				// GetRange copies the items into a new list, so the chunk is unaffected when
				// RemoveRange shrinks completeList on the next line.
				results.Add(completeList.GetRange(0, nbToRetrieve));
				completeList.RemoveRange(0, nbToRetrieve);
			}

			return results;
		}

		/// <summary>
		/// Updates the baseline filter. </summary>
		/// <param name="hideEmptyBaselines">  </param>
		public virtual void PostSyncViewFilters(bool hideEmptyBaselines, int maxchangesInChangesets, bool showAllFlowTargets, IProgressMonitor monitor)
		{
			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.PostSyncViewFilters, 10);
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));

				ParmsSyncViewFilters parms = new ParmsSyncViewFilters();
				parms.allFlowTargets = showAllFlowTargets;
				// The service stores the opposite flag, "show all baselines", so the hide option
				// is inverted here. It is inverted again when read back in GetSyncViewFilters.
				parms.showAllBaselines = !hideEmptyBaselines;
				parms.maxNumberChangesShownInChangeSet = maxchangesInChangesets;

				service.postSyncViewFilters(parms, new SubProgressMonitor(monitor, 6));
			}
			finally
			{
				// Work is 2 + 6 + 1 out of 10 units. Done closes the monitor even if the post
				// throws.
				monitor.Worked(1);
				monitor.Done();
			}
		}

		/// <summary>
		/// Get the value of the filter. </summary>
		/// <param name="hideEmptyBaselines">  </param>
		public virtual void GetSyncViewFilters(out bool hideEmptyBaselines, out int maxchangesInChangesets, out bool showAllFlowTargets, IProgressMonitor monitor)
		{
			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GetSyncViewFilters, 10);
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				SyncViewFiltersDTO result = service.getSyncViewFilters(new SubProgressMonitor(monitor, 6));
				// This reverses the inversion done in PostSyncViewFilters. For example,
				// ShowAllBaselines = false reads back as hideEmptyBaselines = true.
				hideEmptyBaselines = !result.ShowAllBaselines;
				maxchangesInChangesets = result.MaxNumberChangesShownInChangeSet;
				showAllFlowTargets = result.AllFlowTargets;
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}

		/// <summary>
		/// Set the maximum number of changes shown in a change set. </summary>
		/// <param name="maxchangesInChangesets"> </param>
		/// <param name="monitor">  </param>
		public virtual void SetMaxChangesInChangesets(int maxchangesInChangesets, IProgressMonitor monitor)
		{
			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.Setting_Max_Changes, 15);
				monitor.Worked(2);

				bool hideEmptyBaselines;
				bool showAllFlowTargets;
				int maxchanges;

				// Get the current values
				GetSyncViewFilters(out hideEmptyBaselines, out maxchanges, out showAllFlowTargets, new SubProgressMonitor(monitor, 5));
				// post the changes
				PostSyncViewFilters(hideEmptyBaselines, maxchangesInChangesets, showAllFlowTargets, new SubProgressMonitor(monitor, 7));
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}

		public virtual int GetMaxChangesInChangesets(IProgressMonitor monitor)
		{
			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GettingMaxChangesInChangeset, 10);
				monitor.Worked(2);

				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				SyncViewFiltersDTO result2 = service.getSyncViewFilters(new SubProgressMonitor(monitor, 6));
				// Only the maximum-changes field is read from the filter record; the other fields
				// are ignored.
				return result2.MaxNumberChangesShownInChangeSet;
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}

		/// <summary>
		/// Set to filter out unchanged baselines from change set display. </summary>
		/// <param name="hideEmptyBaselines"> </param>
		/// <param name="monitor">  </param>
		public virtual void SetEmptyBaselineFilter(bool hideEmptyBaselines, IProgressMonitor monitor)
		{
			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_set_empty_baseline_filter, 15);
				monitor.Worked(2);

				bool tempHideEmptyBaselines;
				bool showAllFlowTargets;
				int maxchangesInChangesets;

				// Get the current values
				GetSyncViewFilters(out tempHideEmptyBaselines, out maxchangesInChangesets, out showAllFlowTargets, new SubProgressMonitor(monitor, 5));

				// Only change if they are different
				if (hideEmptyBaselines != tempHideEmptyBaselines)
				{
					PostSyncViewFilters(hideEmptyBaselines, maxchangesInChangesets, showAllFlowTargets, new SubProgressMonitor(monitor, 7));
				}
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}

		/// <summary>
		/// Gets the flag to use to determine the behavior of the show all flow targets flag. 
		/// If true, then we enable all flow targets DCE actions, such as the  Deliver.
		/// Unless there are multiple targets, we target the current target. Otherwise the 
		/// user must choose a target on the change set view. </summary>
		/// <param name="monitor"> </param>
		/// <returns> True to enable multiple flow targets in D&amp;CE actions. False will only enable a single
		/// target. The user must choose the flow target on the dialog. </returns>
		public virtual bool GetShowAllFlowTargetsFilter(IProgressMonitor monitor)
		{
			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_get_show_all_flow_targets_filter, 10);
				monitor.Worked(2);

				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				SyncViewFiltersDTO result = service.getSyncViewFilters(new SubProgressMonitor(monitor, 6));
				// Reads the same filter record as GetSyncViewFilters but returns only the
				// flow-target flag.
				return result.AllFlowTargets;
			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}
		}


		/// <summary>
		/// Sets the flag to use to determine the behavior of the show all flow targets. 
		/// If true, then we enable all flow targets DCE actions, such as the  Deliver.
		/// Unless there are multiple targets, we target the current target. Otherwise the 
		/// user must choose a target on the change set view.
		/// 
		/// Preference is stored in the same place as the other sync filters, such as
		/// hideEmptyBaselines, maxchanges, etc. </summary>
		/// <param name="showAllFlowTargets"> True or False. </param>
		/// <param name="monitor"> </param>
		public virtual void SetShowAllFlowTargetsFilter(bool showAllFlowTargets, IProgressMonitor monitor)
		{
			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_set_show_all_flow_targets_filter, 15);

				bool hideEmptyBaselines;
				int maxchangesInChangesets;
				bool flowtargets;

				// Get the current values
				GetSyncViewFilters(out hideEmptyBaselines, out maxchangesInChangesets, out flowtargets, new SubProgressMonitor(monitor, 5));

				// Only change if they are different
				if (showAllFlowTargets != flowtargets)
				{
					PostSyncViewFilters(hideEmptyBaselines, maxchangesInChangesets, showAllFlowTargets, new SubProgressMonitor(monitor, 7));
				}
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Get the ports on the sandbox </summary>
		/// <param name="monitor">
		/// @return
		///  </param>
		public virtual AcceptQueueDTO GetPorts(ParmsGetAcceptQueue parmsGetPorts, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_get_ports, 10);
			try
			{
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				// The service's accept queue is returned as is, and null is passed through
				// unchanged.
				return service.getAcceptQueue(parmsGetPorts, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Abort a port </summary>
		/// <param name="monitor">
		/// @return
		///  </param>
		public virtual AbortCurrentPatchResultDTO AbortPorts(ParmsAbortCurrentPatch parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_abort_ports, 10);
			try
			{
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				// The abort request is forwarded unchanged; the caller inspects the result DTO.
				return service.postAbortCurrentPatch(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Complete a port </summary>
		/// <param name="monitor">
		/// @return
		///  </param>
		public virtual CompleteCurrentPatchResultDTO CompleteCurrentPort(ParmsCompleteCurrentPatch parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_complete_current_port, 10);
			try
			{
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				return service.postCompleteCurrentPatch(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Remove ports from queue </summary>
		/// <param name="monitor">
		/// @return
		///  </param>
		public virtual void RemovePorts(ParmsRemoveFromAcceptQueue parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_remove_ports, 10);
			try
			{
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				service.postRemoveFromAcceptQueue(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Reorder remote changes in the queue </summary>
		/// <param name="monitor">
		/// @return
		///  </param>
		public virtual void ReorderPorts(ParmsReorderAcceptQueue parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_reorder_ports, 10);
			try
			{
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				service.postReorderAcceptQueue(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Completes the pending change sets </summary>
		/// <param name="monitor">
		/// @return
		///  </param>
		public virtual ProcessAcceptQueueResultDTO ProcessPendingPorts(ParmsProcessAcceptQueue parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_process_pending_ports, 10);
			try
			{
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				return service.postProcessAcceptQueue(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Start a port resolution </summary>
		/// <param name="monitor">
		/// @return
		///  </param>
		public virtual UpdateCurrentPatchResultDTO UpdateCurrentPort(ParmsUpdateCurrentPatch parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_current_port, 10);
			try
			{
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				return service.postUpdateCurrentPatch(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Start a port resolution </summary>
		/// <param name="monitor">
		/// @return
		///  </param>
		public virtual UpdateCurrentPatchResultDTO CreateCurrentPatch(ParmsCreateCurrentPatch parms, IProgressMonitor monitor)
		{
			// This uses the same progress message as UpdateCurrentPort, so the progress dialog
			// shows both operations with the same label.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_current_port, 10);
			try
			{
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
				return service.postCreateCurrentPatch(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Resolves the selected conflicts in the sandbox with a local version. </summary>
		/// <param name="monitor">  </param>
		public virtual void ResolveLocalConflictsAsMerged(string cfa, ParmsResolveLocalConflicts parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_resolve_conflicts, 10);
			try
			{
				// The REST client is obtained for the given cfa, not the default one, so the
				// conflicts are resolved against that copy area.
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				service.postResolveLocalConflictsAsMerged(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Resolves the selected conflicts in the sandbox with a local version. </summary>
		/// <param name="monitor">  </param>
		public virtual void ResolveLocalConflictsWithMine(string cfa, ParmsResolveLocalConflicts parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_resolve_conflicts, 10);
			try
			{
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				// This calls the same service operation as ResolveLocalConflictsAsMerged.
				service.postResolveLocalConflictsAsMerged(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Resolves the given conflicts using prior state to identify the correct conflict type 
		/// and thus the correct resolution.
		/// </summary>
		/// <param name="monitor">  </param>
		public virtual AutoResolveLocalConflictsResultDTO AutoResolveLocalConflicts(string cfa, ParmsResolveLocalConflicts parms, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_resolve_conflicts, 10);
			try
			{
				IFilesystemRestClient service = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, new SubProgressMonitor(monitor, 2));
				// Like the other conflict methods, this targets the REST client for cfa, and the
				// service's result DTO is returned to the caller.
				return service.postAutoResolveLocalConflicts(parms, new SubProgressMonitor(monitor, 8));
			}
			finally
			{
				monitor.Done();
			}
		}

	}

}
