using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The iterations of a project area.
    /// </summary>
    public class ParmsGetIterations : IParameterWrapper
    {
        public String projectAreaItemId;
    }
}
