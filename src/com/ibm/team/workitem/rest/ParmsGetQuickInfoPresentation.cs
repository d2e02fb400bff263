using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// A quick information configuration of a project area.
    /// </summary>
    public class ParmsGetQuickInfoPresentation : IParameterWrapper
    {
        public String configurationId;
        public String projectAreaItemId;
    }
}
