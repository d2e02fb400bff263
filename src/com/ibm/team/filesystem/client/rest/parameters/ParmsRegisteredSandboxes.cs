/*
 * Holds one non-nullable flag, computeFully, so an unset value reads as false instead of null.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsRegisteredSandboxes")]
    public class ParmsRegisteredSandboxes : IValidatingParameterWrapper
    {
        public Boolean computeFully;
    }
}
