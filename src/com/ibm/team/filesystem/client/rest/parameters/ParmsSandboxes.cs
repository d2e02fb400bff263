/*
 * Holds one array of sandbox path strings, which may be null or empty.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsSandboxes")]
    public class ParmsSandboxes : IValidatingParameterWrapper
    {
        public String[] sandboxPaths;
    }
}
