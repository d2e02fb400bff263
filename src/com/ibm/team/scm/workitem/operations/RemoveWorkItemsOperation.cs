/*
 * Removes work item links from change sets, either all links or only the ones named in a list,
 * depending on the constructor used. Run goes through each change set and each of its work items.
 * A work item with no location is removed by its item id. A work item with a location is looked up
 * by the text after the location's last slash, and the item id found that way is removed. The same
 * list is matched against item ids in one case and full location strings in the other.
 */
namespace com.ibm.team.scm.workitem.operations {
using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.workitem.client.internalimpl;

	public class RemoveWorkItemsOperation : AbstractOperation {
	    
	    private readonly List<ChangeSetData> changeSetDataList;
	    private readonly bool removeAllWorkitems;
	    /// <summary>
	    /// Entries are compared with exact string equality against either an item id or a whole
	    /// location string, depending on the work item's form.
	    /// </summary>
	    private readonly List<string> workitemsToRemove;
	    
	    public RemoveWorkItemsOperation(List<ChangeSetData> changeSetDataList) {   
	        this.changeSetDataList = changeSetDataList;
	        this.removeAllWorkitems = true;
	        this.workitemsToRemove = null;
	    }
	        
	    public RemoveWorkItemsOperation(List<ChangeSetData> changeSetDataList, List<string> workitemsToRemove) {
	        this.changeSetDataList = changeSetDataList;
	        this.removeAllWorkitems = false;
	        this.workitemsToRemove = workitemsToRemove;
	    }
	    
	    public override bool Run(IProgressMonitor monitor) {
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.RemoveWorkItems_process, 100);
	        
			try {
				foreach (ChangeSetData changeSetData in changeSetDataList) {
					// The repository is needed only for looking up work items by location.
					ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(changeSetData.RepositoryURL);
		        	// A change set with no work item list is skipped.
		        	if (changeSetData.WorkItems != null){
		        		
		        		foreach (WorkItemDataInChangeset workitemData in changeSetData.WorkItems){
			        		if (string.IsNullOrEmpty(workitemData.Location)){
			        			if (ShouldRemoveWorkItem(workitemData.WorkItemItemId)) {
			        				FilesystemWorkItemClient.DefaultInstance.RemoveWorkItem(changeSetData.RepositoryURL, changeSetData.WorkspaceItemID, changeSetData.ChangeSetItemID, workitemData.WorkItemItemId, monitor);
			        			}
			        		} else {
			        			string workitemLocation = workitemData.Location;
			        			// Only locations that contain a slash are handled, and they are
			        			// matched against the list by the full location string; for
			        			// example, "a/b/42" yields the id "42".
			        			if (workitemLocation.Contains(@"/") && ShouldRemoveWorkItem(workitemLocation)) {
			        				string idString = workitemLocation.Substring(workitemLocation.LastIndexOf(@"/") + 1);
								    // A location that ends in a slash gives an empty id and is
								    // skipped.
								    if (!string.IsNullOrEmpty(idString)) {
			                            var workItem = WorkItemClient.DefaultInstance.GetWorkItemById(idString, repo, false, false, false, false, new SubProgressMonitor(monitor, 5));
			                            // A work item that cannot be found, or has no item id, is
			                            // skipped without an error.
			                            if (workItem != null && workItem.ItemId != null){
			                                FilesystemWorkItemClient.DefaultInstance.RemoveWorkItem(changeSetData.RepositoryURL, changeSetData.WorkspaceItemID, changeSetData.ChangeSetItemID, workItem.ItemId, monitor);
			                            }
								    }
			        			}
			        		}
			        	}
		        	}
				}
				// Returns true however many links were actually removed.
				return true;
			} finally {
				monitor.Done();
			}	
		}
	    
	    /// <summary>
	    /// In remove-all mode every work item matches. Otherwise a work item matches only if the
	    /// list exists and contains the exact string.
	    /// </summary>
	    private bool ShouldRemoveWorkItem(string itemIdOrLocation){
        	if (removeAllWorkitems){
    			return true;
    		}
        	
        	return workitemsToRemove != null && workitemsToRemove.Contains(itemIdOrLocation);
        }
	}

}
