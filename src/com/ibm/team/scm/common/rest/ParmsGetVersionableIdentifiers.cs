/*
 * Arguments for postGetVersionableIdentifiers: an array of versionable state ids.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetVersionableIdentifiers : IParameterWrapper {
        public string[] versionableStateIds;
    }
}
