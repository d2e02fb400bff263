/*
 * Arguments for postGetConsolidatedChanges; pageSize and nextPageDescriptor are plain ints, so
 * leaving them unset sends 0.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;
    using System;

    public class ParmsGetConsolidatedChanges : IParameterWrapper {
        public String[] changeSetIds;
        public int pageSize;
        public int nextPageDescriptor;
        public Boolean includeExtraMergeInfo;
    }
}
