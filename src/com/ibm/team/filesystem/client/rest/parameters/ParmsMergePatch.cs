/*
 * Lists the pending patch ids a merge request acts on; the array may be null or empty.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMergePatch")]
    public class ParmsMergePatch : IValidatingParameterWrapper
    {
        public String[] pendingPatchIds;
    }
}
