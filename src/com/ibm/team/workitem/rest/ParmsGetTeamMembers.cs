using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The members of a project area.
    /// </summary>
    public class ParmsGetTeamMembers : IParameterWrapper
    {
        public String projectAreaItemId;
    }
}
