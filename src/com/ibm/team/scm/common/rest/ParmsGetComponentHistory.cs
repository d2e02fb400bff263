/*
 * Arguments for getComponentHistory: a context item, a component id and a page size that stays 0
 * if unset.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetComponentHistory : IParameterWrapper {
        public string contextItemNamespace;
        public string contextItemType;
        public string contextItemId;
        public string componentItemId;
        public int desiredPageSize;
    }
}
