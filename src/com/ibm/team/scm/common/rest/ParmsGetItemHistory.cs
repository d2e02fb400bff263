/*
 * Arguments shared by getItemHistory and getFolderHistory: a context item, a component, a
 * versionable given by namespace, type and id, a page size and three flags. Unset values default
 * to 0 and false.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetItemHistory : IParameterWrapper {
        public string contextItemNamespace;
        public string contextItemType;
        public string contextItemId;
        public string componentItemId;
        public string versionableItemNamespace;
        public string versionableItemType;
        public string versionableItemId;
        public int desiredPageSize;
        public bool requireMergeGraph;
        public bool includeVersionableStateIds;
        public bool includeVersionableIdentifiers;
    }
}
