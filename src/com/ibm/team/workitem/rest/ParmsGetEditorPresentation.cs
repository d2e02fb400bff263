using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The editor layout of an existing work item, or of a new one of a type in a project area.
    /// </summary>
    public class ParmsGetEditorPresentation : IParameterWrapper
    {
        public String itemId;
        public String projectAreaItemId;
        public String typeId;
    }
}
