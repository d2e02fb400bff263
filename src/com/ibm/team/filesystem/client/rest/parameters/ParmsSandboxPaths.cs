/*
 * Lists paths to resolve; includeNonRegisteredSandboxes is a plain bool and so defaults to false.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsSandboxPaths")]
    public class ParmsSandboxPaths : IValidatingParameterWrapper
    {
        public Boolean includeNonRegisteredSandboxes;
        public String[] pathsToResolve;
    }
}
