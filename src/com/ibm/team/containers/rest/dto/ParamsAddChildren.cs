/*
 * Arguments for adding child items to a parent container; each child's id, type and namespace
 * arrive in separate arrays.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.containers.rest.dto
{
    public class ParamsAddChildren : IParameterWrapper
    {
        public string parentItemId;
        public string[] childrenItemIds;
        public string[] childrenItemTypes;
        public string[] childrenItemNamespaces;
        public int flags;
    }
}
