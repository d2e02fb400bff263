using com.ibm.team.foundation.dtos;

namespace com.ibm.team.containers.rest.dto
{
        /// <summary>
        /// Owner is sent as three parallel fields: id, type and namespace.
        /// </summary>
        public class ParamsGetRootContainerItemId : IParameterWrapper
    {
        /// <summary>
        /// Indicates the scope of containers that fall under the root container.
        /// </summary>
        public string context;

        public string ownerItemId;
        public string ownerItemType;
        public string ownerItemNamespace;
        public int flags;
    }
}
