using com.ibm.team.foundation.dtos;

namespace com.ibm.team.apt.rest.vsclient
{
    /// <summary>
    /// Names the plan and the owner whose planned work items are asked for.
    /// </summary>
    public class GetPlanItemsParams : IParameterWrapper
    {
        public string owner;

        public string planItemId;
    }
}
