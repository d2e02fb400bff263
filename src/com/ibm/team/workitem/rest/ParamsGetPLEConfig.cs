using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// The global configuration a work item's link of a link type points into.
    /// </summary>
    public class ParamsGetPLEConfig : IParameterWrapper
    {
        public String itemHandle;
        public String linkTypeId;
        public String projectAreaItemId;
    }
}
