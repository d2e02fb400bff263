/*
 * Names a repository URL and component, the versionables whose permissions are set, a read context
 * item handle and a component seed.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsSetVersionablePermissionsRequest")]
    public class ParmsSetVersionablePermissionsRequest : IValidatingParameterWrapper
    {
        public String repositoryUrl;
        public String componentItemId;
        public ParmsVersionable[] versionables;
        public ParmsItemHandle readContext;
        public ParmsComponentSeed seed;
    }
}
