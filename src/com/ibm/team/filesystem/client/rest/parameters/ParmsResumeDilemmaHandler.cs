/*
 * Holds three direction strings, for overlapping active change sets, a port in progress and a gap,
 * with no default values.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsResumeDilemmaHandler")]
    public class ParmsResumeDilemmaHandler : IParameterWrapper
    {
        public String activeChangeSetsOverlapDirection;
        public String portInProgressDirection;
        public String gapDirection;
    }
}
