/*
 * Names one work item by its id and the repository URL that holds it.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsGetCodeReviewTargetStream")]
    public class ParmsGetCodeReviewTargetStream : com.ibm.team.foundation.dtos.IValidatingParameterWrapper
    { 
        public String repositoryUrl;
        public String workItemId;
    }
}
