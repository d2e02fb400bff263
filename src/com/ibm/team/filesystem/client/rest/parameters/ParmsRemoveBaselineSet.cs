/*
 * Pairs a baseline set with a workspace as two nested parameter objects, with no other fields or
 * logic.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsRemoveBaselineSet")]
    public class ParmsRemoveBaselineSet : IValidatingParameterWrapper
    {
        public ParmsBaselineSet baselineSet;
        public ParmsWorkspace workspace;
    }
}
