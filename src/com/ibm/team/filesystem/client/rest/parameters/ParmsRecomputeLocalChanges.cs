/*
 * Pairs a sandbox path with an array of path strings; both fields start null until set.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsRecomputeLocalChanges")]
    public class ParmsRecomputeLocalChanges : IValidatingParameterWrapper
    {
        public String sandboxPath;
        public String[] paths;
    }
}
