/*
 * Resolves a batch of pending-changes work items, all of which must be in one repository. Run
 * collects each wrapper's WorkItemSyncDTO and compares repository URLs as it goes, stopping with
 * false at the first URL that differs. It then gets the repository and the work item client, asks
 * the client to resolve the whole batch, and stores the returned reports in Result.
 */
namespace com.ibm.team.scm.workitem.operations {
using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.workitem.rest.dto;


	public class ResolveWorkItemOperation : AbstractOperation
	{

		private readonly List<PcWorkItemWrapper> workItemWrappers;

		/// <summary>
		/// Set only when the resolve call is reached; an early false return leaves it unchanged.
		/// </summary>
		public List<OperationReportDTO> Result {get; set;}

		public ResolveWorkItemOperation(List<PcWorkItemWrapper> workItemWrappers) {
			this.workItemWrappers = workItemWrappers;
		}

		public override bool Run(IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.ResolvingWorkitems, 10);
			List<WorkItemSyncDTO> radInputs = new List<WorkItemSyncDTO>(workItemWrappers.Count);

			try {
				// The first wrapper's URL becomes the reference; every later URL must equal it
				// exactly, with a case-sensitive comparison.
				string repoUri = null;
				foreach (PcWorkItemWrapper wrapper in workItemWrappers) {
					string uri = wrapper.RepositoryURL;
					if (repoUri == null) {
						repoUri = uri;
					} else if (!repoUri.Equals(uri)) {
						// A mixed batch is rejected before any work item is resolved.
						return false;
					}
					radInputs.Add(wrapper.WorkItemSyncDTO);
				}
				ITeamRepository repo = 
					TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUri);
				IWorkItemClient workItemClient = WorkItemClient.DefaultInstance;
				// A missing repository or client ends the run with false, without calling the
				// server.
				if (repo == null || workItemClient == null) {
					return false;
				}
				// After 2 of the 10 units, cancellation is checked; the resolve call gets the
				// other 8.
				monitor.Worked(2);
				ProgressMonitorUtil.CheckCancel(monitor);
				Result = workItemClient.ResolveWorkItems(radInputs,
					repo, new SubProgressMonitor(monitor, 8));
				return true;
			} finally {
				monitor.Done();
			}
		}


	}

}
