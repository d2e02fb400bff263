/*
 * Arguments for postRunQueryItem: like ParmsRunQuery, but names a query by id instead of giving
 * criteria.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsRunQueryItem : IParameterWrapper {
        public string queryItemId;
        public long pageTimestamp;
        public int maxResultSize;
    }
}
