/*
 * Parameter object carrying a single workspace id.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetWorkspace : IParameterWrapper {
        public string workspaceItemId;
    }
}
