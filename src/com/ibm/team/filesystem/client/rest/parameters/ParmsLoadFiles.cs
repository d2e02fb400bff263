using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for loading states of specific versionables into a sandbox.
    /// This operation will track the item in a sandbox it is not currently tracked
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadFiles")]
    public class ParmsLoadFiles
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// repo url context
        /// </summary>
        public string repositoryUrl;

        /// <summary>
        /// states to load
        /// </summary>
        public ParmsLoadFileRequest[] toLoad;

        /// <summary>
        /// context with repo
        /// </summary>
        public ParmsContext pathResolver;

        /// <summary>
        /// Used to determine what should be done if a load dilemma
        ///         * occurs in an individual file's loading operation.
        /// </summary>
        public ParmsLocalChangeDilemmaHandler localChangeDilemmaHandler;

        /// <summary>
        /// control the handling of any destinations that haven't opted into unattended
        ///sandbox processing
        /// </summary>
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;

    }
}
