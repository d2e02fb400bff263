/*
 * Holds string instructions for two update dilemmas, inaccessible items and sibling shares to add,
 * plus a nullable preserve-local-changes flag and an external tool.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUpdateDilemmaHandler")]
    public class ParmsUpdateDilemmaHandler : IValidatingParameterWrapper
    { 
        public String inaccessibleForUpdateInstruction;
        public String siblingSharesToAddInstruction;
        public Boolean? preserveLocalChanges;
        public ParmsExternalTool externalTool;
    }
}
