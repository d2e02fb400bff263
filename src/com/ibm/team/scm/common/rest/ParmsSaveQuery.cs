/*
 * Arguments for postSaveQuery: item and state ids, name, description, result type, owner and read
 * scope fields, and criteria strings, all left null unless set.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    public class ParmsSaveQuery : IParameterWrapper
    {
        public string itemId;
        public string stateId;
        public string name;
        public string description;
        public string resultType;
        public string ownerItemNamespace;
        public string ownerItemType;
        public string ownerItemId;
        public string readScopeType;
        public string readScopeContextId;
        public string[] criteria;
    }
}
