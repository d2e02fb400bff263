/*
 * Parameter object holding a nullable id and an external tool, where a null id stays distinct from
 * zero.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsSyncDescription")]
    public class ParmsSyncDescription : IValidatingParameterWrapper
    {
        public int? id;
        public ParmsExternalTool externalTool;
    }
}
