/*
 * Arguments for getSearchComponents2: owner and read scope fields, a name pattern with exact and
 * ignoreCase flags, and paging values that stay 0 unless set.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetComponentsByOwner : IParameterWrapper {
        public string ownerItemNamespace;
        public string ownerItemType;
        public string ownerItemId;
        public string readScopeType;
        public string readScopeContextId;
        public int pageSize;
        public long lastComponentModifiedDate;
        public string namePattern;
        public bool exact;
        public bool ignoreCase;
    }
}
