using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the deleted content dilemma handler's parameters.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsDeletedContentDilemmaHandler")]
    public class ParmsDeletedContentDilemmaHandler
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// Expected values are: UseWorkspace, UseRepository.
        /// </summary>
        public string deletedContentDirection;

    }
}
