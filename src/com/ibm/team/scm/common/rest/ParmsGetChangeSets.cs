/*
 * Arguments for getChangeSets and postGetChangeSets; each bool flag stays false unless the caller
 * sets it.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetChangeSets : IParameterWrapper {
        public string[] changeSetItemIds;
        public bool excludeChanges;
        public bool includeReasons;
        public bool includeOslcLinks;
        public bool includePlannedFor;
    }
}
