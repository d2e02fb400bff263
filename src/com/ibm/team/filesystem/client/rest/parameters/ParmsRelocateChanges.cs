/*
 * Names a workspace, an array of changes to relocate and the item id of the target change set that
 * receives them.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsRelocateChanges")]
    public class ParmsRelocateChanges : IValidatingParameterWrapper
    {
        public ParmsWorkspace workspace;
        public ParmsChangesToRelocate[] changesToRelocate;
        public String targetChangeSetItemId;
    }
}
