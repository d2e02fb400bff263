using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// Collects info of ignored items in this sandbox
    ///@since 5.0.1
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsGetIgnoredResourcesPaths")]
    public class ParmsGetIgnoredResourcesPaths
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// (required): Sandbox Root absolute folder path
        /// </summary>
        public string sandboxRoot;

        /// <summary>
        /// (required): list of sandbox relative paths to look for ignored items
        /// </summary>
        public string[] roots;

        /// <summary>
        /// (optional): levels to go down from each entry in roots[]. -1: infinite, 0: no subfolder processing (default), 1+: subfolder level to process
        /// </summary>
        public int depth;

    }
}
