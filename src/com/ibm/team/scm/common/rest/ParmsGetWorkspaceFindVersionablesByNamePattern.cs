/*
 * Arguments for getWorkspaceFindVersionablesByNamePattern. maxResult is int?, so null leaves it
 * unset while 0 is a real value; case sensitivity defaults to false.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsGetWorkspaceFindVersionablesByNamePattern : IParameterWrapper {
        public string namePattern;
        public bool isNamePatternCaseSensitive;
        public int? maxResult;
        public string contextItemId;
        public string contextItemType;
        public string contextItemNamespace;
        public string[] componentItemIds;
    }
}
