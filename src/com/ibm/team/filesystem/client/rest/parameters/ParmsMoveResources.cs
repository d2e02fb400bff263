/*
 * Wraps an array of ParmsMoveResource entries so several sandbox moves travel in one request.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveResources")]
    public class ParmsMoveResources : IValidatingParameterWrapper
    {
        public ParmsMoveResource[] moves;
    }
}
