using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The value set of an attribute for a work item (existing, or new by project area and type), given other attribute values or a filter.
    /// </summary>
    public class ParametersGetValueSet : IParameterWrapper
    {
        public String attributeId;
        public String itemId;
        public String projectAreaItemId;
        public String typeId;
        public String[] attributeIdentifiers;
        public String[] attributeValues;
        public String filter;
    }
}
