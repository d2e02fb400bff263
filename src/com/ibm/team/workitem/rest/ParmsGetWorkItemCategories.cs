using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The work item categories of a project area.
    /// </summary>
    public class ParmsGetWorkItemCategories : IParameterWrapper
    {
        public String projectAreaItemId;
    }
}
