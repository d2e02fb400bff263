/*
 * Arguments for getContributors: just an array of contributor ids.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetContributors : IParameterWrapper {
        public string[] contributorItemIds;
    }
}
