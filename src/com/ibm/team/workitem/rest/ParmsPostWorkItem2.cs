using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// A work item save: attribute identifiers with their values (matched by position), approval and link updates, and the workflow action.
    /// </summary>
    public class ParmsPostWorkItem2 : IParameterWrapper
    {
        public String itemId;
        public String stateId;
        public String projectAreaItemId;
        public String[] attributeIdentifiers;
        public String[] attributeValues;
        public String[] updateApprovals;
        public String[] updateLinks;
        public bool? sanitizeHTML;
        public String action;
        public String[] additionalSaveParameters;
    }
}
