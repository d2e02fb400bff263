/*
 * Holds only the single repository URL that a logout request names; there are no other fields or
 * logic.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLogout")]
    public class ParmsLogout : IValidatingParameterWrapper
    {
        public String repositoryUrl;
    }
}
