/*
 * Requests a work item hierarchy for the given work items and change sets in one repository,
 * limited by searchDepth.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsWorkItemHierarchy")]
    public class ParmsWorkItemHierarchy : com.ibm.team.foundation.dtos.IValidatingParameterWrapper
    {
		/// <summary>
		/// Named value for searchDepth, which itself defaults to 0 and not to this value.
		/// </summary>
		public const int UNBOUNDED = -1; 
        public String repositoryUrl;
        public int searchDepth;
        public ParmsWorkItem[] workItems;
        public com.ibm.team.filesystem.client.rest.parameters.ParmsChangeSet[] changeSets;
    }    
}
