/*
 * Names a workspace, a baseline to put into it and a source workspace, and ParmsWorkspaceUpdate
 * takes arrays of these.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceComponentReplaceWithBaseline")]
    public class ParmsWorkspaceComponentReplaceWithBaseline : IParameterWrapper
    { 
        public ParmsWorkspace workspace;
        public ParmsBaseline baseline;
        public ParmsWorkspace sourceWorkspace;
    }
}
