/*
 * Names a workspace and the item id of the change set to make current in it.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsSetCurrentChangeSet")]
    public class ParmsSetCurrentChangeSet : IValidatingParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String changeSetItemId;
    }
}
