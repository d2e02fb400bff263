/*
 * Groups change set ids with the source workspace they come from, and ParmsPostSubmitForReview
 * sends an array of these.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsChangeSetsToSource")]
    public class ParmsChangeSetsToSource : com.ibm.team.foundation.dtos.IValidatingParameterWrapper
    { 
        public String[] changeSetIds;
        public com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace source;
    }
}
