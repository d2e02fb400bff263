/*
 * Baseline search parameters: a context, a name with an ignore-case flag, component, versionable,
 * author, time bounds, change type, token, paging and custom attribute filters. The timestamps,
 * changeType, start and length are nullable, so leaving them null is distinct from sending 0.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsBaselineSearchCriteria : IParameterWrapper {
        public string contextHandleItemId;
        public string contextType;
        public string name;
        public bool nameIgnoreCase;
        public string componentItemId;
        public string versionableItemId;
        public string versionableItemType;
        public string versionableItemTypeNamespace;
        public string authorContributorItemId;
        public long? modifiedBeforeTimestamp;
        public long? modifiedAfterTimestamp;
        public int? changeType;
        public string tokenItemId;
        public int? start;
        public int? length;
        public com.ibm.team.scm.rich.rest.dto.ScmCustomAttributeFilter[] customAttributes;
    }
}
