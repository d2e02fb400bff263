using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to provide the choices to make the delivery operation for any dilemmas.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliverDilemmaHandler")]
    public class ParmsDeliverDilemmaHandler
        : IParameterWrapper
    {
        /// <summary>
        /// The set of choices for the flow components dilemma, expected values are: Schedule, SendIncomingOnly, or Stop.
        /// </summary>
        public string flowComponents;

        /// <summary>
        /// The set of choices for the flow to non default components, expected values are: SkipDefaultFlow, FlowToDefault, or Stop.
        /// </summary>
        public string flowToNonDefault;

        /// <summary>
        /// The set of choices for the flow with incoming replaces, expected values are: SkipDefaultFlow, FlowToDefault, or Stop.
        /// </summary>
        public string flowWithIncomingReplace;

        /// <summary>
        /// Expected values are either 'UseCurrent' or 'FailOperation'.
        /// </summary>
        public string multipleParticipantsDirection;

    }
}
