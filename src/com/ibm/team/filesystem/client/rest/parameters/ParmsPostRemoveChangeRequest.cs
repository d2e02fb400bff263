/*
 * Carries a change set id and its repository URL with a target repository URL and resource URI;
 * force is nullable, so unset differs from false.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsPostRemoveChangeRequest")]
    public class ParmsPostRemoveChangeRequest : IValidatingParameterWrapper
    {
        public String repositoryUrl;
        public String changeSetId;
        public String targetRepositoryUrl;
        public String targetOslcResourceUri;
        public Boolean? force;
    }
}
