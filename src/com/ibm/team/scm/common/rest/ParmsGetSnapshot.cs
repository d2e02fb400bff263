/*
 * Arguments for getSnapshots: an array of snapshot ids.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetSnapshot : IParameterWrapper {
        public string[] snapshotItemIds;
    }
}
