/*
 * Names a workspace, a component, the ids to reorder in its accept queue and afterId, a single id
 * string.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsReorderAcceptQueue")]
    public class ParmsReorderAcceptQueue : IValidatingParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String componentItemId;
        public String[] ids;
        public String afterId;
    }
}
