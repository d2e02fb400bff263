using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// The load rule to load.  Type:
    ///1) sandboxPath set, will load the dynamic load rule for the sandbox.
    ///2) sandboxPath set, with loadRuleFile or loadRuleFileContents set, will load the load rule specified.
    ///3) sandboxPath and componentItemId set, with subfolder set, loads the dynamic load rule for the component at the subfolder location, if present
    ///4) sandboxPath and componentItemId set, with subfolder and loadRuleFile or loadRuleFileContents set, loads the load rule specified at the subfolder location, if present
    ///5) workspace and componentItemId set, with loadRuleFile or loadRuleFileContents set, loads the load rule specified at the location specified
    ///6) workspace and componentItemId set, will load the dynamic load rule for the component
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadRule")]
    public class ParmsLoadRule
        : IParameterWrapper
    {
        /// <summary>
        /// The sandbox path of the root to load.
        /// </summary>
        public string sandboxPath;

        /// <summary>
        /// The sandbox relative path of the root subfolder to load, must exist in the load rule.
        /// </summary>
        public string subFolder;

        /// <summary>
        /// The workspace to load.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// The component to load.
        /// </summary>
        public string componentItemId;

        /// <summary>
        /// The load rule file to use.
        /// </summary>
        public string loadRuleFileItemId;

        /// <summary>
        /// The load rule file contents to use.
        /// </summary>
        public string loadRuleFileContents;

        /// <summary>
        /// The load rule file uri to use.
        /// </summary>
        public string loadRuleFile;

        /// <summary>
        /// The optional list of component item ids to use as a filter, null or empty = all.
        /// </summary>
        public string[] componentItemIdFilter;

    }
}
