using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The link types of a project area.
    /// </summary>
    public class ParmsGetLinkTypes : IParameterWrapper
    {
        public String projectAreaItemId;
        public bool? absoluteURIs;
    }
}
