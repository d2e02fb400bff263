/*
 * Uses the same criteria layout as ParmsBaselineSearchCriteria, minus the ignore-case flag and the
 * custom attribute filters, plus a suspendedByContributorItemId field. Its nullable numbers
 * likewise stay null when unset.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsChangeSetSearchCriteria : IParameterWrapper {
        public string suspendedByContributorItemId;
        public string contextHandleItemId;
        public string contextType;
        public string name;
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
    }
}
