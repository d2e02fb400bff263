using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the parameters for sandbox loading.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsLoad")]
    public class ParmsLoad
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The component versionables to load.  Can not be used with loadRuleFile/loadRuleFileItemId or loadRuleFileContents.
        /// </summary>
        public ParmsLoadComponentVersionables[] componentVersionablesToLoad;

        /// <summary>
        /// The versionables to load.  Can not be used with loadRuleFile/loadRuleFileItemId or loadRuleFileContents.
        /// </summary>
        public ParmsLoadVersionable[] versionablesToLoad;

        /// <summary>
        /// The rule, you can also specify as loadRuleFile, loadRuleFileItemId or loadRuleFileContents.  Can not be used with componentVersionablesToLoad or versionablesToLoad.
        /// </summary>
        public ParmsLoadRule loadRule;

        /// <summary>
        /// True to indicate that shares that are deleted should be removed from the file system, false to keep unversioned shares.
        /// </summary>
        public Nullable<bool> deleteRemovedShares;

        /// <summary>
        /// If true, accept incoming changes for all conflicted resources (so local version is available in local history) as part of any load operations
        /// </summary>
        public Nullable<bool> preserveLocalChanges;

        /// <summary>
        /// True to indicate that timestamps of conflicted and modified files that have content changes would be preserved pre-loading
        /// </summary>
        public Nullable<bool> preserveFileTimestamps;

        /// <summary>
        /// control the handling of any destinations that haven't opted into unattended
        ///sandbox processing
        /// </summary>
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;

    }
}
