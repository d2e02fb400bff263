using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for loading a single versionable.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadVersionable")]
    public class ParmsLoadVersionable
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
        /// The name to give the resource being loaded.
        /// </summary>
        public string alternativeName;

        /// <summary>
        /// The workspace to load.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// The component to load.
        /// </summary>
        public string componentItemId;

        /// <summary>
        /// The jazz repository type name of the versionable to load, expected values are: file, folder.
        /// </summary>
        public string versionableItemType;

        /// <summary>
        /// The item id of the versionable to load.
        /// </summary>
        public string versionableItemId;

    }
}
