/*
 * Arguments for getVersionablePaths and postGetVersionablePaths: a context item, a component and
 * three separate versionable arrays of namespaces, types and ids.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetPaths : IParameterWrapper {
        public string contextItemNamespace;
        public string contextItemType;
        public string contextItemId;
        public string componentItemId;
        public string[] versionableItemNamespaces;
        public string[] versionableItemTypes;
        public string[] versionableItemIds;
    }
}
