using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The literals of an enumeration of a project area.
    /// </summary>
    public class ParmsGetEnumerationValues : IParameterWrapper
    {
        public String enumerationId;
        public String projectAreaItemId;
    }
}
