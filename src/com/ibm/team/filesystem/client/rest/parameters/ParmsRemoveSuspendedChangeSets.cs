/*
 * Carries one repository URL and an array of change set item ids for a removal request.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsRemoveSuspendedChangeSets")]
    public class ParmsRemoveSuspendedChangeSets : IValidatingParameterWrapper
    {
        public String repositoryUrl;
        public String[] changeSetItemIds;
    }
}
