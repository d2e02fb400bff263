/*
 * Arguments for getVersionable: a context item and component, then a path, an item namespace,
 * type, id and state id, plus one flag that defaults to false.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetVersionable : IParameterWrapper {
        public string contextItemNamespace;
        public string contextItemType;
        public string contextItemId;
        public string componentItemId;
        public string path;
        public string itemId;
        public string itemType;
        public string itemNamespace;
        public string stateId;
        public bool includeVersionIdentifier;
    }
}
