/*
 * Parameters for putting a workspace: item and state ids, name, description, new owner, flow
 * target and component arrays, and repository URL.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsPutWorkspace : IParameterWrapper {
        public string itemId;
        public string stateId;
        public string name;
        public string description;
        public string newOwnerId;
        public string[] flowTargets;
        public string[] components;
        public string repositoryUrl;
    }
}
