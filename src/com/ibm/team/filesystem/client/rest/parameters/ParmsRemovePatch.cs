/*
 * Lists the pending patch ids for removal, with the same single field as ParmsMergePatch.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsRemovePatch")]
    public class ParmsRemovePatch : IValidatingParameterWrapper
    {
        public String[] pendingPatchIds;
    }
}
