using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The same attribute values set on every listed work item.
    /// </summary>
    public class ParmsBulkUpdate : IParameterWrapper
    {
        public String[] itemIds;
        public String[] attributeIdentifiers;
        public String[] attributeValues;
    }
}
