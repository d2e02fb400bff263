/*
 * Names one component within one workspace, and ParmsUnload lists these as unload requests.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceComponent")]
    public class ParmsWorkspaceComponent : IParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String componentItemId;
    }    
}
