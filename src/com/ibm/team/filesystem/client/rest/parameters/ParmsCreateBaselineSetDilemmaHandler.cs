using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// The parameters for the create baseline set dilemma handler.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCreateBaselineSetDilemmaHandler")]
    public class ParmsCreateBaselineSetDilemmaHandler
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
        public string activeChangeSetsInConfigurationsDirection;

        /// <summary>
        /// Expected values are: UseWorkspace, UseRepository.
        /// </summary>
        public string inaccessibleConfigurationsInSubcomponentsDirection;

        /// <summary>
        /// Expected values are: UseWorkspace, UseRepository.
        /// </summary>
        public string notFoundConfigurationsInSubcomponentsDirection;

        /// <summary>
        /// Expected values are: UseWorkspace, UseRepository.
        /// </summary>
        public string entireHierarchyNotInSnapshotDirection;

    }
}
