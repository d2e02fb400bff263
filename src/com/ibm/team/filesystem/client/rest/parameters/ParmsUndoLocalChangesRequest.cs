/*
 * One entry of ParmsUndoLocalChanges: a sandbox path, a workspace and a component id, and the
 * versionable item ids within that component.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUndoLocalChangesRequest")]
    public class ParmsUndoLocalChangesRequest : IParameterWrapper
    { 
        public String sandboxPath;
        public ParmsWorkspace workspace;
        public String componentItemId;
        public String[] versionableItemIds;
    }
}
