using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The attributes of a project area, narrowed by a filter.
    /// </summary>
    public class ParmsGetAttributes : IParameterWrapper
    {
        public String projectAreaItemId;
        public String filter;
    }
}
