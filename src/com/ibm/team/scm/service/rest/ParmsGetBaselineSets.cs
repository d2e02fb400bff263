/*
 * Parameter object carrying a single workspace id string.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetBaselineSets : IParameterWrapper {
        public string workspaceItemId;
    }
}
