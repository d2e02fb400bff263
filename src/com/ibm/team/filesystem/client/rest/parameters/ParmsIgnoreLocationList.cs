using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for ignoring resources from being tracked with .jazzignore lines.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsIgnoreLocationList")]
    public class ParmsIgnoreLocationList
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The root path where to ignore resources from.
        /// </summary>
        public string sandboxRoot;

        /// <summary>
        /// The relative path of file system resources to ignore, relative to the sandbox root.
        /// </summary>
        public string[] paths;

        /// <summary>
        /// True to recurse into subdirectories, false to ignore only the files themselves.
        /// </summary>
        public bool recurseIntoSubdirectories;

    }
}
