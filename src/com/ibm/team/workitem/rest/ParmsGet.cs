using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The time lines of a project area.
    /// </summary>
    public class ParmsGet : IParameterWrapper
    {
        public String projectAreaItemId;
    }
}
