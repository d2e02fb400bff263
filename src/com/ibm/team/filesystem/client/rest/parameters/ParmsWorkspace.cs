/*
 * Identifies a workspace by repository URL and item id, and many other parameter objects here
 * embed it.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace")]
    public class ParmsWorkspace : IValidatingParameterWrapper
    {
        public String repositoryUrl;
        public String workspaceItemId;
    }
}
