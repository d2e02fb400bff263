/*
 * Arguments for getChangeSetHistory: one versionable given by namespace, type and id, and one
 * change set id.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetIntermediateHistory : IParameterWrapper {
        public string versionableItemNamespace;
        public string versionableItemType;
        public string versionableItemId;
        public string changeSetItemId;
        public bool includeVersionableIdentifiers;
    }
}
