using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// Used to specify the format and presentation of a dynamic load rule.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadRuleSerializationInstructions")]
    public class ParmsLoadRuleSerializationInstructions
        : IParameterWrapper
    {
        /// <summary>
        /// The comments that should be printed at the beginning of the serialized artifact.
        /// </summary>
        public string[] comments;

        /// <summary>
        /// The sandbox-based path that the artifact should be serialized into.  Empty string to request string-based access.
        /// </summary>
        public string resultFolder;

        /// <summary>
        /// The preferred file name to use if a resultFolder is specified.  May be qualified with the various possible file name extensions. Attempts to not overwrite an existing file name will be performed.
        /// </summary>
        public string preferredFileName;

        /// <summary>
        /// True to prepend the component name to the preferred file name
        /// </summary>
        public Nullable<bool> useComponentName;

        /// <summary>
        /// True to prepend the repository path of the owning stream or project area to the preferred file name.
        /// </summary>
        public Nullable<bool> useRepositoryPath;

        /// <summary>
        /// Overrides the option used when serializing the load rule for Eclipse. Being a plain
        /// string, null means no override; unlike the nullable flags above it carries no separate
        /// unset state beyond null. Together with resultFolder, preferredFileName and the prefix
        /// flags it shapes the serialized artifact and its file name.
        /// </summary>
        public string eclipseOptionOverride;

    }
}
