using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.rest.dto;

namespace com.ibm.team.workitem.client
{
    /// <summary>
    /// The work item client as its users hold it (WorkItemClient.DefaultInstance).
    /// </summary>
    public interface IWorkItemClient
    {
        /// <summary>
        /// Resolves each work item that is not closed yet; one report per item saved.
        /// </summary>
        List<OperationReportDTO> ResolveWorkItems(List<WorkItemSyncDTO> workItemSyncDTOs, ITeamRepository repository, IProgressMonitor monitor);
    }
}
