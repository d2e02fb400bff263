using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// The parameters for the create baseline dilemma handler.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCreateBaselineDilemmaHandler")]
    public class ParmsCreateBaselineDilemmaHandler
        : IParameterWrapper
    {
        /// <summary>
        /// Expected values are: UseWorkspace, UseRepository.
        /// </summary>
        public string conflictedConfigurationsDirection;

        /// <summary>
        /// Expected values are: UseWorkspace, UseRepository.
        /// </summary>
        public string conflictedConfigurationsInSubcomponentsDirection;

        /// <summary>
        /// Expected values are: UseWorkspace, UseRepository.
        /// </summary>
        public string activeChangeSetsInSubcomponentsDirection;

        /// <summary>
        /// Expected values are: UseWorkspace, UseRepository.
        /// </summary>
        public string inaccessibleConfigurationsInSubcomponentsDirection;

        /// <summary>
        /// Expected values are: UseWorkspace, UseRepository.
        /// </summary>
        public string notFoundConfigurationsInSubcomponentsDirection;

    }
}
