/*
 * Parameter object with owner and project area ids and an array of workspace ids.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetWorkspaces : IParameterWrapper {
        public string ownerItemId;
        public string projectAreaItemId;
        public string[] workspaceItemIds;
    }
}
