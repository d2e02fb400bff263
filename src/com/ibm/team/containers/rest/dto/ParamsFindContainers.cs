/*
 * Search arguments for containers by container id, owner or name; nextPageToken continues an
 * earlier paged result.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.containers.rest.dto
{
    public class ParamsFindContainers : IParameterWrapper
    {
        public string containerItemId;
        public string nextPageToken;
        public string ownerItemId;
        public string ownerItemType;
        public string ownerItemNamespace;
        public string name;
        public int flags;
    }
}
