/*
 * Arguments for getVersionableChildren. The field layout matches ParmsGetPaths: a context item, a
 * component and three separate versionable arrays.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetVersionableChildren : IParameterWrapper {
        public string contextItemNamespace;
        public string contextItemType;
        public string contextItemId;
        public string componentItemId;
        public string[] versionableItemNamespaces;
        public string[] versionableItemTypes;
        public string[] versionableItemIds;
    }
}
