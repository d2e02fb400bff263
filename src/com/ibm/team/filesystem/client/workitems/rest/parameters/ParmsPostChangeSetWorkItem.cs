using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    /// <summary>
    /// Links a change set to a work item; the work item may be in another repository given by
    /// wiRepositoryUrl.
    /// </summary>
    [RestServiceName("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsPostChangeSetWorkItem")]
    public class ParmsPostChangeSetWorkItem : com.ibm.team.foundation.dtos.IValidatingParameterWrapper
    { 
        public String repositoryUrl;
        public String wiRepositoryUrl;
        public String changeSetId;
        public String workItemItemId;
        public String workspaceId; // If workspaceId is not null, attempt to 'suspend' and if workspaceId is null or suspend fails
	    // attach to changeset reference itself.
    }
}
