/*
 * Parameter object carrying a workspace id and a change set id.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetChangeSet : IParameterWrapper {
        public string workspaceItemId;
        public string changeSetItemId;
    }
}
