/*
 * Parameters for posting a workspace: name, description, nullable isStream, process area id and
 * type, seed uuid and repository URL.
 */
namespace com.ibm.team.scm.service.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsPostWorkspace : IParameterWrapper {
        public string name;
        public string description;
        public bool? isStream;
        public string processAreaId;
        public string processAreaType;
        public string seedUuid;
        public string repositoryUrl;
    }
}
