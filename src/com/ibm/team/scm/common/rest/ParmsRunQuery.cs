/*
 * Arguments for postRunQuery: a result type, criteria strings, a page timestamp and a result size
 * limit.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsRunQuery : IParameterWrapper {
        public string resultType;
        public string[] criteria;
        public long pageTimestamp;
        public int maxResultSize;
    }
}
