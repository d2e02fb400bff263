/*
 * Names a workspace and component and lists the ids to take out of that component's accept queue.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsRemoveFromAcceptQueue")]
    public class ParmsRemoveFromAcceptQueue : IValidatingParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String componentItemId;
        public String[] ids;
    }
}
