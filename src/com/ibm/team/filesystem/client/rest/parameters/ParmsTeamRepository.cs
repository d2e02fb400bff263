/*
 * Parameter object naming a repository by its URL string and nothing else.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsTeamRepository")]
    public class ParmsTeamRepository : IValidatingParameterWrapper
    {
        public String repositoryUrl;
    }
}
