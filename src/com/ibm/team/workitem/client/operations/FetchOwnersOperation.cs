/*
 * Fetches the values that may be chosen as owner for a work item of a given type, category and
 * target within a project area. The constructor captures that context, and FetchOwnerValues makes
 * one call to the shared WorkItemClient for the "owner" attribute. Progress is begun before the
 * call and closed in a finally block, so the monitor is finished even when the call throws.
 */
using System;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.client.resources;
using com.ibm.team.workitem.query.rest.dto;


namespace com.ibm.team.workitem.client.operations
{
    public class FetchOwnersOperation
    {
        private readonly ProjectAreaWorkingCopy projectArea;

        private readonly String typeId;
        private readonly String categoryId;
	    private readonly String targetId;

        public FetchOwnersOperation(ProjectAreaWorkingCopy projectArea, String typeId, String categoryId, string targetId)
        {
            this.projectArea = projectArea;
            this.typeId = typeId;
            this.categoryId = categoryId;            
            this.targetId = targetId;
        }
        
        public UIItemDTO[] FetchOwnerValues(IProgressMonitor monitor)
        {
		    // BeginWork returns the monitor that is then handed to the call and closed, so the
		    // reassigned variable is the one used from here on.
		    monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemClientResources.FETCHING_CONTRIBUTORS,1000);        
		    try 
            {
                 return WorkItemClient.DefaultInstance.GetValues(projectArea, typeId, "owner", categoryId, targetId, null, null, monitor);
            }		
            finally 
            {
			    monitor.Done();
		    }		
	    }
    }
}
