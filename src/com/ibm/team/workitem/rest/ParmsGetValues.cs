using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The values one attribute may take, narrowed by category, iteration, state, action or the given attribute values.
    /// </summary>
    public class ParmsGetValues : IParameterWrapper
    {
        public String itemId;
        public String projectAreaItemId;
        public String typeId;
        public String attributeName;
        public String categoryItemId;
        public String intervalItemId;
        public String status;
        public String actionId;
        public String[] attributeIdentifiers;
        public String[] attributeValues;
        public bool? includeArchived;
    }
}
