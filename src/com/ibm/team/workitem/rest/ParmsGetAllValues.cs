using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The values the listed attributes may take for a work item (existing, or new when newWorkItem is "true").
    /// </summary>
    public class ParmsGetAllValues : IParameterWrapper
    {
        public String itemId;
        public String projectAreaItemId;
        public String typeId;
        public String[] ids;
        public bool? ignoreDependencies;
        public bool? includeArchived;
        public String workflowActionId;
        public String resolutionId;
        public bool? ignoreScriptBasedAttributeAdvisors;
        public String newWorkItem;
    }
}
