/*
 * Lists full resource paths; computeFully is nullable here, unlike the plain bool in
 * ParmsRegisteredSandboxes.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsResourceProperties")]
    public class ParmsResourceProperties : IValidatingParameterWrapper
    {
        public String[] fullResourcePaths;
        public Boolean? computeFully;
    }
}
