/*
 * Carries a change set id and workspace id with the target resource's URI, label, repository URI
 * and id; the nullable force flag stays null unless set.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsPostAddChangeRequest")]
    public class ParmsPostAddChangeRequest : IValidatingParameterWrapper
    {
        public String repositoryUrl;
        public String changeSetId;
        public String workspaceId;
        public String targetOslcResourceUri;
        public String targetLabel;
        public String targetRepositoryURI;
        public String targetRepoId;
        public Boolean? force;
    }
}
