/*
 * Arguments for postGetComponentsContainingVersionables: a context item plus three separate arrays
 * of versionable namespaces, types and ids, with no length check in this type.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetComponentsContainingVersionables : IParameterWrapper {
        public string contextItemNamespace;
        public string contextItemType;
        public string contextItemId;
        public string[] versionableItemNamespaces;
        public string[] versionableItemTypes;
        public string[] versionableItemIds;
    }
}
