/*
 * Parameter object whose only field is a workspace id string.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetBatchChildEntriesForRoot : IParameterWrapper {
        public string workspaceItemId;
    }
}
