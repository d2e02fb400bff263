using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to represent a lock resource operation.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsLock")]
    public class ParmsLock
        : IParameterWrapper
    {
        /// <summary>
        /// The workspace.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// The component item id.
        /// </summary>
        public string componentItemId;

        /// <summary>
        /// True to lock the component hierarchy.
        /// </summary>
        public bool lockComponentHierarchy;

        /// <summary>
        /// The resource to lock or unlock.
        /// </summary>
        public ParmsVersionable versionable;

        /// <summary>
        /// The workspace to find the source versionable's lock states.
        /// </summary>
        public ParmsWorkspace sourceWorkspace;

    }
}
