/*
 * Holds only the sandbox path string for a rebuild request; there are no other fields.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsRebuildSandbox")]
    public class ParmsRebuildSandbox : IValidatingParameterWrapper
    {
        public String sandboxPath;
    }
}
