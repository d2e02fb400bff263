/*
 * Arguments for getSearchSnapshots: a name with its kind, modified-before and modified-after
 * longs, a result size limit, a workspace id and a process area. Numeric fields default to 0.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;
    using System;

    public class ParmsSearchSnapshots : IParameterWrapper {
        public String baselineSetName;
        public String baselineSetNameKind;
        public long modifiedBefore;
        public long modifiedAfter;
        public int maxResultSize;
        public String workspaceItemId;
        public String processAreaItemTypeNamespace;
        public String processAreaItemType;
        public String processAreaItemItemId;
    }
}
