/*
 * Arguments for getAllInRepositoryItemHistory. Unlike ParmsGetItemHistory it has no context item
 * fields, and its unset ints and bools default to 0 and false.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetAllInRepositoryItemHistory : IParameterWrapper {
        public string componentItemId;
        public string versionableItemNamespace;
        public string versionableItemType;
        public string versionableItemId;
        public int desiredPageSize;
        public bool requireMergeGraph;
        public bool includeVersionableStateIds;
        public bool showUndoneChanges;
        public bool includeVersionableIdentifiers;
    }
}
