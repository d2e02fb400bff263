using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// A page of contributors whose name matches the filter.
    /// </summary>
    public class ParmsGetContributors : IParameterWrapper
    {
        public int? startIndex;
        public String nameFilter;
        public int? count;
    }
}
