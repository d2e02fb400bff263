/*
 * Gives one move inside a sandbox as a source and a destination string; ParmsMoveResources
 * collects these in an array.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveResource")]
    public class ParmsMoveResource : IParameterWrapper
    {
        public String sandboxPath;
        public String source;
        public String dest;
    }
}
