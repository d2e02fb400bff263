using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the parameters for creating a change set.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCreateChangeSet")]
    public class ParmsCreateChangeSet
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The workspace to create the change set in. If this parameter is supplied then componentItemId should also be given. If this is not supplied then the componentItemId will be used to determine the workspace and requires that the component has a component scope on load rule and the component is modifiable.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// The component's item id associated with the change set.
        /// </summary>
        public string componentItemId;

        /// <summary>
        /// True to indicate whether to continue working in the created change set or not. False to create the change set and set no change set as the component's current change set.
        /// </summary>
        public Nullable<bool> current;

        /// <summary>
        /// The comment to apply to the change set.
        /// </summary>
        public string comment;

    }
}
