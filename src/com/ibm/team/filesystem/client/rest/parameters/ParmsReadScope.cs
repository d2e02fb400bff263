/*
 * Holds a scope string and a defer_to string; ParmsPostWorkspace, ParmsPutComponent and
 * ParmsPutWorkspace embed it.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsReadScope")]
    public class ParmsReadScope : IValidatingParameterWrapper
    {
        public String scope;
        public String defer_to;
    }
}
