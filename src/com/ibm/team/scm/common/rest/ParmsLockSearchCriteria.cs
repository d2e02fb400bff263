/*
 * Arguments for postFindLocks. length and includeStreamAndComponentLocks are nullable, so null
 * stays distinct from 0 or false; every other field is a string or a string array.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsLockSearchCriteria : IParameterWrapper {
        public string[] streamItemIds;
        public string[] componentItemIds;
        public string[] versionableItemId;
        public string[] versionableItemType;
        public string[] versionableItemTypeNamespace;
        public string lockedByContributorId;
        public int? length;
        public bool? includeStreamAndComponentLocks;
    }
}
