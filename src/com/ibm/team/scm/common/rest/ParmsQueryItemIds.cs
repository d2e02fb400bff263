/*
 * Arguments shared by postGetQueryItems and postDeleteQueryItems: query ids and allowed result
 * types.
 */
namespace com.ibm.team.scm.common.rest {
    using com.ibm.team.foundation.dtos;

    public class ParmsQueryItemIds : IParameterWrapper {
        public string[] queryItemIds;
        public string[] allowedResultTypes;

    }
}
