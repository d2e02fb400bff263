using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// Which work item to read (item id, or id, or a new one of a type in a project area) and which parts of it to include.
    /// </summary>
    public class ParmsGetWorkItem2 : IParameterWrapper
    {
        public String itemId;
        public String id;
        public String projectAreaItemId;
        public String typeId;
        public bool? includeAttributes;
        public bool? includeLinks;
        public bool? includeApprovals;
        public bool? includeHistory;
        public bool? includeLinkHistory;
        public String[] attributes;
        public bool? absoluteURIs;
    }
}
