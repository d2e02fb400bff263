/*
 * Carries the repository, name, description, process area id and type, read scope and lock
 * patterns for a workspace; isStream is nullable, and seed names another workspace.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsPostWorkspace")]
    public class ParmsPostWorkspace : IValidatingParameterWrapper
    {
        public String repositoryUrl;
        public String name;
        public String description;
        public Boolean? isStream;
        public String processAreaId;
        public String processAreaType;
        public ParmsReadScope readScope;
        public String autoFileLockPatterns;
        public ParmsWorkspace seed;
    }
}
