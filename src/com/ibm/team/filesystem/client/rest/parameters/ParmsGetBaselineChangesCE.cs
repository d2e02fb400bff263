using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for retrieving the changeset and baseline information of the compare editor.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselineChangesCE")]
    public class ParmsGetBaselineChangesCE
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The input id which resulted from a call to fsn_fc_allocate_CE, must not be null.
        /// </summary>
        public string inputId;

        /// <summary>
        /// True to provide incoming data.
        /// </summary>
        public Nullable<bool> incoming;

        /// <summary>
        /// The requested baselineItemId.
        /// </summary>
        public string baselineItemId;

    }
}
