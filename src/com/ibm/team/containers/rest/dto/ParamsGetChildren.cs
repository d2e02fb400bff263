/*
 * Arguments for listing a container's children, with a paging token and flags.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.containers.rest.dto
{
    public class ParamsGetChildren : IParameterWrapper
    {
        public string containerItemId;
        public string nextPageToken;
        public int flags;
    }
}
