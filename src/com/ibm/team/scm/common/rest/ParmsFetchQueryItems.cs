/*
 * Arguments for postFetchQueryItems: an owner's type and id and the result types to allow.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    public class ParmsFetchQueryItems : IParameterWrapper
    {
        public string ownerType;
        public string ownerItemId;
        public string[] allowedResultTypes;
    }
}
