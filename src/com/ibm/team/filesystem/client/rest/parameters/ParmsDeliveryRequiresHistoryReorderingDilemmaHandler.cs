using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to provide the choices to the delivery operation for the dilemma of the target delivery components history reordering.
    ///@since 5.0.1
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliveryRequiresHistoryReorderingDilemmaHandler")]
    public class ParmsDeliveryRequiresHistoryReorderingDilemmaHandler
        : IParameterWrapper
    {
        /// <summary>
        /// Values are: HistoryReordering (UseRepository), RelineageFriendlyDelivery (UseWorkspace), or Stop
        /// </summary>
        public string deliveryRequiresHistoryReordering;

    }
}
