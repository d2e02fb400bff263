/*
 * Holds one instruction string for unreachable work items, and the review and deliver requests
 * embed it.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsWorkItemDilemmaHandler")]
    public class ParmsWorkItemDilemmaHandler : IParameterWrapper
    { 
        public String unreachableWorkItemInstruction;
    }
}
