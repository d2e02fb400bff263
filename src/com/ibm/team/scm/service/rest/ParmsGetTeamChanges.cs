/*
 * Parameter object carrying an owner id and a project area id.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetTeamChanges : IParameterWrapper {
        public string ownerItemId;
        public string projectAreaItemId;
    }
}
