using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for ignoring resources from being tracked with .jazzignore lines.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsJazzIgnoreRule")]
    public class ParmsJazzIgnoreRule
        : IParameterWrapper
    {
        /// <summary>
        /// The path of the sandbox.
        /// </summary>
        public string sandboxRoot;

        /// <summary>
        /// Collection of sandbox root relative path of file system resources to ignore.
        /// </summary>
        public string directoryPath;

        /// <summary>
        /// The pattern to attach to the directory entry.
        /// </summary>
        public string pattern;

        /// <summary>
        /// -1 Means apply the pattern to the files in the current folder only
        ///-2  Means To apply the pattern to any files or folders within the current folder
        ///Greater than 0 means To apply the pattern to N folders below the current folder
        /// </summary>
        public string scope;

    }
}
