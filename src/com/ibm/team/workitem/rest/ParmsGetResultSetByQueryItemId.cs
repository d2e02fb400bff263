using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// A page of the results of the saved query with this item id.
    /// </summary>
    public class ParmsGetResultSetByQueryItemId : IParameterWrapper
    {
        public String queryItemId;
        public int? startIndex;
        public int? maxResults;
    }
}
