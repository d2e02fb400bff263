/*
 * Holds one change set id, a context item given by namespace, type and id, and a
 * findInWorkspaceFlows flag that defaults to false.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetLocateChangeSet : IParameterWrapper {
        public string changeSetItemId;
        public string contextItemNamespace;
        public string contextItemType;
        public string contextItemId;
        public bool findInWorkspaceFlows;
    }
}
