/*
 * Names a target workspace, a source workspace and component ids, and ParmsWorkspaceUpdate holds
 * arrays of these.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceReplaceWithWorkspace")]
    public class ParmsWorkspaceReplaceWithWorkspace : IParameterWrapper
    {
        public ParmsWorkspace workspace;
        public ParmsWorkspace sourceWorkspace;
        public String[] componentItemIds;
    }
}
