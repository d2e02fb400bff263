/*
 * Carries an array of change set item ids together with a single repository URL, and nothing else.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsOpenCE")]
    public class ParmsOpenCE : IValidatingParameterWrapper
    {
        public String[] changeSetItemIds;
        public String repositoryUrl;
    }
}
