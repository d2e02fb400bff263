using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// A list of versionables to load.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadComponentVersionables")]
    public class ParmsLoadComponentVersionables
        : IParameterWrapper
    {
        /// <summary>
        /// The sandbox path of the root to load.
        /// </summary>
        public string sandboxPath;

        /// <summary>
        /// The sandbox relative path to load.
        /// </summary>
        public string relativeLoadPath;

        /// <summary>
        /// The workspace to load.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// The component to load.
        /// </summary>
        public string componentItemId;

        /// <summary>
        /// The folders to load.
        /// </summary>
        public string[] folderItemIds;

        /// <summary>
        /// The files to load.
        /// </summary>
        public string[] fileItemIds;

        /// <summary>
        /// The symlinks to load.
        /// </summary>
        public string[] symbolicLinkItemIds;

    }
}
