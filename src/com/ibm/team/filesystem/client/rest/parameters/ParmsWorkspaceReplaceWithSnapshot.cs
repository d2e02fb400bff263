/*
 * Names a workspace, a baseline set, the component ids it applies to and a source workspace, and
 * ParmsWorkspaceUpdate holds arrays of these.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceReplaceWithSnapshot")]
    public class ParmsWorkspaceReplaceWithSnapshot : IParameterWrapper
    { 
        public ParmsWorkspace workspace;
        public ParmsBaselineSet baselineSet;
        public String[] componentItemIds;
        public ParmsWorkspace sourceWorkspace;
    }
}
