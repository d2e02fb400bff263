/*
 * Pairs a repository URL with a ParmsResolveChangeSet object held as its settings; both fields may
 * be left null.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsPendingPatches")]
    public class ParmsPendingPatches : IValidatingParameterWrapper
    {
        public String repositoryUrl;
        public ParmsResolveChangeSet settings;
    }
}
