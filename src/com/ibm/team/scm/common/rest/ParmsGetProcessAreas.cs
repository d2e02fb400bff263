/*
 * Arguments for getProcessAreas2 and postGetProcessAreas2; each of the three fields is a string
 * array.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetProcessAreas : IParameterWrapper {
        public string[] processAreaItemNamespace;
        public string[] processAreaItemName;
        public string[] processAreaItemIds;
    }
}
