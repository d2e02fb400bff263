/*
 * Holds a work item reference in one of two forms: a numeric id, item id and summary, or only a
 * location. The repository URL and location are fixed at construction, while id, summary and item
 * id stay settable.
 */
namespace com.ibm.team.scm.workitem.operations {
using System;

	public class WorkItemData {
	    
	    public string RepositoryURL {get; private set;}   		    
	    public int Id {get; set;}
	    public String Summary {get; set;}	    
	    public string WorkItemItemId { get; set; }     
	    public string WorkItemLocation {get; private set;}
			    
	    /// <summary>
	    /// Builds the full form, with no location.
	    /// </summary>
	    public WorkItemData(string repositoryURL, int id, string itemId, string summary) {
	        this.RepositoryURL = repositoryURL;
	        this.WorkItemItemId = itemId;
	        this.Id = id;
	        this.Summary = summary;
	        this.WorkItemLocation = null;
	    }
	  
	    /// <summary>
	    /// Builds the location-only form: item id null, id 0 and an empty summary.
	    /// </summary>
	    public WorkItemData(string repositoryURL, string workItemLocation) {
	        this.RepositoryURL = repositoryURL;
	        this.WorkItemLocation = workItemLocation;
	        this.WorkItemItemId = null;
	        this.Id = 0;
	        this.Summary = string.Empty;
	    }
	}

}
