using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for deleting project(s) in a workspace
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsDeleteFoldersInWorkspace")]
    public class ParmsDeleteFoldersInWorkspace
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The path of the sandbox to delete.
        /// </summary>
        public string sandboxPath;

        /// <summary>
        /// An array of strings of the folders sandbox relative path to be deleted.
        /// </summary>
        public string[] projectsToDelete;

        /// <summary>
        /// Indicate whether to delete the folder contents. Default is true.
        /// </summary>
        public Nullable<bool> deleteContent;

        /// <summary>
        /// control the handling of out-of-sync conditions
        /// </summary>
        public ParmsOutOfSyncInstructions outOfSyncInstructions;

        /// <summary>
        /// control the handling of any destinations that haven't opted into unattended
        ///sandbox processing
        /// </summary>
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;

    }
}
