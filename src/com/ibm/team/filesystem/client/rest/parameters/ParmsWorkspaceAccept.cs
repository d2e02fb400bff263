/*
 * Pairs a target workspace with a source workspace, and ParmsWorkspaceUpdate takes arrays of
 * these.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceAccept")]
    public class ParmsWorkspaceAccept : IParameterWrapper
    { 
        public ParmsWorkspace workspace;
        public ParmsWorkspace sourceWorkspace;
    }
}
