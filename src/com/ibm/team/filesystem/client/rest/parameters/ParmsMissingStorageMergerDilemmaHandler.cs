/*
 * Holds a general merger instruction and content type as strings plus per-item instructions; it
 * implements the plain IParameterWrapper, not the validating interface.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMissingStorageMergerDilemmaHandler")]
    public class ParmsMissingStorageMergerDilemmaHandler : IParameterWrapper
    {
        public String generalStorageMergerInstruction;
        public String generalContentType;
        public ParmsStorageMergerInstructions[] storageMergerInstructions;
    }
}
