/*
 * Parameter object naming one baseline set with a new name and comment, item handles for an
 * iteration and a release, and a promotion workspace.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUpdateBaselineSet")]
    public class ParmsUpdateBaselineSet : IValidatingParameterWrapper
    {
        public ParmsBaselineSet baselineSet;
        public String name;
        public String comment;
        public ParmsItemHandle iteration;
        public ParmsWorkspace promotionWorkspace;
        public ParmsItemHandle release;
    }
}
