/*
 * Arguments for getComponents2 and postGetComponents2; both skip flags default to false when left
 * unset.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetComponents : IParameterWrapper {
        public string[] componentItemIds;
        public bool skipInaccessibleComponents;
        public bool skipComponentsNotFound;
    }
}
