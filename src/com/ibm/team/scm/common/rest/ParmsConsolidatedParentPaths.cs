/*
 * Arguments for postGetConsolidatedParentPaths: a context item given by namespace, type and id,
 * plus arrays of change set and parent ids.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsConsolidatedParentPaths : IParameterWrapper {
        public string contextItemNamespace;
        public string contextItemType;
        public string contextItemId;
        public string[] changeSetIds;
        public string[] parentIds;
        public string[] changedParentIds;
    }
}
