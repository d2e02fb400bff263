/*
 * Holds one non-nullable enable flag, which reads as false when not set.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsSandboxListening")]
    public class ParmsSandboxListening : IValidatingParameterWrapper
    {
        public Boolean enable;
    }
}
