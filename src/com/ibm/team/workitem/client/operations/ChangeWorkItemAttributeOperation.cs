/*
 * Sets one attribute to one value on a list of work items through a single bulk edit, then reloads
 * each successfully edited work item into its report. The constructor only stores the inputs, and
 * Run consumes them. Run returns null when the inputs are incomplete or the repository is not
 * connected, and otherwise returns the bulk edit's report array. Progress uses a total of 2000
 * units, of which the reload loop shares out 1000 across the reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.client.resources;
using com.ibm.team.workitem.rest.dto;


namespace com.ibm.team.workitem.client.operations
{
    public class ChangeWorkItemAttributeOperation
    {
        private readonly List<String> workItem_ItemIds;
        private readonly String attributeId;
        private readonly String attributeValue;
        private readonly ITeamRepository repository;

        public ChangeWorkItemAttributeOperation(
            List<String> workItem_ItemIds, 
            String attributeId, 
            String attributeValue, 
            ITeamRepository repository)
        {
            this.workItem_ItemIds = workItem_ItemIds;
            this.attributeId = attributeId;
            this.attributeValue = attributeValue;
            this.repository = repository;
        }

        /// <returns>   the attribute that will be changed in this operation </returns>
        public String AttributeId
        {
            get { return this.attributeId; }
        }
      
        /// <returns>   the item ids of work items that this operation is run on. </returns>
        public List<String> WorkItem_ItemIds
        {
            get { return this.workItem_ItemIds; }
        }
   
        /// <returns>   the attribute value that the work items will be changed to. </returns>
        public String AttributeValue
        {
            get { return this.attributeValue; }
        }

        public OperationReportDTO[] Run(IProgressMonitor monitor)
	    {
            OperationReportDTO[] reports = null;
            string name = string.Format(WorkItemClientResources.CHANGE_WORK_ITEM_ATTRIBUTE_OPERATION, AttributeId);
            monitor = ProgressMonitorUtil.BeginWork(monitor, name, 2000);
            try 
            {
                // Missing ids, a null value or an empty attribute id skip all work and return
                // null; an empty string value still passes, since only null is checked for it.
                if (this.WorkItem_ItemIds != null && this.WorkItem_ItemIds.Count > 0   &&
                        this.AttributeValue != null && !String.IsNullOrEmpty(this.AttributeId)) 
                {
                 
                    WorkItemClient client = WorkItemClient.DefaultInstance;                   
                    // The bulk edit takes parallel arrays of attribute ids and values, so this
                    // one-attribute change is sent as two arrays of length one.
                    string[] attributeIds = { this.AttributeId };
                    string[] attributeValues = { this.AttributeValue };                   
                    // When the repository is null or not connected, no request is made, reports
                    // stays null, and the method returns null.
                    if (this.repository != null && this.repository.State == TeamRepositoryState.CONNECTED)
                    {                    
                        reports = client.BulkEditWorkItems(this.WorkItem_ItemIds.ToArray(), attributeIds,attributeValues, repository, monitor);
                    }
                    ProgressMonitorUtil.CheckCancel(monitor);        
                    if (reports != null && reports.Length > 0)
                    {
                        // Integer division shares 1000 units among the reports; e.g. 3 reports get
                        // 333 each, and more than 1000 reports get 0 each.
                        int ticks = 1000 / reports.Length;                     
                        foreach(OperationReportDTO operationReportDTO in reports)
                        {	                
                            // Reports with severity 4 are not reloaded, but their share of
                            // progress is still marked as worked so the totals stay in step.
                            if (operationReportDTO.Severity != 4)
                            {
                                WorkItemDTO freshWorkItem = client.GetWorkItem(operationReportDTO.WorkItem.ItemId, this.repository,true, false, false, false,
                                    new SubProgressMonitor(monitor, ticks));
                                // The report's work item is replaced by the reloaded copy, so
                                // callers see the state after the edit.
                                operationReportDTO.WorkItem = freshWorkItem;
                                ProgressMonitorUtil.CheckCancel(monitor);
                            }
                            else
                            {
                                monitor.Worked(ticks);
                            }
                        }
                    }
                    return reports;
                }
                return null;
            }
            finally 
            {
                // Runs on every exit path, including exceptions, so the monitor is always closed.
                ProgressMonitorUtil.Done(monitor);
            }
        }      
    }  
}
