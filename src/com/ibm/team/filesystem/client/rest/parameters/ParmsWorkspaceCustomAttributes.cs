/*
 * Edits custom attributes on one workspace: an array of properties to set and an array of
 * attribute names to unset.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceCustomAttributes")]
    public class ParmsWorkspaceCustomAttributes : IValidatingParameterWrapper
    { 
        public ParmsWorkspace workspace;
        public ParmsProperty[] setCustomAttrs;
        public String[] unsetCustomAttrs;
    }
}
