/*
 * Names a repository URL and the ids of the work items in it to refresh, as one request.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsRefreshItems")]
    public class ParmsRefreshItems : com.ibm.team.foundation.dtos.IValidatingParameterWrapper
    { 
        public String repositoryUrl;
        public String[] workItemIds;
    }
}
