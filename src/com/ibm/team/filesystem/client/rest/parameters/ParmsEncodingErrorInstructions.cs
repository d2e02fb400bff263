using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine instructions for change set dropping and delivery to follow in case of an encoding error.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsEncodingErrorInstructions")]
    public class ParmsEncodingErrorInstructions
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The sandbox path of the file.
        /// </summary>
        public string sandboxPath;

        /// <summary>
        /// The sandbox-relative path of the file.
        /// </summary>
        public string filePath;

        /// <summary>
        /// True to ignore the file's current encoding and use the value of encoding instead. Null
        /// leaves the choice to the general instruction of the owning dilemma handler, so the three
        /// nullable fields here only override what is set explicitly.
        /// </summary>
        public Nullable<bool> ignoreEncoding;

        /// <summary>
        /// The encoding that should be used for encoding/decoding the file, if ignoring the current encoding.
        /// </summary>
        public string encoding;

        /// <summary>
        /// True to skip the file with encoding errors, false otherwise.
        /// </summary>
        public Nullable<bool> skipFile;

    }
}
