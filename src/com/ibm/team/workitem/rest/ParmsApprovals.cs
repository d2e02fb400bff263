using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The approval states or types of a project area.
    /// </summary>
    public class ParmsApprovals : IParameterWrapper
    {
        public String projectAreaItemId;
    }
}
