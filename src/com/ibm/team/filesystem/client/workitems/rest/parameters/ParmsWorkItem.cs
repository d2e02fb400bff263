/*
 * Identifies one work item by id and repository; the field here is repositoryUri, not
 * repositoryUrl as in sibling types.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsWorkItem")]
    public class ParmsWorkItem : com.ibm.team.foundation.dtos.IValidatingParameterWrapper
    { 
        public String workItemId;
        public String repositoryUri;
    }
}
