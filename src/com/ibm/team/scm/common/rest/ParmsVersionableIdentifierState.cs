/*
 * Arguments for getVersionableIdentifierState: a versionable id, a version number held as a
 * string, and a repository id.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsVersionableIdentifierState : IParameterWrapper {
        public string versionableItemId;
        public string versionNumber;
        public string repositoryId;
    }
}
