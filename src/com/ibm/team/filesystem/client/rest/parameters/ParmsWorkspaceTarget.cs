/*
 * Pairs an active workspace with a target workspace, each given as a repository URL and an item
 * id.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceTarget")]
    public class ParmsWorkspaceTarget : IValidatingParameterWrapper
    { 
        public ParmsWorkspace activeWorkspace;
        public ParmsWorkspace targetWorkspace;
    }
}
