/*
 * Pairs a sandbox path string with a relative path string, with no logic joining them.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsPath")]
    public class ParmsPath : IValidatingParameterWrapper
    {
        public String sandboxPath;
        public String relativePath;
    }
}
