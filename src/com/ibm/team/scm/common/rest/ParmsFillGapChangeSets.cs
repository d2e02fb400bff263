/*
 * Arguments for getChangeSetsFillingGap: one workspace id and any number of change set ids.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsFillGapChangeSets : IParameterWrapper {
        public string workspaceItemId;
        public string[] changeSetItemIds;
    }
}
