using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object representing a state of a single file to load
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadFileRequest")]
    public class ParmsLoadFileRequest
        : IParameterWrapper
    {
        /// <summary>
        /// The sandbox path of the file to load.
        /// </summary>
        public string sandboxPath;

        /// <summary>
        /// The sandbox-relative path of the file to load.
        /// </summary>
        public string filePath;

        /// <summary>
        /// The component's item id.
        /// </summary>
        public string componentItemId;

        /// <summary>
        /// The item id of the versionable to load.
        /// </summary>
        public string versionableItemId;

        /// <summary>
        /// The state id of the versionable to load.
        /// </summary>
        public string versionableItemStateId;

        /// <summary>
        /// The jazz repository type name of the versionable to load.
        /// </summary>
        public string versionableItemType;

    }
}
