/*
 * Arguments for creating containers under a parent, with a list of names and one owner given by
 * id, type and namespace.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.containers.rest.dto
{
    public class ParamsCreateContainers : IParameterWrapper
    {
        public string parentItemId;
        public string ownerItemId;
        public string ownerItemType;
        public string ownerItemNamespace;
        public string[] names;
        public int flags;
    }
}
